/*
 * Drives one rune cell in the troop rune inventory grid. It shows the rune, reacts to taps, long
 * presses and drops, and moves the rune between the character's equipment and the compound,
 * rank-up and sell selections. The m_eRuneGridItemState in RUNE_GRIDITEM_DATA chooses, through
 * Init_State and OnClick_State, which Init_ method paints the cell and which OnClick_ method runs
 * on a tap. Equip and unequip changes go to CHARACTER_INST_DATA on the window reached through
 * PARENT_HANDLER.PARENT_HANDLER, followed by RefreshDicChangedEquipRune, Init and
 * CharacterStatRefresh on that window. OnRuneSlotArea records the slot under the pointer in
 * m_TargetRuneSlotGridItem, which _EquipSlotEvent and _NoneEquipSlotEvent read to decide what a
 * drop does.
 */
using UnityEngine;

public class Ui_RuneGridItem_EventHandler : BaseScrollItem
{
	public eSlotEquipType				m_EquipType;
	public UIDragScrollView				m_ScrollviewEventhandler	= null;
	public UISprite						m_IconSprite				= null;
	public UISprite						m_RankBackSprite			= null;
	public UILabel						m_NameLabel					= null;
	public GameObject					m_SelectObject				= null;
	/// <summary>
	/// Inventory handler that owns this cell. Its own PARENT_HANDLER is the rune window whose
	/// RUNE_WINDOW_TPYE gates taps and long presses and whose CHARACTER_INST_DATA receives equip
	/// changes; most methods go through both levels.
	/// </summary>
	public Ui_Troop_RuneInventory_EventHandler	PARENT_HANDLER	= null;

	/// <summary>
	/// Inline info panel that is visible only during a long press in the equip window;
	/// RefreshLongPressInfo fills its three labels.
	/// </summary>
	public GameObject					m_LongPressInfo				= null;
	public UILabel						m_RuneNameLabel				= null;
	public UILabel						m_RuneTitleLabel			= null;
	public UILabel						m_RuneValueLabel			= null;

	/// <summary>
	/// ChangeState assigns a field through this property, so RuneGridItemData is a reference type
	/// and Init(RuneGridItemData) shares the caller's object rather than a copy.
	/// </summary>
	public RuneGridItemData RUNE_GRIDITEM_DATA { get; set; }

	/// <summary>
	/// Slot found under the pointer by OnRuneSlotArea; null means no slot collider was hit, and
	/// both drop handlers treat that as a drop outside every slot.
	/// </summary>
	Ui_Troop_RuneSlot_GridItem_EventHandler		m_TargetRuneSlotGridItem	= null;
	/// <summary>
	/// Position and parent that _ResetSlotOriginPost puts back when an equipped rune's cell returns
	/// to its place.
	/// </summary>
	Vector3			originPos = Vector3.zero;
	Transform		originParent;
	/// <summary>
	/// Set by OnLongPress and cleared by OnPressUp, which hides the inline panel only while this is
	/// set.
	/// </summary>
	bool m_bDragStart = false;

	bool bResetGrid = false;

	#region Common

	/// <summary>
	/// 룬 데이터를 갱신 시켜준다.
	/// </summary>
	public void Init(ITroopRune parent, ItemInstanceInfo itemInstanceInfo, eRuneGridItemState _eRuneGridItemState)
	{
		// A new data object is built on every call, so any state set earlier through ChangeState
		// is replaced by the given state.
		RUNE_GRIDITEM_DATA = new RuneGridItemData( parent, itemInstanceInfo, _eRuneGridItemState );

		// 정보 패널 초기화
		SetActiveLongPressInfo(false);
		// The info labels are filled now while the panel stays hidden; OnLongPress later only
		// toggles its visibility.
		RefreshLongPressInfo();

		// Every Init_ method reads m_ItemInstanceInfo.Template, so for any listed state the
		// instance must not be null.
		Init_State(RUNE_GRIDITEM_DATA.m_eRuneGridItemState);	
	}

	/// <summary>
	/// Fills the name, stat title and stat value labels from the rune's E_ITEM_GROW_TYPE_DYNAMIC_1
	/// grow data; it returns at once when there is no data or no item instance.
	/// </summary>
	void RefreshLongPressInfo()
	{
		if ( RUNE_GRIDITEM_DATA == null || RUNE_GRIDITEM_DATA.m_ItemInstanceInfo == null )
			return;

		// UI 갱신
		if( m_RuneNameLabel != null && RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template != null)
			m_RuneNameLabel.text = BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.NAME ) );
		// Both labels are required because the loop writes title and value together.
		if( m_RuneTitleLabel != null && m_RuneValueLabel != null )
		{
			GrowTemplateData GrowTemplateData = RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.GetGrowTypeData( eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1 );
			// Each pass overwrites both labels, so after the loop they show the last entry of
			// VALUES; an empty list leaves them as they were.
			for( int nIndex = 0; nIndex < GrowTemplateData.VALUES.Count; nIndex += 1 )
			{
				stGrowValue growValue = GrowTemplateData.VALUES[nIndex];
				// The "F" format gives the enum member's name, so the string key is "STRING_"
				// followed by that name.
				string stString = "STRING_" + growValue.statusType.ToString("F");
				
				m_RuneTitleLabel.text = BaseManager<StringTable>.Instance.GetString(stString);

				// The format is chosen from the key text: any status name containing "PER" is
				// shown as a percentage, and anything else is truncated toward zero and grouped,
				// so 1234.9 prints as "1,234".
				if( stString.Contains( "PER" ) )	// 퍼센트
				{
					float temp = (float)System.Math.Round(growValue.fValue,1);

					// The value is scaled by 10, passed to HavanaGlobal.RoundToInt and scaled back
					// by 0.1 to keep one decimal place; this replaces the Math.Round result
					// assigned just above.
					temp = HavanaGlobal.RoundToInt( growValue.fValue * 10 );
					temp *= 0.1f;

					// "#.0" always prints one decimal but no leading zero, so 0.5 shows as ".5%"
					// while 12.3 shows as "12.3%".
					m_RuneValueLabel.text = string.Concat( temp.ToString( "#.0" ), "%" );


				}
				else				// 정수
					m_RuneValueLabel.text = System.Math.Truncate( growValue.fValue ).ToString( "#,##0" );
			}
		}
	}

	/// <summary>
	/// Reuses an existing data object; paints the state first and then the info labels, and leaves
	/// the inline panel's visibility as it was.
	/// </summary>
	public void Init(RuneGridItemData runeGridItemData)
	{
		RUNE_GRIDITEM_DATA = runeGridItemData;

		Init_State(RUNE_GRIDITEM_DATA.m_eRuneGridItemState);	
		RefreshLongPressInfo();
	}

	/// <summary>
	/// 클릭시 입니다.
	/// </summary>
	public void OnClick_GridItem()
	{
		// In window type NONE a tap does nothing; when either parent link is null the tap still
		// reaches OnClick_State.
		if ( PARENT_HANDLER		!= null								&&
			 PARENT_HANDLER.PARENT_HANDLER != null						&& 
			 PARENT_HANDLER.PARENT_HANDLER.RUNE_WINDOW_TPYE == eRuneWindowType.NONE	)
			return;

		OnClick_State(RUNE_GRIDITEM_DATA.m_eRuneGridItemState);
	}
	#endregion

	#region UI_Event
	/// <summary>
	/// 롱프레스 아이템
	/// </summary>
	public void OnLongPress()
	{
		// Disabling the drag-scroll component keeps the grid from scrolling while the finger is
		// held; OnPressUp enables it again.
		if( m_ScrollviewEventhandler != null )
			m_ScrollviewEventhandler.enabled = false;

		if ( PARENT_HANDLER != null && PARENT_HANDLER.PARENT_HANDLER != null )
		{
			// Combine, rank-up, sell and NONE windows show the popup version of the info; the
			// equip window uses the inline panel instead.
			if (PARENT_HANDLER.PARENT_HANDLER.RUNE_WINDOW_TPYE == eRuneWindowType.RUNE_WINDOW_COMBINE					||
				PARENT_HANDLER.PARENT_HANDLER.RUNE_WINDOW_TPYE == eRuneWindowType.RUNE_WINDOW_RANKUP					||
				PARENT_HANDLER.PARENT_HANDLER.RUNE_WINDOW_TPYE == eRuneWindowType.RUNE_WINDOW_SELL						||
				PARENT_HANDLER.PARENT_HANDLER.RUNE_WINDOW_TPYE == eRuneWindowType.NONE									)
				PARENT_HANDLER.PARENT_HANDLER.Show_LongPressInfo_Popup(this);

			// 장착중일때는 장착창으로 사라지는것을 보여준다.
			if ( PARENT_HANDLER.PARENT_HANDLER.RUNE_WINDOW_TPYE != eRuneWindowType.RUNE_WINDOW_EQUIP )
				return;
	
			// Only the equip window gets here, since every other window type returned above; it
			// shows the inline panel before the drag flag is set.
			SetActiveLongPressInfo(true);
			
		}
		
		// Also reached when either parent link is null, in which case no info is shown but the
		// drag flag is still set.
		m_bDragStart = true;
	}
	
	/// <summary>
	/// Tolerates an unassigned panel; Init hides it, OnLongPress shows it and OnPressUp hides it
	/// again.
	/// </summary>
	public void SetActiveLongPressInfo(bool bActive)
	{
		if( m_LongPressInfo != null )
			m_LongPressInfo.SetActive( bActive );		
	}

	#region EQUIP_OUT_SLOT
	/// <summary>
	/// Handles a drop of a rune that is already equipped. A valid open slot gets a move, a valid
	/// occupied slot gets a swap, the rune's own slot just sends the cell back, and no slot, a
	/// closed slot or a slot that rejects the rune unequips it; every acting branch ends with
	/// _ResetSlotOriginPost.
	/// </summary>
	void _EquipSlotEvent()
	{
		if (m_TargetRuneSlotGridItem == null)
		{
			// No slot was hit: the rune is unequipped from the slot stored in its RUNE_SLOT and
			// the window is refreshed.
			PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.UnEquipItemRune(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.RUNE_SLOT);
			PARENT_HANDLER.PARENT_HANDLER.RefreshDicChangedEquipRune();
			PARENT_HANDLER.PARENT_HANDLER.Init();
			PARENT_HANDLER.PARENT_HANDLER.UI_TROOP_RUNE_EVENTHANDLER.CharacterStatRefresh();
			_ResetSlotOriginPost();
		}
		else if (m_TargetRuneSlotGridItem.m_eRuneSlotState == eRuneSlotState.OPEN)
		{
			if ( m_TargetRuneSlotGridItem.IsValidSlotItem( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo ) )
			{
				if (m_TargetRuneSlotGridItem.m_RunePos != null)
				{
					if (PARENT_HANDLER != null && PARENT_HANDLER.PARENT_HANDLER != null)
					{
						// A move is an unequip from the old slot followed by an equip into the
						// target's RUNE_SLOT; the three refresh calls come after both, so the
						// window sees the final layout.
						PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.UnEquipItemRune(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.RUNE_SLOT);
						PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.EquipItemRune(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo, (int)m_TargetRuneSlotGridItem.RUNE_SLOT);
						PARENT_HANDLER.PARENT_HANDLER.RefreshDicChangedEquipRune();
						PARENT_HANDLER.PARENT_HANDLER.Init();
						PARENT_HANDLER.PARENT_HANDLER.UI_TROOP_RUNE_EVENTHANDLER.CharacterStatRefresh();
					}
					_ResetSlotOriginPost();
				}				
			}
			else
			{
				// The open slot rejects the rune, which is handled like a drop outside: the rune
				// is unequipped.
				PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.UnEquipItemRune(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.RUNE_SLOT);
				PARENT_HANDLER.PARENT_HANDLER.RefreshDicChangedEquipRune();
				PARENT_HANDLER.PARENT_HANDLER.Init();
				PARENT_HANDLER.PARENT_HANDLER.UI_TROOP_RUNE_EVENTHANDLER.CharacterStatRefresh();
				_ResetSlotOriginPost();
			}
		}
		else if (m_TargetRuneSlotGridItem.m_eRuneSlotState == eRuneSlotState.CLOSE)
		{
			// A closed slot cannot take the rune, so it is unequipped as well.
			PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.UnEquipItemRune(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.RUNE_SLOT);
			PARENT_HANDLER.PARENT_HANDLER.RefreshDicChangedEquipRune();
			PARENT_HANDLER.PARENT_HANDLER.Init();
			PARENT_HANDLER.PARENT_HANDLER.UI_TROOP_RUNE_EVENTHANDLER.CharacterStatRefresh();
			_ResetSlotOriginPost();
		}
		else if (m_TargetRuneSlotGridItem.m_eRuneSlotState == eRuneSlotState.EQUIPED_RUNE)
		{
			if (RUNE_GRIDITEM_DATA.m_ItemInstanceInfo != null)
			{
				// Dropped on its own slot: nothing in the equipment changes, only the cell's
				// position and parent are restored.
				if (RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.RUNE_SLOT == (int)m_TargetRuneSlotGridItem.RUNE_SLOT)
				{
					_ResetSlotOriginPost();
					return;
				}

				if ( m_TargetRuneSlotGridItem.IsValidSlotItem( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo ) )
				{
					// The dragged rune's slot number is saved before any unequip so the displaced
					// rune can be equipped into it.
					int orginSlotNum = RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.RUNE_SLOT;
					PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.UnEquipItemRune(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.RUNE_SLOT);
						
					// The displaced rune is read from the target slot's own grid item, and the
					// value returned by this one-argument overload is what gets equipped into
					// orginSlotNum below.
					ItemInstanceInfo changeItemInstanceInfo = PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.UnEquipItemRune(m_TargetRuneSlotGridItem.m_Ui_RuneGridItem_EventHandler.RUNE_GRIDITEM_DATA.m_ItemInstanceInfo);
					// Dragged rune goes into the target slot first, then the displaced one into
					// the saved slot; dragging from slot 1 onto slot 3 ends with the dragged rune
					// in 3 and the other in 1.
					PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.EquipItemRune(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo, (int)m_TargetRuneSlotGridItem.RUNE_SLOT);
					PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.EquipItemRune(changeItemInstanceInfo, orginSlotNum);


					PARENT_HANDLER.PARENT_HANDLER.RefreshDicChangedEquipRune();
					PARENT_HANDLER.PARENT_HANDLER.Init();
					PARENT_HANDLER.PARENT_HANDLER.UI_TROOP_RUNE_EVENTHANDLER.CharacterStatRefresh();

					_ResetSlotOriginPost();
				}
				else
				{
					// The occupied slot rejects the rune, so no swap happens and the dragged rune
					// is simply unequipped.
					PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.UnEquipItemRune(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.RUNE_SLOT);
					PARENT_HANDLER.PARENT_HANDLER.RefreshDicChangedEquipRune();
					PARENT_HANDLER.PARENT_HANDLER.Init();
					PARENT_HANDLER.PARENT_HANDLER.UI_TROOP_RUNE_EVENTHANDLER.CharacterStatRefresh();
					_ResetSlotOriginPost();
				}
			}
		}
	}

	/// <summary>
	/// Handles a drop of a rune that is not equipped. A miss, a closed slot or a rejected rune
	/// sends the cell back through _ResetGridPosition; a valid drop equips the rune and destroys
	/// this cell.
	/// </summary>
	void _NoneEquipSlotEvent()
	{
		if (m_TargetRuneSlotGridItem == null)
			_ResetGridPosition();
		else if (m_TargetRuneSlotGridItem.m_eRuneSlotState == eRuneSlotState.OPEN)
		{
			if (m_TargetRuneSlotGridItem.IsValidSlotItem(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo))
			{
				if (m_TargetRuneSlotGridItem.m_RunePos != null)
				{
					if (PARENT_HANDLER != null && PARENT_HANDLER.PARENT_HANDLER != null)
					{
						// After equipping and refreshing, the grid cell is destroyed because the
						// rune is now represented by the slot.
						PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.EquipItemRune(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo ,(int)m_TargetRuneSlotGridItem.RUNE_SLOT);
						PARENT_HANDLER.PARENT_HANDLER.RefreshDicChangedEquipRune();
						PARENT_HANDLER.PARENT_HANDLER.Init();
						PARENT_HANDLER.PARENT_HANDLER.UI_TROOP_RUNE_EVENTHANDLER.CharacterStatRefresh();

						DestroyObject(SelfObject);
					}
				}
				// The slot is repainted as EQUIPED_RUNE whenever the rune is valid, even when the
				// block above was skipped.
				m_TargetRuneSlotGridItem.Init(PARENT_HANDLER ,eRuneSlotState.EQUIPED_RUNE);
			}
			else
			{
				_ResetGridPosition();
			}
		}
		else if (m_TargetRuneSlotGridItem.m_eRuneSlotState == eRuneSlotState.CLOSE)
			_ResetGridPosition();
		else if (m_TargetRuneSlotGridItem.m_eRuneSlotState == eRuneSlotState.EQUIPED_RUNE)
		{
			if (m_TargetRuneSlotGridItem.IsValidSlotItem(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo))
			{
				// Unlike the swap in _EquipSlotEvent, no UnEquipItemRune call is made here for the
				// rune already in the slot.
				PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.EquipItemRune(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo, (int)m_TargetRuneSlotGridItem.RUNE_SLOT);
				PARENT_HANDLER.PARENT_HANDLER.RefreshDicChangedEquipRune();
				PARENT_HANDLER.PARENT_HANDLER.Init();
				PARENT_HANDLER.PARENT_HANDLER.UI_TROOP_RUNE_EVENTHANDLER.CharacterStatRefresh();

				DestroyObject(SelfObject);
			}
			else
			{
				_ResetGridPosition();
			}

		}
	}

	/// <summary>
	/// Position is set before parent; assigning Transform.parent keeps the world position, so the
	/// restored originPos stays in place. MarkParentAsChanged makes the NGUI widgets below re-find
	/// their panel after the parent change.
	/// </summary>
	void _ResetSlotOriginPost()
	{
		SelfTransform.position	= originPos;
		SelfTransform.parent	= originParent;
		NGUITools.MarkParentAsChanged(SelfObject);
	}

	/// <summary>
	/// Moves the cell back under m_RuneGrid only when it is a direct child of the rune window's
	/// transform; in every case ResortGridItem then reorders the grid.
	/// </summary>
	void _ResetGridPosition()
	{
		if (PARENT_HANDLER == null)
			return;

		if (SelfTransform.parent == PARENT_HANDLER.PARENT_HANDLER.SelfTransform)
		{
			SelfTransform.parent = PARENT_HANDLER.m_RuneGrid.transform;
			NGUITools.MarkParentAsChanged(SelfObject);
		}		
		PARENT_HANDLER.ResortGridItem();
	}

	/// <summary>
	/// Closes the long press popup in NONE, SELL, COMBINE and RANKUP windows, which are the types
	/// where OnLongPress opens it; the equip window has no popup to close here.
	/// </summary>
	public void OnPressUp()
	{
		if( m_ScrollviewEventhandler != null )
			m_ScrollviewEventhandler.enabled = true;

		if ( PARENT_HANDLER != null && PARENT_HANDLER.PARENT_HANDLER != null )
		{
			switch( PARENT_HANDLER.PARENT_HANDLER.RUNE_WINDOW_TPYE )
			{
			case eRuneWindowType.NONE						:
				PARENT_HANDLER.PARENT_HANDLER.m_Ui_Troop_Rune_LongPressInfo_Popup_EnvenHandler.OnClick_Close();
				break;
			case eRuneWindowType.RUNE_WINDOW_SELL			:
				PARENT_HANDLER.PARENT_HANDLER.m_Ui_Troop_Rune_LongPressInfo_Popup_EnvenHandler.OnClick_Close();
				break;
			case eRuneWindowType.RUNE_WINDOW_COMBINE			:
				PARENT_HANDLER.PARENT_HANDLER.m_Ui_Troop_Rune_LongPressInfo_Popup_EnvenHandler.OnClick_Close();
				break;
			case eRuneWindowType.RUNE_WINDOW_RANKUP			:
				PARENT_HANDLER.PARENT_HANDLER.m_Ui_Troop_Rune_LongPressInfo_Popup_EnvenHandler.OnClick_Close();
				break;
			}
		}

		// Only a press that set m_bDragStart needs the inline panel hidden and the flag cleared.
		if (!m_bDragStart)
			return;

		SetActiveLongPressInfo(false); 
		m_bDragStart = false;
	}

	/// <summary>
	/// Only checks the drag flag; movement itself is not handled in this method.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		if (!m_bDragStart)
			return;
	}

	/// <summary>
	/// Sets m_TargetRuneSlotGridItem from a raycast through the rune window's PriorityCamera, at
	/// the first touch on Android and at the mouse elsewhere. If nothing is hit, or Android has no
	/// touches, the previous target is kept.
	/// </summary>
	void OnRuneSlotArea()
	{
		if( PARENT_HANDLER != null && PARENT_HANDLER.PARENT_HANDLER != null)
		{
			RaycastHit hit;
			if (Application.platform == RuntimePlatform.Android)
			{
	            if (Input.touchCount > 0)
	            {
	                Ray ray = PARENT_HANDLER.PARENT_HANDLER.PriorityCamera.ScreenPointToRay(Input.GetTouch(0).position);
	                int mask = 0;
	                // Mask holds only the "UI" layer bit, so RaycastAll returns UI colliders
	                // within 100 units.
	                mask |= 1 << LayerMask.NameToLayer("UI"); //layer of cells

	                RaycastHit[] hits = Physics.RaycastAll(ray, 100f, mask);

	                if (hits == null || hits.Length == 0)
	                {
	                    return;
	                }

	                bool bClick = false;

	                // RaycastAll gives hits in no set order, so scanning from the end does not
	                // mean nearest first; the first slot collider met in this scan wins.
	                for (int i = hits.Length - 1; i >= 0; i--)
	                {
	                    hit = hits[i];
	                    if (hit.collider.transform.CompareTag("CollObject") && hit.collider.gameObject.GetComponent<Ui_RuneGridItem_Collider_Check>() != null)
	                    {
	                        Ui_RuneGridItem_Collider_Check colider_check = hit.collider.gameObject.GetComponent<Ui_RuneGridItem_Collider_Check>();
	                        if (colider_check != null)
	                        {
	                            m_TargetRuneSlotGridItem = colider_check.RuneSlotEventHandler;
	                        }
	                        bClick = true;
	                        break;
	                    }
	                }

	                // Hits existed but none was a slot collider, so the target is cleared and a
	                // drop counts as outside all slots.
	                if (bClick == false)
	                {
	                    m_TargetRuneSlotGridItem = null;
	                }
	            }
			}
			else
			{
				// Same search as the Android branch, using the mouse position instead of the first
				// touch.
				Ray ray = PARENT_HANDLER.PARENT_HANDLER.PriorityCamera.ScreenPointToRay (Input.mousePosition);			
				int mask = 0;
				mask |= 1 << LayerMask.NameToLayer ("UI");	//layer of cells
				
				RaycastHit[] hits = Physics.RaycastAll(ray, 100f, mask);
		
				if(hits == null || hits.Length == 0)
				{						
					return;
				}
				
				bool bClick = false;
				
				for( int i = hits.Length-1 ; i >= 0 ; i-- )
				{			
					hit = hits[i];
					if( hit.collider.transform.CompareTag("CollObject") && hit.collider.gameObject.GetComponent<Ui_RuneGridItem_Collider_Check>() != null )
					{
						Ui_RuneGridItem_Collider_Check colider_check = hit.collider.gameObject.GetComponent<Ui_RuneGridItem_Collider_Check>();
						if( colider_check != null )
						{
							m_TargetRuneSlotGridItem = colider_check.RuneSlotEventHandler;
						}
						bClick = true;					
						break;
					}
				}

				if( bClick == false )
				{
					m_TargetRuneSlotGridItem = null;
				}
			}
		}
	}
	#endregion
	#endregion

	#region Function

	/// <summary>
	/// 룬 그리드 아이템의 상태를 변경 시킨다.
	/// </summary>
	/// <param name="_eRuneGridItemState"></param>
	public void ChangeState(eRuneGridItemState _eRuneGridItemState)
	{
		// Stores the new state in the shared data object and repaints; OnClick_State reads the
		// same field, so the next tap follows the new state.
		RUNE_GRIDITEM_DATA.m_eRuneGridItemState = _eRuneGridItemState;
		Init_State(RUNE_GRIDITEM_DATA.m_eRuneGridItemState);
	}

	/// <summary>
	/// 필터링에 쓰인다.
	/// </summary>
	/// <param name="m_sortType"></param>
	/// <returns></returns>
	public bool IsSortItem(eRuneSortType m_sortType)
	{
		// True when any grow stat of the rune has an enum member name equal to the sort type's
		// name; the two enums are different types, so they are compared as text. No data, no
		// instance or no match gives false.
		if ( RUNE_GRIDITEM_DATA == null )
			return false;

		if ( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo == null )
			return false;

		GrowTemplateData GrowTemplateData = RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.GetGrowTypeData( eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1 );
		for( int nIndex = 0; nIndex < GrowTemplateData.VALUES.Count; nIndex += 1 )
		{
			stGrowValue growValue = GrowTemplateData.VALUES[nIndex];
			string stString = growValue.statusType.ToString("F");

			if( stString.Equals( m_sortType.ToString("F") ) )
				return true;
		}

		return false;
	}
	#endregion

	#region EQUIP_OUT_SLOT
	/// <summary>
	/// Shows icon, localized name and rank background with the selection mark off; most other Init_
	/// methods differ only in the mark or in leaving the name empty.
	/// </summary>
	void Init_EQUIP_OUT_SLOT()
	{
		Init_UI_Info_Setting( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.ICON ), BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.NAME ) ), false, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template );
	}
	
	void OnClick_EQUIP_OUT_SLOT()
	{	
		// Needs a slot clicked earlier in the inventory handler; with none selected the tap does
		// nothing.
		if (PARENT_HANDLER.CurrentClickedRuneslotEventHandler != null)
		{
			if (PARENT_HANDLER != null && PARENT_HANDLER.PARENT_HANDLER != null)
			{
				PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.EquipItemRune(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo , (int)PARENT_HANDLER.CurrentClickedRuneslotEventHandler.RUNE_SLOT);
				PARENT_HANDLER.PARENT_HANDLER.RefreshDicChangedEquipRune();
				PARENT_HANDLER.PARENT_HANDLER.Init();
				PARENT_HANDLER.PARENT_HANDLER.UI_TROOP_RUNE_EVENTHANDLER.CharacterStatRefresh();

				// After equipping, the unequip button is shown, the slot is marked selected and
				// this cell is destroyed, since the rune now sits in that slot.
				PARENT_HANDLER.PARENT_HANDLER.UI_TROOP_RUNE_EVENTHANDLER.SetUnequipButtonActive(true);
				PARENT_HANDLER.PARENT_HANDLER.m_Ui_Troop_RuneSlot_EventHandler.SetSlectRuneSlotObject(PARENT_HANDLER.CurrentClickedRuneslotEventHandler);

				DestroyObject(SelfObject);
			}
			// The clicked slot is repainted as equipped after the rune has been placed.
			PARENT_HANDLER.CurrentClickedRuneslotEventHandler.Init(PARENT_HANDLER, eRuneSlotState.EQUIPED_RUNE);
		}
	}
	#endregion

	#region EQUIP_IN_SLOT
	void Init_EQUIP_IN_SLOT()
	{
		Init_UI_Info_Setting( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.ICON ), BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.NAME ) ), false, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template );
	}

	public void OnClick_EQUIP_IN_SLOT()
	{
		// Unequips the rune from its RUNE_SLOT and refreshes the window; this cell is not
		// destroyed here.
		PARENT_HANDLER.PARENT_HANDLER.CHARACTER_INST_DATA.UnEquipItemRune(RUNE_GRIDITEM_DATA.m_ItemInstanceInfo, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.RUNE_SLOT);
		PARENT_HANDLER.PARENT_HANDLER.RefreshDicChangedEquipRune();
		PARENT_HANDLER.PARENT_HANDLER.Init();
		PARENT_HANDLER.PARENT_HANDLER.UI_TROOP_RUNE_EVENTHANDLER.CharacterStatRefresh();
	}
	#endregion

	#region COMPOUND_OUT_SLOT_UN_SELECTED
	void Init_COMPOUND_OUT_SLOT_UN_SELECTED()
	{
		Init_UI_Info_Setting( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.ICON ), BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.NAME ) ), false, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template );
	}

	void OnClick_COMPOUND_OUT_SLOT_UN_SELECTED()
	{
		// A full compound selection blocks the add and shows a short-lived localized message
		// instead.
		if ( RUNE_GRIDITEM_DATA.m_Parent.PARENT_HANDLER.m_Ui_Troop_RuneCompound_EventHandler.IsCompoundRuneSlotFull() )
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_COMPOUND_SLOT_FULL"), null);
			return;
		}

		RUNE_GRIDITEM_DATA.m_Parent.PARENT_HANDLER.m_Ui_Troop_RuneCompound_EventHandler.AddRune( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo );
	}
	#endregion

	#region COMPOUND_OUT_SLOT_SELECTED
	void Init_COMPOUND_OUT_SLOT_SELECTED()
	{
		Init_UI_Info_Setting( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.ICON ), BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.NAME ) ), true, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template );
	}

	void OnClick_COMPOUND_OUT_SLOT_SELECTED()
	{
		// Tapping a selected rune takes it back out of the compound selection.
		RUNE_GRIDITEM_DATA.m_Parent.PARENT_HANDLER.m_Ui_Troop_RuneCompound_EventHandler.RemoveRune( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo );
	}
	#endregion

	#region COMPOUND_IN_SLOT
	void Init_COMPOUND_IN_SLOT()
	{
		// 창고로 나가는 경우는 아이콘만 표시한다.
		Init_UI_Info_Setting( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.ICON ), string.Empty, false, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template );
	}

	/// <summary>
	/// A rune inside the compound slot is removed in the same way as a selected one in the grid.
	/// </summary>
	void OnClick_COMPOUND_IN_SLOT()
	{
		RUNE_GRIDITEM_DATA.m_Parent.PARENT_HANDLER.m_Ui_Troop_RuneCompound_EventHandler.RemoveRune( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo );
	}
	#endregion

	#region RANKUP_OUT_SLOT_UN_SELECTED
	void Init_RANKUP_OUT_SLOT_UN_SELECTED()
	{
		Init_UI_Info_Setting( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.ICON ), BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.NAME ) ), false, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template );
	}

	void OnClick_RANKUP_OUT_SLOT_UN_SELECTED()
	{
		// Same pattern as compound: the rank-up selection must have room before AddRune is called.
		if ( RUNE_GRIDITEM_DATA.m_Parent.PARENT_HANDLER.m_Ui_Troop_RuneRankUp_EventHandler.IsRankUpRuneSlotFull() )
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_RANKUP_SLOT_FULL"), null);
			return;
		}
		RUNE_GRIDITEM_DATA.m_Parent.PARENT_HANDLER.m_Ui_Troop_RuneRankUp_EventHandler.AddRune( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo );
	}
	#endregion

	#region RANKUP_OUT_SLOT_SELECTED
	/// <summary>
	/// Passing true turns on m_SelectObject to mark the rune as chosen for rank-up.
	/// </summary>
	void Init_RANKUP_OUT_SLOT_SELECTED()
	{
		Init_UI_Info_Setting( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.ICON ), BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.NAME ) ), true, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template );
	}

	void OnClick_RANKUP_OUT_SLOT_SELECTED()
	{
		RUNE_GRIDITEM_DATA.m_Parent.PARENT_HANDLER.m_Ui_Troop_RuneRankUp_EventHandler.RemoveRune( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo );
	}
	#endregion

	#region RANKUP_IN_SLOT
	/// <summary>
	/// Icon only, with an empty name, like the compound in-slot cell.
	/// </summary>
	void Init_RANKUP_IN_SLOT()
	{
		Init_UI_Info_Setting( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.ICON ), string.Empty, false, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template );
	}

	void OnClick_RANKUP_IN_SLOT()
	{
		RUNE_GRIDITEM_DATA.m_Parent.PARENT_HANDLER.m_Ui_Troop_RuneRankUp_EventHandler.RemoveRune( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo );
	}
	#endregion

	#region SELECT_SELL_OUT_UN_SELECTED
	void Init_SELECT_SELL_OUT_UN_SELECTED()
	{
		Init_UI_Info_Setting( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.ICON ), BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.NAME ) ), false, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template );
	}

	void OnClick_SELECT_SELL_OUT_UN_SELECTED()
	{
		// When the sell count is at its maximum the add is refused with a localized message.
		if ( RUNE_GRIDITEM_DATA.m_Parent.PARENT_HANDLER.m_Ui_Troop_RuneSelectSell_EventHandler.IsMaxSellCount() )
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_UI_RUNE_CANNOT_SELL"), null);
			return;
		}
		RUNE_GRIDITEM_DATA.m_Parent.PARENT_HANDLER.m_Ui_Troop_RuneSelectSell_EventHandler.AddRune( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo );
	}
	#endregion

	#region SELECT_SELL_OUT_SELECTED
	void Init_SELECT_SELL_OUT_SELECTED()
	{
		Init_UI_Info_Setting( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.ICON ), BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.NAME ) ), true, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template );
	}

	void OnClick_SELECT_SELL_OUT_SELECTED()
	{
		RUNE_GRIDITEM_DATA.m_Parent.PARENT_HANDLER.m_Ui_Troop_RuneSelectSell_EventHandler.RemoveRune( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo );
	}
	#endregion

	#region SELECT_SELL_IN
	/// <summary>
	/// Unlike the compound and rank-up in-slot cells, this one still shows the rune's name.
	/// </summary>
	void Init_SELECT_SELL_IN()
	{
		Init_UI_Info_Setting( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.ICON ), BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template, eItemInfoDataType.NAME ) ), false, RUNE_GRIDITEM_DATA.m_ItemInstanceInfo.Template );
	}

	void OnClick_SELECT_SELL_IN()
	{
		RUNE_GRIDITEM_DATA.m_Parent.PARENT_HANDLER.m_Ui_Troop_RuneSelectSell_EventHandler.RemoveRune( RUNE_GRIDITEM_DATA.m_ItemInstanceInfo );
	}
	#endregion
	/// <summary>
	/// 정보를 셋팅 해 준다.
	/// </summary>
	/// <param name="iconSpriteName">Icon sprite name.</param>
	/// <param name="nameText">Name text.</param>
	/// <param name="selectObjectEnable">If set to <c>true</c> select object enable.</param>
	public void Init_UI_Info_Setting(string iconSpriteName, string nameText, bool selectObjectEnable, BaseItemTemplate baseItemTemplate)
	{
		// UnityEngine.Object converts to false for unassigned or destroyed references, so missing
		// widgets are skipped.
		if (m_IconSprite)
			m_IconSprite.spriteName = iconSpriteName;
		if (m_NameLabel)
			m_NameLabel.text = nameText;
		if (m_SelectObject)
			m_SelectObject.SetActive(selectObjectEnable);		

		// 뒤 image 표시
		ItemUIData item = BaseManager<ItemManager>.Instance.GetUIData( baseItemTemplate );
		// Without UI data the rank background keeps whatever sprite it showed before.
		if( item == null )
			return;
		
		if( m_RankBackSprite != null )
			m_RankBackSprite.spriteName = item.BACK_IMAGE;	
	}

	/// <summary>
	/// States not listed here leave the cell's visuals unchanged.
	/// </summary>
	private void Init_State(eRuneGridItemState _eRuneGridItemState)
	{
		switch( _eRuneGridItemState )
		{
		case eRuneGridItemState.EQUIP_OUT_SLOT			:
			Init_EQUIP_OUT_SLOT();			
			break;
		case eRuneGridItemState.EQUIP_IN_SLOT			:
			Init_EQUIP_IN_SLOT();			
			break;
		case eRuneGridItemState.COMPOUND_OUT_SLOT_UN_SELECTED		:
			Init_COMPOUND_OUT_SLOT_UN_SELECTED();
			break;
		case eRuneGridItemState.COMPOUND_OUT_SLOT_SELECTED:
			Init_COMPOUND_OUT_SLOT_SELECTED();
			break;
		case eRuneGridItemState.COMPOUND_IN_SLOT		:
			Init_COMPOUND_IN_SLOT();
			break;
		case eRuneGridItemState.RANKUP_OUT_SLOT_UN_SELECTED		:
			Init_RANKUP_OUT_SLOT_UN_SELECTED();
			break;
		case eRuneGridItemState.RANKUP_OUT_SLOT_SELECTED:
			Init_RANKUP_OUT_SLOT_SELECTED();
			break;
		case eRuneGridItemState.RANKUP_IN_SLOT			:
			Init_RANKUP_IN_SLOT();
			break;	
		case eRuneGridItemState.SELECT_SELL_OUT_UN_SELECTED		:
			Init_SELECT_SELL_OUT_UN_SELECTED();
			break;
		case eRuneGridItemState.SELECT_SELL_OUT_SELECTED:
			Init_SELECT_SELL_OUT_SELECTED();
			break;
		case eRuneGridItemState.SELECT_SELL_IN			:
			Init_SELECT_SELL_IN();
			break;
		}
	}

	/// <summary>
	/// States not listed here ignore the tap.
	/// </summary>
	private void OnClick_State(eRuneGridItemState _eRuneGridItemState)
	{
		switch( _eRuneGridItemState )
		{
		case eRuneGridItemState.EQUIP_OUT_SLOT			:
			OnClick_EQUIP_OUT_SLOT();			
			break;
		case eRuneGridItemState.EQUIP_IN_SLOT			:
			OnClick_EQUIP_IN_SLOT();			
			break;
		case eRuneGridItemState.COMPOUND_OUT_SLOT_UN_SELECTED		:
			OnClick_COMPOUND_OUT_SLOT_UN_SELECTED();
			break;
		case eRuneGridItemState.COMPOUND_OUT_SLOT_SELECTED:
			OnClick_COMPOUND_OUT_SLOT_SELECTED();
			break;
		case eRuneGridItemState.COMPOUND_IN_SLOT		:
			OnClick_COMPOUND_IN_SLOT();
			break;
		case eRuneGridItemState.RANKUP_OUT_SLOT_UN_SELECTED		:
			OnClick_RANKUP_OUT_SLOT_UN_SELECTED();
			break;
		case eRuneGridItemState.RANKUP_OUT_SLOT_SELECTED:
			OnClick_RANKUP_OUT_SLOT_SELECTED();
			break;
		case eRuneGridItemState.RANKUP_IN_SLOT			:
			OnClick_RANKUP_IN_SLOT();
			break;	
		case eRuneGridItemState.SELECT_SELL_OUT_UN_SELECTED		:
			OnClick_SELECT_SELL_OUT_UN_SELECTED();
			break;
		case eRuneGridItemState.SELECT_SELL_OUT_SELECTED:
			OnClick_SELECT_SELL_OUT_SELECTED();
			break;
		case eRuneGridItemState.SELECT_SELL_IN			:
			OnClick_SELECT_SELL_IN();
			break;
		}
	}
}
