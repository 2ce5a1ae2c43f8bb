/*
 * Ranking row for the arena high-ranking list: after the base refresh fills name, level and guild,
 * it shows a trophy sprite for grid positions 1 to 3 or the plain position number otherwise. It
 * also shows wins, losses, score and a one-decimal win rate. It fixes the result type to
 * ATTACK_SUCCESS, so the deck button always dispatches through that one slot of the base popup
 * table with no network refresh, and its ExitWindow does nothing when the popup closes.
 */
using UnityEngine;

public class UI_PVP_HighRankingInfo_EventHandler : UI_PVP_CharacterBaseInfo_EventHandler
{
	#region [ UI_SerializeField ]  
	/*---------------------------------------------------------------------------------------------*/
	[Header("[PVP_HighRanking]")]
	[SerializeField]
	private UISprite m_TrophySprite = null;
	[SerializeField]
	private UILabel	 m_RankingLabel = null;
	[SerializeField]
	private UILabel	 m_WinCountLabel = null;
	[SerializeField]
	private UILabel	 m_loseCountLabel = null;
	[SerializeField]
	private UILabel	 m_BattleRateLabel = null;
	[SerializeField]
	private UILabel	 m_ButtonLabel = null;

	/// <summary>
	/// Position in the ranking list, set through GridNumber before Refresh; it is shown as is and
	/// selects the trophy.
	/// </summary>
	private int      m_nGridNumber = 0;
	private int      m_nWinCount = 0;
	private int      m_nLoseCount = 0;
	private int      m_nTotalCount = 0;
	private float    m_fWinRate = 0;
	private string   m_tropyName = string.Empty;
	#endregion

	#region [ GET/SET ]
	public int GridNumber
	{
		get		{ return m_nGridNumber; }
		set		{ m_nGridNumber	= value; }
	}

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

		ArenaPVP_UISpriteInfo SpriteInfo = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo;

		
		// Read after base.Refresh, whose call to _RefreshLabel runs the base version and so draws
		// no score.
		nArenaScore = m_ArenaEnemyInstance.ArenaInfo.ArenaScore;
		m_nWinCount = m_ArenaEnemyInstance.ArenaInfo.WinCount;
		m_nLoseCount = m_ArenaEnemyInstance.ArenaInfo.LoseCount;
		m_nTotalCount = m_nWinCount + m_nLoseCount;
		int nRankInfo = GridNumber;
		m_tropyName = string.Empty;
		// Only positions 1, 2 and 3 have trophies; any other value, 0 included, leaves the name
		// empty and falls through to the number label.
		switch (nRankInfo)
		{
			case 1:
				m_tropyName = SpriteInfo.TROPHY_RANK_1;
				break;
			case 2:
				m_tropyName = SpriteInfo.TROPHY_RANK_2;
				break;
			case 3:
				m_tropyName = SpriteInfo.TROPHY_RANK_3;
				break;
		}
		if (string.IsNullOrEmpty(m_tropyName))
		{
			if (m_TrophySprite != null)
			{
				m_TrophySprite.gameObject.SetActive(false);
			}
			if (m_RankingLabel != null)
			{
				m_RankingLabel.text = nRankInfo.ToString();
				m_RankingLabel.gameObject.SetActive(true);
			}
		}
		else
		{
			if (m_TrophySprite != null)
			{
				m_TrophySprite.spriteName = m_tropyName;
				m_TrophySprite.gameObject.SetActive(true);
			}
			if (m_RankingLabel != null)
			{
				m_RankingLabel.gameObject.SetActive(false);
			}
		}
		if (m_WinCountLabel != null)
		{
			m_WinCountLabel.text = m_nWinCount.ToString("#,##0");
		}
		if (m_loseCountLabel != null)
		{
			m_loseCountLabel.text = m_nLoseCount.ToString("#,##0");
		}

		if (m_ScoreLabel != null)
		{
			// The same near-floor rounding as the battle list: 2500.7 becomes 2500.21 and shows
			// 2,500.
			m_ScoreLabel.text = Mathf.RoundToInt((nArenaScore - 0.49f)).ToString("#,##0");
		}
		// Guards against dividing by zero for a player with no battles; for example, 7 wins and 3
		// losses give 70, shown as 70.0 %.
		if (m_nTotalCount != 0)
		{
			m_fWinRate	= (float)m_nWinCount / (float)m_nTotalCount * 100;
		}
		else
		{
			m_fWinRate = 0;
		}
		if (m_BattleRateLabel != null)
		{
			m_BattleRateLabel.text = m_fWinRate.ToString("F1") + " %";
		}
		if (m_ButtonLabel != null)
		{
			m_ButtonLabel.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_PVP_DECKINFO);
		}
		// Set after the labels so CheckViewEnemyDeckList picks the ATTACK_SUCCESS slot whatever
		// the enemy's BattleResult is.
		m_PVP_ResultType = ePVP_ResultType.PVP_RESULT_TYPE_ATTACK_SUCCESS;
    }

	#endregion

	#region [ 버튼 이벤트 처리 ]
	/*---------------------------------------------------------------------------------------------*/
	/// <summary>
	/// 닫기버튼 눌렀을 때 처리
	/// </summary>
	public override void ExitWindow()
	{

	}

	/// <summary>
	/// 상대의 방어 덱 정보 보기
	/// </summary>
	public override void ViewEnemyDefenceDeckInfo(bool _bOKbuttonActive = true)
	{
		base.ViewEnemyDefenceDeckInfo(_bOKbuttonActive);
	}

	/// <summary>
	/// 상대의 공격 덱 정보 보기
	/// </summary>
	public override void ViewAttackDeckInfo()
	{
		base.ViewAttackDeckInfo();
	}

	/// <summary>
	/// 상대 덱 정보 체크
	/// </summary>
	public override void CheckViewEnemyDeckList()
	{
		// Unlike the battle-list row, there is no time check or network refresh here; the popup
		// opens straight from the cached enemy.
		int CheckViewEnemyDeck = (int)m_PVP_ResultType;
		if (m_CheckViewEnemyDeckInfo[CheckViewEnemyDeck] != null)
		{
			m_CheckViewEnemyDeckInfo[CheckViewEnemyDeck]();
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
	#endregion
}
