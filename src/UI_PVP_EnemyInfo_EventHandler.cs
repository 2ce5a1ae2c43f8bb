/*
 * Opponent row for the arena battle list: after the base refresh, it maps the enemy's last battle
 * result to a button icon, caption, border color, button type and result type, then shows the
 * score. The result type's integer value picks the slot in the base delegate tables for both the
 * main button and the deck popup. Opening the deck sends a network refresh of the enemy list only
 * when ten minutes have passed since ArenaEnemyInfoRefreshTime. In that case the popup shows the
 * updated enemy, and closing it calls the parent right view's OnClickBattleList.
 */
using UnityEngine;

public class UI_PVP_EnemyInfo_EventHandler : UI_PVP_CharacterBaseInfo_EventHandler
{
	#region [ UISerializeField ]
	/*---------------------------------------------------------------------------------------------*/
	[SerializeField]
	private UILabel m_buttoneventLabel = null;

	#endregion

	#region [ Value ]
	/*---------------------------------------------------------------------------------------------*/
	private string streventButton = string.Empty;
	private string m_strbuttonLabel = string.Empty;
	private UnityEngine.Color m_buttonborderColor = UnityEngine.Color.black;
	#endregion

	#region [ Override Refresh ]  
	/*---------------------------------------------------------------------------------------------*/
	public override void Refresh()
	{
		base.Refresh();
		if (m_ArenaEnemyInstance == null) //랭킹아닌곳은 패스
		{
			return;
		}

		eArenaBattleResult BattleResult = eArenaBattleResult.NONE;
		BattleResult = m_ArenaEnemyInstance.BattleResult;
		
		// Both types are reset so a result from an earlier refresh can't carry over; an enemy
		// never fought keeps result type NONE.
		m_PVP_DeckButtonType = ePVP_DeckButtonType.PVP_DECK_BUTTON_DEFENCE;
		m_PVP_ResultType = ePVP_ResultType.PVP_RESULT_TYPE_NONE;

		if (BattleResult == eArenaBattleResult.SUCCESS)
		{
			streventButton = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_WIN_ICON;
			// Every branch sets m_PVP_ButtonType to match the icon it shows.
			m_PVP_ButtonType = ePVP_ButtonType.PVP_BUTTON_VICTORY;
			m_PVP_ResultType = ePVP_ResultType.PVP_RESULT_TYPE_ATTACK_SUCCESS;
			m_strbuttonLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_VICTORY);
			m_buttonborderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Victory_Button_Border.ToString());
		}
		else if (BattleResult == eArenaBattleResult.FAILED)
		{
			streventButton = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_RETRY_ICON;
			m_PVP_ButtonType = ePVP_ButtonType.PVP_BUTTON_ATTACK;
			m_PVP_ResultType = ePVP_ResultType.PVP_RESULT_TYPE_ATTACK_FAIL;
			m_strbuttonLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_RETRY);
			m_buttonborderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Retry_Button_Border.ToString());
		}
		else
		{
			streventButton = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_ATTACK_BUTTON_ICON;
			m_PVP_ButtonType = ePVP_ButtonType.PVP_BUTTON_ATTACK;
			m_strbuttonLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_ATTACK);
			m_buttonborderColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Arena_Attack_Button_Border.ToString());
        }
		
		// base.Refresh already ran this class's _RefreshLabel with the previous icon, caption and
		// score, so the call below redraws with the new values.
		nArenaScore = m_ArenaEnemyInstance.ArenaInfo.ArenaScore;
		_RefreshLabel();
	}

	protected override void _RefreshLabel()
	{
		base._RefreshLabel();
		if (m_PVPButtonType != null)
		{
			m_PVPButtonType.spriteName = streventButton;
		}
		if (m_ScoreLabel != null)
		{
			// Subtracting 0.49 before rounding shows nearly the floor: 1234.9 becomes 1234.41 and
			// shows 1,234, and 1234.0 becomes 1233.51 and also shows 1,234.
			m_ScoreLabel.text = Mathf.RoundToInt((nArenaScore - 0.49f)).ToString("#,##0");
		}
		if (m_buttoneventLabel != null)
		{
			m_buttoneventLabel.text = m_strbuttonLabel;
			m_buttoneventLabel.effectColor = m_buttonborderColor;
		}
	}
	#endregion


	#region [ 버튼 이벤트 처리 ]
	/*---------------------------------------------------------------------------------------------*/
	public override void ExitWindow()
	{
		// ExitWindow is the close callback of the deck popups; the list is rebuilt only after
		// _SetGridRefresh has set RefreshGrid.
		if (RefreshGrid && ParentHandler != null)
		{
			ParentHandler.OnClickBattleList();
		}
	}

	/// <summary>
	/// 상대의 방어 덱 정보보기
	/// </summary>
	public override void ViewEnemyDefenceDeckInfo(bool _bOKbuttonActive = true)
	{
		base.ViewEnemyDefenceDeckInfo(_bOKbuttonActive);
	}

	/// <summary>
	/// 상대의 공격 덱 정보보기
	/// </summary>
	public override void ViewAttackDeckInfo()
	{
		base.ViewAttackDeckInfo();
	}

	/// <summary>
	/// 상대 리스트 갱신 체크
	/// </summary>
	public override void CheckViewEnemyDeckList()
	{
		// Cleared first so that closing a popup opened without a network refresh does not rebuild
		// the list.
		RefreshGrid = false;
		// TicksPerMinute * 10 is 6,000,000,000 ticks, or ten minutes; after that, the enemy list
		// is fetched again and the popup waits for the reply.
		if (BaseManager<UIManager>.Instance.ArenaEnemyInfoRefreshTime + System.TimeSpan.TicksPerMinute * 10 <= System.DateTime.Now.Ticks)	//갱신 도배 방지
		{
			BaseManager<NetworkManager>.Instance.SendRefreshArenaEnemyList(_SetGridRefresh);
		}
		else
		{
			// Within the ten minutes, the popup opens at once with the cached enemy.
			int CheckViewEnemyDeck = (int)m_PVP_ResultType;
			if (m_CheckViewEnemyDeckInfo[CheckViewEnemyDeck] != null)
			{
				m_CheckViewEnemyDeckInfo[CheckViewEnemyDeck]();
			}
		}
	}

	private void _SetGridRefresh(object recvbody)
	{
		// Replaces the row's enemy with the refreshed entry of the same ArenaUUID, then opens the
		// popup. If the enemy is gone from the dictionary, no popup opens, yet RefreshGrid is
		// still set.
		if (BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.DicEnemyInfo != null
	   && BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.DicEnemyInfo.ContainsKey(this.m_ArenaEnemyInstance.ArenaUUID))
		{

			// Assigning the field bypasses the ARENA_ENEMY_INSTANCE setter, so the labels and
			// m_PVP_ResultType still reflect the old data when the slot is chosen.
			m_ArenaEnemyInstance = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.DicEnemyInfo[this.m_ArenaEnemyInstance.ArenaUUID];
			int CheckViewEnemyDeck = (int)m_PVP_ResultType;
			if (m_CheckViewEnemyDeckInfo[CheckViewEnemyDeck] != null)
			{
				m_CheckViewEnemyDeckInfo[CheckViewEnemyDeck]();
			}
		}
		RefreshGrid = true;
	}

	public override void CheckEventButton()
	{
		int CheckEventButtonIndex = (int)m_PVP_ResultType;
		if (m_CheckEventButtonInfo[CheckEventButtonIndex] != null)
		{
			m_CheckEventButtonInfo[CheckEventButtonIndex]();
		}
	}

	protected override void _PopupType_EnemyDefenceDeck()
	{
		base._PopupType_EnemyDefenceDeck();
	}

	protected override void _PopupType_EnemyDefenceDeck_ButtonUnActive()
	{
		base._PopupType_EnemyDefenceDeck_ButtonUnActive();
	}

	protected override void _PopupType_EnemyAttackDeck()
	{
		base._PopupType_EnemyAttackDeck();
	}

	protected override void _EventButtonType_Victory()
	{
		base._EventButtonType_Victory();
	}

	protected override void _EventButtonType_Attack()
	{
		// For the attack slots 0 and 2, the matching deck slots show the defence deck with its OK
		// button, so the player sees the enemy deck first and reaches deck setting from OK.
		CheckViewEnemyDeckList();
	}

	public override void OnClickDeckSetting()
	{
		base.OnClickDeckSetting();
	}
	#endregion
}
