/*
 * Base for singleton ranking managers that keep scores in a RankingManager tree, with an integer
 * id for each ranking table. Init restores the database index from PlayerPrefs. It then calls
 * OnInit, which by default creates a table named after the concrete type, and then
 * InitFirstRankingTreeMember, which adds a default-valued placeholder entry. GetMaxUserCount
 * subtracts that placeholder, and the lookup helpers fall back to RankingId when given -1.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;

using System.Text;
using uLink;
using UnityEngine;
using System;

public abstract class BaseRankingManager<T, KeyType, ScoreType> : BaseManager<T>, IBaseRankingManager<KeyType> where T : BaseManager<T> where KeyType : IComparable<KeyType> where ScoreType : IComparable<ScoreType>
{
	#region field
	/// <summary>
	/// Zero means unset; the getter then reports 60 seconds.
	/// </summary>
	float m_updateHighRankerPeriod;

	#endregion

	#region property
	protected StringBuilder m_dbStringBuilder = new StringBuilder();
	protected int m_databaseIndex = 11;
	public int DatabaseIndex
	{
		get
		{
			return m_databaseIndex;
		}
		set
		{
			if (value != m_databaseIndex)
			{
				m_databaseIndex = value;
				// Values above 15 wrap back to 11. Each change is saved in PlayerPrefs under the
				// concrete type name plus "DatabaseIndex", so each subclass keeps its own value.
				if (15 < m_databaseIndex)
					m_databaseIndex = 11;

				PlayerPrefs.SetInt(GetType().Name + "DatabaseIndex", m_databaseIndex);
			}
		}
	}

	public float UpdateHighRankerPeriod
	{
		get
		{
			if (m_updateHighRankerPeriod == 0.0f)
				return 60.0f;

			return m_updateHighRankerPeriod;
		}
		set
		{
			m_updateHighRankerPeriod = value;
		}
	}

	/// <summary>
	/// Stays -1 until OnInit assigns the type's default table.
	/// </summary>
	protected int m_rankingId = -1;
	public int RankingId { get { return m_rankingId; } }

	protected Dictionary<string, int> m_dicRankingID = new Dictionary<string, int>();

	protected RankingManager<KeyType, ScoreType> m_rankingTree = new RankingManager<KeyType, ScoreType>();
	/// <summary>
	/// One score object shared by every update in this class and its subclasses; its fields are
	/// overwritten before each AddOrUpdateUserScore call.
	/// </summary>
	protected RankingManager<KeyType, ScoreType>.UserScoreInfo m_scoreInfo = new RankingManager<KeyType, ScoreType>.UserScoreInfo();
	protected Dictionary<KeyType, RankingManager<KeyType, ScoreType>.UserScoreInfo> m_dicScoreInfo = new Dictionary<KeyType, RankingManager<KeyType, ScoreType>.UserScoreInfo>();
	#endregion

	protected override eManagerResetType GetResetType()
	{
		return eManagerResetType.VOLATILE;
	}

	public override void Init()
	{
		// GetInt gives 0 for a missing key, so on the first run the setter stores 11 and saves it.
		m_databaseIndex = PlayerPrefs.GetInt(GetType().Name + "DatabaseIndex");
		if (DatabaseIndex == 0)
		{
			DatabaseIndex = 11;
		}

		// OnInit must run first so that RankingId names a table before the placeholder is added to
		// it.
		OnInit();
		InitFirstRankingTreeMember();
	}

	protected virtual void OnInit()
	{
		m_rankingId = m_rankingTree.AddOrGetRankingIdByName(true, GetType().Name);
	}

	public virtual bool ProcessRelayWorldBossRankPacket(string playerID, eRankingMessageType messageType, JSONObject dicMessage)
	{
		return true;
	}

	protected virtual void InitFirstRankingTreeMember()
	{
		m_scoreInfo.UserId = default(KeyType);
		m_scoreInfo.ScoreTimeStamp = 0;
		m_scoreInfo.ScoreValue = default(ScoreType);
		m_scoreInfo.ElementUUID = string.Empty;
		m_rankingTree.AddOrUpdateUserScore(RankingId, m_scoreInfo);
	}

	protected virtual void InitFirstRankingTreeMember(int RankID, string FirstMemberID)
	{
		// Ignores negative ids, such as the -1 returned by a failed table lookup.
		if(RankID < 0)
			return;

		m_scoreInfo.UserId = default(KeyType);
		m_scoreInfo.ScoreTimeStamp = 0;
		m_scoreInfo.ScoreValue = default(ScoreType);
		m_scoreInfo.ElementUUID = string.Empty;
		m_rankingTree.AddOrUpdateUserScore(RankID, m_scoreInfo);
	}

	IEnumerator Start()
	{
		yield return StartCoroutine(OnStart());
	}

	public virtual void UpdateHighRanker()
	{
	}

	public virtual void UpdateHighRanker(int seasonGrade, int bossEpisode)
	{
	}

	protected virtual IEnumerator OnStart()
	{
		yield break;
	}

	protected virtual void OnApplicationQuit()
	{
		CancelInvoke();
	}

	public void RemovePlayerRanking(KeyType key, int rankingId = -1)
	{
		try
		{
			if (rankingId == -1)
				rankingId = RankingId;

			// Any exception from the tree is swallowed, so a failed removal is silent.
			m_rankingTree.RemoveUserScore(key, rankingId);
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// 플레이어 랭킹 접근
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public int GetPlayerRanking(KeyType key, int rankingId = -1)
	{
		try
		{
			if (rankingId == -1)
				rankingId = RankingId;

			RankingManager<KeyType, ScoreType>.ElementInfo elementInfo = m_rankingTree.GetUserRanking(rankingId, key);
			return elementInfo.Position;

		}
		catch (Exception)
		{
			// Any exception reports -1, the same value used elsewhere as the Position of an
			// unranked entry.
			return -1;
		}
	}

	/// <summary>
	/// 플레이어 최대 카운트
	/// </summary>
	/// <returns></returns>
	public int GetMaxUserCount(int rankingId = -1)
	{
		// Subtracts one for the placeholder: a table holding the placeholder and 4 players returns
		// 4.
		if (rankingId == -1)
			return m_rankingTree.GetUserCount(RankingId) - 1;

		return m_rankingTree.GetUserCount(rankingId) - 1;
	}

	/// <summary>
	/// 랭킹 리스트 얻기
	/// </summary>
	/// <param name="start"></param>
	/// <param name="count"></param>
	/// <returns></returns>
	protected List<RankingManager<KeyType, ScoreType>.ElementInfo> _GetRankingList(int start, int count, int rankingId = -1)
	{
		// start must be 0 or more and count above 0.
		if (0 > start || 0 >= count)
			return null;

		if (rankingId == -1)
			rankingId = RankingId;

		int maxUser = GetMaxUserCount(rankingId);
		if (maxUser == 0) //data is missed or not yet inited
			return null;

		// count is capped at the number of real entries: asking for 30 with 12 players requests
		// 12.
		int _count = count;
		if (_count > maxUser)
		{
			_count = maxUser;
		}

		return m_rankingTree.GetUserRankingList(rankingId, start, _count);
	}

	/// <summary>
	/// Lets callers that hold only the interface start coroutines on this component.
	/// </summary>
	Coroutine IBaseRankingManager<KeyType>.StartCoroutine(System.Collections.IEnumerator routine)
	{
		return StartCoroutine(routine);
	}
}
