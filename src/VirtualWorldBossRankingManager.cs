/*
 * World boss ranking manager that broadcasts top rankers. Each send builds a JSON list of the
 * ranked instances that GetRankingList returns from position 1 with a count of 100. It posts the
 * list as a WorldBossRefreshRanking result through RankingServerMessage. Its
 * IWorldBossRankingManager members forward straight to the base class.
 */
using System.Collections.Generic;
using System.Collections;
using SimpleJSON;

public class VirtualWorldBossRankingManager : BaseWorldBossRankingManager<VirtualWorldBossRankingManager>, IWorldBossRankingManager
{
    #region BaseWorldBoss
    public bool IsInitialized { get; set; }

    protected override IEnumerator OnStart()
    {
        yield return StartCoroutine(base.OnStart());
    }

    protected override void SendSeasonInit(bool isProcessing, string key)
    {

    }

    /// <summary>
    /// Single-season form: the instance array sits directly under the WorldBossInstanceList key. A
    /// season with no ranked instances sends nothing.
    /// </summary>
    public override void UpdateHighRanker(int seasonGrade, int bossEpisode)
    {
        int rankID = GetRankID(seasonGrade, bossEpisode);
        if (rankID == -1)
            return;

        WorldBossInstance[] _instanceList = GetRankingList(1, 100, rankID);
        if (_instanceList == null || _instanceList.Length == 0)
            return;

        JSONObject jsonWorldBossInstanceList = JSONDataStruct.MakeDictionary();
        JSONArray instanceArray = JSONDataStruct.MakeArray();
        foreach( var inst in _instanceList )
        {
            instanceArray.Add(inst.ToDictionary());
        }

        jsonWorldBossInstanceList.Add(eRankingMessageBody.WorldBossInstanceList.ToString(), instanceArray);
        RankingServerMessage.Instance.SendResult(string.Empty, eRankingMessageType.WorldBossRefreshRanking, jsonWorldBossInstanceList.ToString());

        jsonWorldBossInstanceList.Dispose();
    }

    /// <summary>
    /// Sends one message per season ranking in m_dicRankingID and skips empty ones. Here the array
    /// is wrapped in an object with KEY (the season name) and RANK_LIST, a different shape from the
    /// single-season form.
    /// </summary>
    public override void UpdateHighRanker()
    {
        foreach (var pair in m_dicRankingID)
        {
            WorldBossInstance[] _instanceList = GetRankingList(1, 100, pair.Value);

            if (_instanceList == null || _instanceList.Length == 0)
                continue;

            JSONObject jsonWorldBossInstanceList = JSONDataStruct.MakeDictionary();
            JSONArray instanceArray = JSONDataStruct.MakeArray();
            foreach (var inst in _instanceList)
            {
                instanceArray.Add(inst.ToDictionary());
            }

            JSONObject thrid = JSONDataStruct.MakeDictionary();
            thrid.Add("KEY", pair.Key);
            thrid.Add("RANK_LIST", instanceArray);

            jsonWorldBossInstanceList.Add(eRankingMessageBody.WorldBossInstanceList.ToString(), thrid);
            RankingServerMessage.Instance.SendResult(string.Empty, eRankingMessageType.WorldBossRefreshRanking, jsonWorldBossInstanceList.ToString());

            jsonWorldBossInstanceList.Dispose();
        }
    }
    #endregion
    #region IWorldBossRankingManager member
    WorldBossInstance IWorldBossRankingManager.GetWorldBossInstance(string worldBossUUID)
    {
        return GetWorldBossInstance(worldBossUUID);
    }

    WorldBossInstance IWorldBossRankingManager.GetWorldBossInstance(string userUUID, int seasonGrade, int episodeID)
    {
        return GetWorldBossInstance(userUUID, seasonGrade, episodeID);
    }

    List<WorldBossInstance> IWorldBossRankingManager.GetWorldBossInstanceList(string userUUID)
    {
        return GetWorldBossInstanceList(userUUID);
    }

    WorldBossInstance IWorldBossRankingManager.ClearSeasonReward(string worldBossUUID)
    {
        return ClearSeasonReward(worldBossUUID);
    }
    
    WorldBossInstance[] IWorldBossRankingManager.GetRankingList(int startIndex, int endIndex, int seasonGrade, int episodeID)
    {
        return GetRankingList(startIndex, endIndex, seasonGrade, episodeID);
    }

    int IWorldBossRankingManager.GetRankID(int seasonGrade, int bossEpisode)
    {
        return GetRankID(seasonGrade, bossEpisode);
    }

    /// <summary>
    /// This goes to the public one-argument AddWorldBossInstance, which registers the instance
    /// without ranking it.
    /// </summary>
    void IWorldBossRankingManager.AddWorldBossInstance(WorldBossInstance worldBossInstance)
    {
        AddWorldBossInstance(worldBossInstance);
    }

    void IWorldBossRankingManager.UpdateRanking(WorldBossInstance worldBossInstance, int topClearWave, float topDamageRatio)
    {
        UpdateRanking(worldBossInstance, topClearWave, topDamageRatio);
    }
    void IWorldBossRankingManager.AddDeleteInstance(WorldBossInstance worldBossInstance)
    {
        AddDeleteInstance(worldBossInstance);
    }
#endregion
}
