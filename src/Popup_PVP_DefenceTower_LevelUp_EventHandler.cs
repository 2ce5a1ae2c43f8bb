/*
 * Popup for raising the skill levels of PVP defence towers. Init takes the tower list and binds
 * each tower to the grid item and skill info handler at the same index. It then shows skill info
 * for the tower whose toggle in group 33 is active. OK gathers every skill info handler whose
 * level changed into parallel lists and sends them in one network request, then advances the UI.
 * Exit asks for confirmation through a message box when there are changes, and the box's buttons
 * call OnClickOKButton or closeFunc by name. The server reply, closing and disabling each clear
 * DIC_REQUIRE_ITEM and refresh the top menu.
 */
using System.Collections.Generic;
using UnityEngine;


public class Popup_PVP_DefenceTower_LevelUp_EventHandler : CacheObject
{
	[SerializeField]
	private List<PVP_DefenceTower_GridItem_EventHandler> m_listDefenceTower_EventHandler = new List<PVP_DefenceTower_GridItem_EventHandler>();		//!< 칸에 보여줄 방어타워
	
	[SerializeField]
	private GameObject m_BackButtonPrefab;

	[SerializeField]
	private List<Popup_PVP_DefenceTower_LevelUp_SkillInfo_EventHandler> m_listTowerSkillInfo = new List<Popup_PVP_DefenceTower_LevelUp_SkillInfo_EventHandler>();		//!< 칸에 보여줄 방어타워 스킬정보

	private List<CharacterInstanceData> m_listTower = new List<CharacterInstanceData>();		//!< 캐릭터 데이터 리스트
	
	/// <summary>
	/// Toggle group shared with the tower grid items. GetSelectedTower finds the current selection
	/// through it.
	/// </summary>
	private const int m_nToggleGroupIndex = 33;													//!< 그룹 인덱스

	private CharacterInstanceData m_SelectedDefenceTower;										//!< 선택한 방어타워

	private PVP_Defence_Decksetting_Appearance_EventHandler m_parentHandler;					//!< 부모 핸들러(리프레쉬 넣어줄라구)

	private Dictionary< eItemSubTypeData, int > m_dicRequireItem = new Dictionary<eItemSubTypeData, int>();

	public PVP_Defence_Decksetting_Appearance_EventHandler ParentHandler { get { return m_parentHandler; } set { m_parentHandler = value; } }

	public Dictionary< eItemSubTypeData, int > DIC_REQUIRE_ITEM { get { return m_dicRequireItem; } }

	
	/// <summary>
	/// Parallel lists filled by OnClickOKButton: each virtual level-up value belongs to the tower
	/// tree index at the same position.
	/// </summary>
	private List<int>	listTowerTreeIndex		= new List<int>();		//!< 올려주는 방어타워랑
	private List<int>	listVirtualLevelupValue	= new List<int>();		//!< 왼파상향된 값 리스트

	private int			m_nTotalMoney			= 0;					//!< 필요한 골드 합계

	private void OnEnable()
	{
	}

	public void Init( List<CharacterInstanceData> _listTower )
	{
		m_listTower = _listTower;
		_Refresh();
	}

	//!< 리프레쉬 화면
	private void _Refresh()
	{
		if( null == m_listDefenceTower_EventHandler )
		{
			return;
		}


		// Handlers and towers are paired by index, and the loop stops at the shorter list. For
		// example, 3 handlers and 2 towers bind only the first two. A null handler leaves its
		// tower unbound.
		for( int i = 0, j = 0; i < m_listDefenceTower_EventHandler.Count && j < m_listTower.Count; ++i, ++j )
		{
			if( null == m_listDefenceTower_EventHandler[i] ) 
			{
				continue;
			}

			if( i != j )
			{
				break;
			}

			m_listDefenceTower_EventHandler[i].CHARACTER_INSTANCE_DATA = m_listTower[j];
		}


		for( int i = 0, j = 0; i < m_listTowerSkillInfo.Count && j < m_listTower.Count; ++i, ++j )
		{
			if( null == m_listTowerSkillInfo[i] ) 
			{
				continue;
			}

			if( i != j )
			{
				break;
			}
			// Each skill info handler gets this popup as its parent before it is initialised with
			// the tower at the same index.
			m_listTowerSkillInfo[i].ParentHandler = this;
			m_listTowerSkillInfo[i].Init( m_listTower[j] );
		}
		// This runs after binding, so the selected tower's skill info is redrawn with the new
		// data.
		GetSelectedTower();
	}

	//!< 선택한 방어타워 정보
	public void GetSelectedTower()
	{
		// This expects an active toggle in the group, and looks for the tower grid item on that
		// toggle's own object.
		UIToggle activeToggle = UIToggle.GetActiveToggle(m_nToggleGroupIndex);
		PVP_DefenceTower_GridItem_EventHandler parent = activeToggle.transform.GetComponent<PVP_DefenceTower_GridItem_EventHandler>();
		if( null != parent )
		{
			m_SelectedDefenceTower = parent.CHARACTER_INSTANCE_DATA;
		}

		// If no tower is found on the toggle, the previous selection is kept. Only handlers whose
		// tower is that same instance are refreshed.
		if( null == m_SelectedDefenceTower )
		{
			return;
		}

		for( int i = 0; i < m_listTowerSkillInfo.Count; ++i )
		{
			if( null == m_listTowerSkillInfo[i] )
			{
				continue;
			}

			if( m_listTowerSkillInfo[i].SelectedInstanceData == m_SelectedDefenceTower )
			{
				m_listTowerSkillInfo[i].RefreshSkillInfo();
			}
		}
	}

	//!< 레벨업 버튼 색상 바꾸기
	public void RefreshGoldButton()
	{
		for( int i = 0, j = 0; i < m_listTowerSkillInfo.Count && j < m_listTower.Count; ++i, ++j )
		{
			if( null == m_listTowerSkillInfo[i] ) 
			{
				continue;
			}

			if( i != j )
			{
				break;
			}

			m_listTowerSkillInfo[i].RefreshButton();
		}
	}

	//!< 확인버튼 클릭...
	public void OnClickOKButton()
	{
		listTowerTreeIndex.Clear();
		listVirtualLevelupValue.Clear();
		bool bVirtual = false;

		for( int i = 0; i < m_listTowerSkillInfo.Count; ++i )
		{
			if( null == m_listTowerSkillInfo[i] )
			{
				continue;
			}

			// Only changed handlers that hold a tower are sent. For example, if the second and
			// third of three handlers changed, each list gets two entries.
			if( m_listTowerSkillInfo[i].SkillLevelChange )
			{
				if( null == m_listTowerSkillInfo[i].SelectedInstanceData )
				{
					continue;
				}

				int nIndex = m_listTowerSkillInfo[i].SelectedInstanceData.TreeIndex;
				int nValue = m_listTowerSkillInfo[i].VirtualLevelUpValue;
				listTowerTreeIndex.Add(nIndex);
				listVirtualLevelupValue.Add(nValue);
				bVirtual = true;
			}
		}

		// No request is sent when nothing changed, but the UI still advances.
		if( bVirtual )
		{
			BaseManager<NetworkManager>.Instance.SendArenaDefenceTowerLevelUp( listTowerTreeIndex, listVirtualLevelupValue, _recvResult );
		}

		// The UI advances without waiting for the reply; _recvResult handles the response later.
		BaseManager<UIManager>.Instance.Next();
	}

	private void _recvResult( object recvbody )
	{
		if( null != m_parentHandler ) 
		{
			// The parent deck screen is refreshed before the result is checked, so it redraws
			// whatever the outcome.
			m_parentHandler._DefenceDeckSettingRefresh();
		}

		DIC_REQUIRE_ITEM.Clear();
		UI_TopMenu_EventHandler.TOP_MENU_EVENT.Refresh();

		// An arena reset result jumps straight to the PVP UI.
		if( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_ARENA_RESET_TIME )
		{
			BaseManager<UIManager>.Instance.NextSkipUI( eUIName.Pf_Ui_PVP );
			return;
		}
		else if( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess == false )
		{
			return;
		}
	}

	//!< 나가기 버튼 클릭
	public void OnClickExitButton()
	{
		bool bCheckChange = false;

		for( int i = 0; i < m_listTowerSkillInfo.Count; ++i )
		{
			if( null == m_listTowerSkillInfo[i] )
			{
				continue;
			}

			if( m_listTowerSkillInfo[i].SkillLevelChange )
			{
				bCheckChange = true;
			}
		}

		if( bCheckChange )
		{
			if( null != m_BackButtonPrefab )
			{
				// The confirmation box has no parent and is destroyed by either button. Its
				// handlers are bound by method name, so renaming OnClickOKButton or closeFunc
				// breaks them. Confirming sends the changes; cancelling discards them.
				GameObject ob = NGUITools.AddChild( null, m_BackButtonPrefab );
				if( null != ob )
				{
					MessageBox_EventHandler m_MessageBox = ob.GetComponentInChildren<MessageBox_EventHandler>();

					if( null != m_MessageBox )
					{
						string strTItle = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_TOWER_LEVELUP_CANCEL_TITLE;
						string strToolTip = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_TOWER_LEVELUP_CANCEL_TOOLTIP;
						m_MessageBox.SetTitle( BaseManager<StringTable>.Instance.GetString( strTItle ) );
						m_MessageBox.SetText( BaseManager<StringTable>.Instance.GetString( strToolTip ) );
						m_MessageBox.OKButtonEvent( this, "OnClickOKButton", true, eMessageBoxExitMode.OnClickDestroy );
						m_MessageBox.CancelButtonEvent( this, "closeFunc", true, eMessageBoxExitMode.OnClickDestroy );
					}
					return;
				}
			}

			// If the prefab is missing or cannot be instantiated, the popup closes at once and the
			// changes are dropped.
			closeFunc();
		}
		else
		{
			closeFunc();
		}
	}

	private void closeFunc()
	{
		if( null != m_parentHandler ) 
		{
			m_parentHandler._DefenceDeckSettingRefresh();
		}

		DIC_REQUIRE_ITEM.Clear();
		UI_TopMenu_EventHandler.TOP_MENU_EVENT.Refresh();
		BaseManager<UIManager>.Instance.Next();
	}

	private void OnDisable()
	{
		// Repeats closeFunc's cleanup so that it also runs when the popup is disabled in some
		// other way.
		DIC_REQUIRE_ITEM.Clear();
		UI_TopMenu_EventHandler.TOP_MENU_EVENT.Refresh();
	}
}
