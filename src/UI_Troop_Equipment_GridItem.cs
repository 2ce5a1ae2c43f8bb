/*
 * Draws one inventory grid cell on a troop equipment screen and routes its clicks. Refresh first
 * runs _Init, which finds the parent UI_Troop_Equipment_EventHandler once and blanks every sprite,
 * label and state object. _DefaultRefresh then fills them from the item's template, UI data and
 * instance values, and finally material-like subtypes swap the level badge for a quantity badge.
 * OnClickItem either hands the cell to CallFunc or asks the event handler for a detail popup whose
 * window type follows the item subtype. IsValidSoliderType ties both paths together: when false,
 * m_SoliderTypeView is shown and clicks are ignored.
 */
using UnityEngine;
using System;

public class UI_Troop_Equipment_GridItem : Hero_Item_GridItem
{
    #region Custom Class
    [System.Serializable]
    public class GridItemState
    {
        [Header("UpDown")]
        public GameObject statUpObject;
        public GameObject statDownObject;

        [Header("MaterialQuantity")]
        public GameObject materialQuantityObject;
        public UILabel materialQuantityLabel;

        [Header("Enhance")]
        public GameObject enhanceObject;
        public UILabel enhanceLabel;

        [Header("Level")]
        public GameObject levelObject;
        public UILabel levelLabel;

        [Header("Etc...")]
        public GameObject lockObject;
        public GameObject materialSelectObject;
        public GameObject equipmentSelectObject;
	}
    #endregion

    /// <summary>
    /// NONE makes OnClickItem call CallFunc instead of opening a detail popup; any other value is
    /// passed straight on to ShowItemInfo.
    /// </summary>
    [SerializeField] public eItemDetailPopupType _ItemDetailPopupType = eItemDetailPopupType.NONE;

    [Header("MasterGrid")]
    [SerializeField] private UISprite _IconSprite;
    [SerializeField] private UISprite _RankBackSprite;
    [SerializeField] private UISprite _RankGradeIcon;
    [SerializeField] private UILabel _RankLabel;
    [SerializeField] private UISprite _RankGradeOutLine;

    /// <summary>
    /// The view is active only while IsValidSoliderType is false; the label gets the localized
    /// master type name built in _DefaultRefresh.
    /// </summary>
    [SerializeField] private GameObject m_SoliderTypeView;
    [SerializeField] private UILabel m_SoliderTypeLabel;

    [Header("MasterGrid_Detail")]
    [SerializeField] private UISprite _RankGradeOutLineBig;
    [SerializeField] private UISprite _RankNameBarSprite;
    [SerializeField] private UILabel _ItemNameLabel;

    private ItemInstanceInfo        m_ItemInfo;
    private CharacterInstanceData   m_CharacterInstanceData;

	/// <summary>
	/// Prefix for the level badge, e.g. ItemLevel 7 becomes "Lv 7".
	/// </summary>
	private const string    s_LevelLabel            = "Lv ";

    /// <summary>
    /// Looked up from the cell's parents in _Init only while unset and SelfObject exists;
    /// OnClickItem does nothing while it is null.
    /// </summary>
    public UI_Troop_Equipment_EventHandler TROOP_EQUIPMENT_EVENTHANDLER { get; set; }

    /// <summary>
    /// When false, Refresh shows m_SoliderTypeView and OnClickItem returns without acting.
    /// </summary>
    public bool IsValidSoliderType = true;

    /// <summary>
    /// Order matters: _Init runs first so a reused cell loses the previous item's visuals even when
    /// ITEM_INSTANCE is now null, and the switch runs after _DefaultRefresh because it overrides
    /// the level badge that _DefaultRefresh turned on.
    /// </summary>
    public override void Refresh()
    {
        _Init();

        if (ITEM_INSTANCE == null)
            return;

        if (m_GridItemState == null)
            return;

        _DefaultRefresh();

        switch (ITEM_INSTANCE.Template.ItemSubType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET:             // 명예 어빌리티 변경권
            case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET:              // 명예 옵션 변경권
            case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_PARTS_LEVEL_DOWN_DEFENSE_TICKET:   // 명예 레벨 하락방어권
            case eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE:                         // 강화 재료             
            case eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP:                         // 레벨업 재료             
            case eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_MASTEREQUIP_RANKUP:              // 랭크업 진귀한 광석
            case eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_WEAPON:                    // 무기제작 재료
            case eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ARMOR:                     // 갑옷제작 재료
            case eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ACC:                       // 악세사리제작 재료
			{
                // Material-like items show a count instead of a level, e.g. Count 12 becomes
                // "x12"; other subtypes keep the badges set by _DefaultRefresh.
                int itemCount = ITEM_INSTANCE.Count;

                if (m_GridItemState.levelObject != null)
                    m_GridItemState.levelObject.SetActive(false);

                if (m_GridItemState.materialSelectObject != null)
				    m_GridItemState.materialSelectObject.SetActive(false);

                if (m_GridItemState.materialQuantityObject != null)
				    m_GridItemState.materialQuantityObject.SetActive(true);

                if (m_GridItemState.materialQuantityLabel != null)
                    m_GridItemState.materialQuantityLabel.text = string.Format("x{0}", itemCount);
			}
            break;
        }
    }

    /// <summary>
    /// Resets the cell to blank: empty sprite names and label texts, all state objects hidden. An
    /// already assigned event handler is kept across refreshes rather than looked up again.
    /// </summary>
    private void _Init()
    {
        if (TROOP_EQUIPMENT_EVENTHANDLER == null && SelfObject != null)
        {
            TROOP_EQUIPMENT_EVENTHANDLER = this.SelfObject.GetComponentInParent<UI_Troop_Equipment_EventHandler>();
        }

        //master
        if (_IconSprite != null)
            _IconSprite.spriteName = string.Empty;
        

        if (_RankBackSprite != null)
            _RankBackSprite.spriteName = string.Empty;

        if (_RankGradeOutLine != null)
            _RankGradeOutLine.spriteName = string.Empty;

        if (_RankGradeIcon != null)
            _RankGradeIcon.spriteName = string.Empty;

        if (_RankLabel != null)
            _RankLabel.text = string.Empty;

        //state
        if (m_GridItemState.statUpObject != null)
			m_GridItemState.statUpObject.SetActive(false);

        if (m_GridItemState.statDownObject != null)
			m_GridItemState.statDownObject.SetActive(false);

        if (m_GridItemState.materialQuantityObject != null)
			m_GridItemState.materialQuantityObject.SetActive(false);

        if (m_GridItemState.materialQuantityLabel != null)
            m_GridItemState.materialQuantityLabel.text = string.Empty;

        if (m_GridItemState.enhanceObject != null)
			m_GridItemState.enhanceObject.SetActive(false);

        if (m_GridItemState.enhanceLabel != null)
            m_GridItemState.enhanceLabel.text = string.Empty;

        if (m_GridItemState.levelObject != null)
			m_GridItemState.levelObject.SetActive(false);

        if (m_GridItemState.levelLabel != null)
            m_GridItemState.levelLabel.text = string.Empty;

        if (m_GridItemState.lockObject != null)
			m_GridItemState.lockObject.SetActive(false);

        if (m_GridItemState.materialSelectObject != null)
			m_GridItemState.materialSelectObject.SetActive(false);

        if (m_GridItemState.equipmentSelectObject != null)
			m_GridItemState.equipmentSelectObject.SetActive(false);

        if (m_SoliderTypeView != null)
            m_SoliderTypeView.SetActive(false);

        if (m_SoliderTypeLabel != null)
            m_SoliderTypeLabel.text = string.Empty;

        //detail
        if (_RankGradeOutLineBig != null)
            _RankGradeOutLineBig.spriteName = string.Empty;

        if (_ItemNameLabel != null)
            _ItemNameLabel.text = string.Empty;

        if (_RankNameBarSprite != null)
            _RankNameBarSprite.spriteName = string.Empty;
    }

    /// <summary>
    /// Fills the cell from ItemManager's UI data for the template; if the item or that data is
    /// missing it returns early and the cell stays as _Init left it.
    /// </summary>
    private void _DefaultRefresh()
    {
        if (ITEM_INSTANCE == null)
            return;

        ItemUIData uiData = BaseManager<ItemManager>.Instance.GetUIData(ITEM_INSTANCE.Template);
        if (uiData == null)
            return;

        // The grade's outline color becomes the outline effect of the item name label below.
        Color outlineColor = uiData.FONT_OUTLINE_COLOR;

        //master
        if (_IconSprite != null)
        {
            // The atlas is set per item before the sprite name, since the sprite name is resolved
            // within the assigned atlas.
            _IconSprite.atlas = UI_Atlas_EventHandler.INSTANCE.GetAtlasIcon(ITEM_INSTANCE);
            _IconSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(ITEM_INSTANCE.Template, eItemInfoDataType.ICON);
        }

        if (_RankBackSprite != null)
            _RankBackSprite.spriteName = uiData.BACK_IMAGE;

        if (_RankGradeOutLineBig != null)
            _RankGradeOutLineBig.spriteName = uiData.GRADE_OUTLINE_BIG;

        if (_ItemNameLabel != null)
        {
            // The template yields a string-table key, which StringTable then turns into the
            // displayed name.
            string itemNameID = BaseManager<ItemManager>.Instance.GetItemInfo(ITEM_INSTANCE.Template, eItemInfoDataType.NAME);
            itemNameID = BaseManager<StringTable>.Instance.GetString(itemNameID);

            _ItemNameLabel.text = itemNameID;
            _ItemNameLabel.effectColor = outlineColor;
        }

        if (_RankNameBarSprite != null)
            _RankNameBarSprite.spriteName = uiData.NAME_BAR_IMAGE;

        if (_RankGradeOutLine != null)
            _RankGradeOutLine.spriteName = uiData.GRADE_OUTLINE;

        if (_RankGradeIcon != null)
            _RankGradeIcon.spriteName = uiData.GRADE_ICON;

        //state
        if (m_GridItemState.lockObject != null)
            m_GridItemState.lockObject.SetActive(ITEM_INSTANCE.ITEM_LOCK);

        // Same nine subtypes as the case list in Refresh and the material branch of OnClickItem;
        // these get no rank text or enhance badge. Keep the three lists in step when adding a
        // subtype.
        if (ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE || 
            ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP ||
            ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET ||
            ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET ||
            ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_PARTS_LEVEL_DOWN_DEFENSE_TICKET ||
            ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_WEAPON ||
            ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ARMOR ||
            ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ACC ||
            ITEM_INSTANCE.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_MASTEREQUIP_RANKUP)
        {
            ;
        }
        else
        {
            if (_RankLabel != null)
            {
                BaseManager<GameSetting>.Instance.SetItemRankString( _RankLabel, ITEM_INSTANCE.Template.ItemRank );
            }

            if (m_GridItemState.enhanceObject != null)
                m_GridItemState.enhanceObject.SetActive(true);

            // Enhance badge, e.g. ITEM_ENHANCE_LEVEL 3 shows "+ 3".
            if (m_GridItemState.enhanceLabel != null)
                m_GridItemState.enhanceLabel.text = StringUtils.Append("+ ", ITEM_INSTANCE.ITEM_ENHANCE_LEVEL.ToString());

            // At exactly MAX_ENHANCE the number is replaced by the localized ITEM_ENHANCE_MAX text
            // after the same "+ " prefix.
            if (ITEM_INSTANCE.ITEM_ENHANCE_LEVEL == ITEM_INSTANCE.Template.MAX_ENHANCE)
                if (m_GridItemState.enhanceLabel != null)
                    m_GridItemState.enhanceLabel.text = StringUtils.Append("+ ", BaseManager<StringTable>.Instance.GetString("ITEM_ENHANCE_MAX"));

        }

        // The level badge is turned on for every subtype here; Refresh hides it again for the
        // material-like ones.
        if (m_GridItemState.levelObject != null)
            m_GridItemState.levelObject.SetActive(true);

        if (m_GridItemState.levelLabel != null)
            m_GridItemState.levelLabel.text = StringUtils.Append(s_LevelLabel, ITEM_INSTANCE.ItemLevel.ToString());

        // Without LEVEL_DATA the numeric level stays; at max level the number is replaced by the
        // ITEM_ENHANCE_MAX text after "Lv ".
        if (ITEM_INSTANCE.LEVEL_DATA != null)
        {
            if (ITEM_INSTANCE.LEVEL_DATA.IsMaxLevel(ITEM_INSTANCE.ItemLevel))
            {
                if (m_GridItemState.levelLabel != null)
                    m_GridItemState.levelLabel.text = StringUtils.Append(s_LevelLabel, BaseManager<StringTable>.Instance.GetString("ITEM_ENHANCE_MAX"));
            }
        }

        // The equipment select marker follows the item's MATERIAL_SELECTED flag, while
        // materialSelectObject stays hidden from _Init.
        if (m_GridItemState.equipmentSelectObject != null)
            m_GridItemState.equipmentSelectObject.SetActive(ITEM_INSTANCE.MATERIAL_SELECTED);

        if (m_SoliderTypeLabel != null)
        {
            // Master_Type is cast to eMasterItemType and its enum name appended to StringTable.str
            // to form the lookup key for the soldier-type label.
            string masterString = StringUtils.Append(StringTable.str, ((eMasterItemType)ITEM_INSTANCE.Template.Master_Type).ToString());
            m_SoliderTypeLabel.text = BaseManager<StringTable>.Instance.GetString(masterString);
        }

        if (m_SoliderTypeView != null)
            m_SoliderTypeView.SetActive(!IsValidSoliderType);
    }

    /// <summary>
    /// Ignores the click when there is no event handler or item, or when the soldier type is not
    /// valid; the handler is required even for the CallFunc path.
    /// </summary>
    public void OnClickItem()
    {
        if (TROOP_EQUIPMENT_EVENTHANDLER == null || ITEM_INSTANCE == null)
            return;

        if (!IsValidSoliderType)
            return;

        // With NONE the cell passes itself to the CallFunc callback, if one is set.
        if (_ItemDetailPopupType == eItemDetailPopupType.NONE)
        {
            if (CallFunc != null)
            {
                CallFunc(this);
            }
        }
        else
        {
            if (ITEM_INSTANCE.Template == null)
                return;

            // Weapon maps to the weapon window, body, head and boots to armor, ring and neck to
            // accessory, and the material-like set to material; any other subtype opens nothing.
            switch (ITEM_INSTANCE.Template.ItemSubType)
            {
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
                    {
                        TROOP_EQUIPMENT_EVENTHANDLER.ShowItemInfo(_ItemDetailPopupType, this, eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_WEAPON);
                    }
                    break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
                    {
                        TROOP_EQUIPMENT_EVENTHANDLER.ShowItemInfo(_ItemDetailPopupType, this, eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ARMOR);
                    }
                    break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
                    {
                        TROOP_EQUIPMENT_EVENTHANDLER.ShowItemInfo(_ItemDetailPopupType, this, eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_ACC);
                    }
                    break;

                case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET:             // 명예 어빌리티 변경권
                case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET:              // 명예 옵션 변경권
                case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_PARTS_LEVEL_DOWN_DEFENSE_TICKET:   // 명예 레벨 하락방어권 
                case eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE:                         // 강화 재료             
                case eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP:                         // 레벨업 재료             
                case eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_MASTEREQUIP_RANKUP:              // 랭크업 진귀한 광석
                case eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_WEAPON:                    // 무기제작 재료
                case eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ARMOR:                     // 갑옷제작 재료
                case eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ACC:                       // 악세사리제작 재료
                    {
                        TROOP_EQUIPMENT_EVENTHANDLER.ShowItemInfo(_ItemDetailPopupType, this, eMasterEquipInfo_WindowType.E_MASTER_EQUIP_TYPE_MATERIAL);
                    }
                    break;
            }
        }
    }

    private void _ShowWeaponItemInfo()
    {
  
    }

    private void _ShowArmorItemInfo()
    {

    }

    private void _ShowAccItemInfo()
    {

    }

}
