/*
 * Batches game log rows per database shard and writes them to MySQL in the background. Init reads
 * the GameLog server config and opens and closes a test connection for every shard. It registers a
 * connection string and a query maker for each shard, then schedules BatchProcess to repeat every
 * configured period. Log writers build one row at a time in the shared m_valueBuilder through
 * BeginAppendValueBuilder, the AppendValueBuilder overloads and EndAppendValueBuilder. They hand
 * the row to the query builder for their shard and log type. BatchProcess takes each completed
 * query, runs it on a thread-pool worker through ProcessAsync, and resets that builder.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Threading;
using UnityEngine;
using MySql.Data.MySqlClient;

/// <summary>
/// 게임로그 매니저.
/// 게임로그와 관련된 모든 처리는 이 클래스를 통해 진행한다.
/// </summary>
public partial class GameLogManager : BaseManager<GameLogManager>, IGameLogManager
{
	#region 변수
	// 쿼리스트링 생성기.
	Dictionary<int, GameLogQueryMaker> m_gameLogQueryMakerDic = new Dictionary<int, GameLogQueryMaker>();

	// 커넥션 스트링.
	Dictionary<int, string> m_connectionStringDic = new Dictionary<int, string>();

	/// <summary>
	/// A single buffer reused by every log writer. A row must be finished with
	/// EndAppendValueBuilder before the next BeginAppendValueBuilder clears it.
	/// </summary>
	StringBuilder m_valueBuilder = new StringBuilder();
	/// <summary>
	/// Each value is quoted and followed by a comma, e.g. 5 becomes '5',. The last comma of a row
	/// is removed at the end.
	/// </summary>
	const string ValueFormat = "'{0}',";

	int m_maxShardingIndex = 0;
	/// <summary>
	/// Seconds between batch runs, read from the config and used as both the first delay and the
	/// repeat interval.
	/// </summary>
	float m_processPeriod = 0.0f;
	#endregion

	#region 기본
	public GameLogManager()
	{
	}

	public override void Init()
	{
		// A missing GameLog section aborts Init with an exception.
		SimpleJSON.JSONNode gameLogNode = ServerInfoManager.GetSpecificInfo(eGameMode.E_GAME_MODE_GAME, "GameLog");
		if (null == gameLogNode)
		{
			throw new Exception("Invalid GAME_SERVER_CONFIG Data");
		}

		// The thread pool config must load before InvokeRepeating because it sets m_processPeriod.
		LoadConnectionConfig(gameLogNode);
		LoadThreadPoolConfig(gameLogNode);

		InvokeRepeating("BatchProcess", m_processPeriod, m_processPeriod);
	}

	void OnApplicationQuit()
	{
		// Runs as a Unity message on quit and empties the MySQL connector's connection pools.
		MySqlConnection.ClearAllPools();
	}
	#endregion

	#region 초기화
	/// <summary>
	/// 커넥션 설정을 로드한다.
	/// </summary>
	void LoadConnectionConfig(SimpleJSON.JSONNode gameLogNode)
	{
		if (null == gameLogNode ||
			gameLogNode.Count == 0)
		{
			throw new Exception("Invalid GAME_SERVER_CONFIG Data : Connection");
		}

		try
		{
			// The node must be a JSON array of shard entries. Any other node leaves ConnectArray
			// null, and the loop then throws, which surfaces as the wrapped exception below.
			SimpleJSON.JSONArray ConnectArray = gameLogNode as SimpleJSON.JSONArray;
			foreach (SimpleJSON.JSONObject connectObj in ConnectArray)
			{
				MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
				builder.Server = JSONDataStruct.GetDataString(connectObj, "Data Source");
				builder.Port = Convert.ToUInt32(JSONDataStruct.GetDataInt(connectObj, "Port"));
				builder.UserID = JSONDataStruct.GetDataString(connectObj, "User ID");
				builder.Password = JSONDataStruct.GetDataString(connectObj, "Password");
				builder.AllowUserVariables = JSONDataStruct.GetDataBool(connectObj, "AllowUserVariables");
				builder.CharacterSet = JSONDataStruct.GetDataString(connectObj, "CharSet");
				builder.Pooling = true;
				builder.MinimumPoolSize = 1;

				int shardingIndex = JSONDataStruct.GetDataInt(connectObj, "ShardingIndex");
				string dataBase = JSONDataStruct.GetDataString(connectObj, "Initial Catalog");
				builder.Database = dataBase;

				// 접속 및 해제 테스트.
				string connectString = builder.ConnectionString;
				// Opening each connection once makes a wrong host or credential fail Init instead
				// of the first batch.
				using (MySqlConnection connection = new MySqlConnection(connectString))
				{
					connection.Open();
					connection.Close();
				}

				// A repeated ShardingIndex throws from Dictionary.Add, so shard indexes must be
				// unique.
				m_connectionStringDic.Add(shardingIndex, connectString);
				m_gameLogQueryMakerDic.Add(shardingIndex, new GameLogQueryMaker());
			}
		}
		catch (Exception e)
		{
			// Every failure is rethrown as a plain Exception that carries only the original
			// message.
			throw new Exception("Invalid GAME_SERVER_CONFIG Data : " + e.Message);
		}
	}

	/// <summary>
	/// 쓰레드 풀 관련 설정을 로드한다.
	/// </summary>
	void LoadThreadPoolConfig(SimpleJSON.JSONNode gameLogNode)
	{
		if (null == gameLogNode ||
			gameLogNode.Count == 0)
		{
			throw new Exception("Invalid GAME_SERVER_CONFIG Data : Connection");
		}

		try
		{
			int maxWorkerThreads = 0;
			int maxCompletionPortThreads = 0;

			SimpleJSON.JSONArray ConnectArray = gameLogNode as SimpleJSON.JSONArray;
			// Each entry overwrites the three values, so the last entry's settings are the ones
			// applied.
			foreach (SimpleJSON.JSONObject connectObj in ConnectArray)
			{
				maxWorkerThreads = JSONDataStruct.GetDataInt(connectObj, "MaxWorkerThreads");
				maxCompletionPortThreads = JSONDataStruct.GetDataInt(connectObj, "MaxCompletionPortThreads");
				m_processPeriod = JSONDataStruct.GetDataFloat(connectObj, "BatchPeriod");
			}

			// SetMaxThreads returns false and changes nothing when a value is below the processor
			// count; the result is not checked.
			ThreadPool.SetMaxThreads(maxWorkerThreads, maxCompletionPortThreads);
		}
		catch (Exception e)
		{
			throw new Exception("Invalid GAME_SERVER_CONFIG Data : " + e.Message);
		}
	}

	/// <summary>
	/// 쿼리 만들기를 초기화한다.
	/// </summary>
	void InitializeLogQueries()
	{
		// Resets the pending queries of every log type on every shard.
		foreach (var pair in m_gameLogQueryMakerDic)
		{
			pair.Value.InitializeAll();
		}
	}

	/// <summary>
	/// 일정 주기마다 로그 처리.
	/// </summary>
	void BatchProcess()
	{
		foreach (var pair in m_gameLogQueryMakerDic)
		{
			int databaseIndex = pair.Key;
			GameLogQueryMaker queryMaker = pair.Value;

			// Each shard is checked for every eGameLogType value, so a new log type is flushed
			// once it is added to the enum.
			foreach (eGameLogType logType in Enum.GetValues(typeof(eGameLogType)))
			{
				string queryStr = queryMaker.GetCompletedQueryString(logType, true);
				if (string.IsNullOrEmpty(queryStr) == false)
				{
					AsyncProcessEventHandler EventHandler = new AsyncProcessEventHandler(ProcessAsync);
					// The insert runs on a thread-pool worker through the delegate's BeginInvoke.
					// The query text is already a separate string, so the builder can be reset at
					// once without waiting.
					EventHandler.BeginInvoke(databaseIndex, queryStr, new AsyncCallback(AsyncResult), null);

					// Rows in a batch whose insert fails are not requeued; AsyncResult only logs
					// the error.
					queryMaker.Initialize(logType);
				}
			}
		}
	}

	/// <summary>
	/// The signature ProcessAsync matches, so it can be invoked asynchronously with a shard index
	/// and a query.
	/// </summary>
	delegate void AsyncProcessEventHandler(int databaseIndex, string query);
	void ProcessAsync(int databaseIndex, string query)
	{
		// Shard index 0, and shards without a connection string, are skipped without inserting.
		if (databaseIndex == 0 ||
			m_connectionStringDic.ContainsKey(databaseIndex) == false ||
			string.IsNullOrEmpty(query))
		{
			return;
		}

		using (MySqlConnection mysqlCon = new MySqlConnection(m_connectionStringDic[databaseIndex]))
		{
			mysqlCon.Open();

			using (MySqlCommand mysqlCommand = mysqlCon.CreateCommand())
			{
				if (null == mysqlCommand)
				{
					return;
				}

				// 벌크 인서트 하기.
				mysqlCommand.CommandType = System.Data.CommandType.Text;
				mysqlCommand.CommandText = query;
				// A timeout of 0 lets a large bulk insert run with no time limit.
				mysqlCommand.CommandTimeout = 0;
				// Exceptions from opening or executing are not caught here; they reach AsyncResult
				// through EndInvoke.
				mysqlCommand.ExecuteNonQuery();
				mysqlCommand.Dispose();
			}

			mysqlCon.Close();
			mysqlCon.Dispose();
		}
	}

	void AsyncResult(IAsyncResult ar)
	{
		// The remoting AsyncResult exposes the delegate that was invoked, which is needed to call
		// EndInvoke.
		AsyncResult result = (AsyncResult)ar;
		AsyncProcessEventHandler del = (AsyncProcessEventHandler)result.AsyncDelegate;
		try
		{
			// EndInvoke rethrows any exception ProcessAsync raised on the worker thread.
			del.EndInvoke(ar);
		}
		catch (Exception e)
		{
			Debug.LogError("GameLog batch insert failed : " + e);
		}
	}
	#endregion

	#region 로그 확장 정보 읽기
	/// <summary>
	/// Combines the category with a sub-type into one code. For example, ItemLog 301 with Add
	/// 1 gives 30101. Sub-types of 100 or more would collide with the next category's codes.
	/// </summary>
	int GetLogType(eGameLogType logType, int logSubType)
	{
		// E.g. ConnectLog 100 with sub-type 2 gives 10002.
		return ((int)logType * 100) + logSubType;
	}

	// 케릭터 이름.
	string GetCharacterName(int treeIndex)
	{
		// The character table gives a string key, which is localized through the string table.
		string nameKeyString = BaseManager<CharacterManager>.Instance.GetCharacterInfo(treeIndex, eCharacterInfoDataType.NAME);
		return BaseManager<StringTable>.Instance.GetString(nameKeyString);
	}

	// 거제 레벨.
	int GetCharacterLevel(VirtualDatabase database, int treeIndex)
	{
		if (null == database)
		{
			return 0;
		}

		// Returns 0 when no character matches the tree index, so level columns show 0 instead of
		// failing.
		CharacterInstanceData instanceData = database.Character_Instance.GetCharacterData(treeIndex);
		if (instanceData == null)
		{
			return 0;
		}

		return instanceData.LEVEL;
	}

	// 거제 경험치.
	long GetCharacterExp(VirtualDatabase database, int treeIndex)
	{
		if (null == database)
		{
			return 0;
		}

		// A missing character gives 0 experience.
		CharacterInstanceData instanceData = database.Character_Instance.GetCharacterData(treeIndex);
		if (instanceData == null)
		{
			return 0;
		}

		return instanceData.EXP;
	}

	// 아이템 이름.
	string GetItemName(VirtualDatabase database, string itemUuid)
	{
		if (null == database ||
			string.IsNullOrEmpty(itemUuid))
		{
			return string.Empty;
		}

		// Only the inventory is searched; the overload below also checks the character's equipped
		// parts.
		ItemInstanceInfo iteminfo = database.Item_Instance.GetItem(itemUuid);
		if (iteminfo == null ||
			iteminfo.Template == null)
		{
			return string.Empty;
		}

		return BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(iteminfo.Template, eItemInfoDataType.NAME));
	}

	// 아이템 이름.
	string GetItemName(VirtualDatabase database, string itemUuid, string characterUuid)
	{
		if (null == database ||
			string.IsNullOrEmpty(itemUuid))
		{
			return string.Empty;
		}

		ItemInstanceInfo iteminfo = database.Item_Instance.GetItem(itemUuid);
		if (iteminfo == null ||
			iteminfo.Template == null)
		{
			// Items not in the inventory are looked up among the parts of the character with
			// characterUuid.
			CharacterInstanceData instData = database.Character_Instance.GetCharacterData(characterUuid);
			if (instData == null)
			{
				return string.Empty;
			}

			iteminfo = instData.GetPartItem(itemUuid);
			if (iteminfo == null ||
				iteminfo.Template == null)
			{
				return string.Empty;
			}
		}

		return BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(iteminfo.Template, eItemInfoDataType.NAME));
	}

	// 아이템 개수.
	int GetItemCount(VirtualDatabase database, eItemSubTypeData wealthItemSubType)
	{
		if (null == database)
		{
			return 0;
		}

		// The count comes from the inventory's wealth item of that sub-type.
		return database.Item_Instance.GetWealthItemCount(wealthItemSubType);
	}

	// 아이템 강화수치.
	string GetItemGrow(ItemInstanceInfo itemInstanceInfo)
	{
		if (itemInstanceInfo == null)
		{
			return string.Empty;
		}

		// The item packs its grow option, which is logged as that object's ToString text.
		var option = itemInstanceInfo._PackGrowOption();
		return option.ToString();
	}

	// 영웅 스킬 이름.
	string GetHeroSkillName(VirtualDatabase database, int treeIndex, string skillUuid)
	{
		if (null == database ||
			string.IsNullOrEmpty(skillUuid))
		{
			return string.Empty;
		}

		CharacterInstanceData charData = database.Character_Instance.GetCharacterData(treeIndex);
		if (charData == null)
		{
			return string.Empty;
		}

		// A skill tree entry with SKILL_DATA_ID 0 is treated as missing and logs an empty name.
		SkillTreeInstance skillTree = database.Skill_Tree_Instance_Manager.GetSkillDataBySkillUUID(charData.UUID, skillUuid);
		if (skillTree == null ||
			skillTree.SKILL_DATA_ID == 0)
		{
			return string.Empty;
		}
		
		SkillDataSet skillDataSet = default(SkillDataSet);
		if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillTree.SKILL_DATA_ID, out skillDataSet) == false)
		{
			return string.Empty;
		}

		return BaseManager<StringTable>.Instance.GetString(skillDataSet.NAME);
	}

	// 영웅 스킬 레벨.
	int GetHeroSkillLevel(VirtualDatabase database, int treeIndex, string skillUuid)
	{
		if (null == database ||
			string.IsNullOrEmpty(skillUuid))
		{
			return 0;
		}

		CharacterInstanceData charData = database.Character_Instance.GetCharacterData(treeIndex);
		if (charData == null)
		{
			return 0;
		}

		// Same lookup as the name; the level is 0 when the entry is missing.
		SkillTreeInstance skillTree = database.Skill_Tree_Instance_Manager.GetSkillDataBySkillUUID(charData.UUID, skillUuid);
		if (skillTree == null ||
			skillTree.SKILL_DATA_ID == 0)
		{
			return 0;
		}

		return skillTree.SKILL_LEVEL;
	}

	// 스킬 이름.
	string GetSkillName(VirtualDatabase database, int treeIndex, string skillUuid)
	{
		if (null == database ||
			string.IsNullOrEmpty(skillUuid))
		{
			return string.Empty;
		}

		CharacterInstanceData charData = database.Character_Instance.GetCharacterData(treeIndex);
		if (charData == null)
		{
			return string.Empty;
		}

		// Unlike the hero skill lookups, this reads Skill_Instance, where SKILL_DATA_INDEX 0 marks
		// no skill.
		SkillInstanceData skillData = database.Skill_Instance.GetSkillDataBySkillUUID(charData.UUID, skillUuid);
		if (skillData == null ||
			skillData.SKILL_DATA_INDEX == 0)
		{
			return string.Empty;
		}

		SkillDataSet skillDataSet = default(SkillDataSet);
		if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillData.SKILL_DATA_INDEX, out skillDataSet) == false)
		{
			return string.Empty;
		}

		return BaseManager<StringTable>.Instance.GetString(skillDataSet.NAME);
	}

	// 스킬 레벨.
	int GetSkillLevel(VirtualDatabase database, int treeIndex, string skillUuid)
	{
		if (null == database ||
			string.IsNullOrEmpty(skillUuid))
		{
			return 0;
		}

		CharacterInstanceData charData = database.Character_Instance.GetCharacterData(treeIndex);
		if (charData == null)
		{
			return 0;
		}

		SkillInstanceData skillData = database.Skill_Instance.GetSkillDataBySkillUUID(charData.UUID, skillUuid);
		if (skillData == null ||
			skillData.SKILL_DATA_INDEX == 0)
		{
			return 0;
		}

		return skillData.SKILL_LEVEL;
	}

	// 도전 던전 타입.
	eChallengeLogDungeonType GetDungeonType(StageBaseTemplateData stageTemplate)
	{
		// A null template or an unlisted stage type yields None.
		if (stageTemplate != null)
		{
			switch (stageTemplate.STAGE_TYPE)
			{
				case eStageTemplateTypeData.STAGE_TYPE_GOBLIN: return eChallengeLogDungeonType.Gold;
				case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE: return eChallengeLogDungeonType.Trial;
				case eStageTemplateTypeData.STAGE_TYPE_INFINITY: return eChallengeLogDungeonType.MasterPrison;
				case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2: return eChallengeLogDungeonType.RuneWarehouse;
			}
		}

		return eChallengeLogDungeonType.None;
	}

	// 퀘스트 미션 타입.
	eQuestLogMissionType GetMissionType(eMissionInfoType missionType)
	{
		// The four history types count as achievements, and event and guide missions share
		// EventMission; anything else is None.
		switch (missionType)
		{
			case eMissionInfoType.E_MISSION_INFO_TYPE_DAILY: return eQuestLogMissionType.Daily;
			case eMissionInfoType.E_MISSION_INFO_TYPE_WEEK: return eQuestLogMissionType.Weekly;
			case eMissionInfoType.E_MISSION_INFO_TYPE_MAIN_QUEST: return eQuestLogMissionType.Quest;
			case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COMBAT:
			case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COLLECTION:
			case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_CORPS:
			case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_SOCIAL: return eQuestLogMissionType.Achievement;
			case eMissionInfoType.E_MISSION_INFO_TYPE_EVENT:
			case eMissionInfoType.E_MISSION_INFO_TYPE_GUIDE: return eQuestLogMissionType.EventMission;
		}

		return eQuestLogMissionType.None;
	}
	#endregion

	#region 유틸리티
	GameLogQueryStringBuilder GetQueryStringBuilder(int databaseIndex, eGameLogType gameLogType)
	{
		// A shard not loaded from the config returns null, and every writer then drops its row.
		if (m_gameLogQueryMakerDic.ContainsKey(databaseIndex) == false)
		{
			return null;
		}

		GameLogQueryMaker queryMaker = m_gameLogQueryMakerDic[databaseIndex];
		if (queryMaker == null)
		{
			return null;
		}

		return queryMaker.GetQueryStringBuilder(gameLogType);
	}

	/// <summary>
	/// 밸류 빌더에 값을 넣기 시작.
	/// </summary>
	void BeginAppendValueBuilder()
	{
		// Setting Length to 0 clears the buffer while keeping its capacity.
		m_valueBuilder.Length = 0;
	}

	/// <summary>
	/// 밸류 빌더에 값을 넣기.
	/// </summary>
	void AppendValueBuilder(bool value)
	{
		// E.g. true is written as '1',.
		m_valueBuilder.AppendFormat(ValueFormat, (value == true) ? 1 : 0);
	}

	/// <summary>
	/// 밸류 빌더에 값을 넣기.
	/// </summary>
	void AppendValueBuilder(DateTime value)
	{
		// The format keeps four fractional-second digits in a sortable, year-first layout.
		m_valueBuilder.AppendFormat(ValueFormat, value.ToString("yyyy-MM-dd HH:mm:ss.ffff"));
	}

	/// <summary>
	/// 밸류 빌더에 값을 넣기.
	/// </summary>
	void AppendValueBuilder(IEnumerable<int> values)
	{
		// A null sequence writes the same text as an empty array.
		SimpleJSON.JSONArray arrayJson = JSONDataStruct.MakeArray();
		if (values != null)
		{
			foreach (int value in values)
			{
				arrayJson.Add(value);
			}
		}
		// Integer JSON needs no escaping, unlike the string overload below.
		m_valueBuilder.AppendFormat(ValueFormat, arrayJson.ToString());
		arrayJson.Dispose();
	}

	/// <summary>
	/// 밸류 빌더에 값을 넣기.
	/// </summary>
	void AppendValueBuilder(IEnumerable<string> values)
	{
		SimpleJSON.JSONArray arrayJson = JSONDataStruct.MakeArray();
		if (values != null)
		{
			foreach (string value in values)
			{
				arrayJson.Add(value);
			}
		}
		// The JSON text is escaped so quotes inside item names cannot end the quoted value.
		m_valueBuilder.AppendFormat(ValueFormat, MySqlHelper.EscapeString(arrayJson.ToString()));
		arrayJson.Dispose();
	}

	/// <summary>
	/// 밸류 빌더에 값을 넣기.
	/// </summary>
	void AppendValueBuilder(object value)
	{
		// Null writes an empty quoted value. Ints, longs, strings and enums also reach this
		// overload boxed and are written as their ToString text.
		if(value == null)
		{
			m_valueBuilder.AppendFormat(ValueFormat, string.Empty);
			return;
		}

		// Escaping keeps apostrophes in nicknames or subjects from breaking the literal.
		m_valueBuilder.AppendFormat(ValueFormat, MySqlHelper.EscapeString(value.ToString()));
	}

	/// <summary>
	/// 밸류 빌더에 값을 넣기 끝.
	/// </summary>
	string EndAppendValueBuilder()
	{
		// Drops the trailing comma of the last value, e.g. '1','5', becomes '1','5'.
		GameLogQueryStringBuilder.ReplaceLastComma(m_valueBuilder, string.Empty);
		return m_valueBuilder.ToString();
	}
	#endregion
}
