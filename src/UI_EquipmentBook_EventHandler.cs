/*
 * Drives the equipment book screen: a grid of equipment templates filtered by main tab, grade sub
 * tab and the selected character class, where clicking a cell tries the item on a preview
 * character through CharacterCreateEventHandler. OnEnable resets tabs and selection, hides lobby
 * elements and calls _Refresh, which rebuilds the pooled grid through _UpdateGridItemList.
 * OnClickItemGrid keeps the selection in RecentItemTemplate, the item clicked last, and
 * EquipItemTemplateList, earlier picks still worn, and marks cells RECENT_SELECTED or SELECTED to
 * match. Switching character recreates the preview and unequips everything before the grid is
 * rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;

//===================================================
//UI_EquipmentBook_EventHandler
//===================================================
public class UI_EquipmentBook_EventHandler : CacheObject
{
	#region Variables
	#region private	
	[System.NonSerialized] // Warrning :: RecentItemTemplate aka ~ "Cross Reference"
	private EquipItemTemplate			RecentItemTemplate;
	/// <summary>
	/// Earlier picks that stay equipped on the preview; together with RecentItemTemplate it holds
	/// at most one template per item subtype, because picking a template drops any earlier one of
	/// the same subtype.
	/// </summary>
	private List<EquipItemTemplate> 	m_EquipItemTemplateList;
	/// <summary>
	/// Grid type of the items currently tried on; picking a cell of another type first unequips
	/// everything through CleanSelectGrid.
	/// </summary>
	private eEquipBookGridType			m_CurShowingGridType;

	#region NGUI Panel & Grid
	[SerializeField]
	private UIPanel						m_Panel;

	[SerializeField]
	private UIScrollView				m_ScrollView;

	[SerializeField]
	private UIGrid						m_Grid;

	[SerializeField]
	private GameObject					m_GridItemPrefab;
	#endregion

	#region [Left Handler]
	[Header("[Left Handler]")]
	[SerializeField]
	private EquipmentBook_Info_Eventhandler m_EquipmentBookInfoEventHandler;

	[SerializeField]
	private UISprite					m_LeftViewIconSprite;

	[SerializeField]
	private EquipmentBook_SelectCharacter_EventHandler 	m_EquipmentBookSelectCharacterEventHandler;
	#endregion
	
	#region [DetailInfo]
	[Header("[DetailInfo]")]
	[SerializeField]
	private TweenPosition				m_DetailInfoTweenPosion_1;
	[SerializeField]
	private TweenPosition				m_DetailInfoTweenPosion_2;
	[SerializeField]
	private	TweenAlpha					m_DetailInfoTweenAlpha;
	[SerializeField]
	private UIToggle					m_DetailInoToggle;
	#endregion

	// Tab
	private eMainTab					m_eMainTab;
	private	eSubTab						m_eSubTab		= eSubTab.Grade6;
	private UI_Lobby_Stage_EventHandler	m_lobbyeventHandler;

	[SerializeField]
	private List<UIToggle>				m_MainTabList	= new List<UIToggle>();
	[SerializeField]
	private List<UIToggle>				m_SubTabList	= new List<UIToggle>();

	/// <summary>
	/// Pool of cells made from m_GridItemPrefab; cells are reused by index, and surplus ones are
	/// only deactivated, never destroyed.
	/// </summary>
	private List<EquipmentBook_GridItem> m_EquipmentBookGridItemList = new List<EquipmentBook_GridItem>();
	#endregion

	#region public
	public List<EquipItemTemplate>		EquipItemTemplateList
	{
		get
		{
			// Created on first access, so callers never see null.
			if(m_EquipItemTemplateList == null) 
			{
				m_EquipItemTemplateList = new List<EquipItemTemplate>();
			}

			return m_EquipItemTemplateList;
		}
	}
	#endregion
	#endregion
	
	#region UI Calls
	void OnEnable()
	{
		// 가이드 몬스터 hide
		m_lobbyeventHandler	= GameObject.FindObjectOfType<UI_Lobby_Stage_EventHandler>();
		// The found handler is cached so OnDisable can reactivate the same object.
		if (m_lobbyeventHandler != null) m_lobbyeventHandler.gameObject.SetActive(false);

		// 기사단 플래그 hide
		if (BaseManager<ClientGuildManager>.Instance.MyGuildFlag != null)
		{
			BaseManager<ClientGuildManager>.Instance.MyGuildFlag.SelfObject.SetActive(false);
		}

		// Selection is not kept between openings; both the recent pick and the stored picks start
		// empty.
		RecentItemTemplate = null;
		EquipItemTemplateList.Clear();

		m_eMainTab  = eMainTab.Weapon;
		m_eSubTab	= eSubTab.Grade6;

		// init tab
		for(int i = 0, max = m_MainTabList.Count; i < max ; i++)
		{
			// Main tab toggle i stands for eMainTab value i, so with Weapon (0) only the first
			// toggle is on.
			m_MainTabList[i].Set( ((int)m_eMainTab == i) ? true : false, false);
		}

		for(int i = 0, max = m_SubTabList.Count; i < max; i++)
		{
			// eSubTab starts at 1, so toggle i is on when m_eSubTab equals i + 1; the default
			// Grade6 turns on the toggle at index 5.
			m_SubTabList[i].Set( ((int)m_eSubTab == (i + 1)) ? true : false, false);
		}

		_InitDetailInfo();
		_InitLeftView();
		m_EquipmentBookSelectCharacterEventHandler.Init();

		// The info panel stays hidden until a cell is picked.
		RefreshEquipmentBookInfo(null, false);

		_Refresh();
	}

	void OnDisable()
	{
		// Reverses OnEnable: the lobby object found there is shown again, and the guild flag only
		// when the player still has a guild.
		if (m_lobbyeventHandler != null) m_lobbyeventHandler.SelfObject.SetActive(true);

		// 기사단 플래그 show
		if (BaseManager<ClientGuildManager>.Instance.IsGuildExist() &&
			BaseManager<ClientGuildManager>.Instance.MyGuildFlag != null)
		{
			BaseManager<ClientGuildManager>.Instance.MyGuildFlag.SelfObject.SetActive(true);
		}
	}
	#endregion
	
	#region Init
	private void _InitDetailInfo()
	{
		// Returns the detail toggle and the three tweens to their starting values, so the detail
		// view is in its starting state on each opening.
		m_DetailInoToggle.Set(false, true);
		m_DetailInfoTweenPosion_1.ResetToBeginning();
		m_DetailInfoTweenPosion_2.ResetToBeginning();
		m_DetailInfoTweenAlpha.ResetToBeginning();

		m_DetailInfoTweenPosion_1.value 	= m_DetailInfoTweenPosion_1.from;
		m_DetailInfoTweenPosion_2.value 	= m_DetailInfoTweenPosion_2.from;
		m_DetailInfoTweenAlpha.value 		= m_DetailInfoTweenAlpha.from;
	}

	private void _InitLeftView()
	{
		// 해당 스크립트로 들어왔을 경우에는 캐릭터를 원위치 시켜놓고 Left Icon Sprite 는 비활성화 시켜둔다.
		if (CharacterCreateEventHandler.INSTANCE != null)
		{
			CharacterCreateEventHandler.INSTANCE.MoveMainCharacterPos(false);
		}

		m_LeftViewIconSprite.gameObject.SetActive(false);
	}
	#endregion // Init

	#region OnClick 
	public void OnClickToggle()
	{
		// 비활성화된 Toggle OnClick의 경우
		if ( UIToggle.current.value == false ) return;

		// Button On Click은 Active 된 상태에서 들어온다.
		for(int i = 0, max = m_MainTabList.Count; i < max ; i++)
		{
			// The index becomes the tab value directly; if several toggles in a list report true,
			// the last one wins.
			if ( m_MainTabList[i].value == true ) 
			{
				m_eMainTab	= (eMainTab)i;
			}
		}

		for(int i = 0, max = m_SubTabList.Count; i < max ; i++)
		{
			if ( m_SubTabList[i].value == true )
			{
				// Plus one because eSubTab starts at Grade1 = 1.
				m_eSubTab	= (eSubTab)(i + 1);
			}
		}

		_Refresh();
	}
	#endregion

	#region Refresh
	private void _Refresh()
	{
		// update grid items
		_UpdateGridItemList();

		m_Grid.Reposition();

		// The panel position and clip offset are set back to fixed values, so the list is shown
		// from the same scroll position after every refresh.
		m_Panel.transform.localPosition 	= new Vector3(0f, -18.2f, 0f);
		m_Panel.clipOffset					= new Vector2(-4f, -9.8f);
	}

	private void _ShowCharacterItemView(EquipItemTemplate equipItemTemplate)
	{
		switch(m_eMainTab)
		{
			case eMainTab.Weapon:	//무기
			case eMainTab.Defense:	//방어구
				//무기&방어구일때, 전신 로비사진; 
				if (equipItemTemplate != null ) {
					if ( (equipItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY ) ||
							(equipItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS) || 
							(equipItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD ) ||
							(equipItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON)
						 )
					{
						// 캐릭터 원위치
						CharacterCreateEventHandler.INSTANCE.MoveMainCharacterPos(false);

						// Left Icon Sprite  Off
						m_LeftViewIconSprite.gameObject.SetActive(false);
					}
				}
				break;
			case eMainTab.Acc:		//장신구
			case eMainTab.Stone:	//환혼석
				//장신구&환혼석일때, 상의 로비사진; 상의 & 팔을 포함 
				CharacterCreateEventHandler.INSTANCE.MoveMainCharacterPos(true);

				// Left Icon Sprite 표기
				if ( equipItemTemplate != null ) 
				{
					if ( (equipItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING		) ||
						 (equipItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK		) || 
						 (equipItemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE)
					   )
					{
						m_LeftViewIconSprite.gameObject.SetActive(true);
						m_LeftViewIconSprite.atlas = UI_Atlas_EventHandler.INSTANCE.GetAtlasIcon(equipItemTemplate);
						m_LeftViewIconSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(equipItemTemplate, eItemInfoDataType.ICON);
					}
					else
					{
						m_LeftViewIconSprite.gameObject.SetActive(false);
					}
				}
				break;
		}
	}

	/// <summary>
	/// OnClickItemGrid
	/// </summary>
	/// <param name="gridItem"></param>
	private void OnClickItemGrid(EquipmentBook_GridItem gridItem)
	{
		if ( gridItem == null ) {
			return;
		}

		// [Error Check]  캐릭터의 Parts가 Load가 Complete가 될 때 까지 다른 Parts는 Equip 하지 못하도록 한다.
		if ( CharacterCreateEventHandler.INSTANCE.IsCurHaObjectCompletePartsLoaded() == false )
		{
			return;
		}

		// A second click on the cell clicked last takes the item off; any other click tries it on.
		if( gridItem.GridState == eEquipBookGridState.RECENT_SELECTED ) 
		{
			// 최근 선택한 아이템을 다시 클릭한 경우 ( 선택 해제 의미 )
			gridItem.GridState	= eEquipBookGridState.NONE;
			RecentItemTemplate	= null;

			RefreshEquipmentBookInfo(null, false);

			// 해당 세부분류에서 장착된 아이템이 하나도 없을경우 Eqip info 창을 닫는다.
			if ( EquipItemTemplateList.Count == 0 ) {
				// Left Icon Sprite 를 비활성화 되어져 있다면 비활성화 시킨다
				if ( m_LeftViewIconSprite != null ) {
					m_LeftViewIconSprite.cachedGameObject.SetActive(false);
				}

				// 캐릭터를 원위치 시킨다.
				CharacterCreateEventHandler.INSTANCE.MoveMainCharacterPos(false);

				m_CurShowingGridType = eEquipBookGridType.NONE;
			}

			// set unequip item
			UnEquipItem(gridItem);
		}
		else 
		{
			// deactive state의 아이템을 선택 
			gridItem.GridState = eEquipBookGridState.RECENT_SELECTED;

			if (gridItem.EQUIP_ITEM_TEMPLATE != null ) 
			{ 
				//refresh infomation
				RefreshEquipmentBookInfo(gridItem.EQUIP_ITEM_TEMPLATE, true);
			}

			// set grid mode
			if ( gridItem.GridType != m_CurShowingGridType ) {
				// Moving between grid types, for example from EQUIP to ACC, unequips the recent
				// pick and every stored pick and clears both, so the steps below start from an
				// empty selection.
				m_CurShowingGridType = gridItem.GridType;
				CleanSelectGrid();
			}

			// find ui grid items
			EquipmentBook_GridItem itemBuf	= null;

			// A previous recent pick of the same subtype is replaced outright: its cell goes back
			// to NONE and it is not moved into EquipItemTemplateList.
			if ( RecentItemTemplate != null && gridItem.EQUIP_ITEM_TEMPLATE != null ) {
				if ( RecentItemTemplate.ItemSubType == gridItem.EQUIP_ITEM_TEMPLATE.ItemSubType ) {
					itemBuf = GetItemFromList(RecentItemTemplate.ItemTemplateID);
					RecentItemTemplate = null;
				}
			}

			// reset recent item
			if ( itemBuf != null ) {
				itemBuf.GridState = eEquipBookGridState.NONE;
			}

			// Collects at most one stored template, the first with the clicked item's subtype (the
			// loop breaks after it), then resets its cell and removes it from
			// EquipItemTemplateList; the pooled list is used only inside this using block.
			using ( ContainerObject<List<EquipItemTemplate>> co_eqList = RecycledObjectPool.GetContainer<List<EquipItemTemplate>>() ) 
			{
				List<EquipItemTemplate> recentEquipSameSubTypeList = co_eqList;

				for(int i = 0, max = EquipItemTemplateList.Count; i < max; i++ )
				{
					if ( EquipItemTemplateList[i] != null && gridItem.EQUIP_ITEM_TEMPLATE != null ) {
						if ( EquipItemTemplateList[i].ItemSubType == gridItem.EQUIP_ITEM_TEMPLATE.ItemSubType ) {
							recentEquipSameSubTypeList.Add(EquipItemTemplateList[i]);
							break;
						}
					}
				}

				for(int i = 0, max = recentEquipSameSubTypeList.Count; i < max; i++ )
				{
					EquipmentBook_GridItem grid = null;
					grid = GetItemFromList(recentEquipSameSubTypeList[i].ItemTemplateID);

					if ( grid != null ) grid.GridState = eEquipBookGridState.NONE;
	
					EquipItemTemplateList.Remove(recentEquipSameSubTypeList[i]);
				}
			}

			// A previous recent pick of another subtype stays equipped: its cell becomes SELECTED
			// and it joins EquipItemTemplateList. Example: with a ring as recent pick, clicking a
			// necklace moves the ring to the list and makes the necklace recent.
			if ( RecentItemTemplate != null )
			{
				EquipmentBook_GridItem grid = GetItemFromList(RecentItemTemplate.ItemTemplateID);

				if ( grid != null ) grid.GridState = eEquipBookGridState.SELECTED;

				EquipItemTemplateList.Add(RecentItemTemplate);
			}

			gridItem.GridState	= eEquipBookGridState.RECENT_SELECTED;
			RecentItemTemplate	= gridItem.EQUIP_ITEM_TEMPLATE;

			if ( gridItem.EQUIP_ITEM_TEMPLATE != null ) 
			{
				// After EquipItem puts the new part on the preview, ACC and STONE show the item's
				// icon on the left and call MoveMainCharacterPos(true), EQUIP hides the icon and
				// calls it with false, and any other grid type changes neither.
				EquipItem(gridItem.EQUIP_ITEM_TEMPLATE.ItemTemplateID);

				switch(gridItem.GridType)
				{
				//장신구 일때
				case eEquipBookGridType.ACC:
				case eEquipBookGridType.STONE:
					m_LeftViewIconSprite.gameObject.SetActive(true);
					m_LeftViewIconSprite.atlas			= UI_Atlas_EventHandler.INSTANCE.GetAtlasIcon(gridItem.EQUIP_ITEM_TEMPLATE);
					m_LeftViewIconSprite.spriteName		= BaseManager<ItemManager>.Instance.GetItemInfo(gridItem.EQUIP_ITEM_TEMPLATE, eItemInfoDataType.ICON);
					CharacterCreateEventHandler.INSTANCE.MoveMainCharacterPos(true);
					break;
				//방어구 일때
				case eEquipBookGridType.EQUIP:
					m_LeftViewIconSprite.gameObject.SetActive(false);
					CharacterCreateEventHandler.INSTANCE.MoveMainCharacterPos(false);
					break;
				}
			}
		}
	}
	#endregion // Event Handler

	private eCharacterClass _GetCharacterClass()
	{
		// Maps the selector's tree index to a class: 1, 101 and 201 give knight, archer and mage;
		// any other index gives NONE.
		if ( m_EquipmentBookSelectCharacterEventHandler.SELCET_CHARACTER_TREE_INDEX	== 1 )
		{
			return eCharacterClass.E_CHARACTER_CLASS_KNIGHT;		
		}
		else if ( m_EquipmentBookSelectCharacterEventHandler.SELCET_CHARACTER_TREE_INDEX	== 101	)
		{
			return eCharacterClass.E_CHARACTER_CLASS_ARCHER;	
		}
		else if ( m_EquipmentBookSelectCharacterEventHandler.SELCET_CHARACTER_TREE_INDEX	== 201 	)
		{
			return eCharacterClass.E_CHARACTER_CLASS_MAGE;	
		}

		return eCharacterClass.E_CHARACTER_CLASS_NONE;
	}

	private EquipmentBook_GridItem GetItemFromList(int itemTID)
	{
		// Linear search over every pooled cell, including ones hidden by _UpdateGridItemList;
		// returns the first whose template ID matches, or null.
		for(int i = 0, max = m_EquipmentBookGridItemList.Count; i < max; ++i)
		{
			if (m_EquipmentBookGridItemList[i] == null) {
				continue;
			}

			if (m_EquipmentBookGridItemList[i].EQUIP_ITEM_TEMPLATE.ItemTemplateID == itemTID)
			{
				return m_EquipmentBookGridItemList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// refresh grid items
	/// </summary>
	private void _UpdateGridItemList()
	{
		eCharacterClass curClass = _GetCharacterClass();

		List<BaseItemTemplate> itemBaseTemplateList = new List<BaseItemTemplate>();

		// Each main tab gathers templates of its subtypes for the current class, using the sub
		// tab's int value as the grade filter; Defense, for instance, joins head, body and boots.
		switch(m_eMainTab)
		{
		case eMainTab.Weapon:
			itemBaseTemplateList.AddRange(BaseManager<ItemManager>.Instance.GetEquipItemTemplateList(curClass, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON, (int)m_eSubTab));
			break;

		case eMainTab.Defense:
			itemBaseTemplateList.AddRange(BaseManager<ItemManager>.Instance.GetEquipItemTemplateList(curClass, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD, (int)m_eSubTab));
			itemBaseTemplateList.AddRange(BaseManager<ItemManager>.Instance.GetEquipItemTemplateList(curClass, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY, (int)m_eSubTab));
			itemBaseTemplateList.AddRange(BaseManager<ItemManager>.Instance.GetEquipItemTemplateList(curClass, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS, (int)m_eSubTab));
			break;

		case eMainTab.Acc:
			itemBaseTemplateList.AddRange(BaseManager<ItemManager>.Instance.GetEquipItemTemplateList(curClass, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING, (int)m_eSubTab));		// 반지
			itemBaseTemplateList.AddRange(BaseManager<ItemManager>.Instance.GetEquipItemTemplateList(curClass, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK, (int)m_eSubTab));		// 목걸이
			break;

		case eMainTab.Stone:
			itemBaseTemplateList.AddRange(BaseManager<ItemManager>.Instance.GetEquipItemTemplateList(curClass, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE, (int)m_eSubTab));
			break;
		}

		// Sorting first makes cell i show the i-th template in SetID, then template ID, order.
		_SortGridItemList(itemBaseTemplateList);

		for(int i = 0, max = itemBaseTemplateList.Count; i < max ; ++i)
		{
			// Cells are reused by position; the pool grows only when this list is longer than any
			// earlier one.
			if ( i < m_EquipmentBookGridItemList.Count ) 
			{
				// 기존에 생성되었던 Grid를 재사용한다.
				m_EquipmentBookGridItemList[i].Init((EquipItemTemplate)itemBaseTemplateList[i], OnClickItemGrid);
			}
			else
			{
				// 기존에 생성한적이 없다면 Grid를 추가로 생성하여 셋 시킨다.
				GameObject	go_Grid = NGUITools.AddChild(m_Grid.gameObject, m_GridItemPrefab);

				if ( go_Grid != null  ) 
				{
					EquipmentBook_GridItem	grid	= go_Grid.GetComponent<EquipmentBook_GridItem>();

					if ( grid != null ) 
					{
						m_EquipmentBookGridItemList.Add(grid);
						grid.Init((EquipItemTemplate)itemBaseTemplateList[i], OnClickItemGrid);
					}
				}
			}

			// Cell states are reapplied from RecentItemTemplate and EquipItemTemplateList, so a
			// picked item stays marked after switching tabs and back.
			if ( RecentItemTemplate != null && RecentItemTemplate.ItemTemplateID == m_EquipmentBookGridItemList[i].EQUIP_ITEM_TEMPLATE.ItemTemplateID )
			{
				m_EquipmentBookGridItemList[i].GridState	= eEquipBookGridState.RECENT_SELECTED;
			}

			for(int equipIndex = 0, max2 = EquipItemTemplateList.Count; equipIndex < max2; ++equipIndex) 
			{
				if ( EquipItemTemplateList[equipIndex] == null ) {
					continue;
				}

				if ( EquipItemTemplateList[equipIndex].ItemTemplateID == m_EquipmentBookGridItemList[i].EQUIP_ITEM_TEMPLATE.ItemTemplateID) 
				{
					m_EquipmentBookGridItemList[i].GridState	= eEquipBookGridState.SELECTED;
					break;
				}
			}
		}

		// Deactive가 필요없는 UI 는 비활성화 시킨다.
		if ( m_EquipmentBookGridItemList.Count > itemBaseTemplateList.Count )
		{
			// Walks back from the last cell down to index count; with 10 cells and 4 templates,
			// cells 9 to 4 are hidden.
			for(int i = m_EquipmentBookGridItemList.Count - 1; i > itemBaseTemplateList.Count - 1; --i )
			{
				if ( m_EquipmentBookGridItemList[i].gameObject.activeSelf == true ) 
				{
					m_EquipmentBookGridItemList[i].gameObject.SetActive(false);
				}
			}
		}
	}

	private void _SortGridItemList(List<BaseItemTemplate> itemTemplateList)
	{
		itemTemplateList.Sort(_Compare_SetID_TemplateID);
	}

	/// <summary>
	/// 1. Grouping: SetID 
	/// 2. Order: ItemTemplateID 
	/// </summary>
	/// <param name="data1"></param>
	/// <param name="data2"></param>
	/// <returns></returns>
	private int _Compare_SetID_TemplateID(BaseItemTemplate data1, BaseItemTemplate data2)
	{
		string data1SetID 	= data1.SetID;
		string data2SetID	= data2.SetID;

		// string.CompareTo compares using the current culture; equal SetIDs fall through to
		// template ID order.
		int compareVal = data1SetID.CompareTo(data2SetID);

		if ( compareVal != 0 )
		{
			// SetID가 다르면 SetID로 정렬
			return compareVal;
		}

		// SetID가 같으면 TID가 RID의 낮은 순서대로 정렬
		return _CompareToTemplateID(data1, data2);
	}

	/// <summary>
	/// 1. Order: ItemTemplateID 
	/// </summary>
	/// <param name="data1"></param>
	/// <param name="data2"></param>
	/// <returns></returns>
	private int _CompareToTemplateID(BaseItemTemplate data1, BaseItemTemplate data2)
	{
		int data1TID = data1.ItemTemplateID;
		int data2TID = data2.ItemTemplateID;

		return data1TID.CompareTo(data2TID);
	}

	public void RefreshEquipmentBookInfo(EquipItemTemplate equipItemTemplate, bool active)
	{
		if ( active == true ) {
			m_EquipmentBookInfoEventHandler.SetActiveBookInfo(true);
			// The info panel receives the template, every cell's template with the same rank and
			// SetID, and the selected character's tree index.
			m_EquipmentBookInfoEventHandler.Init(equipItemTemplate, GetSameSetEquipItemList(equipItemTemplate), m_EquipmentBookSelectCharacterEventHandler.SELCET_CHARACTER_TREE_INDEX);
		} else {
			m_EquipmentBookInfoEventHandler.SetActiveBookInfo(false);
		}
	}

	private void _CloseEquipmentBookInfo()
	{
		m_EquipmentBookInfoEventHandler.SetActiveBookInfo(false);
	}

	public List<EquipItemTemplate> GetSameSetEquipItemList(EquipItemTemplate equipItemTemplate)
	{
		List<EquipItemTemplate>	set = new List<EquipItemTemplate>();

		// Scans the pooled cells rather than the template list, so the result includes the given
		// template itself when its cell is in the pool.
		for(int i = 0, max = m_EquipmentBookGridItemList.Count; i < max; ++i)
		{
			//별의 개수도 같고 세트ID도 같고...
			if( m_EquipmentBookGridItemList[i].EQUIP_ITEM_TEMPLATE.ItemRank 	== equipItemTemplate.ItemRank &&
				m_EquipmentBookGridItemList[i].EQUIP_ITEM_TEMPLATE.SetID.Equals(equipItemTemplate.SetID)       )
			{
				set.Add(m_EquipmentBookGridItemList[i].EQUIP_ITEM_TEMPLATE);
			}
		}

		return set;
	}

	/// <summary>
	/// 캐릭터 선택 버튼
	/// </summary>
	public void OnClickSelectCharacterIcon()
	{
		// Order matters: the selector updates SELCET_CHARACTER_TREE_INDEX first, which
		// _ReCreateCharacter and then _GetCharacterClass inside _Refresh read.
		m_EquipmentBookSelectCharacterEventHandler.OnClickSelectCharacter(); 

		// Re-Create Character
		_ReCreateCharacter();

		// Un Equipment All
		UnEquipmentAll();

		_Refresh();
	}

	private void _ReCreateCharacter()
	{
		CharacterCreateEventHandler.INSTANCE.Reset();
		int curCharSelectType = m_EquipmentBookSelectCharacterEventHandler.SELCET_CHARACTER_TREE_INDEX;

		// create character

		eCharacterCreateSelectType characterProfile = eCharacterCreateSelectType.NONE;

		// 1 and 101 map to fixed profiles; every other index, 201 included, gives LEAH.
		if ( curCharSelectType == 1 )
		{	
			characterProfile = eCharacterCreateSelectType.KEI;
		} 
		else 
		if ( curCharSelectType == 101 )
		{
			characterProfile = eCharacterCreateSelectType.IRENE;
		}
		else 
		{
			characterProfile = eCharacterCreateSelectType.LEAH;
		}
		
		CharacterCreateEventHandler.INSTANCE.MakeCharacter(characterProfile);
		// The new character starts with its default parts, which UnEquipmentAll then works on.
		CharacterCreateEventHandler.INSTANCE.SelectCharacter(characterProfile, eCharacterCreatePartsType.DEFAULT);
	}

	public void EquipItem(int itemTID) 
	{
		// RefreshParts takes a list, so the single ID is wrapped in a pooled list that exists only
		// inside this using block.
		using ( ContainerObject<List<int>> co_eqItemList = RecycledObjectPool.GetContainer<List<int>>() ) 
		{
			List<int> equipItemTemplateIDList = co_eqItemList;

			equipItemTemplateIDList.Add(itemTID);

			CharacterCreateEventHandler.INSTANCE.RefreshParts(equipItemTemplateIDList, true);
		}
	}

	public void UnEquipItem(EquipmentBook_GridItem unEqGrid)
	{
		if ( unEqGrid == null ) {
			return;
		}

		if ( unEqGrid.EQUIP_ITEM_TEMPLATE == null ) {
			return;
		}

		// Only the subtype is passed, not the template ID.
		CharacterCreateEventHandler.INSTANCE.UnEquipParts(unEqGrid.EQUIP_ITEM_TEMPLATE.ItemSubType);
	}

	public void UnEquipmentAll()
	{
		if ( m_EquipmentBookInfoEventHandler != null ) {
			m_EquipmentBookInfoEventHandler.SetActiveBookInfo(false);
		}

		// Takes off every picked part and forgets the selection, so the _Refresh at the end finds
		// no picks to mark.
		CleanSelectGrid();
		
		// 장착 중이던 아이템의 세부타입을 없앤다.
		m_CurShowingGridType = eEquipBookGridType.NONE;

		// Left Icon Sprite 를 비활성화 되어져 있다면 비활성화 시킨다
		if ( m_LeftViewIconSprite != null ) {
			m_LeftViewIconSprite.cachedGameObject.SetActive(false);
		}

		// 캐릭터를 원위치 시킨다.
		CharacterCreateEventHandler.INSTANCE.MoveMainCharacterPos(false);

		if ( m_EquipmentBookInfoEventHandler != null ) {
			m_EquipmentBookInfoEventHandler.SetActiveBookInfo(false);
		}

		_Refresh();
	}

	private void CleanSelectGrid() {
		// Unequips by subtype for the recent pick and for each stored pick, then empties both.
		if ( RecentItemTemplate != null ) {
			CharacterCreateEventHandler.INSTANCE.UnEquipParts(RecentItemTemplate.ItemSubType);
		}
		
		for(int i = 0, max = EquipItemTemplateList.Count; i < max; i++)
		{
			if ( EquipItemTemplateList[i] != null ) {
				CharacterCreateEventHandler.INSTANCE.UnEquipParts(EquipItemTemplateList[i].ItemSubType);
			}
		}

		RecentItemTemplate = null;
		EquipItemTemplateList.Clear();
	}

	public enum eMainTab
	{
		/// <summary>
		/// Values equal the main tab toggle indexes used in OnEnable and OnClickToggle.
		/// </summary>
		Weapon	= 0,
		Defense	= 1,
		Acc		= 2,
		Stone	= 3,
	}

	public enum eSubTab
	{
		/// <summary>
		/// Starts at 1 and doubles as the grade passed to GetEquipItemTemplateList, so sub tab
		/// toggle i maps to value i + 1.
		/// </summary>
		Grade1	= 1,
		Grade2	= 2,
		Grade3	= 3,
		Grade4	= 4,
		Grade5	= 5,
		Grade6	= 6,
	}
}
