/*
 * Serves as the base for item option-change popups. SetItem stores the hero and item and builds
 * minimum and maximum copies of the item, which carry the item's current enhance level, experience
 * and, where relevant, its enhance and level data. GetItem puts a single preview of an item under
 * m_ItemPos, built from the equip page's detail object. _NextMode moves the popup from NORMAL to
 * CHANGE and calls Refresh. Refresh and the stat refresh methods are empty virtuals for subclasses
 * to fill in. OnClickExit refreshes the hero detail screen and removes this popup.
 */
using UnityEngine;

public class UI_Hero_OptionChange_EventHandler : CacheObject
{
    protected enum eOptionChangeConfirmString
    {
        STRING_UI_OPTIONCHANGE_CONFIRM_TITLE,
        STRING_UI_OPTIONCHANGE_CONFIRM,

    }
    [SerializeField]
    protected GameObject m_ItemPos = null;          //생성된 Prefab 넣는 곳
    [SerializeField]
    protected Hero_Item_GridItem m_HeroItem = null; //Item Prefab 넣은 부분
    //비품 아이템
    [SerializeField]
    protected UISprite m_RequireItemIconSprite = null;                  //요구 아이템 아이콘의 sprite
    [SerializeField]
    protected UILabel m_RequireItemCountLabel = null;                   //요구 아이템의 보유갯수
    [SerializeField]
    protected UILabel m_Ticket_Count_Label = null;                      //비품아이템 티켓 보유갯수
    [SerializeField]
    protected GameObject m_OKButton_ON = null;                          //옵션 변경 버튼
    [SerializeField]
    protected GameObject m_OKButton_OFF = null;                         //옵션 변경 버튼 컨슘
    [SerializeField]
    protected UILabel m_OptionChangeDescLabel = null;
    /// <summary>
    /// Found in Awake when not already assigned; GetItem only builds a preview while this is
    /// non-null.
    /// </summary>
    protected UI_Hero_EquipPage_EventHandler m_equippage_eventhandler;

    public enum eOptionChangeMode
    {
        NORMAL,
        CHANGE,
    }

    /// <summary>
    /// Starts as NORMAL; _NextMode is the only shown code that sets CHANGE.
    /// </summary>
    protected eOptionChangeMode m_mode = eOptionChangeMode.NORMAL;

    protected CharacterInstanceData m_charInstanceData;
    protected ItemInstanceInfo m_itemInstanceInfo;
    protected ItemInstanceInfo m_prevItemInstanceInfo;

    protected ItemInstanceInfo m_itemMinInfo;
    protected ItemInstanceInfo m_itemMaxInfo;

    /// <summary>
    /// Stored together with m_callbackMethod by SetCompleteCallback, as a target object and a
    /// method name.
    /// </summary>
    protected MonoBehaviour m_callbackTarget = null;
    protected string m_callbackMethod = string.Empty;

    private void Awake()
    {
        // FindObjectOfType returns the first active instance in the scene, or null when there is
        // none.
        if (m_equippage_eventhandler == null)
        {
            m_equippage_eventhandler = FindObjectOfType<UI_Hero_EquipPage_EventHandler>();
        }
    }

    /// <summary>
    /// Builds a separate ItemInstanceInfo from the source's template id and its dictionary form,
    /// then keeps it as m_prevItemInstanceInfo. A null source leaves the earlier snapshot
    /// untouched.
    /// </summary>
    protected void _CopyItem(ItemInstanceInfo srcItemInfo)
    {
        if (srcItemInfo == null)
        {
            return;
        }

        ItemInstanceInfo itemInfo = BaseManager<ItemManager>.Instance.CreateItem(srcItemInfo.TemplateID, true);

        itemInfo.Parse(srcItemInfo.ToDictionary());

        m_prevItemInstanceInfo = itemInfo;
    }

    /// <summary>
    /// itemInstanceInfo must not be null, because its Template is read at once. The min and max
    /// items share its template, but abilities are set at the MIN and MAX bounds.
    /// </summary>
    public virtual void SetItem(CharacterInstanceData charInstanceData, ItemInstanceInfo itemInstanceInfo)
    {
        m_charInstanceData = charInstanceData;
        m_itemInstanceInfo = itemInstanceInfo;

        m_itemMinInfo = BaseManager<ItemManager>.Instance.CreateItem(m_itemInstanceInfo.Template, true, eGetAbilityMode.MIN);
        m_itemMaxInfo = BaseManager<ItemManager>.Instance.CreateItem(m_itemInstanceInfo.Template, true, eGetAbilityMode.MAX);

        EquipItemTemplate tag_minInfo = m_itemMinInfo.Template as EquipItemTemplate;
        EquipItemTemplate tag_maxInfo = m_itemMaxInfo.Template as EquipItemTemplate;


        BaseManager<ItemManager>.Instance._GetAllDynamicAiblity(m_itemMinInfo, tag_minInfo, eGetAbilityMode.MIN);
        BaseManager<ItemManager>.Instance._GetAllDynamicAiblity(m_itemMaxInfo, tag_maxInfo, eGetAbilityMode.MAX);

        m_itemMinInfo.ITEM_ENHANCE_LEVEL = m_itemInstanceInfo.ITEM_ENHANCE_LEVEL;
        m_itemMaxInfo.ITEM_ENHANCE_LEVEL = m_itemInstanceInfo.ITEM_ENHANCE_LEVEL;

        m_itemMinInfo.ITEM_HAVE_EXP = m_itemInstanceInfo.ITEM_HAVE_EXP;
        m_itemMaxInfo.ITEM_HAVE_EXP = m_itemInstanceInfo.ITEM_HAVE_EXP;

        // The enhance data is shared only for items enhanced past level 0, and a level-0 item
        // keeps what CreateItem gave it. The min item's level is checked for both, since both were
        // just given the same value.
        if (m_itemMinInfo.ITEM_ENHANCE_LEVEL > 0)
        {
            m_itemMinInfo.ENHANCE_DATA = m_itemInstanceInfo.ENHANCE_DATA;
            m_itemMaxInfo.ENHANCE_DATA = m_itemInstanceInfo.ENHANCE_DATA;
        }

        // Level data is copied only above item level 1, so a level-1 item keeps the data
        // CreateItem gave it.
        if (m_itemMinInfo.ItemLevel > 1)
        {
            m_itemMinInfo.LEVEL_DATA = m_itemInstanceInfo.LEVEL_DATA;
            m_itemMaxInfo.LEVEL_DATA = m_itemInstanceInfo.LEVEL_DATA;
        }

    }

    public void SetCompleteCallback(MonoBehaviour target, string strMethod)
    {
        m_callbackTarget = target;
        m_callbackMethod = strMethod;
    }

    protected void _NextMode()
    {
        m_mode = eOptionChangeMode.CHANGE;
        Refresh();
    }

    public void GetItem(ItemInstanceInfo itemInstanceInfo)
    {
        if (m_ItemPos == null)
        {
            return;
        }

        // Destory OldItemPrefab
        if (m_ItemPos.transform.childCount > 0)
        {
            NGUITools.DestroyChildren(m_ItemPos.transform);
        }

        if (m_equippage_eventhandler != null)
        {
            GameObject objHero = m_equippage_eventhandler.GetEquipDetailObject();
            GameObject obj = NGUITools.AddChild(m_ItemPos, objHero);
            obj.GetComponent<Hero_Item_GridItem>().ITEM_INSTANCE = itemInstanceInfo;
            obj.GetComponent<Hero_Item_GridItem>().CHARACTER_INSTANCE_DATA = m_charInstanceData;
            // The collider is turned off so the preview cannot be clicked.
            obj.GetComponent<BoxCollider>().enabled = false;
        }
    }

    public virtual void Refresh()
    {

    }

    protected virtual void _RefreshMainStat(ItemInstanceInfo itemInfo, ItemInstanceInfo compareItemInfo, UI_Hero_ItemStat_EventHandler statEventHandler)
    {

    }

    protected virtual void _RefreshSubStat(ItemInstanceInfo itemInfo, ItemInstanceInfo compareItemInfo, UI_Hero_ItemStat_EventHandler[] arrSubStat)
    {

    }

    protected virtual void _RefreshCurrentStat()
    {

    }

    protected virtual void _RefreshNextStat()
    {

    }

    /// <summary>
    /// The hero detail screen is refreshed before the popup is deleted, so it shows any option
    /// changes made here.
    /// </summary>
    public void OnClickExit()
    {
        if (UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
        {
            UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.RefreshCharInfo();
        }

        BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
    }

}
