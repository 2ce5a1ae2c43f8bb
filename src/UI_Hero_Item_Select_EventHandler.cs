/*
 * Provides the shared base for windows where the player picks items from a grid to dispose of,
 * capped at a maximum count. ShowWindow resets state through _Init and dims the listed tabs.
 * ToggleSelectItem then adds or removes items in a dictionary keyed by UUID, and _SetSelectItem
 * updates the item and the selected-count label. On confirm, the selection is checked against
 * rank, enhance, level and subtype thresholds read from game settings. Any hit asks for
 * confirmation in a message box before _ResultSelectedItemToNetwork, which subclasses implement;
 * CloseWindow restores the tabs and refreshes the parent handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds the thresholds read from game settings; int.Parse throws if any of the four strings is not
/// a whole number.
/// </summary>
public class CheckCondition
{
    public int ITEMRANK;
    public int ITEMENHANCE;
    public int ITEMLEVEL;
    public int MAXCOUNT;
    /// <summary>
    /// May be null when the subtype array is not available; _IsCondition checks for that.
    /// </summary>
    public List<eItemSubTypeData> LIST_ITEM_SUB_TYPE;

    public CheckCondition(string itemrank, string itemenhance, string itemlevel, string maxcount, List<eItemSubTypeData>listItemSubType)
    {
        ITEMRANK = int.Parse(itemrank);
        ITEMENHANCE = int.Parse(itemenhance);
        ITEMLEVEL = int.Parse(itemlevel);
        MAXCOUNT = int.Parse(maxcount);
        LIST_ITEM_SUB_TYPE = listItemSubType;
    }
}


public abstract class UI_Hero_Item_Select_EventHandler : CacheObject
{
    [System.Serializable]
    public class TapOnOff
    {
        public Collider m_TapColl;
        public UISprite m_TapSprite;
        public UILabel m_TapLabel;

        private Color m_OriSpriteColor;
        private Color m_OriLabelColor;

        public void ShowTap()
        {
            m_TapColl.enabled = true;
            m_TapSprite.color = m_OriSpriteColor;
            m_TapLabel.color = m_OriLabelColor;
        }
        /// <summary>
        /// Stores the current colors before tinting, so ShowTap only restores them correctly after
        /// CloseTap has run; the tint is a component-wise product, e.g. white times (0.5, 0.5, 0.5,
        /// 1) gives (0.5, 0.5, 0.5, 1).
        /// </summary>
        public void CloseTap(Color attackColor)
        {
            m_TapColl.enabled = false;
            m_OriSpriteColor = m_TapSprite.color;
            m_OriLabelColor = m_TapLabel.color;

            m_TapSprite.color = m_TapSprite.color * attackColor;
            m_TapLabel.color = m_TapLabel.color * attackColor;
        }
    }

    [Header("[UI_Hero_Item_Select_EventHandler Variables(Parent)]")]
    [SerializeField]
    protected GameObject m_prefabBackPopup;

    [SerializeField]
    protected UILabel m_GridItemSelectedCountLabel;
    [SerializeField]
    protected UILabel m_GridItemMaxCountLabel;

    [SerializeField]
    protected Color m_attachColor;
    [SerializeField]
    protected List<TapOnOff> m_TapOnOffList = new List<TapOnOff>();

    private UI_HeroDetail_EventHandler m_ParentEventHandler;
    public UI_HeroDetail_EventHandler PARENT_HANDLER { set { m_ParentEventHandler = value; } get { return m_ParentEventHandler; } }

    private UI_Troop_Equipment_EventHandler m_MasterEquipHandler;
    public UI_Troop_Equipment_EventHandler MASTER_EQUIP_HANDLER { set { m_MasterEquipHandler = value; } get { return m_MasterEquipHandler; } }

    protected CheckCondition m_CheckCondition;
    /// <summary>
    /// Keyed by item UUID, so there is one entry per item instance; subclasses read it to build
    /// their requests.
    /// </summary>
    protected Dictionary<string, Hero_Item_GridItem> m_dicSelectedItem = new Dictionary<string, Hero_Item_GridItem>();

    /// <summary>
    /// Set by _IsCondition and read afterwards by _CreateMessageBoxText, so the message reflects
    /// the last check.
    /// </summary>
    private bool m_IsConditionGrade;
    private bool m_IsConditionEnhance;
    private bool m_IsConditionLevel;
    private bool m_IsConditionItemSubType;
    private List<eItemSubTypeData> m_listConditionSubType = new List<eItemSubTypeData>();

    protected bool m_bHeroEquip = true;

    /// <summary>
    /// Deselecting is always allowed; selecting a new item when the cap is reached shows a notice
    /// instead.
    /// </summary>
    public virtual void ToggleSelectItem(Hero_Item_GridItem griditem)
    {
        if (m_dicSelectedItem.ContainsKey(griditem.ITEM_INSTANCE.UUID))
            _SetSelectItemOff(griditem);
        else
        {
            if (_IsMaxCount())
                _CreateNoticePopup();
            else
                _SetSelectItemOn(griditem);
        }
    }

    protected bool _IsMaxCount()
    {
        // With MAXCOUNT 10, ten selected items count as full, so an eleventh is refused.
        return m_dicSelectedItem.Count >= m_CheckCondition.MAXCOUNT;
    }

    protected void _CreateNoticePopup()
    {
        BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_SELL_MAX_COUNT_EXCEED_NOTICE"), null);
    }

    protected void _SetSelectItemOn(Hero_Item_GridItem griditem)
    {
        m_dicSelectedItem.Add(griditem.ITEM_INSTANCE.UUID, griditem);

        _SetSelectItem(griditem, true);
    }

    protected void _SetSelectItemOff(Hero_Item_GridItem griditem)
    {
        m_dicSelectedItem.Remove(griditem.ITEM_INSTANCE.UUID);
        griditem.ITEM_INSTANCE.AUTO_FILTER = false;

        _SetSelectItem(griditem, false);
    }

    protected virtual void _SetSelectItem(Hero_Item_GridItem griditem, bool isSelected)
    {
        griditem.ITEM_INSTANCE.MATERIAL_SELECTED = isSelected;
        griditem.bSELECTED = isSelected;
        griditem.Refresh();

        // D2 pads to two digits, e.g. 5 becomes "05", matching the "00" set in _Init.
        m_GridItemSelectedCountLabel.text = m_dicSelectedItem.Count.ToString("D2");
    }

    public virtual void CloseWindow()
    {
        // The active-state guards here and in ShowWindow keep CloseTapOnOffList and
        // ShowTapOnOffList alternating, which the saved tab colors depend on.
        if (this.gameObject.activeSelf == false)
            return;

        ShowTapOnOffList();
        // Resets the parent page's grid item type and refreshes the parent before hiding.
        PARENT_HANDLER.CurrentPageHandler.GRIDITEM_TYPE = eEquipGridItemType.NONE;
        PARENT_HANDLER.Refresh();
        this.gameObject.SetActive(false);
    }

    public virtual void ShowWindow(List<ItemInstanceInfo> listedItem)
    {
        if (this.gameObject.activeSelf == true)
            return;

        // _Init runs before the window is shown so subclasses can rebuild their content first.
        _Init(listedItem);
        CloseTapOnOffList();
        SelfObject.SetActive(true);
    }

    protected virtual void _Init(List<ItemInstanceInfo> listedItem)
    {
        // Must run first, since MAXCOUNT is read right after.
        _InitCheckCondition();
        m_GridItemMaxCountLabel.text = m_CheckCondition.MAXCOUNT.ToString();
        m_GridItemSelectedCountLabel.text = "00";
        
        // Clears the selection marks on items left from the previous session before the dictionary
        // is emptied.
        foreach (KeyValuePair<string, Hero_Item_GridItem> item in m_dicSelectedItem)
        {
            item.Value.bSELECTED = false;
            item.Value.ITEM_INSTANCE.MATERIAL_SELECTED = false;
            item.Value.ITEM_INSTANCE.AUTO_FILTER = false;
            item.Value.Refresh();
        }

        m_dicSelectedItem.Clear();
    }

    private void _InitCheckCondition()
    {
        // Built only once per handler; later openings reuse the same thresholds.
        if (m_CheckCondition == null)
        {
            List<string> arrSubType = null;
            bool isresult = BaseManager<GameSetting>.Instance.GetGameArrayData(eGameSettingArrayData.ITEM_SUBTYPE, ref arrSubType);
            List<eItemSubTypeData> listItemSubType = null;

            // If the array lookup fails, the subtype list stays null and no subtype check applies.
            if (isresult && arrSubType != null)
            {
                listItemSubType = new List<eItemSubTypeData>();

                for (int i = 0; i < arrSubType.Count; ++i)
                {
                    listItemSubType.Add((eItemSubTypeData)HavanaGlobal.GetInteger(arrSubType[i]));
                }
            }

            m_CheckCondition = new CheckCondition(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.ITEM_RANK), BaseManager<GameSetting>.Instance.GetGameData(eSettingData.ITEM_ENHANCE),
                                                                            BaseManager<GameSetting>.Instance.GetGameData(eSettingData.ITEM_LEVEL), BaseManager<GameSetting>.Instance.GetGameData(eSettingData.MAX_COUNT), listItemSubType);
        }
    }

    public void OnClickSellSelectedItem()
    {
        if (_IsCondition())
        {
            // 판매 조건에 만족하면 메시지박스 띄움
            _CreateMessagePopup();
        }
        else
        {
            // With nothing selected, _IsCondition returns false and no request is sent.
            if (m_dicSelectedItem.Count > 0)
                _ResultSelectedItemToNetwork();
        }
    }

    private bool _IsCondition()
    {
        m_IsConditionGrade = false;
        m_IsConditionEnhance = false;
        m_IsConditionLevel = false;
        m_IsConditionItemSubType = false;
        m_listConditionSubType.Clear();

        foreach (KeyValuePair<string, Hero_Item_GridItem> item in m_dicSelectedItem)
        {
            // Each flag turns on when any selected item reaches its threshold.
            if (item.Value.ITEM_INSTANCE.Template.ItemRank >= m_CheckCondition.ITEMRANK)
                m_IsConditionGrade = true;

            if (item.Value.ITEM_INSTANCE.ITEM_ENHANCE_LEVEL >= m_CheckCondition.ITEMENHANCE)
                m_IsConditionEnhance = true;

            if (item.Value.ITEM_INSTANCE.ItemLevel >= m_CheckCondition.ITEMLEVEL)
                m_IsConditionLevel = true;

            // Once rank, enhance and level are all hit, the loop stops, so subtypes are not
            // gathered from this item or later ones.
            if (m_IsConditionGrade && m_IsConditionEnhance && m_IsConditionLevel)
                break;

            if (item.Value.ITEM_INSTANCE.Template != null && m_CheckCondition.LIST_ITEM_SUB_TYPE != null && m_CheckCondition.LIST_ITEM_SUB_TYPE.Contains(item.Value.ITEM_INSTANCE.Template.ItemSubType))
            {
                // Each matching subtype is listed once for the message text.
                if (!m_listConditionSubType.Contains(item.Value.ITEM_INSTANCE.Template.ItemSubType))
                    m_listConditionSubType.Add(item.Value.ITEM_INSTANCE.Template.ItemSubType);

                m_IsConditionItemSubType = true;
            }
        }

        if (m_IsConditionGrade || m_IsConditionEnhance || m_IsConditionLevel || m_IsConditionItemSubType)
            return true;
        else
            return false;
    }

    private void _CreateMessagePopup()
    {
        if (m_prefabBackPopup == null)
            return;

        GameObject newobject = NGUITools.AddChild(null, m_prefabBackPopup);
        if (newobject == null)
            return;

        MessageBox_EventHandler newevent = newobject.GetComponentInChildren<MessageBox_EventHandler>();
        newevent.SetText(_CreateMessageBoxText());
        // OK invokes _ResultSelectedItemToNetwork by name, so the override runs only after
        // confirmation.
        newevent.OKButtonEvent(this, "_ResultSelectedItemToNetwork", true, eMessageBoxExitMode.OnClickDestroy);
    }

    private string _CreateMessageBoxText()
    {
        List<string> item = new List<string>();
        StringBuilder builder = new StringBuilder();

        // The rank entry uses a key built from the threshold, e.g. threshold 4 gives
        // STRING_RANK_4.
        if (m_IsConditionGrade)
            item.Add(StringUtils.Append(BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STRING_RANK_", m_CheckCondition.ITEMRANK.ToString())), HavanaString.GetCommonString(eHavanaStringKey.STRING_SELL_ALERT_RANK)));

        if (m_IsConditionEnhance)
            item.Add(StringUtils.Append(HavanaString.GetCommonString(eHavanaStringKey.STRING_SELL_ALERT_ENHANCE)));

        if (m_IsConditionLevel)
            item.Add(StringUtils.Append(HavanaString.GetCommonString(eHavanaStringKey.STRING_SELL_ALERT_LEVEL)));

        if (m_IsConditionItemSubType)
        {
            for (int i = 0; i < m_listConditionSubType.Count; ++i)
                item.Add(BaseManager<StringTable>.Instance.GetString(m_listConditionSubType[i].ToString("F")));
        }

        foreach (string str in item)
        {
            // Entries are joined with ", "; an entry is written without the separator when its
            // text equals the first entry.
            if (item[0].Equals(str))
                builder.Append(str);
            else
                builder.Append(StringUtils.Append(", ", str));
        }

        // The closing sentence is appended after all entries.
        builder.Append(HavanaString.GetCommonString(eHavanaStringKey.STRING_UI_ITEM_OVER_SENTENCE_2));

        return builder.ToString();
    }

    /// <summary>
    /// Empty in the base; subclasses send their request here.
    /// </summary>
    protected virtual void _ResultSelectedItemToNetwork()
    {
    }

    public void ShowTapOnOffList()
    {
        for (int i = 0; i < m_TapOnOffList.Count; ++i)
            if (m_TapOnOffList[i] != null)
                m_TapOnOffList[i].ShowTap();
    }

    public void CloseTapOnOffList()
    {
        for (int i = 0; i < m_TapOnOffList.Count; ++i)
            if (m_TapOnOffList[i] != null)
                m_TapOnOffList[i].CloseTap(m_attachColor);
    }

    /// <summary>
    /// Both filter hooks do nothing or return false by default; subclasses may override them.
    /// </summary>
    public virtual void SetAutoFilter(IEnumerable<ItemInstanceInfo> listItemInfo)
    {
       
    }

    public virtual bool IsSetFilter()
    {
        return false;
    }
}
