/*
 * Draws one cell of an NGUI item grid. Assigning ITEM_INSTANCE calls Refresh, which first blanks
 * every sprite, label and badge in _Init. It then sets rank art and the item name in
 * _DefaultRefresh and branches on the template's sub type to a per-category method that shows
 * enhance, level, lock, selection or quantity badges. Clicks either invoke the delegates in
 * CallFunc or, when a popup type is set, open or reuse a detail window under the cached
 * UI_HeroDetail_EventHandler and fill its left and right slots. SelectedCount and the selected
 * type are read only during Refresh, so set them before assigning ITEM_INSTANCE.
 */
using System;
using UnityEngine;

public class Hero_Item_GridItem : CacheObject
{
	/// <summary>
	/// Badge objects wired in the inspector. Every read of these fields is null-checked, so any of
	/// them may be left unassigned in a given grid layout.
	/// </summary>
	[Serializable]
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

		[Header("Master_Enhance")]
		public GameObject Master_enhanceObject;

		public UILabel Master_enhanceLabel;

		[Header("Level")]
		public GameObject levelObject;

		public UILabel levelLabel;

		[Header("Etc...")]
		public GameObject lockObject;

		public GameObject materialSelectObject;

		public GameObject equipmentSelectObject;

		/// <summary>
		/// Shows exactly one of the two enhance badges: the hero badge when true, the master badge
		/// when false. _Init hides both first, so only the categories that call this method show
		/// either one.
		/// </summary>
		public void SetHeroEquip(bool bActiveHeroEquip)
		{
			if (enhanceObject != null)
			{
				enhanceObject.SetActive(bActiveHeroEquip);
			}
			if (Master_enhanceObject != null)
			{
				Master_enhanceObject.SetActive(!bActiveHeroEquip);
			}
		}
	}

	/// <summary>
	/// Holds the badge set that _Init, every category refresh and CompareStat_To_GridItem read and
	/// toggle.
	/// </summary>
	[SerializeField]
	public GridItemState m_GridItemState;

	/// <summary>
	/// NONE makes OnClickSelectItem only invoke CallFunc. RIGHT_POPUP, LEFT_POPUP and DOUBLE_POPUP
	/// pick how the detail window's item slots are filled.
	/// </summary>
	[Header("Type")]
	[SerializeField]
	private eItemDetailPopupType m_ItemDetailPopupType;

	/// <summary>
	/// Decides how the material refreshes compute the quantity text. In SELECT_RESOLUTION and
	/// SELECT_SELL it also lets MATERIAL_SELECTED alone drive equipmentSelectObject.
	/// </summary>
	[SerializeField]
	private eItemDetailSelectedType m_ItemDetailSelectedType;

	/// <summary>
	/// Instantiated by CreateQuantityPopup each time it is called; a null prefab makes that call do
	/// nothing.
	/// </summary>
	[Header("Prefab")]
	[SerializeField]
	private GameObject m_ChooseQuantityPopupPrefab;

	[Header("Default")]
	[SerializeField]
	private UISprite m_IconSprite;

	[SerializeField]
	private UISprite m_RankBackSprite;

	[SerializeField]
	private UISprite m_RankGradeIcon;

	[SerializeField]
	private UILabel m_RankLabel;

	[SerializeField]
	private UISprite m_MasterEquipRankGradeIcon;

	[SerializeField]
	private UILabel m_MasterEquipRankLabel;

	/// <summary>
	/// Gets the same uiData.GRADE_OUTLINE value whenever it is assigned; the detail layout uses the
	/// big outline below instead.
	/// </summary>
	[Header("Simple")]
	[SerializeField]
	private UISprite m_RankGradeOutLine;

	[Header("Detail")]
	[SerializeField]
	private UISprite m_RankGradeOutLineBig;

	[SerializeField]
	private UISprite m_RankNameBarSprite;

	[SerializeField]
	private UILabel m_ItemNameLabel;

	/// <summary>
	/// Zero means "nothing chosen yet" for the material refreshes. The setter does not redraw, so a
	/// new value shows only after the next Refresh.
	/// </summary>
	private int m_SelectedCount;

	/// <summary>
	/// Material refreshes overwrite this with MATERIAL_SELECTED. _Init reads it earlier in the same
	/// Refresh, so on that pass it still holds the previous value or whatever a caller set.
	/// </summary>
	private bool m_bSelected;

	private ItemInstanceInfo m_ItemInfo;

	private CharacterInstanceData m_CharacterInstanceData;

	/// <summary>
	/// Multicast click delegate handed this grid item. It is protected so subclasses can invoke or
	/// replace it.
	/// </summary>
	protected Action<Hero_Item_GridItem> CallFunc;

	private const string s_LevelLabel = "Lv ";

	/// <summary>
	/// Set in OnClickSelectItem to the window handler matching the clicked item's sub type. Its
	/// EquipWindowType decides whether the open detail window can be reused.
	/// </summary>
	private UI_Hero_Select_ItemInfo_EventHandler m_EquipWindowEventHandler;

	/// <summary>
	/// Found once by _Init by searching the parents of SelfObject, then cached. It stays null for a
	/// cell outside such a hierarchy, and then OnClickSelectItem finds no window and returns.
	/// </summary>
	private UI_HeroDetail_EventHandler m_HeroDetailEventHandler;

	/// <summary>
	/// Assigned by CreateQuantityPopup; each call replaces it with the newest popup's handler.
	/// </summary>
	private UI_Hero_Quantity_Choose_EventHandler m_Quantity_Eventhandler;

	public UI_Hero_Quantity_Choose_EventHandler Quantity_EventHandler => m_Quantity_Eventhandler;

	public eItemDetailSelectedType DETAIL_SELECTED_TYPE
	{
		set
		{
			m_ItemDetailSelectedType = value;
		}
	}

	public int SelectedCount
	{
		get
		{
			return m_SelectedCount;
		}
		set
		{
			m_SelectedCount = value;
		}
	}

	public eItemDetailPopupType DETAIL_POPUP_TYPE
	{
		set
		{
			m_ItemDetailPopupType = value;
		}
	}

	public GameObject GRID_ITEM => SelfObject;

	/// <summary>
	/// The setter redraws the whole cell. Assigning null still runs _Init, so the cell ends up
	/// fully blank.
	/// </summary>
	public ItemInstanceInfo ITEM_INSTANCE
	{
		get
		{
			return m_ItemInfo;
		}
		set
		{
			m_ItemInfo = value;
			Refresh();
		}
	}

	public CharacterInstanceData CHARACTER_INSTANCE_DATA
	{
		get
		{
			return m_CharacterInstanceData;
		}
		set
		{
			m_CharacterInstanceData = value;
		}
	}

	public bool bSELECTED
	{
		get
		{
			return m_bSelected;
		}
		set
		{
			m_bSelected = value;
		}
	}

	/// <summary>
	/// Appends to the delegate chain, so adding the same method twice makes it run twice per click.
	/// </summary>
	public void AddEventFunc(Action<Hero_Item_GridItem> func)
	{
		CallFunc += func;
	}

	/// <summary>
	/// Replaces every previously added delegate; passing null leaves the clicks with no callback.
	/// </summary>
	public void SetEventFunc(Action<Hero_Item_GridItem> func)
	{
		CallFunc = func;
	}

	/// <summary>
	/// Clears every visual part so nothing from a previously shown item survives when the new
	/// item's category fills fewer parts. It also performs the one-time parent lookup.
	/// </summary>
	private void _Init()
	{
		// Skipped once a handler is cached, so the parent search costs only on the first refresh
		// that finds one.
		if (m_HeroDetailEventHandler == null && SelfObject != null)
		{
			m_HeroDetailEventHandler = SelfObject.GetComponentInParent<UI_HeroDetail_EventHandler>();
		}
		if (m_IconSprite != null)
		{
			m_IconSprite.spriteName = string.Empty;
		}
		if (m_RankBackSprite != null)
		{
			m_RankBackSprite.spriteName = string.Empty;
		}
		if (m_RankGradeOutLine != null)
		{
			m_RankGradeOutLine.spriteName = string.Empty;
		}
		if (m_RankGradeOutLineBig != null)
		{
			m_RankGradeOutLineBig.spriteName = string.Empty;
		}
		if (m_RankGradeIcon != null)
		{
			m_RankGradeIcon.spriteName = string.Empty;
		}
		if (m_RankLabel != null)
		{
			m_RankLabel.text = string.Empty;
		}
		if (m_MasterEquipRankGradeIcon != null)
		{
			m_MasterEquipRankGradeIcon.spriteName = string.Empty;
		}
		if (m_MasterEquipRankLabel != null)
		{
			m_MasterEquipRankLabel.text = string.Empty;
		}
		if (m_ItemNameLabel != null)
		{
			m_ItemNameLabel.text = string.Empty;
		}
		if (m_RankNameBarSprite != null)
		{
			m_RankNameBarSprite.spriteName = string.Empty;
		}
		if (m_GridItemState.statUpObject != null)
		{
			m_GridItemState.statUpObject.SetActive(value: false);
		}
		if (m_GridItemState.statDownObject != null)
		{
			m_GridItemState.statDownObject.SetActive(value: false);
		}
		if (m_GridItemState.materialQuantityObject != null)
		{
			m_GridItemState.materialQuantityObject.SetActive(value: false);
		}
		if (m_GridItemState.materialQuantityLabel != null)
		{
			m_GridItemState.materialQuantityLabel.text = string.Empty;
		}
		if (m_GridItemState.enhanceObject != null)
		{
			m_GridItemState.enhanceObject.SetActive(value: false);
		}
		if (m_GridItemState.Master_enhanceObject != null)
		{
			m_GridItemState.Master_enhanceObject.SetActive(value: false);
		}
		if (m_GridItemState.enhanceLabel != null)
		{
			m_GridItemState.enhanceLabel.text = string.Empty;
		}
		if (m_GridItemState.Master_enhanceLabel != null)
		{
			m_GridItemState.Master_enhanceLabel.text = string.Empty;
		}
		if (m_GridItemState.levelObject != null)
		{
			m_GridItemState.levelObject.SetActive(value: false);
		}
		if (m_GridItemState.levelLabel != null)
		{
			m_GridItemState.levelLabel.text = string.Empty;
		}
		if (m_GridItemState.lockObject != null)
		{
			m_GridItemState.lockObject.SetActive(value: false);
		}
		if (m_GridItemState.materialSelectObject != null)
		{
			m_GridItemState.materialSelectObject.SetActive(value: false);
		}
		// equipmentSelectObject is not blanked here; its state comes from the selection flags
		// checked in this helper.
		_RefreshEquipMentSelectObject();
	}

	/// <summary>
	/// Shows the selection mark when an item is present, its MATERIAL_SELECTED is true and
	/// bSELECTED is true; otherwise it hides the mark.
	/// </summary>
	private void _RefreshEquipMentSelectObject()
	{
		if (ITEM_INSTANCE != null && ITEM_INSTANCE.MATERIAL_SELECTED && bSELECTED)
		{
			if (m_GridItemState.equipmentSelectObject != null)
			{
				m_GridItemState.equipmentSelectObject.SetActive(value: true);
			}
		}
		else if (m_GridItemState.equipmentSelectObject != null)
		{
			m_GridItemState.equipmentSelectObject.SetActive(value: false);
		}
		// In resolution or sell selection the mark follows MATERIAL_SELECTED regardless of
		// bSELECTED. Example: MATERIAL_SELECTED true and bSELECTED false in SELECT_SELL, so the
		// first branch hides the mark and this one shows it again.
		if (m_ItemDetailSelectedType == eItemDetailSelectedType.SELECT_RESOLUTION || m_ItemDetailSelectedType == eItemDetailSelectedType.SELECT_SELL)
		{
			if (ITEM_INSTANCE != null && m_GridItemState.equipmentSelectObject != null)
			{
				m_GridItemState.equipmentSelectObject.SetActive(ITEM_INSTANCE.MATERIAL_SELECTED);
			}
		}
	}

	/// <summary>
	/// Redraw order matters: reset, guard, shared rank art, then category badges. Each category
	/// method adds to what _DefaultRefresh drew. Sub types not listed in the switch get only the
	/// shared art.
	/// </summary>
	public virtual void Refresh()
	{
		_Init();
		// Runs after _Init, so a missing item or template leaves a blank cell instead of stale
		// data. Category methods rely on this check when they read Template.
		if (ITEM_INSTANCE == null || m_GridItemState == null || ITEM_INSTANCE.Template == null)
		{
			return;
		}
		_DefaultRefresh();
		switch (ITEM_INSTANCE.Template.ItemSubType)
		{
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
			_WeaponRefresh();
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
			_DefenseRefresh();
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
			_AccRefresh();
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
			_StoneRefresh();
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_MASTEREQUIP_RANKUP:
			_MaterialEnhanceRefresh();
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP:
			_MaterialLevelUpRefresh();
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_PARTS_LEVEL_DOWN_DEFENSE_TICKET:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_WEAPON:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ARMOR:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ACC:
			_MateriaSmithlRefresh();
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME:
			_CostumeRefresh();
			break;
		}
	}

	/// <summary>
	/// Pulls the rank art set for the item's template from ItemManager. A null result returns early
	/// and leaves everything as _Init blanked it.
	/// </summary>
	private void _DefaultRefresh()
	{
		if (ITEM_INSTANCE == null)
		{
			return;
		}
		ItemUIData uiData = BaseManager<ItemManager>.Instance.GetUIData(ITEM_INSTANCE.Template);
		if (uiData == null)
		{
			return;
		}
		// The rank's outline color is applied to the name label's effect further down.
		Color outlineColor = uiData.FONT_OUTLINE_COLOR;
		if (m_IconSprite != null)
		{
			// The atlas is picked per item before the sprite name, because the icon name is only
			// meaningful inside that atlas.
			m_IconSprite.atlas = UI_Atlas_EventHandler.INSTANCE.GetAtlasIcon(ITEM_INSTANCE);
			m_IconSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(ITEM_INSTANCE.Template, eItemInfoDataType.ICON);
		}
		if (m_RankBackSprite != null)
		{
			m_RankBackSprite.spriteName = uiData.BACK_IMAGE;
		}
		if (m_RankGradeOutLine != null)
		{
			m_RankGradeOutLine.spriteName = uiData.GRADE_OUTLINE;
		}
		if (m_RankGradeOutLineBig != null)
		{
			m_RankGradeOutLineBig.spriteName = uiData.GRADE_OUTLINE_BIG;
		}
		if (ITEM_INSTANCE.Template != null)
		{
			// Master-only items draw their grade on the master icon and label and hide the hero
			// icon; all other items do the reverse, so only one grade icon shows.
			if (ITEM_INSTANCE.Template.RestrictCategory == eItemRestrictCategory.ONLY_MASTER)
			{
				_RefreshRankIcon(bActiveHeroEquip: false);
				if (m_MasterEquipRankGradeIcon != null)
				{
					m_MasterEquipRankGradeIcon.spriteName = uiData.GRADE_ICON;
				}
				if (m_MasterEquipRankLabel != null)
				{
					BaseManager<GameSetting>.Instance.SetItemRankString(m_MasterEquipRankLabel, ITEM_INSTANCE.Template.ItemRank);
				}
			}
			else
			{
				_RefreshRankIcon(bActiveHeroEquip: true);
				if (m_RankGradeIcon != null)
				{
					m_RankGradeIcon.spriteName = uiData.GRADE_ICON;
				}
				if (m_RankLabel != null)
				{
					BaseManager<GameSetting>.Instance.SetItemRankString(m_RankLabel, ITEM_INSTANCE.Template.ItemRank);
				}
			}
		}
		if (m_ItemNameLabel != null)
		{
			// ItemManager returns a string key, which StringTable then turns into the text shown.
			string itemInfo = BaseManager<ItemManager>.Instance.GetItemInfo(ITEM_INSTANCE.Template, eItemInfoDataType.NAME);
			itemInfo = BaseManager<StringTable>.Instance.GetString(itemInfo);
			m_ItemNameLabel.text = itemInfo;
			m_ItemNameLabel.effectColor = outlineColor;
		}
		if (m_RankNameBarSprite != null)
		{
			m_RankNameBarSprite.spriteName = uiData.NAME_BAR_IMAGE;
		}
	}

	/// <summary>
	/// Toggles the component's enabled flag rather than the GameObject, so the two grade icons swap
	/// without deactivating their objects.
	/// </summary>
	private void _RefreshRankIcon(bool bActiveHeroEquip)
	{
		if (m_RankGradeIcon != null)
		{
			m_RankGradeIcon.enabled = bActiveHeroEquip;
		}
		if (m_MasterEquipRankGradeIcon != null)
		{
			m_MasterEquipRankGradeIcon.enabled = !bActiveHeroEquip;
		}
	}

	/// <summary>
	/// Equipment badges: picks the hero or master enhance badge, writes "+ N" to both labels, and
	/// swaps in the localized max text at the template's MAX_ENHANCE. It then shows the level as
	/// "Lv N", or the max text when LEVEL_DATA reports max, and toggles the lock badge from
	/// ITEM_LOCK.
	/// </summary>
	private void _WeaponRefresh()
	{
		if (ITEM_INSTANCE == null)
		{
			return;
		}
		if (ITEM_INSTANCE.Template != null)
		{
			if (ITEM_INSTANCE.Template.RestrictCategory == eItemRestrictCategory.ONLY_MASTER)
			{
				m_GridItemState.SetHeroEquip(bActiveHeroEquip: false);
			}
			else
			{
				m_GridItemState.SetHeroEquip(bActiveHeroEquip: true);
			}
		}
		// Both labels get the same text; only the badge activated by SetHeroEquip is visible.
		// Example: enhance level 7 gives "+ 7".
		if (m_GridItemState.enhanceLabel != null)
		{
			m_GridItemState.enhanceLabel.text = StringUtils.Append("+ ", ITEM_INSTANCE.ITEM_ENHANCE_LEVEL.ToString());
		}
		if (m_GridItemState.Master_enhanceLabel != null)
		{
			m_GridItemState.Master_enhanceLabel.text = StringUtils.Append("+ ", ITEM_INSTANCE.ITEM_ENHANCE_LEVEL.ToString());
		}
		// An exact match with the template cap replaces the number. Example: MAX_ENHANCE 15 and
		// level 15 gives "+ " followed by the ITEM_ENHANCE_MAX string.
		if (ITEM_INSTANCE.ITEM_ENHANCE_LEVEL == ITEM_INSTANCE.Template.MAX_ENHANCE)
		{
			if (m_GridItemState.enhanceLabel != null)
			{
				m_GridItemState.enhanceLabel.text = StringUtils.Append("+ ", BaseManager<StringTable>.Instance.GetString("ITEM_ENHANCE_MAX"));
			}
			if (m_GridItemState.Master_enhanceLabel != null)
			{
				m_GridItemState.Master_enhanceLabel.text = StringUtils.Append("+ ", BaseManager<StringTable>.Instance.GetString("ITEM_ENHANCE_MAX"));
			}
		}
		if (m_GridItemState.levelObject != null)
		{
			m_GridItemState.levelObject.SetActive(value: true);
		}
		if (m_GridItemState.levelLabel != null)
		{
			m_GridItemState.levelLabel.text = StringUtils.Append("Lv ", ITEM_INSTANCE.ItemLevel.ToString());
		}
		// Without LEVEL_DATA the numeric level set just above stays.
		if (ITEM_INSTANCE.LEVEL_DATA != null && ITEM_INSTANCE.LEVEL_DATA.IsMaxLevel(ITEM_INSTANCE.ItemLevel) && m_GridItemState.levelLabel != null)
		{
			m_GridItemState.levelLabel.text = StringUtils.Append("Lv ", BaseManager<StringTable>.Instance.GetString("ITEM_ENHANCE_MAX"));
		}
		// The lock badge follows ITEM_LOCK directly, both showing it and hiding it.
		if (m_GridItemState.lockObject != null)
		{
			m_GridItemState.lockObject.SetActive(ITEM_INSTANCE.ITEM_LOCK);
		}
	}

	/// <summary>
	/// Body, head and boots use the same badge steps as _WeaponRefresh: enhance badge choice, "+ N"
	/// or max text, level or max text, and lock state.
	/// </summary>
	private void _DefenseRefresh()
	{
		if (ITEM_INSTANCE == null)
		{
			return;
		}
		if (ITEM_INSTANCE.Template != null)
		{
			if (ITEM_INSTANCE.Template.RestrictCategory == eItemRestrictCategory.ONLY_MASTER)
			{
				m_GridItemState.SetHeroEquip(bActiveHeroEquip: false);
			}
			else
			{
				m_GridItemState.SetHeroEquip(bActiveHeroEquip: true);
			}
		}
		if (m_GridItemState.enhanceLabel != null)
		{
			m_GridItemState.enhanceLabel.text = StringUtils.Append("+ ", ITEM_INSTANCE.ITEM_ENHANCE_LEVEL.ToString());
		}
		if (m_GridItemState.Master_enhanceLabel != null)
		{
			m_GridItemState.Master_enhanceLabel.text = StringUtils.Append("+ ", ITEM_INSTANCE.ITEM_ENHANCE_LEVEL.ToString());
		}
		// The max-enhance text overrides the numeric "+ N" written just above when the cap is
		// reached.
		if (ITEM_INSTANCE.ITEM_ENHANCE_LEVEL == ITEM_INSTANCE.Template.MAX_ENHANCE)
		{
			if (m_GridItemState.enhanceLabel != null)
			{
				m_GridItemState.enhanceLabel.text = StringUtils.Append("+ ", BaseManager<StringTable>.Instance.GetString("ITEM_ENHANCE_MAX"));
			}
			if (m_GridItemState.Master_enhanceLabel != null)
			{
				m_GridItemState.Master_enhanceLabel.text = StringUtils.Append("+ ", BaseManager<StringTable>.Instance.GetString("ITEM_ENHANCE_MAX"));
			}
		}
		if (m_GridItemState.levelObject != null)
		{
			m_GridItemState.levelObject.SetActive(value: true);
		}
		if (m_GridItemState.levelLabel != null)
		{
			m_GridItemState.levelLabel.text = StringUtils.Append("Lv ", ITEM_INSTANCE.ItemLevel.ToString());
		}
		if (ITEM_INSTANCE.LEVEL_DATA != null && ITEM_INSTANCE.LEVEL_DATA.IsMaxLevel(ITEM_INSTANCE.ItemLevel) && m_GridItemState.levelLabel != null)
		{
			m_GridItemState.levelLabel.text = StringUtils.Append("Lv ", BaseManager<StringTable>.Instance.GetString("ITEM_ENHANCE_MAX"));
		}
		if (m_GridItemState.lockObject != null)
		{
			m_GridItemState.lockObject.SetActive(ITEM_INSTANCE.ITEM_LOCK);
		}
	}

	/// <summary>
	/// Ring and neck items use the same badge steps as weapons and armor.
	/// </summary>
	private void _AccRefresh()
	{
		if (ITEM_INSTANCE == null)
		{
			return;
		}
		if (ITEM_INSTANCE.Template != null)
		{
			if (ITEM_INSTANCE.Template.RestrictCategory == eItemRestrictCategory.ONLY_MASTER)
			{
				m_GridItemState.SetHeroEquip(bActiveHeroEquip: false);
			}
			else
			{
				m_GridItemState.SetHeroEquip(bActiveHeroEquip: true);
			}
		}
		if (m_GridItemState.enhanceLabel != null)
		{
			m_GridItemState.enhanceLabel.text = StringUtils.Append("+ ", ITEM_INSTANCE.ITEM_ENHANCE_LEVEL.ToString());
		}
		if (m_GridItemState.Master_enhanceLabel != null)
		{
			m_GridItemState.Master_enhanceLabel.text = StringUtils.Append("+ ", ITEM_INSTANCE.ITEM_ENHANCE_LEVEL.ToString());
		}
		if (ITEM_INSTANCE.ITEM_ENHANCE_LEVEL == ITEM_INSTANCE.Template.MAX_ENHANCE)
		{
			if (m_GridItemState.enhanceLabel != null)
			{
				m_GridItemState.enhanceLabel.text = StringUtils.Append("+ ", BaseManager<StringTable>.Instance.GetString("ITEM_ENHANCE_MAX"));
			}
			if (m_GridItemState.Master_enhanceLabel != null)
			{
				m_GridItemState.Master_enhanceLabel.text = StringUtils.Append("+ ", BaseManager<StringTable>.Instance.GetString("ITEM_ENHANCE_MAX"));
			}
		}
		if (m_GridItemState.levelObject != null)
		{
			m_GridItemState.levelObject.SetActive(value: true);
		}
		if (m_GridItemState.levelLabel != null)
		{
			m_GridItemState.levelLabel.text = StringUtils.Append("Lv ", ITEM_INSTANCE.ItemLevel.ToString());
		}
		if (ITEM_INSTANCE.LEVEL_DATA != null && ITEM_INSTANCE.LEVEL_DATA.IsMaxLevel(ITEM_INSTANCE.ItemLevel) && m_GridItemState.levelLabel != null)
		{
			m_GridItemState.levelLabel.text = StringUtils.Append("Lv ", BaseManager<StringTable>.Instance.GetString("ITEM_ENHANCE_MAX"));
		}
		if (m_GridItemState.lockObject != null)
		{
			m_GridItemState.lockObject.SetActive(ITEM_INSTANCE.ITEM_LOCK);
		}
	}

	/// <summary>
	/// Stones get only the level and lock badges; both enhance badges stay hidden from _Init.
	/// </summary>
	private void _StoneRefresh()
	{
		if (ITEM_INSTANCE == null)
		{
			return;
		}
		if (m_GridItemState.levelObject != null)
		{
			m_GridItemState.levelObject.SetActive(value: true);
		}
		if (m_GridItemState.levelLabel != null)
		{
			m_GridItemState.levelLabel.text = StringUtils.Append("Lv ", ITEM_INSTANCE.ItemLevel.ToString());
		}
		if (ITEM_INSTANCE.LEVEL_DATA != null && ITEM_INSTANCE.LEVEL_DATA.IsMaxLevel(ITEM_INSTANCE.ItemLevel) && m_GridItemState.levelLabel != null)
		{
			m_GridItemState.levelLabel.text = StringUtils.Append("Lv ", BaseManager<StringTable>.Instance.GetString("ITEM_ENHANCE_MAX"));
		}
		if (m_GridItemState.lockObject != null)
		{
			m_GridItemState.lockObject.SetActive(ITEM_INSTANCE.ITEM_LOCK);
		}
	}

	/// <summary>
	/// Enhance and master rank-up materials show a quantity badge. In SELECTED_MATERIAL a nonzero
	/// SelectedCount replaces the stack count: stack 10 with 3 selected shows "x3". In MATERIAL it
	/// is subtracted: "x7". Any other type shows "x10".
	/// </summary>
	private void _MaterialEnhanceRefresh()
	{
		if (ITEM_INSTANCE != null)
		{
			// Keeps bSELECTED in step with the item so the next _RefreshEquipMentSelectObject sees
			// the current selection.
			bSELECTED = ITEM_INSTANCE.MATERIAL_SELECTED;
			int count = ITEM_INSTANCE.Count;
			if (m_ItemDetailSelectedType == eItemDetailSelectedType.SELECTED_MATERIAL)
			{
				if (SelectedCount != 0)
				{
					count = SelectedCount;
				}
			}
			else if (m_ItemDetailSelectedType == eItemDetailSelectedType.MATERIAL)
			{
				if (SelectedCount != 0)
				{
					count -= SelectedCount;
					// This category marks selection on equipmentSelectObject, and both branches
					// set it from MATERIAL_SELECTED.
					if (m_GridItemState.equipmentSelectObject != null)
					{
						m_GridItemState.equipmentSelectObject.SetActive(ITEM_INSTANCE.MATERIAL_SELECTED);
					}
				}
				else if (m_GridItemState.equipmentSelectObject != null)
				{
					m_GridItemState.equipmentSelectObject.SetActive(ITEM_INSTANCE.MATERIAL_SELECTED);
				}
			}
			// Clears the rank labels that _DefaultRefresh filled; materials show only the grade
			// icon.
			if (m_MasterEquipRankLabel != null)
			{
				m_MasterEquipRankLabel.text = string.Empty;
			}
			if (m_RankLabel != null)
			{
				m_RankLabel.text = string.Empty;
			}
			// Hidden because this category uses equipmentSelectObject for its mark.
			if (m_GridItemState.materialSelectObject != null)
			{
				m_GridItemState.materialSelectObject.SetActive(value: false);
			}
			if (m_GridItemState.materialQuantityObject != null)
			{
				m_GridItemState.materialQuantityObject.SetActive(value: true);
			}
			if (m_GridItemState.materialQuantityLabel != null)
			{
				// Nothing clamps the result, so a SelectedCount above the stack in MATERIAL mode
				// prints a negative number, e.g. "x-2".
				m_GridItemState.materialQuantityLabel.text = $"x{count}";
			}
		}
	}

	/// <summary>
	/// Same count rules as _MaterialEnhanceRefresh, but the selection mark is materialSelectObject
	/// and equipmentSelectObject is forced off.
	/// </summary>
	private void _MaterialLevelUpRefresh()
	{
		if (ITEM_INSTANCE != null)
		{
			bSELECTED = ITEM_INSTANCE.MATERIAL_SELECTED;
			int count = ITEM_INSTANCE.Count;
			if (m_ItemDetailSelectedType == eItemDetailSelectedType.SELECTED_MATERIAL)
			{
				if (SelectedCount != 0)
				{
					count = SelectedCount;
				}
			}
			else if (m_ItemDetailSelectedType == eItemDetailSelectedType.MATERIAL)
			{
				if (SelectedCount != 0)
				{
					// Example: stack 25 with 5 chosen in MATERIAL mode leaves "x20".
					count -= SelectedCount;
					if (m_GridItemState.materialSelectObject != null)
					{
						m_GridItemState.materialSelectObject.SetActive(ITEM_INSTANCE.MATERIAL_SELECTED);
					}
				}
				else if (m_GridItemState.materialSelectObject != null)
				{
					m_GridItemState.materialSelectObject.SetActive(ITEM_INSTANCE.MATERIAL_SELECTED);
				}
			}
			if (m_MasterEquipRankLabel != null)
			{
				m_MasterEquipRankLabel.text = string.Empty;
			}
			if (m_RankLabel != null)
			{
				m_RankLabel.text = string.Empty;
			}
			// Turned off after _Init's helper may have shown it, so only materialSelectObject
			// marks this category.
			if (m_GridItemState.equipmentSelectObject != null)
			{
				m_GridItemState.equipmentSelectObject.SetActive(value: false);
			}
			if (m_GridItemState.materialQuantityObject != null)
			{
				m_GridItemState.materialQuantityObject.SetActive(value: true);
			}
			if (m_GridItemState.materialQuantityLabel != null)
			{
				m_GridItemState.materialQuantityLabel.text = $"x{count}";
			}
		}
	}

	/// <summary>
	/// Tickets and smith materials use the level-up material rules for count and mark, but keep the
	/// rank labels that _DefaultRefresh set.
	/// </summary>
	private void _MateriaSmithlRefresh()
	{
		if (ITEM_INSTANCE != null)
		{
			bSELECTED = ITEM_INSTANCE.MATERIAL_SELECTED;
			int count = ITEM_INSTANCE.Count;
			if (m_ItemDetailSelectedType == eItemDetailSelectedType.SELECTED_MATERIAL)
			{
				if (SelectedCount != 0)
				{
					count = SelectedCount;
				}
			}
			else if (m_ItemDetailSelectedType == eItemDetailSelectedType.MATERIAL)
			{
				if (SelectedCount != 0)
				{
					count -= SelectedCount;
					if (m_GridItemState.materialSelectObject != null)
					{
						m_GridItemState.materialSelectObject.SetActive(ITEM_INSTANCE.MATERIAL_SELECTED);
					}
				}
				else if (m_GridItemState.materialSelectObject != null)
				{
					m_GridItemState.materialSelectObject.SetActive(ITEM_INSTANCE.MATERIAL_SELECTED);
				}
			}
			if (m_GridItemState.equipmentSelectObject != null)
			{
				m_GridItemState.equipmentSelectObject.SetActive(value: false);
			}
			if (m_GridItemState.materialQuantityObject != null)
			{
				m_GridItemState.materialQuantityObject.SetActive(value: true);
			}
			if (m_GridItemState.materialQuantityLabel != null)
			{
				m_GridItemState.materialQuantityLabel.text = $"x{count}";
			}
		}
	}

	/// <summary>
	/// Costumes hide both enhance badges and show only level and lock. The method is public, so a
	/// caller can run it outside Refresh; it does not reset the other parts first.
	/// </summary>
	public void _CostumeRefresh()
	{
		if (ITEM_INSTANCE != null)
		{
			if (m_GridItemState.enhanceObject != null)
			{
				m_GridItemState.enhanceObject.SetActive(value: false);
			}
			if (m_GridItemState.Master_enhanceObject != null)
			{
				m_GridItemState.Master_enhanceObject.SetActive(value: false);
			}
			if (m_GridItemState.levelObject != null)
			{
				m_GridItemState.levelObject.SetActive(value: true);
			}
			if (m_GridItemState.levelLabel != null)
			{
				m_GridItemState.levelLabel.text = StringUtils.Append("Lv ", ITEM_INSTANCE.ItemLevel.ToString());
			}
			if (ITEM_INSTANCE.LEVEL_DATA != null && ITEM_INSTANCE.LEVEL_DATA.IsMaxLevel(ITEM_INSTANCE.ItemLevel) && m_GridItemState.levelLabel != null)
			{
				m_GridItemState.levelLabel.text = StringUtils.Append("Lv ", BaseManager<StringTable>.Instance.GetString("ITEM_ENHANCE_MAX"));
			}
			if (m_GridItemState.lockObject != null)
			{
				m_GridItemState.lockObject.SetActive(ITEM_INSTANCE.ITEM_LOCK);
			}
		}
	}

	/// <summary>
	/// Invokes CallFunc whatever the popup type is; with no item assigned the click does nothing.
	/// </summary>
	public void OnClickLeftItem()
	{
		if (ITEM_INSTANCE != null && CallFunc != null)
		{
			CallFunc(this);
		}
	}

	/// <summary>
	/// Spawns a fresh quantity popup and hands it this cell and the current item so the popup can
	/// work with both. A missing prefab, failed spawn or missing handler component stops the method
	/// quietly.
	/// </summary>
	public void CreateQuantityPopup()
	{
		GameObject chooseQuantityPopupPrefab = m_ChooseQuantityPopupPrefab;
		if (!(chooseQuantityPopupPrefab == null))
		{
			GameObject popupObject = NGUITools.AddChild(null, chooseQuantityPopupPrefab);
			if (!(popupObject == null))
			{
				m_Quantity_Eventhandler = popupObject.GetComponent<UI_Hero_Quantity_Choose_EventHandler>();
				if (m_Quantity_Eventhandler != null)
				{
					m_Quantity_Eventhandler.HeroGridItem = this;
					m_Quantity_Eventhandler.SelectedItemInstance = ITEM_INSTANCE;
				}
			}
		}
	}

	/// <summary>
	/// Opens item details. With popup type NONE it only invokes CallFunc. Otherwise it maps the sub
	/// type to a window template on the hero detail handler, reuses or replaces the open detail
	/// window, blocks input behind it and fills its slots according to the popup type.
	/// </summary>
	public void OnClickSelectItem()
	{
		if (ITEM_INSTANCE == null)
		{
			return;
		}
		if (m_ItemDetailPopupType == eItemDetailPopupType.NONE)
		{
			if (CallFunc != null)
			{
				CallFunc(this);
			}
			return;
		}
		// Stays null for sub types without a case or when no hero detail handler was found, and
		// the method then returns without opening anything.
		GameObject windowObject = null;
		switch (ITEM_INSTANCE.Template.ItemSubType)
		{
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
			if (m_HeroDetailEventHandler != null)
			{
				windowObject = m_HeroDetailEventHandler.WeaponWindowHandler.SelfObject;
				m_EquipWindowEventHandler = m_HeroDetailEventHandler.WeaponWindowHandler;
			}
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
			if (m_HeroDetailEventHandler != null)
			{
				windowObject = m_HeroDetailEventHandler.ArmorWindowHandler.SelfObject;
				m_EquipWindowEventHandler = m_HeroDetailEventHandler.ArmorWindowHandler;
			}
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
			if (m_HeroDetailEventHandler != null)
			{
				windowObject = m_HeroDetailEventHandler.ACCWindowHandler.SelfObject;
				m_EquipWindowEventHandler = m_HeroDetailEventHandler.ACCWindowHandler;
			}
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
			if (m_HeroDetailEventHandler != null)
			{
				windowObject = m_HeroDetailEventHandler.HavanaStoneWindowHandler.SelfObject;
				m_EquipWindowEventHandler = m_HeroDetailEventHandler.HavanaStoneWindowHandler;
			}
			break;
		// For enhance materials the handler is taken from the component on the material window's
		// own object.
		case eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_ENHANCE:
			if (m_HeroDetailEventHandler != null)
			{
				windowObject = m_HeroDetailEventHandler.MaterialWindowHandler.SelfObject;
				m_EquipWindowEventHandler = m_HeroDetailEventHandler.ArmorWindowHandler;
				m_EquipWindowEventHandler = windowObject.GetComponent<UI_Hero_Select_ItemInfo_EventHandler>();
			}
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_MATERIAL_LEVELUP:
			if (m_HeroDetailEventHandler != null)
			{
				windowObject = m_HeroDetailEventHandler.MaterialWindowHandler.SelfObject;
				m_EquipWindowEventHandler = m_HeroDetailEventHandler.MaterialWindowHandler;
			}
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_PARTS_LEVEL_DOWN_DEFENSE_TICKET:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_WEAPON:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ARMOR:
		case eItemSubTypeData.E_ITEM_SUB_TYPE_SMITH_MATERIAL_ACC:
			if (m_HeroDetailEventHandler != null)
			{
				windowObject = m_HeroDetailEventHandler.MaterialWindowHandler.SelfObject;
				m_EquipWindowEventHandler = m_HeroDetailEventHandler.MaterialWindowHandler;
			}
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME:
			if (m_HeroDetailEventHandler != null)
			{
				windowObject = m_HeroDetailEventHandler.CostumeWindowHandler.SelfObject;
				m_EquipWindowEventHandler = m_HeroDetailEventHandler.CostumeWindowHandler;
			}
			break;
		}
		if (windowObject == null)
		{
			return;
		}
		GameObject detailObject = null;
		// Reuses the open window when its EquipWindowType matches the one just picked; otherwise
		// destroys it and instantiates a copy of the template under DetailViewPos. Example: a
		// weapon window is open and a ring is clicked, so the weapon window is destroyed and an
		// accessory window is created.
		if (m_HeroDetailEventHandler.SelectedEquipEventHandler == null || m_HeroDetailEventHandler.SelectedEquipEventHandler.EquipWindowType != m_EquipWindowEventHandler.EquipWindowType)
		{
			if (m_HeroDetailEventHandler.SelectedEquipEventHandler != null)
			{
				UnityEngine.Object.Destroy(m_HeroDetailEventHandler.SelectedEquipEventHandler.SelfObject);
			}
			GameObject parent = null;
			if (m_HeroDetailEventHandler != null)
			{
				parent = m_HeroDetailEventHandler.DetailViewPos;
			}
			detailObject = NGUITools.AddChild(parent, windowObject);
			// The new window's handler is stored on the hero detail handler, so the next click can
			// compare types and reuse it.
			m_HeroDetailEventHandler.SelectedEquipEventHandler = detailObject.GetComponent<UI_Hero_Select_ItemInfo_EventHandler>();
		}
		else
		{
			detailObject = m_HeroDetailEventHandler.SelectedEquipEventHandler.SelfObject;
		}
		if (detailObject == null)
		{
			return;
		}
		if (m_HeroDetailEventHandler != null)
		{
			// Turns the blocker on before the window is filled.
			m_HeroDetailEventHandler.OnActiveBlock(true);
		}
		UI_Hero_Select_ItemInfo_EventHandler selectedEquipEventHandler = m_HeroDetailEventHandler.SelectedEquipEventHandler;
		if (selectedEquipEventHandler == null)
		{
			return;
		}
		switch (m_ItemDetailPopupType)
		{
		// Shows the clicked item only in the right slot.
		case eItemDetailPopupType.RIGHT_POPUP:
			selectedEquipEventHandler.SetUseRight(CHARACTER_INSTANCE_DATA, ITEM_INSTANCE);
			selectedEquipEventHandler.SetRightItem(ITEM_INSTANCE);
			selectedEquipEventHandler.RefreshMainItem();
			break;
		// Puts the item in the left slot, then calls the hero detail tab action matching the
		// window's type before redrawing.
		case eItemDetailPopupType.LEFT_POPUP:
			selectedEquipEventHandler.SetUseLeft(CHARACTER_INSTANCE_DATA, ITEM_INSTANCE);
			selectedEquipEventHandler.SetLeftItem(ITEM_INSTANCE);
			if (m_HeroDetailEventHandler != null)
			{
				switch (selectedEquipEventHandler.EquipWindowType)
				{
				case eEquipWindowType.EQUIP_WINDOW_WEAPON:
					m_HeroDetailEventHandler.OnClickWeapon();
					break;
				case eEquipWindowType.EQUIP_WINDOW_ARMOR:
					m_HeroDetailEventHandler.OnClickArmor();
					break;
				case eEquipWindowType.EQUIP_WINDOW_ACC:
					m_HeroDetailEventHandler.OnClickAcc();
					break;
				case eEquipWindowType.EQUIP_WINDOW_HAVANASTONE:
					m_HeroDetailEventHandler.OnclickStone();
					break;
				case eEquipWindowType.EQUIP_WINDOW_MATERIAL:
					m_HeroDetailEventHandler.OnClickMaterial();
					break;
				case eEquipWindowType.EQUIP_WINDOW_COSTUME:
					m_HeroDetailEventHandler.OnClickCostume();
					break;
				}
			}
			selectedEquipEventHandler.RefreshMainItem();
			break;
		// Compares against the piece of the same sub type the character has equipped: equipped on
		// the left, clicked on the right. With nothing equipped it falls back to the right slot
		// only. This mode needs CHARACTER_INSTANCE_DATA to be set.
		case eItemDetailPopupType.DOUBLE_POPUP:
		{
			ItemInstanceInfo partItem = CHARACTER_INSTANCE_DATA.GetPartItem(ITEM_INSTANCE.Template.ItemSubType);
			if (partItem != null)
			{
				selectedEquipEventHandler.SetUseLeftAndRight(CHARACTER_INSTANCE_DATA, partItem, ITEM_INSTANCE);
				selectedEquipEventHandler.SetRightItem(ITEM_INSTANCE);
				selectedEquipEventHandler.SetLeftItem(partItem);
			}
			else
			{
				selectedEquipEventHandler.SetUseRight(CHARACTER_INSTANCE_DATA, ITEM_INSTANCE);
				selectedEquipEventHandler.SetRightItem(ITEM_INSTANCE);
			}
			selectedEquipEventHandler.RefreshMainItem();
			break;
		}
		}
	}

	/// <summary>
	/// Shows the up arrow when this cell's item scores higher than the given item. A null argument
	/// hides both arrows; a different sub type returns and leaves the arrows as they were. The down
	/// arrow is never shown here.
	/// </summary>
	public void CompareStat_To_GridItem(ItemInstanceInfo _CompareItemInfo)
	{
		if (_CompareItemInfo == null)
		{
			if (m_GridItemState.statUpObject != null)
			{
				m_GridItemState.statUpObject.SetActive(value: false);
			}
			if (m_GridItemState.statDownObject != null)
			{
				m_GridItemState.statDownObject.SetActive(value: false);
			}
			return;
		}
		eItemSubTypeData itemSubType = ITEM_INSTANCE.Template.ItemSubType;
		if (itemSubType != _CompareItemInfo.Template.ItemSubType)
		{
			return;
		}
		GrowTemplateData normalData = ITEM_INSTANCE.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
		GrowTemplateData compareNormalData = _CompareItemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
		GrowTemplateData levelData = ITEM_INSTANCE.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
		GrowTemplateData compareLevelData = _CompareItemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
		GrowTemplateData reinforceData = ITEM_INSTANCE.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
		GrowTemplateData compareReinforceData = _CompareItemInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
		// Base stat plus level growth, scaled by reinforce growth read as a percent. Example:
		// normal 100, level 20, reinforce 10 gives 120 × 1.1 = 132.
		float damage = (normalData.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + levelData.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)) * (1f + 0.01f * reinforceData.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE));
		float compareDamage = (compareNormalData.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + compareLevelData.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)) * (1f + 0.01f * compareReinforceData.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE));
		float defense = (normalData.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + levelData.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1f + 0.01f * reinforceData.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE));
		float compareDefense = (compareNormalData.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + compareLevelData.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1f + 0.01f * compareReinforceData.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE));
		float score = 0f;
		float compareScore = 0f;
		switch (itemSubType)
		{
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
			// Weapon score is damage × (1 + attack speed%) × (1 + crit% × crit damage%). Example:
			// damage 132, speed 10, crit 20, crit damage 150 gives 132 × 1.1 × 1.3 = 188.76.
			score = damage * (1f + (normalData.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED) + levelData.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED)) * 0.01f) * (1f + (normalData.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI) + levelData.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI)) * 0.01f * (normalData.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE) + levelData.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE)) * 0.01f);
			compareScore = compareDamage * (1f + (compareNormalData.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED) + compareLevelData.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED)) * 0.01f) * (1f + (compareNormalData.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI) + compareLevelData.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI)) * 0.01f * (compareNormalData.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE) + compareLevelData.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE)) * 0.01f);
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
			// Body score multiplies defense by HP × 0.01 and by (1 + CC resist%). Example: defense
			// 50, HP 200, resist 10 gives 50 × 2 × 1.1 = 110.
			score = defense * ((normalData.GetValue(eGrowStatusType.ITEM_BASE_HP) + levelData.GetValue(eGrowStatusType.ITEM_BASE_HP)) * 0.01f) * (1f + (normalData.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) + levelData.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)) * 0.01f);
			compareScore = compareDefense * ((compareNormalData.GetValue(eGrowStatusType.ITEM_BASE_HP) + compareLevelData.GetValue(eGrowStatusType.ITEM_BASE_HP)) * 0.01f) * (1f + (compareNormalData.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) + compareLevelData.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)) * 0.01f);
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
			// Boots scale defense by (1 + evade%). Example: defense 80, evade 5 gives 84.
			score = defense * (1f + (normalData.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE) + levelData.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE)) * 0.01f);
			compareScore = compareDefense * (1f + (compareNormalData.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE) + compareLevelData.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE)) * 0.01f);
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
			// Head items scale defense by (1 + ENHANCE_PER_ATK%) from the same growth data.
			score = defense * (1f + (normalData.GetValue(eGrowStatusType.ENHANCE_PER_ATK) + levelData.GetValue(eGrowStatusType.ENHANCE_PER_ATK)) * 0.01f);
			compareScore = compareDefense * (1f + (compareNormalData.GetValue(eGrowStatusType.ENHANCE_PER_ATK) + compareLevelData.GetValue(eGrowStatusType.ENHANCE_PER_ATK)) * 0.01f);
			break;
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
		{
			// Necklaces compare only the first growth entry. If both items lead with different
			// stat types, both scores stay 0 and the tie branch decides.
			GrowTemplateData growTemplate = ITEM_INSTANCE.ITEM_GROWTEMPLATE;
			GrowTemplateData compareGrowTemplate = _CompareItemInfo.ITEM_GROWTEMPLATE;
			stGrowValue growValue = growTemplate.VALUES[0];
			stGrowValue compareGrowValue = compareGrowTemplate.VALUES[0];
			if (growValue.statusType == compareGrowValue.statusType)
			{
				score = growTemplate.GetValue(growValue.statusType);
				compareScore = compareGrowTemplate.GetValue(compareGrowValue.statusType);
			}
			break;
		}
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
		{
			// Rings follow the same first-entry rule as necklaces.
			GrowTemplateData growTemplate = ITEM_INSTANCE.ITEM_GROWTEMPLATE;
			GrowTemplateData compareGrowTemplate = _CompareItemInfo.ITEM_GROWTEMPLATE;
			stGrowValue growValue = growTemplate.VALUES[0];
			stGrowValue compareGrowValue = compareGrowTemplate.VALUES[0];
			if (growValue.statusType == compareGrowValue.statusType)
			{
				score = growTemplate.GetValue(growValue.statusType);
				compareScore = compareGrowTemplate.GetValue(compareGrowValue.statusType);
			}
			break;
		}
		case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
			// Stones are scored by the formula table from the grow template alone, with no extra
			// argument.
			score = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.AUTO_EQUIP_HAVANASTONE, ITEM_INSTANCE.ITEM_GROWTEMPLATE, null);
			compareScore = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.AUTO_EQUIP_HAVANASTONE, _CompareItemInfo.ITEM_GROWTEMPLATE, null);
			break;
		}
		// A tie includes sub types with no case and mismatched rings or necklaces, where both
		// scores are 0. It falls back to ItemManager's sub-stat value, and only a strictly higher
		// value shows the up arrow.
		if (score == compareScore)
		{
			float subStatValue = BaseManager<ItemManager>.Instance.GetSubStatValue(ITEM_INSTANCE, ITEM_INSTANCE.ITEM_GROWTEMPLATE);
			float compareSubStatValue = BaseManager<ItemManager>.Instance.GetSubStatValue(_CompareItemInfo, _CompareItemInfo.ITEM_GROWTEMPLATE);
			bool isSubStatBetter = subStatValue > compareSubStatValue;
			if (m_GridItemState.statUpObject != null)
			{
				m_GridItemState.statUpObject.SetActive(isSubStatBetter);
			}
			if (m_GridItemState.statDownObject != null)
			{
				m_GridItemState.statDownObject.SetActive(value: false);
			}
		}
		else
		{
			// Strictly greater shows the up arrow; a lower score hides it.
			bool isBetter = score > compareScore;
			if (m_GridItemState.statUpObject != null)
			{
				m_GridItemState.statUpObject.SetActive(isBetter);
			}
			if (m_GridItemState.statDownObject != null)
			{
				m_GridItemState.statDownObject.SetActive(value: false);
			}
		}
	}
}
