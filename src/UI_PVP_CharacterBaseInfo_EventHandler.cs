/*
 * Base for one PVP opponent row in a scroll list: assigning ARENA_ENEMY_INSTANCE triggers Refresh,
 * which finds the opponent's main character among the team entries, takes level, guild, emblem and
 * nickname, and writes them to the labels through the overridable _RefreshLabel. Init fills three
 * delegate tables indexed by an integer result type, and subclasses pick a slot from those tables
 * to decide which popup or action a click leads to. The enemy-deck popups call back into
 * ExitWindow and OnClickDeckSetting by method name. OnClickDeckSetting opens the deck-setting UI,
 * whose load callback needs STAGE_TEMPLATE set beforehand. OpenDeckSetting is a static variant of
 * that callback that rebuilds everything from an object array.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_PVP_CharacterBaseInfo_EventHandler : BaseScrollItem
{
	#region [ UISerializeField ]  
	/*---------------------------------------------------------------------------------------------*/
	[SerializeField]
	protected Ui_Represent_GridItem m_EmblemGrid = null;

	[SerializeField]
	protected UILabel m_GuildNameLabel = null;

	[SerializeField]
	protected UILabel m_CharacterLevelLabel = null;

	[SerializeField]
	protected UILabel m_UserNameLabel = null;

	[SerializeField]
	protected UILabel m_ScoreLabel = null;

	[SerializeField]
	protected GameObject m_EnemyDefenceDeckInfoPopupPrefab = null;

	[SerializeField]
	protected GameObject m_EnemyAttackDeckInfoPopupPrefab = null;

	[SerializeField]
	protected UISprite m_EnemyDeckType = null;

	[SerializeField]
	protected UISprite m_PVPButtonType = null;


	[SerializeField]
	protected GameObject m_VictoryPopupPrefab = null;

	#endregion


	#region [ Value ]
	/*---------------------------------------------------------------------------------------------*/
	protected string	m_strCharacterName		= string.Empty;
	protected string	m_strGuildName			= string.Empty;
	protected ArenaTeamInstance m_ArenaEnemyInstance	= null;
	protected ArenaHistoryInstance m_BattlehistoryInfo = null;
	protected CharacterInstanceData m_EnemyCharacterInstanceData = null;
	protected CharacterTemplateData m_simpleinfoBycharacterTemplate = null;
	protected delegate void CheckViewBattleHistoryRecordInfo();
	/// <summary>
	/// Slot table for battle-history popups: Init puts the attack handler in slots 0 to 2 and the
	/// defence handler in slots 3 and 4, and slot 5 is never assigned.
	/// </summary>
	protected CheckViewBattleHistoryRecordInfo[] m_CheckViewBattleHistoryRecordInfo = new CheckViewBattleHistoryRecordInfo[6];
	protected delegate void CheckViewEnemyDeckInfo();
	/// <summary>
	/// Slot table for enemy-deck popups: slots 0, 2 and 4 show the defence deck with its OK button,
	/// slot 1 shows it without the OK button, slot 3 shows the attack deck, and slot 5 stays null,
	/// which the dispatching callers check before invoking.
	/// </summary>
	protected CheckViewEnemyDeckInfo[] m_CheckViewEnemyDeckInfo = new CheckViewEnemyDeckInfo[6];
	protected delegate void CheckEventButtonInfo();
	/// <summary>
	/// Slot table for the row's main button: slots 0 and 2 attack, 1 and 3 victory, 4 revenge, and
	/// slot 5 stays null.
	/// </summary>
	protected CheckEventButtonInfo[] m_CheckEventButtonInfo = new CheckEventButtonInfo[6];
	/// <summary>
	/// Level shown in the level label; first taken from the main character entry, then overwritten
	/// in Refresh_RepresentInfo by the account level or by the first team entry's level.
	/// </summary>
	protected int nUserLevel = 0;
	protected float nArenaScore = 0;
	/// <summary>
	/// Tree index of the main character found by Refresh; zero stops the refresh before any label
	/// changes, and the value is kept between refreshes.
	/// </summary>
	protected int nMainCharacterIndex = 0;
	protected UserManagerData m_UserManagerData = null;
	protected CampDataInfo m_EnemyCampInfo = null;
	protected StageBaseTemplateData m_StageBaseTemplate = null;

	protected ePVP_ResultType m_PVP_ResultType = ePVP_ResultType.PVP_RESULT_TYPE_NONE;
	protected ePVP_DeckButtonType m_PVP_DeckButtonType = ePVP_DeckButtonType.PVP_DECK_BUTTON_DEFENCE;
	protected ePVP_ButtonType m_PVP_ButtonType = ePVP_ButtonType.PVP_BUTTON_ATTACK;
	/// <summary>
	/// Set by a subclass after a network refresh of the enemy list, so its ExitWindow knows the
	/// parent list must be rebuilt when the popup closes.
	/// </summary>
	private bool m_bRefreshGrid = false;

	public bool RefreshGrid
	{
		get { return m_bRefreshGrid; }
		set { m_bRefreshGrid = value; }
	}

	private UI_PVP_RightView_EventHandler m_parentHandler;
	public UI_PVP_RightView_EventHandler ParentHandler
	{
		get { return m_parentHandler; }
		set { m_parentHandler = value; }
	}

	#endregion


	#region [ Init ]
	/*---------------------------------------------------------------------------------------------*/
	public override void Init()
	{
		base.Init();
		m_CheckViewBattleHistoryRecordInfo[0] = _PopupType_Attack_BattleHistoryRecord;
		m_CheckViewBattleHistoryRecordInfo[1] = _PopupType_Attack_BattleHistoryRecord;
		m_CheckViewBattleHistoryRecordInfo[2] = _PopupType_Attack_BattleHistoryRecord;
		m_CheckViewBattleHistoryRecordInfo[3] = _PopupType_Defence_BattleHistoryRecord;
		m_CheckViewBattleHistoryRecordInfo[4] = _PopupType_Defence_BattleHistoryRecord;

		m_CheckViewEnemyDeckInfo[0] = _PopupType_EnemyDefenceDeck;
		m_CheckViewEnemyDeckInfo[1] = _PopupType_EnemyDefenceDeck_ButtonUnActive;
		m_CheckViewEnemyDeckInfo[2] = _PopupType_EnemyDefenceDeck;
		m_CheckViewEnemyDeckInfo[3] = _PopupType_EnemyAttackDeck;
		m_CheckViewEnemyDeckInfo[4] = _PopupType_EnemyDefenceDeck;

		m_CheckEventButtonInfo[0] = _EventButtonType_Attack;
		m_CheckEventButtonInfo[1] = _EventButtonType_Victory;
		m_CheckEventButtonInfo[2] = _EventButtonType_Attack;
		m_CheckEventButtonInfo[3] = _EventButtonType_Victory;
		m_CheckEventButtonInfo[4] = _EventButtonType_Revenge;
	}
	#endregion


	#region [ GET/SET ]  
	public StageBaseTemplateData STAGE_TEMPLATE
	{
		get { return m_StageBaseTemplate; }
		set { m_StageBaseTemplate = value; }
	}

	public UserManagerData USER_MANAGER_DATA
	{
		get { return m_UserManagerData; }
		set { m_UserManagerData = value; }
	}

	public ArenaTeamInstance ARENA_ENEMY_INSTANCE
	{
		get { return m_ArenaEnemyInstance; }
		// Assigning through this setter redraws the row at once, while BATTLE_HISTORY below only
		// stores the enemy and leaves the redraw to the caller.
		set { m_ArenaEnemyInstance = value; Refresh(); }
	}

	public ArenaHistoryInstance BATTLE_HISTORY
	{
		get { return m_BattlehistoryInfo; }
		set
		{
			m_BattlehistoryInfo = value;
			if (m_BattlehistoryInfo != null)
			{
				if (m_BattlehistoryInfo.EnemyData != null)
				{
					// Copies into the field directly, so Refresh is not triggered, and a null
					// EnemyData keeps whatever enemy was stored before.
					m_ArenaEnemyInstance = m_BattlehistoryInfo.EnemyData;
				}
			}
		}
	}
	#endregion


	#region [ Refresh ]       
	/*---------------------------------------------------------------------------------------------*/
	public virtual void Refresh()
	{
		// Re-runs Init so the delegate tables are filled even when Refresh is reached through the
		// ARENA_ENEMY_INSTANCE setter before anything else called Init.
		Init();
		if (m_ArenaEnemyInstance == null || m_ArenaEnemyInstance.ListTeamSimpleInfo == null) return;

		// Scans team entries for the first one whose template category is MAIN; null entries and
		// entries without a template are skipped, but a missing tree node ends the whole refresh
		// with the labels unchanged.
		for (int i = 0; i < m_ArenaEnemyInstance.ListTeamSimpleInfo.Count; i++)
		{
			if (m_ArenaEnemyInstance.ListTeamSimpleInfo[i] == null) continue;

			var treeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(m_ArenaEnemyInstance.ListTeamSimpleInfo[i].TreeIndex);
			if (treeNode == null) return;

			// The entry's Rank indexes the tree node's prefab-name list to pick which template to
			// read.
			m_simpleinfoBycharacterTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(treeNode.m_listPrefabName[m_ArenaEnemyInstance.ListTeamSimpleInfo[i].Rank]);
			if (m_simpleinfoBycharacterTemplate == null) continue;

			// 메인 캐릭터
			eCharacterCategory eCategory = (eCharacterCategory)m_simpleinfoBycharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);
			if (eCategory == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
			{
				nMainCharacterIndex = m_ArenaEnemyInstance.ListTeamSimpleInfo[i].TreeIndex;
				nUserLevel = m_ArenaEnemyInstance.ListTeamSimpleInfo[i].Level;
				// Stops at the first main character, so its tree index and level win over any
				// later entries.
				break;
			}
		}

		if (m_simpleinfoBycharacterTemplate == null) return;
		if (nMainCharacterIndex == 0) return;

		// Runs before the nickname and label writes so the level and guild it sets are the ones
		// _RefreshLabel shows.
		Refresh_RepresentInfo();
		if (m_ArenaEnemyInstance.ArenaInfo != null && m_ArenaEnemyInstance.ArenaInfo.RepresentInfo != null)
			m_strCharacterName = m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.VIEW_NICKNAME;
		_RefreshLabel();
	}

	/// <summary>
	/// Returns with guild and level untouched when ArenaInfo is null. Without represent info, the
	/// guild comes from the arena info and the level from the first team entry if the team list is
	/// non-empty. With represent info, the level is the account level, the guild comes from the
	/// represent info, and the emblem grid gets the icon and outline indexes.
	/// </summary>
	private void Refresh_RepresentInfo()
	{
		if (m_ArenaEnemyInstance.ArenaInfo == null)
			return;

		if (m_ArenaEnemyInstance.ArenaInfo.RepresentInfo == null)
		{
			m_strGuildName = m_ArenaEnemyInstance.ArenaInfo.GuildName;

			if (m_ArenaEnemyInstance.TeamInfo != null && m_ArenaEnemyInstance.TeamInfo.ListTeamSimpleInfo != null && m_ArenaEnemyInstance.TeamInfo.ListTeamSimpleInfo.Count > 0)
				nUserLevel = m_ArenaEnemyInstance.TeamInfo.ListTeamSimpleInfo[0].Level;
		}
		else
		{
			nUserLevel		= m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.GetAccountLevel();
			m_strGuildName	= m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.GuildName;
			
			if (this.m_EmblemGrid != null)
			{
				this.m_EmblemGrid.UIInit();
				this.m_EmblemGrid.Icon		= m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.EmblemIconIndex;
				this.m_EmblemGrid.Outline	= m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.EmblemOutlineIndex;
			}
		}
	}

	/// <summary>
	/// Each write is skipped when its label isn't assigned in the inspector; subclasses call this
	/// first and then write their own labels.
	/// </summary>
	protected virtual void _RefreshLabel()
	{
		if (m_CharacterLevelLabel != null)
		{
			m_CharacterLevelLabel.text = nUserLevel.ToString();
		}
		if (m_UserNameLabel != null)
		{
			m_UserNameLabel.text = m_strCharacterName;
		}
		if (m_GuildNameLabel != null)
		{
			// An empty guild is replaced by the localized no-guild text and stored back, so the
			// field holds that text until Refresh_RepresentInfo assigns a guild again.
			if (string.IsNullOrEmpty(m_strGuildName))
			{
				m_strGuildName = BaseManager<StringTable>.Instance.GetString(BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.NO_GUILD_TOOLTIP);
			}
			m_GuildNameLabel.text = m_strGuildName;
		}
	}
	#endregion


	#region 버튼 이벤트 처리
	/*---------------------------------------------------------------------------------------------*/

	/// <summary>
	/// 닫기버튼 눌렀을 때 처리
	/// </summary>
	public virtual void ExitWindow()
	{

	}

	/// <summary>
	/// 상대의 방어 덱 정보보기
	/// </summary>
	public virtual void ViewEnemyDefenceDeckInfo(bool _bOKbuttonActive = true)
	{
		if (m_EnemyDefenceDeckInfoPopupPrefab != null)
		{
			GameObject pfObject = BaseManager<PopupManager>.Instance.MakePopupObject(m_EnemyDefenceDeckInfoPopupPrefab);
			if (pfObject == null)
				return;
			Popup_PVP_Enemy_DefenceDeckInfo_EventHandler decksetting = pfObject.GetComponent<Popup_PVP_Enemy_DefenceDeckInfo_EventHandler>();
			if (decksetting != null)
			{
				if (m_ArenaEnemyInstance != null)
				{
					decksetting.RefreshEnemyDeckInfo(m_ArenaEnemyInstance);
				}
				// The popup receives this component plus a method name, so these strings must stay
				// in step with ExitWindow and OnClickDeckSetting if either is renamed.
				decksetting.CancelButtonEvent(this, "ExitWindow");
				// With OK active, OK leads to deck setting and cancel closes; otherwise a single
				// OK button only closes through ExitWindow.
				if (_bOKbuttonActive)
				{
					decksetting.ButtonSetting(_bOKbuttonActive);
					decksetting.TwoButtonMode_OKButtonEvent(this, "OnClickDeckSetting");
					decksetting.TwoButtonMode_CancelButtonEvent(this, "ExitWindow");
				}
				else
				{
					decksetting.ButtonSetting(_bOKbuttonActive);
					decksetting.OKButtonEvent(this, "ExitWindow");
				}
			}
		}
	}

	/// <summary>
	/// 상대의 공격 덱 정보보기
	/// </summary>
	public virtual void ViewAttackDeckInfo()
	{
		// Without USER_MANAGER_DATA no attack-deck popup opens.
		if (m_UserManagerData == null)
			return;

		if (m_EnemyAttackDeckInfoPopupPrefab != null)
		{
			GameObject pfObject = BaseManager<PopupManager>.Instance.MakePopupObject(m_EnemyAttackDeckInfoPopupPrefab);
			if (pfObject == null)
				return;

			Popup_PVP_Enemy_AttackDeckInfo_EventHandler decksetting = pfObject.GetComponent<Popup_PVP_Enemy_AttackDeckInfo_EventHandler>();
			if (decksetting != null)
			{
				if (m_ArenaEnemyInstance != null)
				{
					decksetting.RefreshEnemyDeckInfo(m_ArenaEnemyInstance);
				}
				// Unlike the defence popup, only the cancel callback is wired here.
				decksetting.CancelButtonEvent(this, "ExitWindow");
			}
		}
	}

	/// <summary>
	/// 배틀 전적 기록 검토
	/// </summary>
	public virtual void CheckBattleRecord()
	{

	}
	/// <summary>
	/// 상대 리스트 갱신 체크
	/// </summary>

	public virtual void CheckViewEnemyDeckList()
	{

	}

	public virtual void CheckEventButton()
	{

	}

	public virtual void OnClickDeckSetting()
	{
		// _PVPStageDeckLoad fills the deck-setting UI once ShowStackUI has loaded it.
		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_PVP_DeckSetting, eUIPriority.Pf_Ui_Priority_1, _PVPStageDeckLoad);
	}

	/// <summary>
	/// Load callback for the deck-setting UI: gives it the enemy, the ATTACK type, and the camp
	/// index and template of STAGE_TEMPLATE. A null UI, a missing STAGE_TEMPLATE or a missing
	/// PVP_Decksetting_EventHandler leaves the UI unconfigured.
	/// </summary>
	void _PVPStageDeckLoad(GameObject uiObject, object[] paramData)
	{
		if (uiObject == null)
		{
			return;
		}
		if (m_StageBaseTemplate == null)
		{
			return;
		}

		PVP_Decksetting_EventHandler decksetting = uiObject.GetComponentInChildren<PVP_Decksetting_EventHandler>();
		if (decksetting == null)
		{
			return;
		}
		// A null enemy leaves the deck UI's own enemy value as it was.
		if (m_ArenaEnemyInstance != null)
		{
			decksetting.ArenaEnemyInstanceInfo = m_ArenaEnemyInstance;
		}

		decksetting.AttackType = eArenaBattleAttackType.ATTACK;
		decksetting.CAMP_INDEX = m_StageBaseTemplate.CAMP_INDEX;
		decksetting.STAGE_TEMPLATE = m_StageBaseTemplate;
	}

	#endregion

	protected virtual void _PopupType_Attack_BattleHistoryRecord()
	{

	}

	protected virtual void _PopupType_Defence_BattleHistoryRecord()
	{

	}

	protected virtual void _PopupType_EnemyDefenceDeck()
	{
		ViewEnemyDefenceDeckInfo();
	}

	protected virtual void _PopupType_EnemyDefenceDeck_ButtonUnActive()
	{
		// Passing false gives the defence popup only a closing OK button, with no route to deck
		// setting.
		ViewEnemyDefenceDeckInfo(false);
	}

	protected virtual void _PopupType_EnemyAttackDeck()
	{
		ViewAttackDeckInfo();
	}

	protected virtual void _EventButtonType_Victory()
	{

	}

	protected virtual void _EventButtonType_Attack()
	{
		OnClickDeckSetting();
	}

	protected virtual void _EventButtonType_Revenge()
	{
	}

	/// <summary>
	/// Static load callback used by UI_PVP_EventHandler.SetArenaStageTemplate. paramData holds
	/// grade, episode and stage ids, then the enemy name, then an open-deck flag that is not read
	/// here. Unlike _PVPStageDeckLoad, it looks the enemy up by name and leaves AttackType unset.
	/// </summary>
	public static void OpenDeckSetting(GameObject uiObject, object[] paramData)
	{
		if (paramData == null)
		{
			return;
		}

		// Direct unboxing needs these slots to hold boxed int values; any other boxed type throws
		// InvalidCastException.
		int GRADE_ID = (int)paramData[0];
		int EPISODE_ID = (int)paramData[1];
		int STAGE_ID = (int)paramData[2];
		string enemyName = paramData[3] as string;

		StageBaseTemplateData stage_template = BaseManager<StageTemplateManager>.Instance.GetStage(GRADE_ID, EPISODE_ID, STAGE_ID);

		if (string.IsNullOrEmpty(enemyName))
		{
			return;
		}
		// The enemy is read by name from the player's own arena data; a null result still lets the
		// camp index and stage be set below.
		ArenaTeamInstance ArenaEnemyInstance = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.GetArenaEnemyInfo(enemyName);


		if (uiObject == null)
		{
			return;
		}

		if (stage_template == null)
		{
			return;
		}

		// Asks for the base deck-setting type, so any derived deck-setting component in the UI is
		// accepted.
		BaseDeckSetting_EventHandler decksetting = uiObject.GetComponentInChildren<BaseDeckSetting_EventHandler>();
		if (decksetting == null)
		{
			return;
		}
		if (ArenaEnemyInstance != null)
		{
			decksetting.ArenaEnemyInstanceInfo = ArenaEnemyInstance;
		}
		decksetting.CAMP_INDEX = stage_template.CAMP_INDEX;
		decksetting.STAGE_TEMPLATE = stage_template;
	}
}
