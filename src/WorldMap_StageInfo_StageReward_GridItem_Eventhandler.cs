/*
 * Draws one stage reward cell and opens the matching item popup when it is tapped. One Refresh
 * overload takes a template and defaults to the pre-acquisition state; the other takes an owned
 * instance and can pick in-game sprite variants. Both reset the cell with _Init before drawing it.
 * bBeforeGet then decides whether OnItemInfo builds the popup from the template or from the
 * instance. RefreshCompareObject compares the instance's stat with an equipped item's.
 */
using UnityEngine;

public class WorldMap_StageInfo_StageReward_GridItem_Eventhandler : BaseScrollItem
{
    [SerializeField]
    UISprite m_IconSprite;

    [SerializeField]
    UISprite m_RankBackSprite;
    [SerializeField]
    UISprite m_RankGradeOutLine;
    [SerializeField]
    UISprite m_RankGradeIcon;
    [SerializeField]
    UILabel m_RankLabel;
    [SerializeField]
    UISprite m_MasterEquipRankGradeIcon;
    [SerializeField]
    UILabel m_MasterEquipRankLabel;

    [SerializeField]
    CommonItemGrid m_ItemGrid;

    [SerializeField]
    GameObject[] m_arrSkillInfo;

    [SerializeField]
    UI_Hero_ItemStat_EventHandler m_CompareEventHandler;

    /// <summary>
    /// Selects the popup path in OnItemInfo. _Init sets it back to true, and each Refresh then
    /// applies its own argument.
    /// </summary>
    bool bBeforeGet = true;

    /// <summary>
    /// Only the instance Refresh sets this field; RefreshCompareObject requires it.
    /// </summary>
    ItemInstanceInfo m_itemInstanceInfo;

    UIMessage m_uiMessage = new UIMessage();

    /// <summary>
    /// Set from the inspector and exposed through ITEM_RANK; nothing in this class writes it.
    /// </summary>
    [SerializeField]
    int m_nItemRank = 0;

    BaseItemTemplate m_ItemTemplate;

    /// <summary>
    /// This is the popup payload. The template Refresh sets only m_itemTemplate and the instance
    /// Refresh sets only m_itemInstanceInfo, so a reused cell can hold both.
    /// </summary>
    stUIItem m_stUIItem = new stUIItem();

    public int ITEM_RANK { get { return m_nItemRank; } }

    /// <summary>
    /// Setting the property redraws the cell as a pre-acquisition reward. A null value is stored,
    /// but Refresh returns at once, so the old display stays.
    /// </summary>
    public BaseItemTemplate ITEM_TEMPLATE
    {
        get { return m_ItemTemplate; }
        set
        {
            m_ItemTemplate = value;
            Refresh(m_ItemTemplate, true);
        }
    }

    /// <summary>
    /// Blanks every sprite and label, hides the compare panel and clears the item grid, so the
    /// Refresh that follows only needs to set what applies.
    /// </summary>
    private void _Init()
    {
        if (m_IconSprite != null)
            m_IconSprite.spriteName = string.Empty;

        if (m_RankBackSprite != null)
            m_RankBackSprite.spriteName = string.Empty;
        if (m_RankGradeOutLine != null)
            m_RankGradeOutLine.spriteName = string.Empty;
        if (m_RankGradeIcon != null)
            m_RankGradeIcon.spriteName = string.Empty;
        if (m_RankLabel != null)
            m_RankLabel.text = string.Empty;
        if (m_MasterEquipRankGradeIcon != null)
            m_MasterEquipRankGradeIcon.spriteName = string.Empty;
        if (m_MasterEquipRankLabel != null)
            m_MasterEquipRankLabel.text = string.Empty;

        if (m_CompareEventHandler != null)
        {
            m_CompareEventHandler.SelfObject.SetActive(false);
        }

        bBeforeGet = true;

        if (m_ItemGrid != null)
        {
            m_ItemGrid.Init();
        }
    }

    public void Refresh(BaseItemTemplate itemtemplate, bool _bBeforeGet = true)
    {
        if (itemtemplate == null)
            return;

        m_ItemTemplate = itemtemplate;
        m_stUIItem.m_itemTemplate = m_ItemTemplate;

        _Init();

        bBeforeGet = _bBeforeGet;

        ItemUIData uiData = BaseManager<ItemManager>.Instance.GetUIData(itemtemplate);
        // Without UI data the cell is left blank from _Init; only the stored template and payload
        // change.
        if (uiData == null) return;

        if (m_RankGradeOutLine != null)
        {
            m_RankGradeOutLine.spriteName = uiData.GRADE_OUTLINE;
        }

        if (m_ItemGrid != null)
        {
            m_ItemGrid.SetData(itemtemplate);

            // 소울은 외곽선 지워준다.
            if (itemtemplate.ItemType == eItemTypeData.E_ITEM_TYPE_SOUL)
                m_RankGradeOutLine.spriteName = string.Empty;
        }

        // Soul items keep the empty back sprite that _Init set.
        if (itemtemplate.ItemType != eItemTypeData.E_ITEM_TYPE_SOUL)
        {
            if (m_RankBackSprite != null)
                m_RankBackSprite.spriteName = uiData.BACK_IMAGE;
        }

        // Master-only items use the master icon and label, and the hero rank icon is disabled.
        // Other items do the reverse.
        if (itemtemplate.RestrictCategory == eItemRestrictCategory.ONLY_MASTER)
        {
            _RefreshRankIcon(false);

            if (m_MasterEquipRankGradeIcon != null)
                m_MasterEquipRankGradeIcon.spriteName = uiData.GRADE_ICON;

            if (m_MasterEquipRankLabel != null)
                BaseManager<GameSetting>.Instance.SetItemRankString(m_MasterEquipRankLabel, itemtemplate.ItemRank);
        }
        else
        {
            _RefreshRankIcon(true);

            if (m_RankGradeIcon != null)
                m_RankGradeIcon.spriteName = uiData.GRADE_ICON;

            // The rank label is written only for subtypes that GameSetting marks as showing it;
            // otherwise it stays empty.
            if (BaseManager<GameSetting>.Instance.IsViewItemRankLabel(itemtemplate.ItemSubType))
                if (m_RankLabel != null)
                    BaseManager<GameSetting>.Instance.SetItemRankString(m_RankLabel, itemtemplate.ItemRank);
        }
    }

    /// <summary>
    /// Exactly one of the two grade icons ends up enabled, when both are assigned.
    /// </summary>
    void _RefreshRankIcon(bool bActiveHeroEquip)
    {
        if (m_RankGradeIcon != null)
            m_RankGradeIcon.enabled = bActiveHeroEquip;

        if (m_MasterEquipRankGradeIcon != null)
            m_MasterEquipRankGradeIcon.enabled = !bActiveHeroEquip;
    }

    /// <summary>
    /// bOnlyInGame picks the _INGAME variant of the outline, back and grade sprites. The default
    /// bBeforeGet of false routes OnItemInfo to the instance popups.
    /// </summary>
    public void Refresh(ItemInstanceInfo itemInstance, bool _bBeforeGet = false, bool bOnlyInGame = true)
    {
        if (itemInstance == null)
            return;

        // The popup payload gets the instance, which OnItemInfo and _StageRewardAfterGet read.
        m_itemInstanceInfo = itemInstance;
        m_stUIItem.m_itemInstanceInfo = itemInstance;

        BaseItemTemplate itemTemplate = itemInstance.Template;

        // A null template returns after the instance has been stored but before the cell is reset,
        // so the old display stays.
        if (itemTemplate == null)
            return;

        m_ItemTemplate = itemTemplate;

        _Init();

        bBeforeGet = _bBeforeGet;

        ItemUIData uiData = BaseManager<ItemManager>.Instance.GetUIData(itemTemplate);
        if (uiData == null) return;

        if (m_RankGradeOutLine != null)
        {
            if (bOnlyInGame)
                m_RankGradeOutLine.spriteName = uiData.GRADE_OUTLINE_INGAME;
            else
                m_RankGradeOutLine.spriteName = uiData.GRADE_OUTLINE;
        }

        if (m_ItemGrid != null)
        {
            m_ItemGrid.SetData(itemTemplate);

            // Non-equipment shows its count when that count is non-zero. Equipment other than
            // runes shows its item level, and runes show neither.
            if (itemTemplate.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP)
            {
                if (itemInstance.Count != 0)
                    m_ItemGrid.SetCount(true, itemInstance.Count);
            }
            else if (itemTemplate.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP
                && BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(itemTemplate.ItemSubType) == false)
            {
                m_ItemGrid.SetLevel(true, itemInstance.ItemLevel);
            }
        }

        if (itemTemplate.ItemType != eItemTypeData.E_ITEM_TYPE_SOUL)
        {
            if (m_RankBackSprite != null)
            {
                if (bOnlyInGame)
                    m_RankBackSprite.spriteName = uiData.BACK_IMAGE_INGAME;
                else
                    m_RankBackSprite.spriteName = uiData.BACK_IMAGE;
            }
        }

        // Unlike the template overload, both grade icons get their sprites below whatever the
        // category is; only which icon is enabled differs.
        if (itemTemplate.RestrictCategory == eItemRestrictCategory.ONLY_MASTER)
        {
            _RefreshRankIcon(false);

            if (m_MasterEquipRankLabel != null)
                BaseManager<GameSetting>.Instance.SetItemRankString(m_MasterEquipRankLabel, itemTemplate.ItemRank);
        }
        else
        {
            _RefreshRankIcon(true);

            if (BaseManager<GameSetting>.Instance.IsViewItemRankLabel(itemTemplate.ItemSubType))
                if (m_RankLabel != null)
                    BaseManager<GameSetting>.Instance.SetItemRankString(m_RankLabel, itemTemplate.ItemRank);
        }

        if (m_RankGradeIcon != null)
        {
            if (bOnlyInGame)
                m_RankGradeIcon.spriteName = uiData.GRADE_ICON_INGAME;
            else
                m_RankGradeIcon.spriteName = uiData.GRADE_ICON;

            // For subtypes without a rank label, this disables the hero icon even after
            // _RefreshRankIcon(true) enabled it.
            if (BaseManager<GameSetting>.Instance.IsViewItemRankLabel(itemTemplate.ItemSubType) == false)
                m_RankGradeIcon.enabled = false;
        }

        if (m_MasterEquipRankGradeIcon != null)
        {
            if (bOnlyInGame)
                m_MasterEquipRankGradeIcon.spriteName = uiData.GRADE_ICON_INGAME;
            else
                m_MasterEquipRankGradeIcon.spriteName = uiData.GRADE_ICON;
        }
    }

    /// <summary>
    /// Equipment opens the equipment info popup and everything else the goods popup. Either opens
    /// only if SetUpItem left a template in POPUP_ITEM_INFO.
    /// </summary>
    void _StageRewardBeforeGet()
    {
        if (m_ItemTemplate.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP)
        {
            m_uiMessage.SetUpItem(m_stUIItem);
            if (m_uiMessage.POPUP_ITEM_INFO.m_itemTemplate != null)
                BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Equipment_Item_Info, m_uiMessage);
        }
        else
        {
            m_uiMessage.SetUpItem(m_stUIItem);
            if (m_uiMessage.POPUP_ITEM_INFO.m_itemTemplate != null)
                BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Goods_Item_Info, m_uiMessage);
        }
    }

    void _StageRewardAfterGet()
    {
        // OnItemInfo has already checked that the instance is set, so its Template can be read
        // here.
        eItemSubTypeData nItemSubType = m_stUIItem.m_itemInstanceInfo.Template.ItemSubType;

        m_uiMessage.SetUpItem(m_stUIItem);

        if (m_uiMessage.POPUP_ITEM_INFO.m_itemInstanceInfo == null)
            return;

        switch (nItemSubType)
        {
            // Weapons pick a popup by rank: below 3 the normal one, exactly 3 the second normal
            // one, above 3 the full reward one. For example, rank 2 opens Normal and rank 5 opens
            // Reward.
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
                if (m_uiMessage.POPUP_ITEM_INFO.m_itemInstanceInfo.Template.ItemRank < 3)
                {
                    BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Weapon_Item_Info_Reward_Normal, m_uiMessage);
                }
                else if (m_uiMessage.POPUP_ITEM_INFO.m_itemInstanceInfo.Template.ItemRank == 3)
                {
                    BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Weapon_Item_Info_Reward_Normal_2, m_uiMessage);
                }
                else
                {
                    BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Weapon_Item_Info_Reward, m_uiMessage);
                }
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
                BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Armor_Item_Info_Reward, m_uiMessage);

                break;
            // HavanaStone uses its normal popup up to rank 3 inclusive, unlike weapons, where rank
            // 3 has its own popup.
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
                if (m_uiMessage.POPUP_ITEM_INFO.m_itemInstanceInfo.Template.ItemRank <= 3)
                    BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_HavanaSton_Item_Info_Reward_Normal, m_uiMessage);
                else
                    BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_HavanaSton_Item_Info_Reward, m_uiMessage);
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_POWDER:
                BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Material_Item_Info_Reward, m_uiMessage);
                break;
            // Neck and ring items, like any subtype not listed, open no popup.
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GOLD_DONGEUN_TICKET:
                BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Goods_Item_Info, m_uiMessage);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each path first checks that the payload field it needs was set by the matching Refresh.
    /// </summary>
    public void OnItemInfo()
    {
        if (bBeforeGet)
        {
            if (m_stUIItem.m_itemTemplate == null)
                return;

            _StageRewardBeforeGet();
        }
        else
        {
            if (m_stUIItem.m_itemInstanceInfo == null)
                return;

            _StageRewardAfterGet();
        }
    }

    public void OffItemInfo()
    {
    }

    /// <summary>
    /// Shows the compare panel and fills it by subtype. Weapons use TOTAL_DAMAGE with the DPS
    /// string, and body, head and boots use ITEM_DEFENCE. Other subtypes show the panel without
    /// setting a stat.
    /// </summary>
    public void RefreshCompareObject(ItemInstanceInfo _equipItemInfo)
    {
        if (m_CompareEventHandler != null)
        {
            m_CompareEventHandler.SelfObject.SetActive(true);

            switch (m_itemInstanceInfo.Template.ItemSubType)
            {
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
                    float dpsStat = BaseManager<FormulaTableManager>.Instance.CalcStat(
                            eStatCalcType.TOTAL_DAMAGE,
                            m_itemInstanceInfo.ITEM_GROWTEMPLATE,
                            null);

                    string statString = BaseManager<StringTable>.Instance.GetString("STRING_DPS");

                    float dpsEquipStat = 0.0f;
                    // With nothing equipped the equipped stat counts as 0, so the whole stat is
                    // shown as a gain.
                    if (_equipItemInfo != null)
                    {
                        dpsEquipStat = BaseManager<FormulaTableManager>.Instance.CalcStat(
                            eStatCalcType.TOTAL_DAMAGE,
                            _equipItemInfo.ITEM_GROWTEMPLATE,
                            null);
                    }

                    // The sign of the comparison picks down, up or normal; for example, 120
                    // against 100 gives ITEM_STAT_UP with a difference of 20. Equal values show 0.
                    int dpsCompareResult = HavanaGlobal.CompareFloat(dpsStat, dpsEquipStat);

                    if (dpsCompareResult < 0)
                    {
                        m_CompareEventHandler.SetStat(statString, dpsStat - dpsEquipStat, eItemStatStateType.ITEM_STAT_DOWN, true);
                    }
                    else if (dpsCompareResult > 0)
                    {
                        m_CompareEventHandler.SetStat(statString, dpsStat - dpsEquipStat, eItemStatStateType.ITEM_STAT_UP, true);
                    }
                    else
                    {
                        m_CompareEventHandler.SetStat(statString, 0.0f, eItemStatStateType.ITEM_STAT_NORMAL, true);
                    }
                    break;
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
                    float defStat = BaseManager<FormulaTableManager>.Instance.CalcStat(
                            eStatCalcType.ITEM_DEFENCE,
                            m_itemInstanceInfo.ITEM_GROWTEMPLATE,
                            null);

                    string statStringDef = BaseManager<StringTable>.Instance.GetString("STRING_ITEM_BASE_DEFENSE");

                    float defEquipStat = 0.0f;
                    if (_equipItemInfo != null)
                    {
                        defEquipStat = BaseManager<FormulaTableManager>.Instance.CalcStat(
                            eStatCalcType.ITEM_DEFENCE,
                            _equipItemInfo.ITEM_GROWTEMPLATE,
                            null);
                    }

                    int defCompareResult = HavanaGlobal.CompareFloat(defStat, defEquipStat);

                    if (defCompareResult < 0)
                    {
                        m_CompareEventHandler.SetStat(statStringDef, defStat - defEquipStat, eItemStatStateType.ITEM_STAT_DOWN, true);
                    }
                    else if (defCompareResult > 0)
                    {
                        m_CompareEventHandler.SetStat(statStringDef, defStat - defEquipStat, eItemStatStateType.ITEM_STAT_UP, true);
                    }
                    else
                    {
                        m_CompareEventHandler.SetStat(statStringDef, 0.0f, eItemStatStateType.ITEM_STAT_NORMAL, true);
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Overrides the count shown in the item grid with the given number; nothing else in the cell
    /// changes.
    /// </summary>
    public void SetForceItemCount(int nItem)
    {
        if (m_ItemGrid != null)
        {
            m_ItemGrid.SetCount(true, nItem);
        }
    }
}
