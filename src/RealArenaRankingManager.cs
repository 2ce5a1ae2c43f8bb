/*
 * Keeps the arena ranking in step with the game database and pushes the top ranking to other
 * servers. OnStart waits for the database connection, loads arena records, defence teams and
 * battle histories page by page, and only then runs the base start and sets IsInitialized. While
 * it loads, ProcessingReset is raised, which pauses both the per-frame flush and ranking
 * broadcasts. After that, each Update collects every pending save and delete for that frame into
 * one shared StringBuilder and sends it as a single bulk write. Explicit interface members pass
 * straight through to the base class.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class RealArenaRankingManager : BaseArenaRankingManager<RealArenaRankingManager>, IArenaRankingManager, IBaseRankingManager<string>
{
	/// <summary>
	/// Reused on every frame rather than reallocated. Update empties it first, every Save and
	/// Delete helper receives it through the packetBuilder argument of SetData or DeleteData, and
	/// Update empties it again after a bulk send.
	/// </summary>
	private StringBuilder m_PacketBuilder = new StringBuilder();

	/// <summary>
	/// Becomes true only at the end of OnStart, after all loading and the base start have finished.
	/// </summary>
	public bool IsInitialized
	{
		get;
		set;
	}

	public RealArenaRankingManager()
	{
	}

	/// <summary>
	/// Sends an ArenaSeasonInit message to all ranking servers with a body of the form
	/// {ArenaInitProcess: isProcessing}.
	/// </summary>
	protected override void SendSeasonInit(bool isProcessing)
	{
		JSONObject body = JSONDataStruct.MakeDictionary();
		body.Add(eRankingMessageBody.ArenaInitProcess.ToString(), isProcessing);
		ServerBaseManager<Server_RankManager>.Instance.SendRankingMessageAll(eRankingMessageType.ArenaSeasonInit, body.ToString());
	}

	public override void UpdateHighRanker()
	{
		// Skipped while ProcessingReset is set, which covers the whole startup load, so the
		// ranking is not broadcast before it is filled.
		if (base.ProcessingReset)
		{
			return;
		}
		JSONObject updateHighRankerBody = this.GetUpdateHighRankerBody();
		// An empty ranking still sends a refresh, with "{}" as its body, so receivers always get
		// an ArenaRefreshRanking message.
		if (updateHighRankerBody == null)
		{
			ServerBaseManager<Server_RankManager>.Instance.SendRankingMessageAll(eRankingMessageType.ArenaRefreshRanking, "{}");
		}
		else
		{
			ServerBaseManager<Server_RankManager>.Instance.SendRankingMessageAll(eRankingMessageType.ArenaRefreshRanking, updateHighRankerBody.ToString());
		}
	}

	/// <summary>
	/// Builds the same body as UpdateHighRanker but answers only the sender of
	/// rankingServerMessage, and it does not check ProcessingReset.
	/// </summary>
	public void UpdateHighRankerTo(RankingServerMessage rankingServerMessage)
	{
		if (null == rankingServerMessage)
		{
			return;
		}
		JSONObject updateHighRankerBody = this.GetUpdateHighRankerBody();
		if (updateHighRankerBody == null)
		{
			rankingServerMessage.SendResult(string.Empty, eRankingMessageType.ArenaRefreshRanking, "{}");
		}
		else
		{
			rankingServerMessage.SendResult(string.Empty, eRankingMessageType.ArenaRefreshRanking, updateHighRankerBody.ToString());
		}
	}

	/// <summary>
	/// Returns null when GetRankingList(1, 30) gives null or an empty array. Otherwise it returns
	/// {ArenaEnemyList: [...]}, holding one simple dictionary per team in list order.
	/// </summary>
	private JSONObject GetUpdateHighRankerBody()
	{
		ArenaTeamInstance[] rankingList = this.GetRankingList(1, 30);
		if (rankingList == null || rankingList.Length == 0)
		{
			return null;
		}
		JSONObject body = JSONDataStruct.MakeDictionary();
		JSONArray enemyArray = JSONDataStruct.MakeArray();
		foreach (ArenaTeamInstance current in rankingList)
		{
			enemyArray.Add(current.ToDictionarySimple());
		}
		body.Add(eRankingMessageBody.ArenaEnemyList.ToString(), enemyArray);
		return body;
	}

	protected override IEnumerator OnStart()
	{
		// Set before any load, because every GetDataPage, SetData, DeleteData and SendBulkData
		// call in this class reads DatabaseIndex.
		base.DatabaseIndex = GameDatabaseManager.ArenaDBIndex;
		// Holds Update and UpdateHighRanker back until all three data sets are loaded.
		base.ProcessingReset = true;
		yield return base.StartCoroutine(this.LoadArenaDataAll());
		base.ProcessingReset = false;
		// The base start runs only after loading is done and ProcessingReset is cleared again.
		yield return base.StartCoroutine(base.OnStart());
		this.IsInitialized = true;
		yield break;
	}

	private void Update()
	{
		if (base.ProcessingReset)
		{
			return;
		}
		// Cleared first so a frame never resends commands left over from an earlier one.
		this.m_PacketBuilder.Length = 0;
		foreach (ArenaTeamInstance current in this.m_setModifiedTeam)
		{
			// Saves come before deletes, and team deletes come before history deletes, so commands
			// enter the packet in that order.
			this.SaveArenaTeamInstance(current, this.m_PacketBuilder);
		}
		foreach (string arenaUUID in this.m_setModifiedHistory)
		{
			this.SaveArenaHistoryList(arenaUUID, this.m_PacketBuilder);
		}
		foreach (ArenaTeamInstance teamInstance in this.m_listDeleteArenaTeamInstance)
		{
			this.DeleteArenaTeamInstance(teamInstance, this.m_PacketBuilder);
		}
		// The delete queues are emptied right after they are written, so each queued delete is
		// sent only once.
		this.m_listDeleteArenaTeamInstance.Clear();
		foreach (ArenaHistoryInstance historyInstance in this.m_listDeleteArenaHistoryInstance)
		{
			this.DeleteArenaHistoryList(historyInstance.UUID, this.m_PacketBuilder);
		}
		this.m_listDeleteArenaHistoryInstance.Clear();
		this.CompleteModified();
		// Nothing is sent on a frame that added no commands.
		if (this.m_PacketBuilder.Length > 0)
		{
			string redisPacket = this.m_PacketBuilder.ToString();
			// All saves and deletes of this frame go out as one bulk write to the same database
			// index.
			BaseManager<GameDatabaseManager>.Instance.SendBulkData(redisPacket, base.DatabaseIndex, null);
			this.m_PacketBuilder.Length = 0;
		}
	}

	private IEnumerator LoadArenaDataAll()
	{
		// Polls once per frame until the database reports a connection.
		while (!BaseManager<GameDatabaseManager>.Instance.IsConnected)
		{
			yield return null;
		}
		// The three loads run one after another, never in parallel. CompleteModified runs once,
		// after all three, while ProcessingReset is still set.
		yield return base.StartCoroutine(this.LoadArenaInstance());
		yield return base.StartCoroutine(this.LoadArenaDefenceTeam());
		yield return base.StartCoroutine(this.LoadArenaHistoryData());
		this.CompleteModified();
		yield break;
	}

	private IEnumerator LoadArenaInstance()
	{
		// Reads pages of 100 records: offsets 0, 100, 200 and so on. The loop ends only when
		// GetDataPage returns null or the bucket reports an error.
		long lPageCount = 100L;
		long lPageOffset = 0L;
		while (true)
		{
			GameDBBucket bucket = BaseManager<GameDatabaseManager>.Instance.GetDataPage(base.DatabaseIndex, eDataBucketType.Arena, string.Empty, string.Empty, lPageOffset, lPageCount, eGameDBQueryDirection.GetRDB);
			if (bucket == null)
			{
				break;
			}
			// Yielding the bucket suspends the coroutine before the bucket's error and values are
			// read.
			yield return bucket;
			eDBErrorCode errorCode;
			bucket.TryGetError(out errorCode);
			if (errorCode != eDBErrorCode.Success)
			{
				break;
			}
			for (int i = 0; i < bucket.GetValueCount(); i++)
			{
				string data;
				if (bucket.TryGetValue(i, out data))
				{
					ArenaInstance arenaInstance = ArenaInstance.ParseToInstance(data);
					if (arenaInstance != null)
					{
						// The instance returned by AddArenaInstance, which may be null, is the one
						// flagged. FreshData is cleared so that a record just read from the
						// database is not written back by SaveArenaTeamInstance.
						arenaInstance = this.AddArenaInstance(arenaInstance);
						if (arenaInstance != null)
						{
							arenaInstance.FreshData = false;
						}
					}
				}
			}
			// Values are released before the offset moves on. The yield below spreads arena pages
			// across frames, while the defence team and history loops wait only on the bucket.
			bucket.ClearValue();
			lPageOffset += lPageCount;
			yield return null;
		}
		yield break;
	}

	private IEnumerator LoadArenaDefenceTeam()
	{
		long lPageCount = 100L;
		long lPageOffset = 0L;
		while (true)
		{
			GameDBBucket bucket = BaseManager<GameDatabaseManager>.Instance.GetDataPage(base.DatabaseIndex, eDataBucketType.ArenaDefenceTeam, string.Empty, string.Empty, lPageOffset, lPageCount, eGameDBQueryDirection.GetRDB);
			if (bucket == null)
			{
				break;
			}
			yield return bucket;
			eDBErrorCode errorCode;
			bucket.TryGetError(out errorCode);
			if (errorCode != eDBErrorCode.Success)
			{
				break;
			}
			for (int i = 0; i < bucket.GetValueCount(); i++)
			{
				string data;
				if (bucket.TryGetValue(i, out data))
				{
					ArenaTeam arenaTeam = ArenaTeam.ParseToInstance(data);
					if (arenaTeam != null)
					{
						this.AddDefenceTeam(arenaTeam.UUID, arenaTeam);
						// The loaded team is marked not fresh through the team info found by its
						// UUID. If GetArenaTeamInfo returns null for that UUID, no flag is
						// cleared.
						ArenaTeamInstance arenaTeamInfo = this.GetArenaTeamInfo(arenaTeam.UUID);
						if (arenaTeamInfo != null)
						{
							arenaTeamInfo.TeamInfo.FreshData = false;
						}
					}
				}
			}
			lPageOffset += lPageCount;
			bucket.ClearValue();
		}
		yield break;
	}

	private IEnumerator LoadArenaHistoryData()
	{
		long lPageCount = 100L;
		long lPageOffset = 0L;
		while (true)
		{
			GameDBBucket bucket = BaseManager<GameDatabaseManager>.Instance.GetDataPage(base.DatabaseIndex, eDataBucketType.ArenaHistory, string.Empty, string.Empty, lPageOffset, lPageCount, eGameDBQueryDirection.GetRDB);
			// A null bucket leaves the coroutine at once and skips the CHANGE_DATA reset below. A
			// bucket error leaves only the loop, so the reset still runs.
			if (bucket == null)
			{
				yield break;
			}
			yield return bucket;
			eDBErrorCode errorCode;
			bucket.TryGetError(out errorCode);
			if (errorCode != eDBErrorCode.Success)
			{
				break;
			}
			for (int i = 0; i < bucket.GetValueCount(); i++)
			{
				string data;
				if (bucket.TryGetValue(i, out data))
				{
					JSONObject historyObject = SimpleJSON.JSON.Parse(data) as SimpleJSON.JSONObject;
					// The owner's USER_UUID and the parsed history are both taken before
					// historyObject is disposed, and that order is required. The USER_UUID becomes
					// the key for AddHistory.
					string dataString = JSONDataStruct.GetDataString(historyObject, "USER_UUID");
					ArenaHistoryInstance arenaHistoryInstance = ArenaHistoryInstance.ParseToInstance(historyObject);
					if (historyObject != null)
					{
						historyObject.Dispose();
					}
					if (arenaHistoryInstance != null)
					{
						this.AddHistory(dataString, arenaHistoryInstance);
						arenaHistoryInstance.FreshData = false;
					}
				}
			}
			lPageOffset += lPageCount;
			bucket.ClearValue();
		}
		// After loading, every history manager has CHANGE_DATA cleared, so loaded histories do not
		// count as changes.
		using (Dictionary<string, ArenaHistoryInstanceManager>.Enumerator enumerator = this.m_dicHistoryManager.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.Value.CHANGE_DATA = false;
			}
		}
		yield break;
	}

	private void SaveArenaTeamInstance(ArenaTeamInstance arenaTeamInstance, StringBuilder packetBuilder)
	{
		// Null teams and teams whose ArenaInfo is empty are skipped. The arena record and the
		// defence team are stored as separate records, both under ArenaUUID. Each is written only
		// when its own FreshData flag is set, and the flag is cleared afterwards so later frames
		// do not write it again.
		if (arenaTeamInstance != null && !arenaTeamInstance.ArenaInfo.IsEmpty)
		{
			if (arenaTeamInstance.ArenaInfo.FreshData)
			{
				BaseManager<GameDatabaseManager>.Instance.SetData(base.DatabaseIndex, eDataBucketType.Arena, arenaTeamInstance.ArenaUUID, arenaTeamInstance.ArenaInfo, eRedisStoreType.String, packetBuilder, null);
				arenaTeamInstance.ArenaInfo.FreshData = false;
			}
			if (arenaTeamInstance.TeamInfo.FreshData)
			{
				BaseManager<GameDatabaseManager>.Instance.SetData(base.DatabaseIndex, eDataBucketType.ArenaDefenceTeam, arenaTeamInstance.ArenaUUID, arenaTeamInstance.TeamInfo, eRedisStoreType.String, packetBuilder, null);
				arenaTeamInstance.TeamInfo.FreshData = false;
			}
		}
	}

	private void SaveArenaHistoryList(string arenaUUID, StringBuilder packetBuilder)
	{
		// Returns without doing anything for an empty UUID or one with no history manager.
		if (string.IsNullOrEmpty(arenaUUID) || !this.m_dicHistoryManager.ContainsKey(arenaUUID))
		{
			return;
		}
		ArenaHistoryInstanceManager arenaHistoryInstanceManager = this.m_dicHistoryManager[arenaUUID];
		foreach (ArenaHistoryInstance current in arenaHistoryInstanceManager.ListHistory)
		{
			if (current.FreshData)
			{
				// Each fresh history is stored under its manager's OwnerArenaUUID, not under the
				// arenaUUID argument, and then marked not fresh.
				BaseManager<GameDatabaseManager>.Instance.SetData(base.DatabaseIndex, eDataBucketType.ArenaHistory, arenaHistoryInstanceManager.OwnerArenaUUID, current, eRedisStoreType.String, packetBuilder, null);
				current.FreshData = false;
			}
		}
	}

	public void RemoveArenaRanking(string arenaUUID)
	{
	}

	private void DeleteArenaHistoryList(string arenaHistoryUUID, StringBuilder packetBuilder)
	{
		if (string.IsNullOrEmpty(arenaHistoryUUID))
		{
			return;
		}
		// Deletes one history record by its own UUID, with an empty first key.
		BaseManager<GameDatabaseManager>.Instance.DeleteData(base.DatabaseIndex, eDataBucketType.ArenaHistory, string.Empty, arenaHistoryUUID, eRedisStoreType.String, packetBuilder, null);
	}

	private void DeleteArenaTeamInstance(ArenaTeamInstance arenaTeamInstance, StringBuilder packetBuilder)
	{
		if (arenaTeamInstance == null)
		{
			return;
		}
		// Both records stored by SaveArenaTeamInstance are removed for this ArenaUUID: the arena
		// entry and the defence team entry.
		BaseManager<GameDatabaseManager>.Instance.DeleteData(base.DatabaseIndex, eDataBucketType.Arena, string.Empty, arenaTeamInstance.ArenaUUID, eRedisStoreType.String, packetBuilder, null);
		BaseManager<GameDatabaseManager>.Instance.DeleteData(base.DatabaseIndex, eDataBucketType.ArenaDefenceTeam, string.Empty, arenaTeamInstance.ArenaUUID, eRedisStoreType.String, packetBuilder, null);
	}

	/// <summary>
	/// This and the explicit IArenaRankingManager members below it only forward their arguments to
	/// the base class method of the same name and return its result.
	/// </summary>
	ArenaInstance IArenaRankingManager.AddOrGetArenaPlayer(string arenaUUID, string nickName, string guildName)
	{
		return base.AddOrGetArenaPlayer(arenaUUID, nickName, guildName);
	}

	float IArenaRankingManager.GetPlayerScore(string arenaUUID)
	{
		return base.GetPlayerScore(arenaUUID);
	}

	ArenaTeamInstance IArenaRankingManager.GetArenaTeamInfo(string arenaUUID)
	{
		return base.GetArenaTeamInfo(arenaUUID);
	}

	string[] IArenaRankingManager.GetEnemyList(string arenaUUID)
	{
		return base.GetEnemyList(arenaUUID);
	}

	bool IArenaRankingManager.SetArenaResult(string winnerArenaUUID, string loserArenaUUID)
	{
		return base.SetArenaResult(winnerArenaUUID, loserArenaUUID);
	}

	ArenaHistoryInstanceManager IArenaRankingManager.GetHistoryManager(string arenaUUID)
	{
		return base.GetHistoryManager(arenaUUID);
	}

	ArenaHistoryInstance IArenaRankingManager.CreateArenaHistory(string arenaUUID, ArenaInstance selfInstance, List<ArenaCharacterSimpleInfo> listSelfTeamSimpleInfo, ArenaInstance enemyInstance, List<ArenaCharacterSimpleInfo> listenEmyTeamSimpleInfo, int changedScore, int prevSelfScore, int prevEnemyScore, eArenaHistoryType historyType, eArenaBattleResult result)
	{
		return base.CreateArenaHistory(arenaUUID, selfInstance, listSelfTeamSimpleInfo, enemyInstance, listenEmyTeamSimpleInfo, changedScore, prevSelfScore, prevEnemyScore, historyType, result);
	}

	void IArenaRankingManager.AddDefenceTeam(string arenaUUID, ArenaTeam arenaDefenceTeam)
	{
		base.AddDefenceTeam(arenaUUID, arenaDefenceTeam);
	}

	ArenaInstance IArenaRankingManager.ClearSeasonReward(string arenaUUID)
	{
		return base.ClearSeasonReward(arenaUUID);
	}

	void IArenaRankingManager.UpdateRanking(ArenaInstance arenaInstance)
	{
		base.UpdateRanking(arenaInstance);
	}

	void IArenaRankingManager.AddRemoveArenaTeamInstance(ArenaTeamInstance arenaInstance)
	{
		base.AddRemoveArenaTeamInstance(arenaInstance);
	}

	void IArenaRankingManager.AddRemoveArenaHistoryInstance(ArenaHistoryInstance arenaHistoryInstance)
	{
		base.AddRemoveArenaHistoryInstance(arenaHistoryInstance);
	}
}
