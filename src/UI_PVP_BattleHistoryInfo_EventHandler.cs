/*
 * Shows one arena battle-history entry: the opponent's name, emblem, guild, level, score and main
 * character, plus icons, texts and colours that depend on whether the log is an attack, a defence
 * or a revenge, and whether it was won or lost. Refresh reads m_BattlehistoryInfo, chooses those
 * values and stores them in private fields, then calls _RefreshLabel to push them onto the
 * widgets. The stored m_PVP_ResultType is later used as an index into the inherited delegate
 * tables, so the three Check methods open different popups or actions for each outcome. The popup
 * helpers further down build the record, deck-info and deck-setting screens.
 */
using UnityEngine;
using uLink;

public class UI_PVP_BattleHistoryInfo_EventHandler : UI_PVP_CharacterBaseInfo_EventHandler
{
	#region Var

	[Header("PVP_HistoryInfo")]
	[SerializeField]
	private UISprite m_BattleResultSprite;
	[SerializeField]
	private UISprite m_GridBackGroundSprite;
	[SerializeField]
	private UIButton m_eventButton;
	[SerializeField]
	private GameObject m_Attack_RecordPopupPrefab;
	[SerializeField]
	private GameObject m_Defence_RecordPopupPrefab;


	[SerializeField]
	private UILabel m_eventbuttonLabel;
	[SerializeField]
	private UILabel m_deckbuttonLabel;
	[SerializeField]
	private UILabel m_resultLabel;
	[SerializeField]
	private Color m_DefenceColor = Color.white;
	[SerializeField]
	private Color m_AttackColor = Color.white;

	/// <summary>
	/// Sprite names and texts chosen by Refresh and applied by _RefreshLabel. They keep their
	/// previous values when no branch in Refresh sets them.
	/// </summary>
	private string striconLabel = string.Empty;
	private string strdeckbuttonname = string.Empty;
	private string streventbuttonname = string.Empty;

	private string m_streventLabel = string.Empty;
	private string m_strdeckLabel = string.Empty;
	private string m_strresultLabel = string.Empty;

	private Color m_eventLabelBorderColor = Color.black;
	private Color m_resultLabelFontColor = Color.white;
	private Color m_resultLabelBorderColor = Color.black;
	#endregion


	#region Function

	/// <summary>
	/// Calls base.Refresh first so the inherited fields are filled before the enemy-specific values
	/// here override them. The event button starts disabled, and only the revengeable defence-loss
	/// branch turns it back on.
	/// </summary>
	public override void Refresh()
	{
		base.Refresh();
		if(m_eventButton != null)
		{
			m_eventButton.enabled = false;
		}
		
		if(m_BattlehistoryInfo != null)
		{
			m_PVP_DeckButtonType = ePVP_DeckButtonType.PVP_DECK_BUTTON_DEFENCE;
			m_PVP_ResultType = ePVP_ResultType.PVP_RESULT_TYPE_NONE;

			// A missing team list returns before _RefreshLabel runs, so the widgets keep whatever
			// they last showed.
			if(m_BattlehistoryInfo.EnemyData.ListTeamSimpleInfo == null)
				return;

			// Looks for the first team member whose template is in the main category and records
			// its tree index. The template is found through the member's tree node, using the
			// member's Rank as the index into that node's prefab-name list. Members with no
			// template are skipped, but a null member ends Refresh without updating the labels.
			for(int i = 0; i < m_BattlehistoryInfo.EnemyData.ListTeamSimpleInfo.Count; i++)
			{
				if(m_BattlehistoryInfo.EnemyData.ListTeamSimpleInfo[i] == null)
					return;

				CharTreeNode tempnode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(m_BattlehistoryInfo.EnemyData.ListTeamSimpleInfo[i].TreeIndex);
				m_simpleinfoBycharacterTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(tempnode.m_listPrefabName[m_BattlehistoryInfo.EnemyData.ListTeamSimpleInfo[i].Rank]);
				
				if(m_simpleinfoBycharacterTemplate == null)
					continue;

				eCharacterCategory categories = (eCharacterCategory)m_simpleinfoBycharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);

				if(eCharacterCategory.E_CHARACTER_CATEGORY_MAIN == categories)
				{
					nMainCharacterIndex = m_BattlehistoryInfo.EnemyData.ListTeamSimpleInfo[i].TreeIndex;
					break;
				}
			}

			if(m_BattlehistoryInfo.EnemyData.ArenaInfo.RepresentInfo != null)
				m_strCharacterName = m_BattlehistoryInfo.EnemyData.ArenaInfo.RepresentInfo.VIEW_NICKNAME;
			
			if(m_BattlehistoryInfo.EnemyData.ArenaInfo.RepresentInfo != null)
			{
				if(m_EmblemGrid != null)
				{
					m_EmblemGrid.UIInit();
					m_EmblemGrid.Icon = m_BattlehistoryInfo.EnemyData.ArenaInfo.RepresentInfo.EmblemIconIndex;
					m_EmblemGrid.Outline = m_BattlehistoryInfo.EnemyData.ArenaInfo.RepresentInfo.EmblemOutlineIndex;
				}
				m_strGuildName = m_BattlehistoryInfo.EnemyData.ArenaInfo.RepresentInfo.GuildName;
				nUserLevel = m_BattlehistoryInfo.EnemyData.ArenaInfo.RepresentInfo.GetAccountLevel();
			}
			
			// Attack and revenge logs use the attack colour and the attack team-info icon, while
			// defence logs use the defence colour and the defence team-info icon. A revenge maps
			// onto the same ATTACK_SUCCESS or ATTACK_FAIL result types as an attack, so all three
			// Check methods treat a revenge exactly like an attack.
			if(m_BattlehistoryInfo.HistoryType == eArenaHistoryType.ATTACK)	// 공격 (최초 도전자) 로그
			{
				if(m_BattlehistoryInfo.SelfData.BattleResult == eArenaBattleResult.SUCCESS)
				{
					striconLabel = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ATTACK_SUCCESS_ICON;
					strdeckbuttonname = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_ATTACK_TEAM_INFO_ICON;
					streventbuttonname = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_WIN_ICON;
					m_PVP_ResultType = ePVP_ResultType.PVP_RESULT_TYPE_ATTACK_SUCCESS;

					m_streventLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_VICTORY);
					m_strresultLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_ATTACK_SUCCESS);

					m_eventLabelBorderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Victory_Button_Border.ToString());
					m_resultLabelFontColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Attack_Success_Font.ToString());
					m_resultLabelBorderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Attack_Success_Border.ToString());
				}
				else
				{
					striconLabel = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ATTACK_FAIL_ICON;
					strdeckbuttonname = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_ATTACK_TEAM_INFO_ICON;
					streventbuttonname = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_LOSE_ICON;
					m_PVP_ResultType = ePVP_ResultType.PVP_RESULT_TYPE_ATTACK_FAIL;

					m_streventLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_DEFEAT);
					m_strresultLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_ATTACK_FAIL);
					m_eventLabelBorderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Defeat_Button_Border.ToString());
					m_resultLabelFontColor = Color.white;
					m_resultLabelBorderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Attack_Fail_Border.ToString());
				}
				
				if(m_GridBackGroundSprite != null)
				{
					m_GridBackGroundSprite.color = m_AttackColor;
				}
			}
			else if(m_BattlehistoryInfo.HistoryType == eArenaHistoryType.DEFENCE)	// 방어 로그
			{
				if(m_BattlehistoryInfo.SelfData.BattleResult == eArenaBattleResult.SUCCESS)
				{
					striconLabel = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.DEFENCE_SUCCESS_ICON;
					strdeckbuttonname = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_DEFENCE_TEAM_INFO_ICON;
					streventbuttonname = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_WIN_ICON;
					m_PVP_ResultType = ePVP_ResultType.PVP_RESULT_TYPE_DEEFENCE_SUCCESS;

					m_streventLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_VICTORY);
					m_strresultLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_DEFENCE_SUCCESS);
					m_eventLabelBorderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Victory_Button_Border.ToString());
					m_resultLabelFontColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Defence_Success_Font.ToString());
					m_resultLabelBorderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Defence_Success_Border.ToString());
				}
				else
				{
					striconLabel = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.DEFENCE_FAIL_ICON;
					strdeckbuttonname = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_DEFENCE_TEAM_INFO_ICON;
					streventbuttonname = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_REVENGE_BUTTON_ICON;
					m_PVP_ResultType = ePVP_ResultType.PVP_RESULT_TYPE_DEFENCE_FAIL;

					// A loss marked NOT_REVANGEABLE leaves the button disabled from the start of
					// Refresh and also paints its normal colour with the disabled colour, so it
					// looks inactive as well. Every other loss re-enables it.
					if(m_BattlehistoryInfo.SelfData.BattleResult == eArenaBattleResult.NOT_REVANGEABLE)
					{
						if(m_eventButton != null)
						{
							m_eventButton.defaultColor = m_eventButton.disabledColor;
						}
					}
					else
					{
						if(m_eventButton != null)
                        {
							m_eventButton.enabled = true;
                        }
					}
					
					
					m_streventLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_REVENGE);
					m_strresultLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_DEFENCE_FAIL);
					
					m_eventLabelBorderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Defeat_Button_Border.ToString());
					m_resultLabelFontColor = Color.white;
					m_resultLabelBorderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Defence_Fail_Border.ToString());
				}
				
				if(m_GridBackGroundSprite != null)
				{
					m_GridBackGroundSprite.color = m_DefenceColor;
				}
			}
			else if(m_BattlehistoryInfo.HistoryType == eArenaHistoryType.REVENGE)
			{
				if(m_BattlehistoryInfo.SelfData.BattleResult == eArenaBattleResult.SUCCESS)
				{
					striconLabel = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.REVENGE_SUCCESS_ICON;
					strdeckbuttonname = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_ATTACK_TEAM_INFO_ICON;
					streventbuttonname = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_WIN_ICON;
					m_PVP_ResultType = ePVP_ResultType.PVP_RESULT_TYPE_ATTACK_SUCCESS;

					m_streventLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_VICTORY);
					m_strresultLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_REVENGE_SUCCESS);
					m_eventLabelBorderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Victory_Button_Border.ToString());
					m_resultLabelFontColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Revenge_Success_Font.ToString());
					m_resultLabelBorderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Revenge_Success_Border.ToString());
				}
				else if(m_BattlehistoryInfo.SelfData.BattleResult == eArenaBattleResult.FAILED)
				{
					striconLabel = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.REVENGE_FAIL_ICON;
					strdeckbuttonname = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_ATTACK_TEAM_INFO_ICON;
					streventbuttonname = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_LOSE_ICON;
					m_PVP_ResultType = ePVP_ResultType.PVP_RESULT_TYPE_ATTACK_FAIL;

					m_streventLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_DEFEAT);
					m_strresultLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_REVENGE_FAIL);
					m_eventLabelBorderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Defeat_Button_Border.ToString());
					m_resultLabelFontColor = Color.white;
					m_resultLabelBorderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Revenge_Fail_Border.ToString());
				}
				
				if(m_GridBackGroundSprite != null)
				{
					m_GridBackGroundSprite.color = m_AttackColor;
				}
			}
		}

		// The score is refreshed whenever history data exists, including in cases that skip the
		// character lookup above.
		if(m_BattlehistoryInfo != null)
			nArenaScore = m_BattlehistoryInfo.EnemyData.ArenaInfo.ArenaScore;
		_RefreshLabel();
	}

	/// <summary>
	/// Runs after base._RefreshLabel, so these assignments take priority over anything the base
	/// class writes to the same widgets.
	/// </summary>
	protected override void _RefreshLabel()
	{
		base._RefreshLabel();
		
		if(m_BattleResultSprite != null)
		{
			m_BattleResultSprite.spriteName = striconLabel;
		}
		
		if(m_EnemyDeckType != null)
		{
			m_EnemyDeckType.spriteName = strdeckbuttonname;
		}
		
		if(m_PVPButtonType != null)
		{
			m_PVPButtonType.spriteName = streventbuttonname;
		}
		
		if(m_ScoreLabel != null && m_ScoreLabel != null)
		{
			// Subtracting 0.49 before rounding drops any fraction. An integer score of 1234
			// becomes 1233.51, rounds back to 1234 and is shown as "1,234". A fractional score of
			// 1234.7 becomes 1234.21 and also shows "1,234" instead of rounding up.
			m_ScoreLabel.text = Mathf.RoundToInt(nArenaScore - 0.49f).ToString("#,##0");
		}
		
		if(m_eventbuttonLabel != null)
		{
			m_eventbuttonLabel.text = m_streventLabel;
			m_eventbuttonLabel.effectColor = m_eventLabelBorderColor;
		}
		
		if(m_deckbuttonLabel != null)
		{
			// The deck button text is looked up on every refresh. Unlike the other texts, it does
			// not depend on the battle outcome.
			m_strdeckLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_DECKINFO);
			m_deckbuttonLabel.text = m_strdeckLabel;
		}
		
		if(m_resultLabel != null)
		{
			m_resultLabel.text = m_strresultLabel;
			m_resultLabel.color = m_resultLabelFontColor;
			m_resultLabel.effectColor = m_resultLabelBorderColor;
		}
	}

	/// <summary>
	/// Left empty on purpose: popups name this method by the string "ExitWindow" as their close
	/// handler, and the OnClickDestroy mode they pass takes care of removing the popup.
	/// </summary>
	public override void ExitWindow()
	{
	}

	/// <summary>
	/// Fills the popup from the player's current arena battle target, not from this history entry;
	/// m_BattlehistoryInfo only has to be non-null. With _bOKbuttonActive true, the popup shows two
	/// buttons and OK leads to OnClickDeckSetting. With false, it shows a single OK button that
	/// only closes.
	/// </summary>
	public override void ViewEnemyDefenceDeckInfo(bool _bOKbuttonActive = true)
	{
		if(m_EnemyDefenceDeckInfoPopupPrefab != null)
		{
			if(m_BattlehistoryInfo == null)
				return;
			GameObject popUpMessageBoxObejct = BaseManager<PopupManager>.Instance.MakePopupObject(m_EnemyDefenceDeckInfoPopupPrefab);
			
			if(popUpMessageBoxObejct == null)
				return;
			
			Popup_PVP_Enemy_DefenceDeckInfo_EventHandler _DefenceEventHandler
				= popUpMessageBoxObejct.GetComponent<Popup_PVP_Enemy_DefenceDeckInfo_EventHandler>();
			
			if(_DefenceEventHandler != null)
			{
				_DefenceEventHandler.RefreshEnemyDeckInfo(BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.BattleTarget);
				_DefenceEventHandler.CancelButtonEvent(this, "ExitWindow", true, eMessageBoxExitMode.OnClickDestroy);

				if(_bOKbuttonActive == true)
				{
					_DefenceEventHandler.ButtonSetting(_bOKbuttonActive);
					_DefenceEventHandler.TwoButtonMode_OKButtonEvent(this, "OnClickDeckSetting", true, eMessageBoxExitMode.OnClickDestroy);
					_DefenceEventHandler.TwoButtonMode_CancelButtonEvent(this, "ExitWindow", true, eMessageBoxExitMode.OnClickDestroy);
				}
				else
				{
					_DefenceEventHandler.ButtonSetting(_bOKbuttonActive);
					_DefenceEventHandler.OKButtonEvent(this, "ExitWindow", true, eMessageBoxExitMode.OnClickDestroy);
				}
			}
		}
	}
	
	/// <summary>
	/// Unlike the defence popup, this one shows the enemy data stored in the history entry itself,
	/// and it offers only a cancel handler.
	/// </summary>
	public override void ViewAttackDeckInfo()
	{
		
		if(m_EnemyAttackDeckInfoPopupPrefab != null)
		{
			if(m_BattlehistoryInfo == null)
				return;
			GameObject popUpMessageBoxObejct = BaseManager<PopupManager>.Instance.MakePopupObject(m_EnemyAttackDeckInfoPopupPrefab);
			
			if(popUpMessageBoxObejct == null)
				return;
			
			Popup_PVP_Enemy_AttackDeckInfo_EventHandler _AttackEventHandler
				= popUpMessageBoxObejct.GetComponent<Popup_PVP_Enemy_AttackDeckInfo_EventHandler>();
			
			if(_AttackEventHandler != null)
			{
				_AttackEventHandler.RefreshEnemyDeckInfo(m_BattlehistoryInfo.EnemyData);
				_AttackEventHandler.CancelButtonEvent(this, "ExitWindow", true, eMessageBoxExitMode.OnClickDestroy);
			}
		}
	}
	
	/// <summary>
	/// These three dispatchers cast m_PVP_ResultType to an int and call the inherited table entry
	/// at that index. An empty slot does nothing. For example, after a defence loss Refresh stores
	/// PVP_RESULT_TYPE_DEFENCE_FAIL, so CheckEventButton runs whatever sits in that slot of
	/// m_CheckEventButtonInfo.
	/// </summary>
	public override void CheckBattleRecord()
	{
		int nTypeID = (int)m_PVP_ResultType;
		
		if(m_CheckViewBattleHistoryRecordInfo[nTypeID] != null)
			m_CheckViewBattleHistoryRecordInfo[nTypeID]();
	}
	
	public override void CheckViewEnemyDeckList()
	{
		int nTypeID = (int)m_PVP_ResultType;
		
		if(m_CheckViewEnemyDeckInfo[nTypeID] != null)
			m_CheckViewEnemyDeckInfo[nTypeID]();
	}
	
	public override void CheckEventButton()
	{
		int nTypeID = (int)m_PVP_ResultType;
		
		if(m_CheckEventButtonInfo[nTypeID] != null)
			m_CheckEventButtonInfo[nTypeID]();
	}
	
	/// <summary>
	/// Both record prefabs must be assigned, even though only one is instantiated: the attack
	/// prefab when bAttack is true, otherwise the defence prefab. The popup is initialised with
	/// BATTLE_HISTORY, and the method does nothing when that is null.
	/// </summary>
	private void ViewBattleRecord(bool bAttack)
	{
		if(BATTLE_HISTORY == null)
			return;
		
		if(m_Attack_RecordPopupPrefab != null && m_Defence_RecordPopupPrefab != null)
		{
			GameObject popUpMessageBoxObejct = null;
			
			if(bAttack == true)
			{
				popUpMessageBoxObejct = BaseManager<PopupManager>.Instance.MakePopupObject(m_Attack_RecordPopupPrefab);
			}
			else 
			{
				popUpMessageBoxObejct = BaseManager<PopupManager>.Instance.MakePopupObject(m_Defence_RecordPopupPrefab);
			}
			
			
			if(popUpMessageBoxObejct == null)
				return;
			
			UI_PVP_RecordBattle_EventHandler _RecordInfoEventHandler
				= popUpMessageBoxObejct.GetComponent<UI_PVP_RecordBattle_EventHandler>();
			
			if(_RecordInfoEventHandler != null)
			{
				_RecordInfoEventHandler.Init(BATTLE_HISTORY);
			}
		}
	}

	/// <summary>
	/// These overrides are the targets the inherited tables dispatch to. Each one just chooses
	/// which popup helper to call and with which flag.
	/// </summary>
	protected override void _PopupType_Attack_BattleHistoryRecord()
	{
		ViewBattleRecord(true);
	}
	protected override void _PopupType_Defence_BattleHistoryRecord()
	{
		ViewBattleRecord(false);
	}
	protected override void _PopupType_EnemyDefenceDeck()
	{
		ViewEnemyDefenceDeckInfo(true);
	}
	protected override void _PopupType_EnemyDefenceDeck_ButtonUnActive()
	{
		ViewEnemyDefenceDeckInfo(false);
	}
	protected override void _PopupType_EnemyAttackDeck()
	{
		ViewAttackDeckInfo();
	}
	/// <summary>
	/// Victory and attack event buttons have no action in this history view.
	/// </summary>
	protected override void _EventButtonType_Victory()
	{
	}
	protected override void _EventButtonType_Attack()
	{
	}
	protected override void _EventButtonType_Revenge()
	{
		// Asks the server to refresh the revenge target identified by the enemy's arena UUID. Once
		// the reply arrives, _recvRevengeSimpleInfo re-dispatches through the enemy-deck table.
		BaseManager<NetworkManager>.Instance.SendRefreshRevengeArenaEnemy(m_ArenaEnemyInstance.ArenaUUID, _recvRevengeSimpleInfo);
	}
	

	/// <summary>
	/// The reply body is ignored; this callback only triggers the deck-info dispatch for the
	/// current result type.
	/// </summary>
	private void _recvRevengeSimpleInfo(object recvbody)
	{
		CheckViewEnemyDeckList();
	}
	
	/// <summary>
	/// Opens the deck-setting screen on the UI stack; _PVPStageDeckLoad configures it once the
	/// screen object exists.
	/// </summary>
	public override void OnClickDeckSetting()
	{
		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_PVP_DeckSetting, 
		                                            eUIPriority.Pf_Ui_Priority_1, 
		                                            _PVPStageDeckLoad);
	}
	
	/// <summary>
	/// Sets up the deck-setting screen as a revenge battle against the player's current battle
	/// target, using the camp index and template from m_StageBaseTemplate. If the object, the
	/// template or the handler component is missing, the screen is left unconfigured.
	/// </summary>
	private void _PVPStageDeckLoad(GameObject uiObject, params object[] paramData)
	{
		if(uiObject == null) return;
		
		if(m_StageBaseTemplate == null)
			return;
		
		PVP_Decksetting_EventHandler PVPDecksetting = uiObject.GetComponentInChildren<PVP_Decksetting_EventHandler>();
		
		if(PVPDecksetting == null)
			return;
		
		PVPDecksetting.ArenaEnemyInstanceInfo = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.BattleTarget;
		PVPDecksetting.AttackType = eArenaBattleAttackType.REVENGE;
		PVPDecksetting.CAMP_INDEX = m_StageBaseTemplate.CAMP_INDEX;
		PVPDecksetting.STAGE_TEMPLATE = m_StageBaseTemplate;
	}
	#endregion
	
}
