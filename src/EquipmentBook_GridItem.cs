/*
 * Drives one cell of the equipment book grid. Init stores an equipment template and a selection
 * callback, derives the cell's GridType from the template's restrict category and sub type, resets
 * the selection state and fills the icon, rank art, name and rank label through _SetUIData. The
 * GridState setter goes through ChangeState, which shows at most one of the SelectObject and
 * RecentObject markers. OnClickGrid passes the cell itself back through the callback, so the
 * callback's owner decides which cell becomes SELECTED or RECENT_SELECTED.
 */
using UnityEngine;
using System;

public class EquipmentBook_GridItem : CacheObject
{
    public eEquipBookGridType GridType;

    /// <summary>
    /// Widget references for the cell, serialized so Unity lets them be assigned in the inspector.
    /// Init and ChangeState toggle SelectObject and RecentObject, and _SetUIData writes the rest.
    /// </summary>
    [Serializable]
    public struct GridItemRink
    {
        public UIButton button;
        public UISprite iconSprite;
        public UISprite rankBackSprite;
        public UISprite rankGradeIcon;
        public UISprite rankGradeOutLine;
        public UISprite rankNameBarSprite;
        public UILabel itemNameLabel;
        public GameObject SelectObject;
        public GameObject RecentObject;

        public UILabel RankLabel;
    }

    private eEquipBookGridState m_GridState;
    public eEquipBookGridState GridState
    {
        get { return m_GridState; }
        set { ChangeState(value); }
    }

    [SerializeField]
    private GridItemRink m_GridItemRink;

    private EquipItemTemplate m_ItemTemplate;
    public EquipItemTemplate EQUIP_ITEM_TEMPLATE
    {
        get { return m_ItemTemplate; }
        set { m_ItemTemplate = value; }
    }

    public Action<EquipmentBook_GridItem> OnSelectFunc;

    public void Init(EquipItemTemplate equipItemTemplate, Action<EquipmentBook_GridItem> aOnSelectFunc = null)
    {
        EQUIP_ITEM_TEMPLATE = equipItemTemplate;
        OnSelectFunc = aOnSelectFunc;
        this.gameObject.name = equipItemTemplate.ItemTemplateID.ToString();
        if (EQUIP_ITEM_TEMPLATE != null) {
            eItemRestrictCategory restrictCategory = EQUIP_ITEM_TEMPLATE.RestrictCategory;
            // Only the accessory category and the three character-only categories set GridType.
            // Any other category leaves GridType at whatever value it already held.
            switch (restrictCategory) {
                case eItemRestrictCategory.COMMON_ACCESSORY:
                    GridType = eEquipBookGridType.ACC;
                    break;
                case eItemRestrictCategory.ONLY_KEI:
                case eItemRestrictCategory.ONLY_IRENE:
                case eItemRestrictCategory.ONLY_LEAH:
                    if (EQUIP_ITEM_TEMPLATE.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE)
                        GridType = eEquipBookGridType.STONE;
                    else
                        GridType = eEquipBookGridType.EQUIP;
                    break;
            }
        }
        // ChangeState returns early when the state is already NONE, so the markers are also hidden
        // explicitly below instead of relying on this assignment.
        GridState = eEquipBookGridState.NONE;

        m_GridItemRink.SelectObject.SetActive(false);
        m_GridItemRink.RecentObject.SetActive(false);

        SelfObject.SetActive(true);
        _SetUIData();

    }

    void ChangeState(eEquipBookGridState eEquipState)
    {
        // Setting the same state again does nothing, and the markers stay as they are.
        if (m_GridState == eEquipState)
            return;

        m_GridState = eEquipState;

        // Both markers are hidden first. NONE, or any state not handled below, then leaves neither
        // visible, and each of the two selected states shows exactly one marker.
        if(m_GridItemRink.SelectObject != null)
            m_GridItemRink.SelectObject.SetActive(false);

        if (m_GridItemRink.RecentObject != null)
            m_GridItemRink.RecentObject.SetActive(false);

        switch (eEquipState)
        {
            case eEquipBookGridState.SELECTED:
                {
                    if (m_GridItemRink.SelectObject != null)
                        m_GridItemRink.SelectObject.SetActive(true);
                }
                break;
            case eEquipBookGridState.RECENT_SELECTED:
                {
                    if (m_GridItemRink.RecentObject != null)
                        m_GridItemRink.RecentObject.SetActive(true);
                }
                break;
        }
    }

    public void OnClickGrid()
    {
        // A null callback, which is the default of Init's optional parameter, makes the click do
        // nothing.
        if (OnSelectFunc != null)
            OnSelectFunc(this);
    }

    private void _SetUIData()
    {
        // Returns without touching the widgets when there is no template or ItemManager has no UI
        // data for it, so the cell keeps whatever art it showed before.
        if (EQUIP_ITEM_TEMPLATE == null)
            return;

        ItemUIData targetItemUIData = BaseManager<ItemManager>.Instance.GetUIData(EQUIP_ITEM_TEMPLATE);
        if (targetItemUIData == null)
            return;

        m_GridItemRink.iconSprite.atlas = UI_Atlas_EventHandler.INSTANCE.GetAtlasIcon(EQUIP_ITEM_TEMPLATE);
        m_GridItemRink.iconSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(EQUIP_ITEM_TEMPLATE, eItemInfoDataType.ICON);

        m_GridItemRink.rankBackSprite.spriteName = targetItemUIData.BACK_IMAGE;
        m_GridItemRink.rankGradeOutLine.spriteName = targetItemUIData.GRADE_OUTLINE_BIG;
        m_GridItemRink.rankGradeIcon.spriteName = targetItemUIData.GRADE_ICON;
        m_GridItemRink.rankNameBarSprite.spriteName = targetItemUIData.NAME_BAR_IMAGE;

        // The NAME value is used as a StringTable lookup key, and the label gets the result of
        // that lookup.
        string itemName = BaseManager<ItemManager>.Instance.GetItemInfo(EQUIP_ITEM_TEMPLATE, eItemInfoDataType.NAME);
        itemName = BaseManager<StringTable>.Instance.GetString(itemName);
        m_GridItemRink.itemNameLabel.text = itemName;

        BaseManager<GameSetting>.Instance.SetItemRankString(m_GridItemRink.RankLabel, EQUIP_ITEM_TEMPLATE.ItemRank);
    }
}
