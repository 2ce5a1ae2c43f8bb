/*
 * Drives the hero detail screen. It switches between an equipment page and a costume page and
 * keeps the selected character tree index and equipment tab in sync with the child page handlers.
 * It also rebuilds the equipped-item slots for the selected character. Setting SELECT_TREEINDEX
 * reloads the character data and pushes it into both page handlers and the character info handler,
 * while setting SELECT_TAB refreshes only the current page. OnEnable syncs the page toggles and
 * runs Refresh, which refreshes the page, the slots, the info panel and the red-point badges in
 * that order. Button handlers open the sell, resolution and auto-equip windows, and a one-frame
 * deferred action can be reserved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_HeroDetail_EventHandler : CacheObject
{
	/// <summary>
	/// Set to the instance in Awake and OnEnable. OnDisable clears it only after passing its early
	/// return, so it stays set when UIManager or the lobby character trigger is null at that point.
	/// </summary>
	public static UI_HeroDetail_EventHandler HERO_DETAIL_EVENTHANDLER = null;

	/// <summary>
	/// Root object shown and hidden by SetActive; OnEnable forces it active if it was off.
	/// </summary>
	[SerializeField]
	private GameObject m_Body;

	/// <summary>
	/// CurrentPageHandler chooses between the two page handlers from m_ePageType. Both page
	/// handlers and both select handlers receive this object as PARENT_HANDLER in Awake.
	/// </summary>
	[Header("[Main Event Handler]")]
	[SerializeField]
	private UI_Hero_EquipPage_EventHandler m_EquipPageEventHandler;
	[SerializeField]
	private UI_Hero_EquipCostumePage_EventHandler m_EquipCostumePageEventHandler;
	[SerializeField]
	private UI_Hero_CharInfo_EventHandler m_charInfoEventHandler;

	/// <summary>
	/// Slot anchors for each equippable part. GetEquipItem clears an anchor's children and adds one
	/// grid item for the equipped piece. In Awake, the weapon and boots anchors also supply the
	/// UISprite components whose sprite names are set from class info.
	/// </summary>
	[Header("[EquipItem Pos]")]
	[SerializeField]
	private GameObject m_EquipItem_Weapon_Pos;
	[SerializeField]
	private GameObject m_EquipItem_Neck_Pos;
	[SerializeField]
	private GameObject m_EquipItem_Ring_Pos;
	[SerializeField]
	private GameObject m_EquipItem_Head_Pos;
	[SerializeField]
	private GameObject m_EquipItem_Body_Pos;
	[SerializeField]
	private GameObject m_EquipItem_Boots_Pos;
	[SerializeField]
	private GameObject m_EquipItem_Havana_Pos;

	[Header("[Costume Pos]")]
	[SerializeField]
	private GameObject m_EquipCostume_Pos;

	/// <summary>
	/// Item info windows exposed only through the read-only properties below; this class does not
	/// open them itself.
	/// </summary>
	[Header("[Select ItemInfo Event Handler]")]
	[SerializeField]
	private UI_Hero_Select_ItemInfo_EventHandler m_WeaponEquipWindowEventHandler;
	[SerializeField]
	private UI_Hero_Select_ItemInfo_EventHandler m_ArmorEquipWindowEventHandler;
	[SerializeField]
	private UI_Hero_Select_ItemInfo_EventHandler m_ACCEquipWindowEventHandler;
	[SerializeField]
	private UI_Hero_Select_ItemInfo_EventHandler m_HavanaStoneEquipWindowEventHandler;
	[SerializeField]
	private UI_Hero_Select_ItemInfo_EventHandler m_MaterialWindowEventHandler;
	[SerializeField]
	private UI_Hero_Select_ItemInfo_EventHandler m_CostumeWindowEventHandler;

	/// <summary>
	/// CURRENT_TAB_LIST picks the equip or costume tab list by page type. m_listPageTypeTab maps
	/// each page toggle to its page type for OnEnable and OnChangePage.
	/// </summary>
	[Header("[Toggle Button]")]
	[SerializeField]
	private List<stTabInfo> m_listEquipTabList;
	[SerializeField]
	private List<stTabInfo> m_listCostumeTabList;
	[SerializeField]
	private List<stPageTabInfo> m_listPageTypeTab;

	/// <summary>
	/// The auto-equip popup prefab is used both to spawn the popup and, through its component on
	/// the prefab itself, to answer IsCanAutoEquip.
	/// </summary>
	[Header("[Etc Button]")]
	[SerializeField]
	private GameObject m_AutoEquip_Prefab;
	[SerializeField]
	private UI_Hero_Item_Select_EventHandler m_SelectSellEventHandler;
	[SerializeField]
	private UI_Hero_Item_Select_EventHandler m_SelectResolutionEventHandler;

	[Header("[Etc...]")]
	[SerializeField]
	private UIToggle detailInfoToggle = null;
	[SerializeField]
	private GameObject m_FoldButton = null;
	[SerializeField]
	private GameObject m_UnfoldButton = null;
	[SerializeField]
	private TweenPosition detailInfoTweenPosion1 = null; //달려있는 TweenPosition중 EquipStatInfo쪽 TweenPosition을 넣어준다.
	[SerializeField]
	private TweenPosition detailInfoTweenPosion2 = null; //달려있는 TweenPosition중 EquipInfo쪽 TweenPosition 을 넣어준다.

	[SerializeField]
	private UIPanel m_PopupListGrid = null;
	[SerializeField]
	private GameObject m_DetailViewPos = null;

	/// <summary>
	/// Input blocker toggled by OnActiveBlock; OnEnable always turns it off.
	/// </summary>
	[SerializeField]
	private GameObject m_Blocker = null;

	[Header("[Costume]")]
	[SerializeField]
	private UI_PageChanger m_PageChanger = null;

	/// <summary>
	/// Each badge object is paired with a RedPointConvenience below, which is obtained lazily on
	/// the first badge refresh.
	/// </summary>
	[Header("[RedPoint]")]
	[SerializeField]
	private GameObject m_ItemTabRedPoint = null;
	[SerializeField]
	private GameObject m_CostumeTabRedPoint = null;
	[SerializeField]
	private GameObject m_WeaponTabRedPoint = null;
	[SerializeField]
	private GameObject m_DefenceTabRedPoint = null;
	[SerializeField]
	private GameObject m_AccTabRedPoint = null;
	[SerializeField]
	private GameObject m_HavanaTabRedPoint = null;
	[SerializeField]
	private GameObject m_AutoEquipRedPoint = null;
	[SerializeField]
	private GameObject m_Costume_CosutmeTabRedPoint = null;

	/// <summary>
	/// Handles filled by reference through ConvenienceManager.GetOrCreateRedPoint. Each stays null
	/// until its badge refresh runs with the matching badge object assigned.
	/// </summary>
	private RedPointConvenience m_ItemTabRedPointConvenience = null;
	private RedPointConvenience m_CostumeTabRedPointConvenience = null;
	private RedPointConvenience m_WeaponTabRedPointConvenience = null;
	private RedPointConvenience m_DefenceTabRedPointConvenience = null;
	private RedPointConvenience m_AccTabRedPointConvenience = null;
	private RedPointConvenience m_HavanaTabRedPointConvenience = null;
	private RedPointConvenience m_AutoEquipRedPointConvenience = null;
	private RedPointConvenience m_Costume_CostumeTabRedPointConvenience = null;
	 
	[System.Serializable]
	public struct stPageTabInfo
	{
		public eHeroDetailPageType ePageType;
		public UIToggle ToggleBtn;
	}

	[System.Serializable]
	public struct stTabInfo
	{
		public eHeroDetailSelectTab eTabType;
		public UIToggle ToggleBtn;
	}

	/// <summary>
	/// Any page type other than E_EQUIP_ITEM selects the costume tab list, whereas
	/// CurrentPageHandler returns null for an unknown type. The property is re-read on every
	/// access, including inside loops.
	/// </summary>
	private List<stTabInfo> CURRENT_TAB_LIST
	{
		get
		{
			if(PAGE_TYPE == eHeroDetailPageType.E_EQUIP_ITEM)
				return m_listEquipTabList;
			else
				return m_listCostumeTabList;
		}
	}

	private eHeroDetailPageType m_ePageType;

	/// <summary>
	/// Character tree indices cycled by the left and right buttons. Array order sets the navigation
	/// order, and both ends wrap around.
	/// </summary>
	private int[] m_arrCharacterTreeIndex = new int[] { 1, 101, 201 };

	/// <summary>
	/// The setter only stores the value; it neither refreshes the page nor drives the page changer,
	/// unlike OnChangeItemPage and OnChangeCostumePage.
	/// </summary>
	public eHeroDetailPageType PAGE_TYPE
	{
		get { return m_ePageType; }
		set { m_ePageType = value;}
	}

	/// <summary>
	/// Requires a page type that CurrentPageHandler resolves, since its result is used without a
	/// null check.
	/// </summary>
	public void SlotRefresh()
	{
		CurrentPageHandler.SlotRefresh();
	}

	public UI_Hero_Item_Select_EventHandler SelectSellEventHandler
	{
		get { return m_SelectSellEventHandler; }
	}

	public UI_Hero_Item_Select_EventHandler SelectResolutionEventHandler
	{
		get { return m_SelectResolutionEventHandler; }
	}

	/// <summary>
	/// Returns the equip page for E_EQUIP_ITEM, the costume page for E_EQUIP_COSTUME, and null for
	/// any other value. RefreshEquipPage and the click handlers test for null, but _SetToggles and
	/// the page change handlers use the result directly.
	/// </summary>
	public UI_Hero_EquipPage_EventHandler CurrentPageHandler
	{
		get 
		{
			if(m_ePageType == eHeroDetailPageType.E_EQUIP_ITEM)
				return m_EquipPageEventHandler;
			else if(m_ePageType == eHeroDetailPageType.E_EQUIP_COSTUME)
				return m_EquipCostumePageEventHandler;
			return null;
		}
	}

	public GameObject DetailViewPos
	{
		get {return m_DetailViewPos; }
	}

	/// <summary>
	/// The currently open item info window. OnDisable destroys its SelfObject, and the tab buttons
	/// close it when it is a material window.
	/// </summary>
	UI_Hero_Select_ItemInfo_EventHandler m_SelectedEquipEventHandler = null;
	public UI_Hero_Select_ItemInfo_EventHandler SelectedEquipEventHandler
	{
		get { return m_SelectedEquipEventHandler; }
		set { m_SelectedEquipEventHandler = value; }
	}

	public UI_Hero_Select_ItemInfo_EventHandler WeaponWindowHandler
	{
		get { return m_WeaponEquipWindowEventHandler; }
	}
	
	public UI_Hero_Select_ItemInfo_EventHandler ArmorWindowHandler
	{
		get { return m_ArmorEquipWindowEventHandler; }
	}

	public UI_Hero_Select_ItemInfo_EventHandler ACCWindowHandler
	{
		get { return m_ACCEquipWindowEventHandler; }
	}

	public UI_Hero_Select_ItemInfo_EventHandler HavanaStoneWindowHandler
	{
		get { return m_HavanaStoneEquipWindowEventHandler; }
	}

	public UI_Hero_Select_ItemInfo_EventHandler MaterialWindowHandler
	{
		get { return m_MaterialWindowEventHandler; }
	}

	public UI_Hero_Select_ItemInfo_EventHandler CostumeWindowHandler
	{
		get { return m_CostumeWindowEventHandler; }
	}

	/// <summary>
	/// Wires the parent link into the four children before other code calls them. When no sprites
	/// were assigned, it falls back to the UISprite components on the weapon and boots anchors. It
	/// then registers the static instance.
	/// </summary>
	private void Awake()
	{
		m_SelectSellEventHandler.PARENT_HANDLER = this;
		m_SelectResolutionEventHandler.PARENT_HANDLER = this;
		m_EquipPageEventHandler.PARENT_HANDLER = this;
		m_EquipCostumePageEventHandler.PARENT_HANDLER = this;
		if(m_WeaponSprite == null && m_EquipItem_Weapon_Pos != null)
		{
			m_WeaponSprite = m_EquipItem_Weapon_Pos.GetComponent<UISprite>();
		}

		if(m_PartsSprite == null && m_EquipItem_Boots_Pos != null)
		{
			m_PartsSprite = m_EquipItem_Boots_Pos.GetComponent<UISprite>();
		}
		HERO_DETAIL_EVENTHANDLER = this;
	}

	/// <summary>
	/// Forwards the mode to both page handlers, not only the current one, so the page that is not
	/// shown already has the same mode when the user switches to it.
	/// </summary>
	protected eEquipGridMode m_eGridMode;
	public eEquipGridMode GRID_MODE
	{
		get { return m_eGridMode; }
		set
		{
			m_eGridMode = value;

			if(m_EquipPageEventHandler != null)
			{
				m_EquipPageEventHandler.ChangeGridMode(m_eGridMode);
			}

			if(m_EquipCostumePageEventHandler != null)
			{
				m_EquipCostumePageEventHandler.ChangeGridMode(m_eGridMode);
			}
		}
	}

	/// <summary>
	/// Every assignment reloads character data through _RefreshCharacter, even when the value is
	/// unchanged.
	/// </summary>
	public int SELECT_TREEINDEX
	{
		get { return m_nSelectTreeIndex; }
		set 
		{ 
			m_nSelectTreeIndex = value;
			_RefreshCharacter();
		}
	}

	/// <summary>
	/// Every assignment refreshes the current page, which copies this tab into it.
	/// _RefreshCharacter also reads this value for the equip page.
	/// </summary>
	public eHeroDetailSelectTab SELECT_TAB
	{
		get { return m_SelectTab; }
		set 
		{
			m_SelectTab = value;
			RefreshEquipPage();
		}
	}

	/// <summary>
	/// -1 matches none of the tree indices, so the left and right buttons do nothing until a real
	/// index is assigned. Until then, _RefreshCharacter queries character data with -1.
	/// </summary>
	private int m_nSelectTreeIndex = -1;
	private eHeroDetailSelectTab m_SelectTab = eHeroDetailSelectTab.TAB_WEAPON;

	private CharacterInstanceData m_charInstanceData = null;

	private UISprite m_WeaponSprite = null;
	private UISprite m_PartsSprite = null;

	public void SetActive(bool isActive)
	{
		m_Body.SetActive(isActive);
	}

	private void Start()
	{
	}

	/// <summary>
	/// The toggle whose page type equals m_ePageType is turned on and every other one is turned
	/// off, so the page tabs match the stored page before Refresh rebuilds the page, slots, info
	/// panel and badges.
	/// </summary>
	void OnEnable()
	{
		OnActiveBlock(false);
		HERO_DETAIL_EVENTHANDLER = this;
		if(!m_Body.activeSelf)
			m_Body.SetActive(true);
		SetFoldButtonState();
		for(int i = 0; i < m_listPageTypeTab.Count; ++i)
		{
			if(m_listPageTypeTab[i].ePageType == m_ePageType)
            {
				m_listPageTypeTab[i].ToggleBtn.Set(true, true);
			}
			else
			{
				m_listPageTypeTab[i].ToggleBtn.Set(false, true);
			}
		}
		Refresh();
	}

	/// <summary>
	/// Always drops the character data and destroys any open item info window. The rest resets the
	/// lobby camera, closes the detail info panel and clears the static instance. It runs only when
	/// both the UIManager instance and the lobby character trigger exist.
	/// </summary>
	void OnDisable()
	{
		DeleteCurrentCharacter();
		if(m_SelectedEquipEventHandler != null)
			Destroy(m_SelectedEquipEventHandler.SelfObject);
		if(BaseManager<UIManager>.Instance == null || LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER == null)
			return;
		// Searches the scene on each call; a missing stage handler only skips the camera reset.
		UI_Lobby_Stage_EventHandler lobbyStageEventHandler = (UI_Lobby_Stage_EventHandler)FindObjectOfType(typeof(UI_Lobby_Stage_EventHandler));
		if(lobbyStageEventHandler != null)
			lobbyStageEventHandler.ChangeDefaultCamera();

		RefreshDetailInfo();
		HERO_DETAIL_EVENTHANDLER = null;

	}
	
	void OnDestroy() 
	{
		DeleteCurrentCharacter();
	}

	public void DeleteCurrentCharacter()
	{
		m_charInstanceData = null;
	}

	/// <summary>
	/// The page refreshes first so that SELECT_TAB reaches the page handler. Character data and
	/// slots come next. Then the info panel refreshes, using the INSTANCE_DATA that
	/// _RefreshCharacter just assigned, and the badges come last.
	/// </summary>
	public void Refresh()
	{
		RefreshEquipPage();
		_RefreshCharacter();
		RefreshCharInfo();
		RefreshRedPoint();
	}

	public void RefreshSelect()
	{
		m_SelectSellEventHandler.CloseWindow();
		m_SelectResolutionEventHandler.CloseWindow();
	}

	/// <summary>
	/// Pushes SELECT_TAB into the current page, shows and refreshes it, and resets its grid drag
	/// amount without an update. SlotRefresh then runs on the same page.
	/// </summary>
	public void RefreshEquipPage()
	{
		if(CurrentPageHandler == null)
			return;
		CurrentPageHandler.SELECT_TAB = SELECT_TAB;
		CurrentPageHandler.SelfObject.SetActive(true);
		CurrentPageHandler.Refresh();
		if(CurrentPageHandler.GetGridView() != null)
		{
			CurrentPageHandler.GetGridView().ResetDragAmountNoUpdate();
		}
		SlotRefresh();
	}

	public void RefreshCharInfo()
	{
		if(m_charInfoEventHandler != null)
			m_charInfoEventHandler.Refresh();
	}

	/// <summary>
	/// The anchor is always cleared first, so a null item leaves the slot empty. The prefab comes
	/// from the equip page handler even for the costume anchor. The new grid item receives the
	/// item, the current character and the left-side detail popup type.
	/// </summary>
	void GetEquipItem(ItemInstanceInfo iteminstanceinfo,GameObject _Pos)
	{
		NGUITools.DestroyChildren(_Pos.transform);
		GameObject _Prefab = null;
		if(iteminstanceinfo == null)
		{
			return;
		}

		if (m_EquipPageEventHandler != null)
		{
			_Prefab = m_EquipPageEventHandler.GetEquipSimpleObject();
		}

		GameObject _Object = NGUITools.AddChild(_Pos, _Prefab);
		Hero_Item_GridItem _item = _Object.GetComponent<Hero_Item_GridItem>();

		if(_item != null)
		{
			_item.ITEM_INSTANCE = iteminstanceinfo;
			_item.CHARACTER_INSTANCE_DATA = m_charInstanceData;
            _item.DETAIL_POPUP_TYPE = eItemDetailPopupType.LEFT_POPUP;
		}

	}

	/// <summary>
	/// Redraws one slot from the current character's equipped item for that part. Parts without a
	/// case, or without an anchor assigned, are ignored. m_charInstanceData must be non-null;
	/// _RefreshCharacter ensures this before it calls here.
	/// </summary>
	public void RefreshTargetPart(eItemSubTypeData equipItemPart)
	{
		switch (equipItemPart)
		{
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
				if (m_EquipItem_Weapon_Pos != null)
				{
					ItemInstanceInfo _weaponItem = m_charInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
					GetEquipItem(_weaponItem, m_EquipItem_Weapon_Pos);
				}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
				if (m_EquipItem_Neck_Pos != null)
				{
					ItemInstanceInfo _neckItem = m_charInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK);
					GetEquipItem(_neckItem, m_EquipItem_Neck_Pos);
				}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
				if (m_EquipItem_Ring_Pos != null)
				{
					ItemInstanceInfo _ringItem = m_charInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING);
					GetEquipItem(_ringItem, m_EquipItem_Ring_Pos);
				}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
				if (m_EquipItem_Head_Pos != null)
				{
					ItemInstanceInfo _headItem = m_charInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD);
					GetEquipItem(_headItem, m_EquipItem_Head_Pos);
				}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
				if (m_EquipItem_Body_Pos != null)
				{
					ItemInstanceInfo _bodyItem = m_charInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY);
					GetEquipItem(_bodyItem, m_EquipItem_Body_Pos);
				}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
				if (m_EquipItem_Boots_Pos != null)
				{
					ItemInstanceInfo _BootsItem = m_charInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);
					GetEquipItem(_BootsItem, m_EquipItem_Boots_Pos);
				}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
				if(m_EquipItem_Havana_Pos != null)
                {
					ItemInstanceInfo _HavanaItem = m_charInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);
					GetEquipItem(_HavanaItem, m_EquipItem_Havana_Pos);
				}
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME:
				if(m_EquipCostume_Pos != null)
				{
					ItemInstanceInfo _pCostumeItem = m_charInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME);
					GetEquipItem(_pCostumeItem, m_EquipCostume_Pos);
				}
				break;
		}
	}

	/// <summary>
	/// Looks up the character for SELECT_TREEINDEX and, when one is found, hands it to both pages
	/// and the info handler. The equip page gets the current SELECT_TAB, while the costume page is
	/// always set to TAB_COSTUME. When no character is found, the slots and the page data keep
	/// whatever they held before.
	/// </summary>
	void _RefreshCharacter()
	{
		m_charInstanceData =  BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(SELECT_TREEINDEX);
		if(m_charInstanceData == null)
		{
			return;
		}

		// The class id is cast through int to eCharacterClass, and that enum's name is the key for
		// the class info lookup. Enum names must therefore match the class info keys.
		eCharacterClass eClass = (eCharacterClass)(int)m_charInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
		CharacterClassInfo classInfo = BaseManager<CharacterManager>.Instance.GetClassInfo(eClass.ToString());

		if(m_EquipPageEventHandler != null)
		{
			m_EquipPageEventHandler.INSTANCE_DATA = m_charInstanceData;
			m_EquipPageEventHandler.PARENT_HANDLER = this;
			m_EquipPageEventHandler.SELECT_TAB = SELECT_TAB;
		}
		if(m_EquipCostumePageEventHandler != null)
		{
			m_EquipCostumePageEventHandler.INSTANCE_DATA = m_charInstanceData;
			m_EquipCostumePageEventHandler.PARENT_HANDLER = this;
			m_EquipCostumePageEventHandler.SELECT_TAB = eHeroDetailSelectTab.TAB_COSTUME;
		}

		// The weapon and boots slots first restyle their background sprite from class info; a null
		// name keeps the current sprite.
		if(m_EquipItem_Weapon_Pos != null)
		{
			if(m_WeaponSprite != null && classInfo != null)
			{
				string pSpriteName = classInfo.GetString(eCharacterClassInfo.WEAPON);
				if(pSpriteName != null)
				{
					m_WeaponSprite.spriteName = pSpriteName;
				}
			}
			RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
		}

		if(m_EquipItem_Neck_Pos != null)
		{
			RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK);
		}

		if(m_EquipItem_Ring_Pos != null)
		{
			RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING);
		}

		if(m_EquipItem_Head_Pos != null)
		{
			RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD);
		}

		if(m_EquipItem_Body_Pos != null)
		{
			RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY);
		}

		if(m_EquipItem_Boots_Pos != null)
		{
			if(m_PartsSprite != null && classInfo != null)
			{
				string pSpriteName = classInfo.GetString(eCharacterClassInfo.PARTS);
				if(pSpriteName != null)
				{
					m_PartsSprite.spriteName = pSpriteName;
				}
			}
			RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);
		}

		if(m_EquipItem_Havana_Pos != null)
        {
			RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);
		}

		if(m_EquipCostume_Pos != null)
		{
			RefreshTargetPart(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME);
		}

		if(null != m_charInfoEventHandler)
		{
			m_charInfoEventHandler.INSTANCE_DATA = m_charInstanceData;
			m_charInfoEventHandler.PARENT_HANDLER = this;
		}
	}

	/// <summary>
	/// Turns the detail info toggle off if it is on, resets both tweens to their beginning, and
	/// then syncs the fold buttons.
	/// </summary>
	public void RefreshDetailInfo()
	{
		if(detailInfoToggle.value)
		{
			detailInfoToggle.value = false;
			detailInfoTweenPosion1.ResetToBeginning();
			detailInfoTweenPosion2.ResetToBeginning();
		}
		SetFoldButtonState();
	}

	/// <summary>
	/// The fold button shows while the toggle is off and the unfold button while it is on; either
	/// button may be unassigned.
	/// </summary>
	public void SetFoldButtonState()
	{
		if(detailInfoToggle == null)
			return;
		
		if(m_FoldButton != null)
			m_FoldButton.SetActive(!detailInfoToggle.value);
		
		if(m_UnfoldButton != null)
			m_UnfoldButton.SetActive(detailInfoToggle.value);
	}

	/// <summary>
	/// Closes the resolution window and any open item info windows before opening sell, so only one
	/// selection window is up. Sell opens with no item list.
	/// </summary>
	public void OnClickSelectSell()
	{
		m_SelectResolutionEventHandler.CloseWindow();

		if(SelectedEquipEventHandler != null)
			SelectedEquipEventHandler.CloseAllWindow();

		if(CurrentPageHandler == null)
			return;
		m_SelectSellEventHandler.ShowWindow(null);
	}
	
	/// <summary>
	/// Switches the current page's grid items to the resolution type before opening the window with
	/// the page's listed items.
	/// </summary>
	public void OnClickSelectResolution()
	{
		m_SelectSellEventHandler.CloseWindow();

		if(SelectedEquipEventHandler != null)
			SelectedEquipEventHandler.CloseAllWindow();

		if(CurrentPageHandler == null)
			return;
		
		CurrentPageHandler.GRIDITEM_TYPE = eEquipGridItemType.SELECT_RESOLUTION;
		
		m_SelectResolutionEventHandler.ShowWindow(CurrentPageHandler.ListedItem);
	}

	/// <summary>
	/// Needs character data and a prefab. The popup is built by PopupManager and initialised with
	/// the character and this handler.
	/// </summary>
	public void OnClickAutoEquipButton()
	{
		if (m_charInstanceData == null)
			return;

		if(m_AutoEquip_Prefab == null)
		{
			return;
		}

		GameObject _obj = BaseManager<PopupManager>.Instance.MakePopupObject(m_AutoEquip_Prefab);
		
		if(_obj != null)
		{
			UI_Hero_AutoEquipItem_Popup_EventHandler _eventHandler = _obj.GetComponent<UI_Hero_AutoEquipItem_Popup_EventHandler>();
			if(_eventHandler != null)
			{
				_eventHandler.Init(m_charInstanceData,this);
			}
		}
	}

	/// <summary>
	/// Setting the tab refreshes the page before the toggles are synced. Only a material item
	/// window is closed, and other item windows stay open. The armor, accessory, costume and stone
	/// buttons follow the same pattern, while OnClickMaterial closes nothing.
	/// </summary>
	public void OnClickWeapon()
	{
		SELECT_TAB = eHeroDetailSelectTab.TAB_WEAPON;
		_SetToggles(SELECT_TAB);
		if( SelectedEquipEventHandler != null )
		{
			if( SelectedEquipEventHandler.EquipWindowType == eEquipWindowType.EQUIP_WINDOW_MATERIAL )
				SelectedEquipEventHandler.CloseAllWindow();
		}
	}

	public void OnClickArmor()
	{
		SELECT_TAB = eHeroDetailSelectTab.TAB_ARMOR;
		_SetToggles(SELECT_TAB);
		if( SelectedEquipEventHandler != null )
		{
			if( SelectedEquipEventHandler.EquipWindowType == eEquipWindowType.EQUIP_WINDOW_MATERIAL )
				SelectedEquipEventHandler.CloseAllWindow();
		}
	}

	public void OnClickAcc()
	{
		SELECT_TAB = eHeroDetailSelectTab.TAB_ACC;
		_SetToggles(SELECT_TAB);
		if( SelectedEquipEventHandler != null )
		{
			if( SelectedEquipEventHandler.EquipWindowType == eEquipWindowType.EQUIP_WINDOW_MATERIAL )
				SelectedEquipEventHandler.CloseAllWindow();
		}
	}

	//데코 변경.
	public void OnClickCostume()
	{
		SELECT_TAB = eHeroDetailSelectTab.TAB_COSTUME;
		_SetToggles(SELECT_TAB);
		if( SelectedEquipEventHandler != null )
		{
			if( SelectedEquipEventHandler.EquipWindowType == eEquipWindowType.EQUIP_WINDOW_MATERIAL )
				SelectedEquipEventHandler.CloseAllWindow();
		}
	}

    /// <summary>
    /// Only one action can be pending. A second ReserveAction before the next frame replaces the
    /// first and starts another coroutine. The first coroutine to resume runs the newer action and
    /// clears the field, and the second then finds null and exits.
    /// </summary>
    private System.Action m_reservedAction = null;
    public void ReserveAction(System.Action actionReserve)
    {
        m_reservedAction = actionReserve;
        StartCoroutine(ReserveAction());
    }
    private IEnumerator ReserveAction()
    {
        // Waits one frame, so the action runs on the frame after it was reserved.
        yield return null;
        if (m_reservedAction == null)
            yield break;

		m_reservedAction();
		m_reservedAction = null;
    }

    public void OnclickStone()
	{
		SELECT_TAB = eHeroDetailSelectTab.TAB_HAVANASTONE;
		_SetToggles(SELECT_TAB);
		if( SelectedEquipEventHandler != null )
		{
			if( SelectedEquipEventHandler.EquipWindowType == eEquipWindowType.EQUIP_WINDOW_MATERIAL )
				SelectedEquipEventHandler.CloseAllWindow();
		}
	}

	public void OnClickMaterial()
	{
		SELECT_TAB = eHeroDetailSelectTab.TAB_MATERIAL;
		_SetToggles(SELECT_TAB);
	}

	/// <summary>
	/// The matching toggle is switched on through Set, while the others have their value written
	/// directly. UIToggle.current is then reset to null, so code reading it sees no sender until
	/// the next toggle event. Finally, the grid's drag amount is reset without an update.
	/// </summary>
	void _SetToggles(eHeroDetailSelectTab selectTab)
	{
		for(int i = 0; i < CURRENT_TAB_LIST.Count; ++i)
		{
			stTabInfo tabInfo = CURRENT_TAB_LIST[i];
			if(tabInfo.ToggleBtn != null)
			{
				if(selectTab == tabInfo.eTabType)
				{
					tabInfo.ToggleBtn.Set(true, true);
				}
				else
				{
					tabInfo.ToggleBtn.value = false;
				}
			}
		}
		UIToggle.current = null;

		if(CurrentPageHandler.GetGridView() != null)
		{
			CurrentPageHandler.GetGridView().ResetDragAmountNoUpdate();
		}
	}

	/// <summary>
	/// Finds the current index in the array and moves one step back, wrapping from the first entry
	/// to the last. With {1, 101, 201} and SELECT_TREEINDEX 1, position 0 wraps to 201; from 101 it
	/// goes to 1. The setter reloads the character before the lobby view moves, and an index not in
	/// the array does nothing.
	/// </summary>
	public void OnClickLeftButton()
	{
		if(m_arrCharacterTreeIndex.Length <= 1)
			return;
		int nId = -1;
		for ( int i = 0; i < m_arrCharacterTreeIndex.Length; ++i )
		{
			if ( m_arrCharacterTreeIndex[i] == SELECT_TREEINDEX )
			{
				nId = i;
				break;
			}
		}
		if( nId == -1 )
		{
			return;
		}
		if(nId == 0)
		{
			SELECT_TREEINDEX = (int)m_arrCharacterTreeIndex[m_arrCharacterTreeIndex.Length-1];
		}
		else
		{
			SELECT_TREEINDEX = (int)m_arrCharacterTreeIndex[nId-1];
		}
		if( LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER == null )
			return;
		LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.MoveTetailView( SELECT_TREEINDEX );
	}

	/// <summary>
	/// Mirror of OnClickLeftButton, one step forward. From 201 at the last position it wraps to 1,
	/// and from 1 it goes to 101.
	/// </summary>
	public void OnClickRightButton()
	{
		if(m_arrCharacterTreeIndex.Length <= 1)
			return;
		int nId = -1;
		for ( int i = 0; i < m_arrCharacterTreeIndex.Length; ++i )
		{
			if ( m_arrCharacterTreeIndex[i] == SELECT_TREEINDEX )
			{
				nId = i;
				break;
			}
		}
		if( nId == -1 )
		{
			return;
		}

		if(nId == m_arrCharacterTreeIndex.Length-1)
		{
			SELECT_TREEINDEX = (int)m_arrCharacterTreeIndex[0];
		}
		else
		{
			SELECT_TREEINDEX = (int)m_arrCharacterTreeIndex[nId+1];
		}
		if( LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER == null )
			return;
		LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.MoveTetailView( SELECT_TREEINDEX );
	}

	/// <summary>
	/// Reacts only when a toggle turns on, and acts on the page tab that raised the event. When
	/// switching to the item page while its tab is the costume tab, the tab is restored from
	/// whichever equip tab toggle is still on. When switching to the costume page, the tab is
	/// forced to TAB_COSTUME. SELECT_TAB then takes the page's tab, which refreshes the page, and
	/// the page is refreshed once more.
	/// </summary>
	public void OnChangePage()
    {
		if(false == UIToggle.current.value)
			return;

		if(null == m_listPageTypeTab)
			return;

		for (int i = 0; i < m_listPageTypeTab.Count; ++i)
        {
			if(m_listPageTypeTab[i].ToggleBtn == UIToggle.current)
            {
				m_ePageType = m_listPageTypeTab[i].ePageType;
				m_PageChanger.Change((UI_PageChanger.ePageType)m_ePageType);
				if (m_ePageType == eHeroDetailPageType.E_EQUIP_ITEM && CurrentPageHandler.SELECT_TAB == eHeroDetailSelectTab.TAB_COSTUME)
                {
					if (m_EquipPageEventHandler != null && m_EquipPageEventHandler.SELECT_TAB == eHeroDetailSelectTab.TAB_COSTUME)
					{
						for (int nIdx = 0; nIdx < m_listEquipTabList.Count; ++nIdx)
						{
							if (m_listEquipTabList[nIdx].ToggleBtn == null)
								continue;

							if(m_listEquipTabList[nIdx].ToggleBtn.value)
                            {
								CurrentPageHandler.SELECT_TAB = m_listEquipTabList[nIdx].eTabType;
								break;
							}
						}
					}
				}
				else if (m_ePageType == eHeroDetailPageType.E_EQUIP_COSTUME && CurrentPageHandler.SELECT_TAB != eHeroDetailSelectTab.TAB_COSTUME)
                {
					CurrentPageHandler.SELECT_TAB = eHeroDetailSelectTab.TAB_COSTUME;
                }
				SELECT_TAB = CurrentPageHandler.SELECT_TAB;
				CurrentPageHandler.Refresh();
				break;
			}
        }
    }

	/// <summary>
	/// Both direct page switches skip the tab reconciliation in OnChangePage and take whatever tab
	/// the target page handler already holds.
	/// </summary>
	public void OnChangeCostumePage()
    {
		m_ePageType = eHeroDetailPageType.E_EQUIP_COSTUME;
		if (m_PageChanger != null)
			m_PageChanger.Change((UI_PageChanger.ePageType)m_ePageType);
		SELECT_TAB = CurrentPageHandler.SELECT_TAB;
		CurrentPageHandler.Refresh();
	}
	public void OnChangeItemPage()
    {
		m_ePageType = eHeroDetailPageType.E_EQUIP_ITEM;
		if (m_PageChanger != null)
			m_PageChanger.Change((UI_PageChanger.ePageType)m_ePageType);
		SELECT_TAB = CurrentPageHandler.SELECT_TAB;
		CurrentPageHandler.Refresh();
	}

	/// <summary>
	/// Does nothing when no page handler matches the page type.
	/// </summary>
	public void AddVirtualItemInFront(ItemInstanceInfo newItem)
	{
		if(CurrentPageHandler == null)
			return;
		CurrentPageHandler.AddVirtualItemInFront(newItem);
	}

	public void OnActiveBlock(bool bActive)
	{
		if(m_Blocker != null)
		{
			m_Blocker.SetActive(bActive);
		}
	}

	/// <summary>
	/// Queries the component on the prefab asset rather than on a spawned popup, so no popup is
	/// opened to get the answer. Returns false when there is no prefab or no component.
	/// </summary>
	public bool IsCanAutoEquip()
	{
		
		if(m_AutoEquip_Prefab == null)
		{
			return false;
		}
		
		UI_Hero_AutoEquipItem_Popup_EventHandler _eventHandler = m_AutoEquip_Prefab.GetComponent<UI_Hero_AutoEquipItem_Popup_EventHandler>();
		bool _bFind = false;
		if(_eventHandler != null)
		{
			_bFind = _eventHandler.IsCanAutoEquip();
		}

		return _bFind;
	}

    #region RedPoint
    /// <summary>
    /// Each badge refresh obtains its handle once and then mirrors IsOn onto the badge object; a
    /// missing badge object skips both steps. Every handle uses the owner key
    /// UI_HeroDetail_EventHandler together with a per-badge name and type.
    /// </summary>
    private void RefreshRedPoint()
    {
		_RefreshItemRedPoint();
		_RefreshCostumeRedPoint();
		_RefreshWeaponRedPoint();
		_RefreshDefenceRedPoint();
		_RefreshAccRedPoint();
		_RefreshHavanaRedPoint();
		_RefreshAutoEquipRedPoint();
		_RefreshCostume_CostumeTabRedPoint();
	}

    private void _RefreshItemRedPoint()
    {
		if (m_ItemTabRedPoint == null)
			return;
		if (m_ItemTabRedPointConvenience == null)
			BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_ItemTabRedPointConvenience, "UI_HeroDetail_EventHandler", eHeroEquipMentRedPointName.HeroEquipItemRedPoint.ToString(), eRedPointType.HERO_EQUIP_EQUIPMENT);
		
		if (m_ItemTabRedPointConvenience != null)
			m_ItemTabRedPoint.SetActive(m_ItemTabRedPointConvenience.IsOn());
	}

    private void _RefreshCostumeRedPoint()
    {
		if (m_CostumeTabRedPoint == null)
			return;
		if (m_CostumeTabRedPointConvenience == null)
			BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_CostumeTabRedPointConvenience, "UI_HeroDetail_EventHandler", eHeroEquipMentRedPointName.HeroEquipCostumeRedPoint.ToString(), eRedPointType.HERO_EQUIP_COSTUME);

		if (m_CostumeTabRedPointConvenience != null)
			m_CostumeTabRedPoint.SetActive(m_CostumeTabRedPointConvenience.IsOn());
	}

	private void _RefreshWeaponRedPoint()
    {
		if (m_WeaponTabRedPoint == null)
			return;
		if (m_WeaponTabRedPointConvenience == null)
			BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_WeaponTabRedPointConvenience, "UI_HeroDetail_EventHandler", eHeroEquipMentRedPointName.HeroEquipWeaponRedPoint.ToString(), eRedPointType.HERO_EQUIP_WEAPON);

		if (m_WeaponTabRedPointConvenience != null)
			m_WeaponTabRedPoint.SetActive(m_WeaponTabRedPointConvenience.IsOn());
	}

	private void _RefreshDefenceRedPoint()
    {
		if (m_DefenceTabRedPoint == null)
			return;
		if (m_DefenceTabRedPointConvenience == null)
			BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_DefenceTabRedPointConvenience, "UI_HeroDetail_EventHandler", eHeroEquipMentRedPointName.HeroEquipDefenceRedPoint.ToString(), eRedPointType.HERO_EQUIP_DEFENCE);

		if (m_DefenceTabRedPointConvenience != null)
			m_DefenceTabRedPoint.SetActive(m_DefenceTabRedPointConvenience.IsOn());
	}

	private void _RefreshAccRedPoint()
    {
		if (m_AccTabRedPoint == null)
			return;
		if (m_AccTabRedPointConvenience == null)
			BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_AccTabRedPointConvenience, "UI_HeroDetail_EventHandler", eHeroEquipMentRedPointName.HeroEquipAccRedPoint.ToString(), eRedPointType.HERO_EQUIP_ACC);

		if (m_AccTabRedPointConvenience != null)
			m_AccTabRedPoint.SetActive(m_AccTabRedPointConvenience.IsOn());
	}

	private void _RefreshHavanaRedPoint()
    {
		if (m_HavanaTabRedPoint == null)
			return;
		if (m_HavanaTabRedPointConvenience == null)
			BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_HavanaTabRedPointConvenience, "UI_HeroDetail_EventHandler", eHeroEquipMentRedPointName.HeroEquipHavanaStoneRedPoint.ToString(), eRedPointType.HERO_EQUIP_HAVANA);

		if (m_HavanaTabRedPointConvenience != null)
			m_HavanaTabRedPoint.SetActive(m_HavanaTabRedPointConvenience.IsOn());
	}

	private void _RefreshAutoEquipRedPoint()
    {
		if (m_AutoEquipRedPoint == null)
			return;
		if (m_AutoEquipRedPointConvenience == null)
			BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_AutoEquipRedPointConvenience, "UI_HeroDetail_EventHandler", eHeroEquipMentRedPointName.HeroEquipAutoEquipRedPoint.ToString(), eRedPointType.HERO_EQUIP_AUTO);

		if (m_AutoEquipRedPointConvenience != null)
			m_AutoEquipRedPoint.SetActive(m_AutoEquipRedPointConvenience.IsOn());
	}

	private void _RefreshCostume_CostumeTabRedPoint()
    {
		if (m_Costume_CosutmeTabRedPoint == null)
			return;
		// Shares the HERO_EQUIP_COSTUME type with the costume page tab badge but registers under
		// its own name.
		if (m_Costume_CostumeTabRedPointConvenience == null)
			BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_Costume_CostumeTabRedPointConvenience, "UI_HeroDetail_EventHandler", eHeroEquipMentRedPointName.HeroCostume_CostumeTabRedPoint.ToString(), eRedPointType.HERO_EQUIP_COSTUME);

		if (m_Costume_CostumeTabRedPointConvenience != null)
			m_Costume_CosutmeTabRedPoint.SetActive(m_Costume_CostumeTabRedPointConvenience.IsOn());
	}
    #endregion

    /// <summary>
    /// Opens the equipment book as a stacked UI, with LoadEquipmentBook as the callback once it is
    /// shown.
    /// </summary>
    public void PreviewEquipment()
    {
		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Equipment_Book, eUIPriority.Pf_Ui_Priority_1, LoadEquipmentBook);
    }

	private void LoadEquipmentBook(GameObject uiObject, object[] paramData)
    {
		//상단 메뉴창이나 리스트에선 조회가 안되서 선택창으로 캐릭터 정보를 받아오도록 수정.
		CharacterCreateEventHandler.INSTANCE.Reset();

		// Reads the user's stored SelectTreeIndex, not this screen's SELECT_TREEINDEX. Indices 1,
		// 101 and 201 each map to their own select type, and any other value falls back to the
		// type used for 1.
		int selectTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;

		eCharacterCreateSelectType selectType = eCharacterCreateSelectType.NONE;
		switch (selectTreeIndex)
        {
			case 1:
				selectType = eCharacterCreateSelectType.KEI;
				break;
			case 101:
				selectType = eCharacterCreateSelectType.IRENE;
				break;
			case 201:
				selectType = eCharacterCreateSelectType.LEAH;
				break;
			default:
				selectType = eCharacterCreateSelectType.KEI;
				break;
		}
		// Reset runs first, then the character is made and selected with default parts.
		CharacterCreateEventHandler.INSTANCE.MakeCharacter(selectType);
		CharacterCreateEventHandler.INSTANCE.SelectCharacter(selectType, eCharacterCreatePartsType.DEFAULT);
	}

}
