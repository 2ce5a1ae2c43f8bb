/*
 * Keeps one user's world boss progress: the run state that is saved (waves, boss HP percent,
 * sub-character HP, last-modified day), a list of per-season-grade-and-episode WorldBossInstance
 * records, and friend and ranking lists that are not saved. Season-wide values live in static
 * fields set by InitSeasonData. The reset methods compare those values and the current local date
 * with the saved ones. CheckAndUpdateReset then rewinds waves and HP on both the manager and every
 * weekly record. Score, ranking and reward calls find records by (SeasonGrade, WorldBossEpisode)
 * and send work to the WorldBossRanking service. Two small sorted lookup tables for infinity-mode
 * wave rewards and boss grades follow the manager.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using SimpleJSON;
using System.Linq;
using UnityEngine;


//----------------------------------------------------
//  Name : WorldBossInstanceManager
//  Desc : 유저의 시즌 월드보스 인스턴스를 관리하는 클래스 
//----------------------------------------------------
[Serializable]
public class WorldBossInstanceManager : BaseInstanceManager
{
	[SerializeField]
	int m_nEpisodeID = 0;
	[SerializeField]
	int m_nWaves = 0;
	[SerializeField]
	int m_nSeasonIndex = 0;
	[SerializeField]
	int m_nSeasonGrade = 0;
	[SerializeField]
	int m_nWorldBossEpisode = 0; 

	// 월드보스 시즌 정보 
	static int s_seasonStageGrade = 0;
	static int s_prevSeasonStageGrade = 0;
	static int s_seasonIndex = 0;
	
	/// <summary>
	/// Percentage where 100 means a full-health boss; CheckAndUpdateReset sets it back to 100 on a
	/// season change or a daily infinite-mode reset.
	/// </summary>
	[SerializeField]
	float m_fRemainBossHP_Per = 100f;

	/// <summary>
	/// Keyed by tree index; CheckAndUpdateReset clears it on every reset it performs.
	/// </summary>
	[SerializeField]
	Dictionary<int, float> m_dicSubCharacterRemainHP_Per = new Dictionary<int, float> ();

	/// <summary>
	/// Holds DateTime.Now.Date.Ticks, the start of a local day, so two stamps from the same day
	/// compare equal; 0 means not yet stamped.
	/// </summary>
	[SerializeField]
	long m_lastModifiedDate = 0;

	/// <summary>
	/// 0 means unset; the property getter fills it lazily from the static season grade.
	/// </summary>
	[SerializeField]
	int m_lastPlayedStageGrade = 0;

	/// <summary>
	/// Supplied by Init; UpdateSeasonReward creates posts and logs through it, so Init must run
	/// before rewards are granted.
	/// </summary>
	[NonSerialized]
	VirtualDatabase m_database = null;

	/// <summary>
	/// 시즌 스테이지 템플릿의 스테이지 타입은 무한모드라는 가정하에 작성됨
	/// </summary>
	public static StageBaseTemplateData SeasonInfinityStageTemplate { get; private set; }

	#region [Instance Save Data Variabl] ================

	[SerializeField]
	private WorldBossInstance m_worldBossData = new WorldBossInstance();

	/// <summary>
	/// One record per (SeasonGrade, WorldBossEpisode) pair is expected; every lookup here returns
	/// the first non-null match.
	/// </summary>
	[SerializeField]
	List<WorldBossInstance>	m_listWeeklyWorldBossData = new List<WorldBossInstance>();

	#endregion [Instance Save Data Variable]	

	#region [MatchMake Variables] =======================
	
	[NonSerialized]
	List<WorldBossInstance>	m_listFriendWorldBossData = new List<WorldBossInstance>();
	#endregion

	#region [랭킹리스트 선언]
	[NonSerialized]
	List<WorldBossInstance> m_listRanking = new List<WorldBossInstance>();

	/// <summary>
	/// Not filled or cleared anywhere in this class; ClearRankingList leaves it intact.
	/// </summary>
	[NonSerialized]
	private Dictionary<int, List<WorldBossInstance>> m_DicRanklist = new Dictionary<int, List<WorldBossInstance>>();
	#endregion

	#region Functions ====================================

	public override eInstanceManagerType MANAGER_TYPE { get { return eInstanceManagerType.WORLD_BOSS; } }

	/// <summary>
	/// Leaves the weekly list, sub-character HP map, current instance and friend list null.
	/// GetWorldBossInstance and HasNoWorldBossData read the weekly list without a null check, so
	/// they must not be called afterwards. The ranking collections are not touched.
	/// </summary>
	public override void ClearData() 
	{
		if (m_listWeeklyWorldBossData != null) {
			for (int i = 0; i < m_listWeeklyWorldBossData.Count; ++i) {
				m_listWeeklyWorldBossData[i].ClearData ();
			}

			m_listWeeklyWorldBossData.Clear ();
			m_listWeeklyWorldBossData = null;
		}

		if (m_dicSubCharacterRemainHP_Per != null) {
			m_dicSubCharacterRemainHP_Per.Clear();
			m_dicSubCharacterRemainHP_Per = null;
		}

		if (m_worldBossData != null) {
			m_worldBossData.Clear ();
			m_worldBossData = null;
		}

		if (m_listFriendWorldBossData != null) 
		{
			for (int i = 0; i < m_listFriendWorldBossData.Count; ++i) {
				m_listFriendWorldBossData [i].ClearData ();
			}

			m_listFriendWorldBossData.Clear ();
			m_listFriendWorldBossData = null;
		}
	}
	
	/// <summary>
	/// Like the setters below, this one raises CHANGE_DATA only when the value actually differs, so
	/// assigning the same value does not mark the data dirty.
	/// </summary>
	public int WAVES { 
		get{ return m_nWaves; } 
		set{ if( m_nWaves != value ) { m_nWaves = value; CHANGE_DATA = true; } }
	}

	public float REMAIN_BOSS_HP_PER
	{
		get { return m_fRemainBossHP_Per; }
		set{ if( m_fRemainBossHP_Per != value ) { m_fRemainBossHP_Per = value; CHANGE_DATA = true; } }
	}

	public int SEASON_INDEX
	{
		get { return m_nSeasonIndex; }
		set{ if( m_nSeasonIndex != value ) { m_nSeasonIndex = value; CHANGE_DATA = true; } }
	}

	public int SEASON_GRADE
	{
		get { return m_nSeasonGrade; }
		set { if (m_nSeasonGrade != value) { m_nSeasonGrade = value; CHANGE_DATA = true; } }
	}

	public int WORLD_BOSS_EPISODE
	{
		get { return m_nWorldBossEpisode; }
		set { if (m_nWorldBossEpisode != value) { m_nWorldBossEpisode = value; CHANGE_DATA = true; } }
	}


	public Dictionary<int, float>	DIC_REMAIN_SUBCHARACTER_HP_PER
	{
		get{ return m_dicSubCharacterRemainHP_Per;	}
	}

	public WorldBossInstance WorldBossData
	{
		get { return m_worldBossData; }
	}

	public List<WorldBossInstance> ListWorldBossData
	{
		get { return m_listWeeklyWorldBossData; }
	}

	/// <summary>
	/// Returns true for an empty list or when every entry is null or belongs to another grade or
	/// episode.
	/// </summary>
	public bool HasNoWorldBossData(int nSeasonGrade, int nEpisode)
	{
		for (int i = 0; i < m_listWeeklyWorldBossData.Count; ++i)
		{
			if (m_listWeeklyWorldBossData[i] == null)
				continue;

			if (m_listWeeklyWorldBossData[i].SeasonGrade == nSeasonGrade
				&& m_listWeeklyWorldBossData[i].WorldBossEpisode == nEpisode)
			{
				return false;
			}
		}
		return true;
	}

	public string WorldBossUUID
	{
		get
		{
			if (WorldBossData == null)
				return string.Empty;

			return WorldBossData.UUID;
		}
	}

	public List<WorldBossInstance> ListFriendWorldBossData
	{
		get { return m_listFriendWorldBossData; }
	}

	/// <summary>
	/// The getter has a side effect: the first read while the value is 0 stamps today's date and
	/// sets CHANGE_DATA. The value it returns is therefore never 0, and on a fresh manager the
	/// first reset check sees today's date and reports no daily reset.
	/// </summary>
	public long LastModifiedDate
	{
		get 
		{ 
			if (m_lastModifiedDate == 0) 
			{
				LastModifiedDate = DateTime.Now.Date.Ticks;
			}
			return m_lastModifiedDate;
		}

		set
		{
			if (value != m_lastModifiedDate)
			{
				m_lastModifiedDate = value;
				CHANGE_DATA = true;
			}
		}
	}

	/// <summary>
	/// Reading while the field is 0 copies GetSeasonStageGrade() into it; if the season grade is
	/// still 0 it stays 0 and is re-read next time.
	/// </summary>
	public int LastPlayedStageGrade
	{
		get
		{
			if (m_lastPlayedStageGrade == 0) 
				LastPlayedStageGrade = GetSeasonStageGrade ();

			return m_lastPlayedStageGrade;
		}

		set
		{
			if (value != m_lastPlayedStageGrade)
			{
				m_lastPlayedStageGrade = value;
				CHANGE_DATA = true;
			}
		}
	}

	/// <summary>
	/// Upsert by UUID: a new UUID is appended, while a known one keeps the stored object and copies
	/// the incoming data into it, so outside references to the stored entry stay valid.
	/// </summary>
	public void AddFriendWorldBossData(WorldBossInstance worldBossInstance)
	{
		if (worldBossInstance == null)
			return;
		
		int index = ListFriendWorldBossData.FindIndex (instance => instance.UUID == worldBossInstance.UUID);
		if (index == -1)
		{
			ListFriendWorldBossData.Add (worldBossInstance);
		}
		else
		{
			worldBossInstance.CopyTo (ListFriendWorldBossData [index]);
		}
	}

	/// <summary>
	/// Adds or overwrites the entry for treeIndex and always marks the data dirty, even when the
	/// ratio is unchanged.
	/// </summary>
	public void	SetWorldBossSubCharacterHPRatio(int treeIndex, float hpRatio)
	{
		DIC_REMAIN_SUBCHARACTER_HP_PER[treeIndex] = hpRatio;
		CHANGE_DATA = true;
	}

	/// <summary>
	/// Called after every applied reset, so a second reset check on the same local day returns
	/// NONE.
	/// </summary>
	public void SetLastSavedDate()
	{
		LastPlayedStageGrade = GetSeasonStageGrade();
		LastModifiedDate = DateTime.Now.Date.Ticks;
	}

	/// <summary>
	/// 시즌 초기화를 진행하였는지 확인
	/// </summary>
	public eWorldBossCheckAndUpdateResult CheckWorldBossResetResult ()
	{
		var resultType = eWorldBossCheckAndUpdateResult.NONE;
		if (GetSeasonIndex() != SEASON_INDEX)
		{
			resultType = eWorldBossCheckAndUpdateResult.INIT_SEASON;
		}
		else
		{
			//무한모드
			if (LastModifiedDate != 0 && DateTime.Now.Date.Ticks != LastModifiedDate && WAVES != 0)
			{
				resultType = eWorldBossCheckAndUpdateResult.INIT_INFINITE;
			}
			//노말모드
			else if (LastModifiedDate != 0 && DateTime.Now.Date.Ticks != LastModifiedDate)
			{
				resultType = eWorldBossCheckAndUpdateResult.INIT_NORMAL;
			}
		}
		return resultType;
	}


	/// <summary>
	/// Same decision order as CheckWorldBossResetResult, but it applies the result. A new season
	/// rewinds to full HP and wave 0 and adopts the new index. A new infinite-mode day restarts at
	/// wave 1 with full HP. A new normal-mode day only zeroes waves and keeps HP. Each change is
	/// written both to the manager fields and, through the helpers, to every weekly record.
	/// </summary>
	public eWorldBossCheckAndUpdateResult CheckAndUpdateReset()
	{
		var resultType = eWorldBossCheckAndUpdateResult.NONE;
		if (GetSeasonIndex() != SEASON_INDEX)
		{
			REMAIN_BOSS_HP_PER = 100f;
			WAVES = 0;

			_SetRemainHP(100f);
			_SetWave(0);
			SEASON_INDEX = GetSeasonIndex();
			resultType = eWorldBossCheckAndUpdateResult.INIT_SEASON;
		}
		//무한모드 에서 초기화 후 1스테이지시작
		else if (LastModifiedDate != 0 && DateTime.Now.Date.Ticks != LastModifiedDate && WAVES != 0)
		{
			REMAIN_BOSS_HP_PER = 100f;
			WAVES = 1;

			_SetRemainHP(100f);
			_SetWave(1);
			resultType = eWorldBossCheckAndUpdateResult.INIT_INFINITE;
		}
		//노말모드 시
		else if (LastModifiedDate != 0 && DateTime.Now.Date.Ticks != LastModifiedDate)
		{
			WAVES = 0;
			_SetWave(0);
			resultType = eWorldBossCheckAndUpdateResult.INIT_NORMAL;
		} else {
			// No reset: returns before stamping the date, so LastModifiedDate keeps the previous
			// day until a reset actually happens.
			return resultType;
		}

		// Stamping today is what stops the same reset from running again before the next local
		// midnight.
		SetLastSavedDate ();
		DIC_REMAIN_SUBCHARACTER_HP_PER.Clear();
		CHANGE_DATA = true;
		return resultType;
	}

	/// <summary>
	/// 무한모드 초기화 FALSE 에 대한 예외처리
	/// </summary>
	private void _SetRemainHP (float _remainHP)
	{
		if (m_listWeeklyWorldBossData != null)
		{
			for (int i = 0; i < m_listWeeklyWorldBossData.Count; ++i)
			{
				if (m_listWeeklyWorldBossData [i] == null)
					continue;

				m_listWeeklyWorldBossData [i].RemainBossHP = _remainHP;
			}
		}	
	}

	/// <summary>
	/// 무한모드 초기화 FALSE 에 대한 예외처리
	/// </summary>
	private void _SetWave (int nWave)
	{
		if (m_listWeeklyWorldBossData != null)
		{
			for (int i = 0; i < m_listWeeklyWorldBossData.Count; ++i)
			{
				if (m_listWeeklyWorldBossData [i] == null)
					continue;
				
				m_listWeeklyWorldBossData [i].TopClearWave = nWave;
			}
		}
	}

	/// <summary>
	/// Returns the matching record serialized, or an empty JSON object when there is none, so
	/// callers never receive null.
	/// </summary>
	public JSONObject MakeMakeDictionarySelectedWorldBossInstance (int nSeasonGrade, int nEpisodeID)
	{
		for (int i = 0; i < m_listWeeklyWorldBossData.Count; ++i)
		{
			if (m_listWeeklyWorldBossData[i] == null)
				continue;

			if (m_listWeeklyWorldBossData[i].SeasonGrade == nSeasonGrade 
				&& m_listWeeklyWorldBossData[i].WorldBossEpisode == nEpisodeID)
			{
				return m_listWeeklyWorldBossData[i].ToDictionary();
			}
		}
		// 인스턴스 없으면 빈 딕셔너리 반환
		JSONObject dic = JSONDataStruct.MakeDictionary();
		return dic;
	}

	/// <summary>
	/// Key names must match those read by UnPackDictionary. Reading LastModifiedDate here can stamp
	/// today if it was still 0.
	/// </summary>
	public JSONObject MakeDictionary()
    {
		JSONObject dic = JSONDataStruct.MakeDictionary ();
		dic.Add ("WAVES", WAVES);
		dic.Add ("REMAIN_BOSS_HP_PER", REMAIN_BOSS_HP_PER);
		dic.Add ("DIC_REMAIN_SUBCHARACTER_HP_PER", JSONDataStruct.DicToJSON (DIC_REMAIN_SUBCHARACTER_HP_PER));
		dic.Add ("LastModifiedDate", LastModifiedDate);

		return dic;
	}

	/// <summary>
	/// Assigns fields directly instead of using the setters, so loading does not raise CHANGE_DATA.
	/// </summary>
	public void UnPackDictionary(JSONObject dicEndState)
	{
		// 저장되어 있는건 게임 시작전의 체력만 저장하게끔 함.
		// 끝나고 나서는 realTime 체크로 웨이브만 저장함.
		if (null == dicEndState)
			return;
		
		m_nWaves = JSONDataStruct.GetDataInt (dicEndState, "WAVES");
		m_fRemainBossHP_Per = JSONDataStruct.GetDataFloat (dicEndState, "REMAIN_BOSS_HP_PER");
		JSONObject dicSubCharacterRemain = JSONDataStruct.GetDataObject<JSONObject> (dicEndState, "DIC_REMAIN_SUBCHARACTER_HP_PER");

		m_lastModifiedDate = JSONDataStruct.GetDataLong (dicEndState, "LastModifiedDate");

		// A missing sub-character object leaves the existing map as it was, while the scalar
		// fields above are already overwritten.
		if (null == dicSubCharacterRemain)
			return;

		Dictionary<int, float> dicRemainHP = new Dictionary<int, float> ();
		// An empty object wipes the map. Otherwise the loaded keys are merged: listed tree indexes
		// are overwritten and unlisted ones keep their old ratios.
		if (dicSubCharacterRemain.Count == 0) 
		{
			m_dicSubCharacterRemainHP_Per.Clear ();
		}

		foreach (KeyValuePair<string, JSONNode> element in dicSubCharacterRemain) 
		{
			// JSON object keys are strings, so each key must parse as an int; Convert.ToInt32
			// throws FormatException otherwise.
			int treeIndex = Convert.ToInt32 (element.Key);
			float remainHP = element.Value.AsFloat;
			dicRemainHP.Add (treeIndex, remainHP);
		}

		foreach (var pair in dicRemainHP) {
			m_dicSubCharacterRemainHP_Per [pair.Key] = pair.Value;
		}
	}
    #endregion

	#region 정적함수 및 변수
	public void Init(VirtualDatabase database)
	{
		m_database = database;
	}

	/// <summary>
	/// Accepts new season data only if the template's season cycle list contains the grade (as a
	/// string), also contains the previous grade when that is non-zero, and the end time is still
	/// ahead. Example: cycles {"1","2","3"} with grade 2 and previous 0 is stored; previous 5 is
	/// rejected and the old static values remain.
	/// </summary>
	public static void InitSeasonData(
		int seasonStageGrade,
		long seasonEndTime,
		int prevSeasonStageGrade,
		int nSeasonIndex
	)
	{
		string[] seasonCycles = BaseManager<ContentsTemplateManager>.Instance.GetSeasonCycle(eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS);
		if (seasonCycles == null || seasonCycles.Contains(seasonStageGrade.ToString()) == false || (prevSeasonStageGrade != 0 && seasonCycles.Contains(prevSeasonStageGrade.ToString()) == false))
			return;

		if (DateTime.Now.Ticks >= seasonEndTime)
			return;
        
		s_seasonStageGrade = seasonStageGrade;
		s_seasonEndTime = seasonEndTime;
		s_prevSeasonStageGrade = prevSeasonStageGrade;

		s_seasonIndex = nSeasonIndex;
	}

	/// <summary>
	/// Ticks (100 ns units); the remaining time is negative once the end has passed, and also
	/// before any successful InitSeasonData because it starts at 0.
	/// </summary>
	static long s_seasonEndTime = 0;
	public static long GetSeasonRemainingTime()
	{
		return s_seasonEndTime - DateTime.Now.Ticks;
	}

	public static int GetSeasonStageGrade()
	{
		return s_seasonStageGrade;
	}

	public static int GetSeasonIndex()
	{
		return s_seasonIndex;
	}

	public static int GetPrevSeasonStageGrade()
	{
		return s_prevSeasonStageGrade;
	}

	/// <summary>
	/// Stamps the owner's id and display nickname onto every non-null weekly record.
	/// </summary>
	public void SetWorldBossInstances(UserInfoInstance userInstance)
	{
		if (m_listWeeklyWorldBossData != null)
		{
			for (int i = 0; i < m_listWeeklyWorldBossData.Count; ++i)
			{
				if (m_listWeeklyWorldBossData[i] == null)
					continue;

				m_listWeeklyWorldBossData[i].User_UUID	= userInstance.PLAYER_ID;
				m_listWeeklyWorldBossData[i].UserNickName = userInstance.VIEW_NICKNAME;
			}
		}
	}

	/// <summary>
	/// 시즌 스테이지 스코어 갱신을 시도 
	/// </summary>
	/// <param name="stageGrade"></param>
	/// <param name="EpisodeId"></param>
	/// <param name="wave"></param>
	/// <param name="damageRatio"></param>
	public bool ApplyInfinityModeData(int stageGrade, int EpisodeId, int wave, float damageRatio)
	{
		if (stageGrade != s_seasonStageGrade)
			return false;

		if (m_listWeeklyWorldBossData != null)
		{
			for (int i = 0; i < m_listWeeklyWorldBossData.Count; ++i)
			{
				if (m_listWeeklyWorldBossData [i] == null)
					continue;

				if (m_listWeeklyWorldBossData [i].SeasonGrade == stageGrade
					&& m_listWeeklyWorldBossData [i].WorldBossEpisode == EpisodeId) {
					return m_listWeeklyWorldBossData [i].CheckAndUpdate (wave, damageRatio);
				}
			}

			WorldBossInstance instance = new WorldBossInstance ();
			instance.SeasonGrade = stageGrade;
			instance.WorldBossEpisode = EpisodeId;

			m_listWeeklyWorldBossData.Add (instance);
			return instance.CheckAndUpdate (wave, damageRatio);
		}
		return false;
	}

	/// <summary>
	/// Requires an existing record; the result is whatever SendUpdateInstance reports.
	/// </summary>
	public bool UpdateInfinityModeData (string playerID, int nSeasonGrade, int nEpisodeID, Action completeFunc = null)
	{
		WorldBossInstance worldBossInstance = GetWorldBossInstance (nSeasonGrade, nEpisodeID);
		if (worldBossInstance == null)
			return false;
		
		var instanceUpdated = BaseManager<WorldBossRanking>.Instance.SendUpdateInstance (playerID, worldBossInstance, completeFunc);
		return instanceUpdated;
	}

	/// <summary>
	/// Overwrites the record's best wave, damage ratio and remaining HP with the received values
	/// directly, without going through CheckAndUpdate as ApplyInfinityModeData does.
	/// </summary>
	public bool UpdateWorldBossData (int seasonGrade, int episodeID, JSONObject worldBossObject, JSONObject endState)
	{
		WorldBossInstance worldBossInstance = GetWorldBossInstance (seasonGrade, episodeID);
		if (worldBossInstance == null)
			return false;
		
		int stageGrade = JSONDataStruct.GetDataInt (worldBossObject, "STAGE_GRADE");
		int wave = JSONDataStruct.GetDataInt (worldBossObject, "WAVE");
		int nEpisodeID = JSONDataStruct.GetDataInt (worldBossObject, "EPISODE_ID");
		float damageRatio = JSONDataStruct.GetDataFloat (worldBossObject, "DAMAGE_RATIO");
		float bossRemainHP = JSONDataStruct.GetDataFloat (endState, "REMAIN_BOSS_HP_PER");

		worldBossInstance.TopClearWave = wave;
		worldBossInstance.TopDamageRatio = damageRatio;
		worldBossInstance.RemainBossHP = bossRemainHP;

		return true;
	}

	/// <summary>
	/// An empty UUID returns silently without calling failFunc; failFunc runs only when the ranking
	/// service declines the request.
	/// </summary>
	public void GetWorldBossData(string userUUID, string nickName, int nSeasonGrade, int nEpisodeID, string guildName, Action completeFunc = null, Action failFunc = null)
	{
		if (string.IsNullOrEmpty(userUUID))
			return;

		var requested = BaseManager<WorldBossRanking>.Instance.SendGetInstance (userUUID, nickName, nSeasonGrade, nEpisodeID, guildName, completeFunc);
		if (requested == false && failFunc != null)
			failFunc ();
	}

	public void GetWorldBossRanking(string userUUID, int nSeasonGrade, int nEpisodeID, Action completeFunc = null, Action failFunc = null)
	{
		if (string.IsNullOrEmpty(userUUID))
			return;

		var requested = BaseManager<WorldBossRanking>.Instance.SendGetRanking (userUUID, nSeasonGrade, nEpisodeID, completeFunc);
		if (requested == false && failFunc != null)
			failFunc ();
	}

	/// <summary>
	/// Non-generic enumerator, so Current is object and callers must cast, as UpdateSeasonReward
	/// does.
	/// </summary>
	public IEnumerator GetWorldBossEnum ()
	{
		return m_listWeeklyWorldBossData.GetEnumerator ();
	}

	public WorldBossInstance GetWorldBossInstance (int nSeasonGrade, int nEpisodeID)
	{
		for (int i = 0; i < m_listWeeklyWorldBossData.Count; ++i)
		{
			if (m_listWeeklyWorldBossData[i] == null)
				continue;

			if (m_listWeeklyWorldBossData[i].SeasonGrade == nSeasonGrade
				&& m_listWeeklyWorldBossData[i].WorldBossEpisode == nEpisodeID)
			{
				return m_listWeeklyWorldBossData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Duplicates are detected through List.Contains, that is by the instance's equality, not by
	/// season grade and episode.
	/// </summary>
	public void AddWorldBossInstance(WorldBossInstance worldBossInstance)
	{
		if (worldBossInstance == null)
			return;

		if (m_listWeeklyWorldBossData.Contains(worldBossInstance))
			return;

		m_listWeeklyWorldBossData.Add(worldBossInstance);
	}

	/// <summary>
	/// Copies ranking, previous-season and best-score fields onto the stored record with the same
	/// grade and episode; other fields such as UUID and SeasonRewardExists are kept, and an unknown
	/// pair is ignored.
	/// </summary>
	public void UpdateWorldBossInstance(WorldBossInstance worldBossInstance)
	{
		if (worldBossInstance == null)
			return;

		WorldBossInstance instance = GetWorldBossInstance (worldBossInstance.SeasonGrade, worldBossInstance.WorldBossEpisode);
		if (instance == null)
			return;

		instance.Ranking = worldBossInstance.Ranking;
		instance.RankingRate = worldBossInstance.RankingRate;

		instance.PrevRanking = worldBossInstance.PrevRanking;
		instance.PrevRankingRate = worldBossInstance.PrevRankingRate;
		instance.PrevScore = worldBossInstance.PrevScore;
		instance.PrevTopClearWave = worldBossInstance.PrevTopClearWave;
		instance.PrevTopDamageRatio = worldBossInstance.PrevTopDamageRatio;

		instance.TopClearWave = worldBossInstance.TopClearWave;
		instance.TopDamageRatio = worldBossInstance.TopDamageRatio;
		instance.RemainBossHP = worldBossInstance.RemainBossHP;
	}

	/// <summary>
	/// 월드보스 클리어 보상 포스트함으로 전송 
	/// DB exchange 필요합니다.
	/// </summary>
	public bool UpdateSeasonReward(string playerID, int nSeasonGrade, int nEpisodeID)
	{
		if (string.IsNullOrEmpty(playerID))
			return false;

		var rankingData = BaseManager<ContentsTemplateManager>.Instance.GetWorldBossRankingData();
		if (rankingData == null)
			return false;

		var enumerator = GetWorldBossEnum ();
		bool isRewardUpdated = false;
		while (enumerator.MoveNext ()) {
			var worldBossInstance = enumerator.Current as WorldBossInstance;
			if (worldBossInstance == null)
				continue;

			// 보상 존재하지 않음
			if (worldBossInstance.SeasonRewardExists == false)
				continue;

			var postTID = rankingData.GetRewardPostID (worldBossInstance.PrevRanking, worldBossInstance.PrevRankingRate);
			var template = BaseManager<PostTemplateManager>.Instance.GetWorldBossPostTemplate (postTID);
			var createdList = m_database.PostBox_Instance.CreatePostBox (template, m_database, ePostReasonType.WorldBossSeasonReward);
			// If no post is created, the record keeps its reward flag, so a later call can try
			// again.
			if (createdList == null || createdList.Length == 0)
				continue;
			
			// 보상 우편 보내는 로그 남기기
			if (HavanaGlobal.SERVER_MODE)
			{
				for (int i = 0; i < createdList.Length; ++i)
				{
					PostBoxInstanceData instance = createdList [i];
					if (instance == null)
						continue;

					ServerInterfaces.GameLogManager.AddMailLog (m_database, eMailLogType.PostCreate, instance.TITLE, instance.ITEM_TID, instance.ITEM_COUNT);
				}
			}

			isRewardUpdated = true;
			// The flag is cleared before the ranking service is notified, so this record is not
			// rewarded twice by repeated local calls.
			worldBossInstance.SeasonRewardExists = false;
			BaseManager<WorldBossRanking>.Instance.SendSeasonReward (playerID, worldBossInstance);
		}

		return isRewardUpdated;
	}
	#endregion

	#region Debugging Function

	/// <summary>
	/// Adds the last played grade and season index to the fields that MakeDictionary saves. Reading
	/// the lazy properties here can stamp them and set CHANGE_DATA.
	/// </summary>
	public override string ToString ()
	{
		JSONObject json = JSONDataStruct.MakeDictionary ();
		json.Add ("WAVES", WAVES);
		json.Add ("REMAIN_BOSS_HP_PER", REMAIN_BOSS_HP_PER);
		json.Add ("DIC_REMAIN_SUBCHARACTER_HP_PER", JSONDataStruct.DicToJSON (DIC_REMAIN_SUBCHARACTER_HP_PER));
		json.Add ("LAST_MODIFIED_DATE", LastModifiedDate);
		json.Add ("LAST_PLAYED_STAGE_GRADE", LastPlayedStageGrade);
		json.Add ("SEASON_INDEX", SEASON_INDEX);
		string message = json.ToString ();
		json.Dispose ();
		return message;
	}
    #endregion

    #region 랭킹리스트 추가로직
    public List<WorldBossInstance> ListRanking
	{
		get { return m_listRanking; }
	}

	public Dictionary<int, List<WorldBossInstance>> DicRanklist
	{
		get { return m_DicRanklist; }
	}

	/// <summary>
	/// Empties only ListRanking; DicRanklist is kept.
	/// </summary>
	public void ClearRankingList()
	{
		ListRanking.Clear();
	}

	/// <summary>
	/// Every add sorts the whole list with CompareRanking and keeps the first 100. Example: with
	/// 100 entries, a 101st is inserted and sorted, and whichever entry lands at index 100 is
	/// dropped.
	/// </summary>
	public bool AddWorldBossRankingInstance(WorldBossInstance rankingInstance)
	{
		if (rankingInstance == null)
			return false;

		ListRanking.Add(rankingInstance);
		ListRanking.Sort(WorldBossInstance.CompareRanking);

		if (ListRanking.Count > 100)
			ListRanking.RemoveRange(100, ListRanking.Count - 100);

		return true;
	}

	#endregion

	/// <summary>
	/// True if any non-null weekly record still has a pending season reward; an empty or null list
	/// gives false.
	/// </summary>
	public bool IsExistReward()
	{
		if (ListWorldBossData == null) return false;

		bool isexist = false;
		for (int i = 0; i < ListWorldBossData.Count; i++)
		{
			if (ListWorldBossData[i] == null)
			{
				continue;
			}

			if (!ListWorldBossData[i].SeasonRewardExists)
			{
				continue;
			}

			isexist = true;
		}

		return isexist;
	}
}


/// <summary>
/// Wave-to-reward table kept in key order by sortComparer.
/// </summary>
public class WorldBossInfinityWaveRewardInfo
{
	SortedDictionary<int, stWorldBossInfinityWaveRewardInfoData> m_dicWorldBossInfinityWaveRewardInfo = new SortedDictionary<int, stWorldBossInfinityWaveRewardInfoData>(new sortComparer());

	public WorldBossInfinityWaveRewardInfo()
	{
	}

	public void AddWorldBossWaveRewardInfo(int nWave, stWorldBossInfinityWaveRewardInfoData _stInfo)
	{
		// SortedDictionary.Add throws ArgumentException when the wave is already present.
		m_dicWorldBossInfinityWaveRewardInfo.Add(nWave, _stInfo);
	}

	/// <summary>
	/// A wave with no entry returns the default value of the stored type instead of throwing.
	/// </summary>
	public stWorldBossInfinityWaveRewardInfoData GetWorldBossWaveRewardInfo(int nWave)
	{
		stWorldBossInfinityWaveRewardInfoData info;
		m_dicWorldBossInfinityWaveRewardInfo.TryGetValue(nWave, out info);
		return info;
	}

	public int GetWorldBossWaveRewardInfoCount()
	{
		return m_dicWorldBossInfinityWaveRewardInfo.Count;
	}
}


/// <summary>
/// Boss-grade-to-infinity-data table; keys are ordered by sortComparer, Add throws on a duplicate
/// grade, and a lookup miss returns the default value.
/// </summary>
public class WorldBossInfinityInfo
{
	SortedDictionary<int, stWorldBossInfinityInfoData> m_dicWorldBossInfinityInfo = new SortedDictionary<int, stWorldBossInfinityInfoData>(new sortComparer());

	public WorldBossInfinityInfo()
	{

	}

	public void AddWorldBossGrade(int nGrade, stWorldBossInfinityInfoData _stInfo)
	{
		m_dicWorldBossInfinityInfo.Add(nGrade, _stInfo);
	}

	public stWorldBossInfinityInfoData GetInfinityInfo(int nBossGrade)
	{
		stWorldBossInfinityInfoData info;
		m_dicWorldBossInfinityInfo.TryGetValue(nBossGrade, out info);
		return info;
	}

	public int GetBossInfinityCount()
	{
		return m_dicWorldBossInfinityInfo.Count;
	}
}
