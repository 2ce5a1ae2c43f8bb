/*
 * Keeps world boss player records (WorldBossInstance) indexed by their own UUID and by user UUID,
 * and feeds their scores into a ranking tree with one ranking per season name. It also drives each
 * WorldBossServerInfo through a timed season-reset state machine. Each ProcessWorldbossState call
 * advances a record at most one step: open, wait for the next init time, delay, run the
 * _ProcessReset coroutine that stamps final ranks and clears the ranking, then wait for an end
 * time. Changed records collect in m_setModifiedInstance until CompleteModified, and subclasses
 * supply SendSeasonInit and the high-ranker broadcast.
 */
using System;
using System.Collections.Generic;

public abstract class BaseWorldBossRankingManager<T> : BaseRankingManager<T, string, float>
    where T : BaseManager<T>, IWorldBossRankingManager
{
    #region Members
    /// <summary>
    /// Server records keyed by WORLDBOSS_STRING_KEY. AddWorldBossServerInfo keeps the first record
    /// for a key and ignores later ones.
    /// </summary>
    protected Dictionary<string, WorldBossServerInfo> m_dicWorldBossServerInfo = new Dictionary<string, WorldBossServerInfo>();
    /// <summary>
    /// Every registered instance keyed by its own UUID. Ranking entries carry this UUID as
    /// ElementUUID, so GetRankingList can map positions back to instances.
    /// </summary>
    protected Dictionary<string, WorldBossInstance> m_dicWorldBossInstance = new Dictionary<string, WorldBossInstance>();
    /// <summary>
    /// The same instances grouped per User_UUID. A user can hold several, told apart by grade and
    /// episode in GetWorldBossInstance(userUUID, seasonGrade, episodeID).
    /// </summary>
    protected Dictionary<string, List<WorldBossInstance>> m_dicWorldBossInstanceByUserUUID = new Dictionary<string, List<WorldBossInstance>>();
    /// <summary>
    /// Instances changed since the last CompleteModified. It is a set, so an instance changed many
    /// times is listed once.
    /// </summary>
    protected HashSet<WorldBossInstance> m_setModifiedInstance = new HashSet<WorldBossInstance>();
    /// <summary>
    /// Scratch list reused by every GetRankingList call. Only the array it returns stays valid
    /// after the next call.
    /// </summary>
    protected List<WorldBossInstance> listTempWorldBossInstance = new List<WorldBossInstance>();

    /// <summary>
    /// Instances queued through AddDeleteInstance. The Contains check keeps each one in at most
    /// once.
    /// </summary>
    protected List<WorldBossInstance> m_listDeleteInstance = new List<WorldBossInstance>();
    #endregion

    #region Base Method
    protected BaseWorldBossRankingManager()
    {
    }

    protected override void OnInit()
    {
        // The manager's own ranking, named after its concrete type, is registered first and kept
        // in m_rankingId.
        m_rankingId = m_rankingTree.AddOrGetRankingIdByName(true, GetType().Name);

        int rankingID = -1;

        for (int i = 0; i < BaseManager<WeeklyWorldBossManager>.Instance.ListWorldBossSeasopnInfoData.Count; i++)
        {
            WorldBossSeasonInfoData data = BaseManager<WeeklyWorldBossManager>.Instance.ListWorldBossSeasopnInfoData[i];
            if (data == null)
                continue;

            // The season name is the episode followed by the grade as text, e.g. episode 3 and
            // grade 2 give "32". A name already in m_dicRankingID makes Dictionary.Add throw.
            string seasonID = StringUtils.Append(data.WORLDBOSS_EPISODE.ToString(), data.WORLDBOSS_GRADE.ToString());
            rankingID = m_rankingTree.AddOrGetRankingIdByName(true, seasonID);
            m_dicRankingID.Add(seasonID, rankingID);
        }
    }
    /// <summary>
    /// Seeds rankings with a placeholder member scored float.MaxValue at timestamp 0. With no
    /// season rankings only the manager's own ranking is seeded; otherwise each season ranking is
    /// seeded with its season name as the user id.
    /// </summary>
    protected override void InitFirstRankingTreeMember()
    {
        if (m_dicRankingID.Count <= 0)
        {
            // 초기값 세팅.
            m_scoreInfo.UserId = "WorldBossRankingManager";
            m_scoreInfo.ScoreTimeStamp = 0;
            m_scoreInfo.ScoreValue = float.MaxValue;
            m_scoreInfo.ElementUUID = string.Empty;
            m_rankingTree.AddOrUpdateUserScore(RankingId, m_scoreInfo);
        }
        else
        {
            // One score object is refilled for each season before it is passed to the tree.
            RankingManager<string, float>.UserScoreInfo scoreInfo = new RankingManager<string, float>.UserScoreInfo();

            foreach (var item in m_dicRankingID)
            {
                // 초기값 세팅.
                scoreInfo.UserId = item.Key;
                scoreInfo.ScoreTimeStamp = 0;
                scoreInfo.ScoreValue = float.MaxValue;
                scoreInfo.ElementUUID = string.Empty;
                m_rankingTree.AddOrUpdateUserScore(item.Value, scoreInfo);
            }
        }
    }

    /// <summary>
    /// Seeds a single ranking with a placeholder named FirstMemberID and ignores negative ids.
    /// _ProcessReset calls it after clearing a season ranking.
    /// </summary>
    protected override void InitFirstRankingTreeMember(int RankID, string FirstMemberID)
    {
        if( RankID < 0) return;

        // 초기값 세팅.
        m_scoreInfo.UserId = FirstMemberID;
        m_scoreInfo.ScoreTimeStamp = 0;
        m_scoreInfo.ScoreValue = float.MaxValue;
        m_scoreInfo.ElementUUID = string.Empty;
        m_rankingTree.AddOrUpdateUserScore(RankID, m_scoreInfo);
    }

    public void AddWorldBossServerInfo(WorldBossServerInfo serverInfo )
    {
        if( null == serverInfo ) return;

        if( m_dicWorldBossServerInfo.ContainsKey(serverInfo.WORLDBOSS_STRING_KEY) ) return;

        m_dicWorldBossServerInfo.Add(serverInfo.WORLDBOSS_STRING_KEY, serverInfo);
    }

    public WorldBossServerInfo GetWorldBossServerInfo(string serverInfoKey)
    {
        // Null, empty and unknown keys all give null.
        if( string.IsNullOrEmpty(serverInfoKey) ) return null;

        WorldBossServerInfo value = null;

        bool dicResult = m_dicWorldBossServerInfo.TryGetValue(serverInfoKey, out value);

        return value;
    }

	protected override System.Collections.IEnumerator OnStart()
    {
        yield break;
    }

    protected virtual void SetNextStageGrade()
    {

    }

    /// <summary>
    /// True while _ProcessReset is walking instances. It is cleared whenever that coroutine yields
    /// and again when it finishes.
    /// </summary>
    protected bool ProcessingReset { get; set; }
    /// <summary>
    /// Stores the next world boss init time from ContentsTemplateManager in the record as DateTime
    /// ticks. It returns false and leaves the record unchanged when the record is null or no next
    /// time exists.
    /// </summary>
    protected virtual bool SetWorldBossResetTime(WorldBossServerInfo serverInfo)
    {
        if (serverInfo == null)
            return false;

        var resetTime = BaseManager<ContentsTemplateManager>.Instance.GetNextInitTime(eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS);
        if (!resetTime.HasValue)
            return false;

        var time = resetTime.Value;
        serverInfo.NEXT_INIT_TIME = time.Ticks;
        return true;
    }

    /// <summary>
    /// Same as the overload above, applied to every stored server record and skipping null entries.
    /// Returns false when no next time exists.
    /// </summary>
    protected virtual bool SetWorldBossResetTime()
    {
        var resetTime = BaseManager<ContentsTemplateManager>.Instance.GetNextInitTime(eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS);
        if (!resetTime.HasValue)
            return false;

        var time = resetTime.Value;
        foreach (var pair in m_dicWorldBossServerInfo)
        {
            if (pair.Value == null)
                continue;

            pair.Value.NEXT_INIT_TIME = time.Ticks;
        }

        return true;
    }

    protected void ResetWorldBoss(WorldBossServerInfo serverInfo)
    {
        if( null == serverInfo) return;

        StartCoroutine(_ResetWorldBoss(serverInfo));
    }

    /// <summary>
    /// Passing false to SendSeasonInit marks the end of processing, as opposed to the true sent
    /// when a reset begins.
    /// </summary>
    protected void ResumeWorldBoss(string key)
    {
        SendSeasonInit(false, key);
    }

    /// <summary>
    /// Returns the record's state after this call, or NONE for a null record. The caller must keep
    /// calling it so the timed states can move on.
    /// </summary>
    protected WorldBossServerState ProcessWorldbossState(WorldBossServerInfo serverInfo)
    {
        if (serverInfo == null)
            return WorldBossServerState.WORLDBOSS_STATE_NONE;

        switch (serverInfo.WORLDBOSS_STATE)
        {
            case WorldBossServerState.WORLDBOSS_STATE_NONE:
                {
                    // The result is ignored, so the record opens even when no next init time
                    // exists, and NEXT_INIT_TIME then keeps its old value.
                    SetWorldBossResetTime(serverInfo);
                    serverInfo.WORLDBOSS_STATE = WorldBossServerState.WORLDBOSS_STATE_OPEN;
                }
                break;
            case WorldBossServerState.WORLDBOSS_STATE_OPEN:
                {
                    DateTime initTime = new DateTime(serverInfo.NEXT_INIT_TIME);
                    // NEXT_INIT_TIME holds ticks, so it is rebuilt as a DateTime and compared with
                    // DateTime.Now.
                    if (initTime <= DateTime.Now)
                    {
                        // The start time is saved so CALCULATE_DELAY can wait 300 seconds from
                        // this moment, and SendSeasonInit(true, key) reports that settlement is
                        // under way.
                        serverInfo.m_resetStartTime = DateTime.Now;

                        serverInfo.WORLDBOSS_STATE = WorldBossServerState.WORLDBOSS_STATE_CALCULATE_DELAY;
                        
                        // 공통으로 쓰일 WorldBoss에 대한 키값을 생산한다
                        string key = BaseManager<WorldBossManager>.Instance.GetWorldBossKey(serverInfo.SEASON_INDEX, serverInfo.BOSS_EPISODE);
                        SendSeasonInit(true, key);
                    }
                }
                break;
            case WorldBossServerState.WORLDBOSS_STATE_CALCULATE_DELAY:
                {
                    // Example: a reset started at time t moves to CALCULATE_START on the first
                    // call at or after t + 300 s.
                    if( ( serverInfo.m_resetStartTime + new TimeSpan(0, 0, 300) ) <= DateTime.Now )
                        serverInfo.WORLDBOSS_STATE = WorldBossServerState.WORLDBOSS_STATE_CALCULATE_START;
                }
                break;
            case WorldBossServerState.WORLDBOSS_STATE_CALCULATE_START:
                {
                    // _ProcessReset sets ResetStart itself, so calls made while that coroutine is
                    // suspended do not start a second run.
                    if( !serverInfo.ResetStart )
                        StartCoroutine(_ProcessReset(serverInfo));
                }
                break;
            case WorldBossServerState.WORLDBOSS_STATE_CALCULATE_END:
                {
                    // _ProcessReset sets m_resetEndTime. Once that time passes, the record returns
                    // to NONE, which reopens it on the next call.
                    if( serverInfo.m_resetEndTime <= DateTime.Now )
                    {
                        serverInfo.WORLDBOSS_STATE = WorldBossServerState.WORLDBOSS_STATE_NONE;
                        // 공통으로 쓰일 WorldBoss에 대한 키값을 생산한다
                        string key = BaseManager<WorldBossManager>.Instance.GetWorldBossKey(serverInfo.SEASON_INDEX, serverInfo.BOSS_EPISODE);
                        ResumeWorldBoss(key);
                    }
                }
                break;
        }

        return serverInfo.WORLDBOSS_STATE;
    }

    private System.Collections.IEnumerator _ResetWorldBoss(WorldBossServerInfo serverInfo)
    {
        if( serverInfo == null ) yield break;

        var resetTime = BaseManager<ContentsTemplateManager>.Instance.GetSeasonStartTime(eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS);
        if (!resetTime.HasValue)
            yield break;

        if (serverInfo.WORLDBOSS_STATE != WorldBossServerState.WORLDBOSS_STATE_OPEN)
            yield break;
    }

    private System.Collections.IEnumerator _ResetWorldBoss()
    {
        yield return null;
    }

    /// <summary>
    /// Settles one record's season. Every instance with the record's episode and grade gets its
    /// season statistics reset, and those who played first get a rank stamp when SERVER_MODE is
    /// off. Then the ranking is cleared and reseeded, the next init time and high rankers are
    /// updated, and the time the record may leave CALCULATE_END is worked out.
    /// </summary>
    private System.Collections.IEnumerator _ProcessReset(WorldBossServerInfo serverInfo)
    {
        if (serverInfo == null)
            yield break;

        // Set first so that CALCULATE_START cannot start another copy of this coroutine while it
        // yields.
        serverInfo.ResetStart = true;

        int RankID = GetRankID(serverInfo.STAGE_GRADE, serverInfo.BOSS_EPISODE);

        float fCurrent = UnityEngine.Time.realtimeSinceStartup;

        int count = 0;
        // Iterating a copy of the values means instances added while the coroutine is suspended
        // cannot break the enumeration.
        foreach (var inst in new List<WorldBossInstance>(m_dicWorldBossInstance.Values))
        {
            if (inst == null)
                continue;

            if (serverInfo.BOSS_EPISODE != inst.WorldBossEpisode || serverInfo.STAGE_GRADE != inst.SeasonGrade)
                continue;

            ProcessingReset = true;

            // Players who played this season get their final position read before the ranking is
            // cleared. Players who did not also lose their pending season reward.
            if (inst.PlayedCurrentSeason)
            {
                // 게임서버일경우 랭킹아쿼리가 db에 박히게 된다.
                if (!HavanaGlobal.SERVER_MODE)
                {
                    var rankingInfo = m_rankingTree.GetUserRanking(RankID, inst.User_UUID);
                    inst.SetRankStatistics(rankingInfo.Position, GetMaxUserCount(RankID));
                }

                inst.ResetSeasonStatistics();
            }
            else
            {
                inst.ResetSeasonStatistics();
                inst.SeasonRewardExists = false;
            }

            ++count;

            // Example: with 25000 matching instances the coroutine yields after the 10000th and
            // 20000th. ProcessingReset is false for those frames until the next matching instance
            // sets it again.
            if (count % 10000 == 0)
            {
                ProcessingReset = false;
                yield return null;
            }

            // Only instances flagged FreshData are queued as modified here.
            if (inst.FreshData)
                AddModifiedInstance(inst);
        }

        // Clearing must come after the loop, because the rank stamps above read positions from
        // this ranking.
        m_rankingTree.RemoveAllUserScore(RankID);

        string rankType = StringUtils.Append(serverInfo.BOSS_EPISODE.ToString(), serverInfo.STAGE_GRADE.ToString());

        // The ranking is fetched again by its episode-then-grade name, the same naming OnInit
        // uses, and the placeholder member gets that name too.
        RankID = m_rankingTree.AddOrGetRankingIdByName(true, rankType);

        // 초기값 세팅.
        InitFirstRankingTreeMember(RankID, rankType);

        SetWorldBossResetTime(serverInfo);

        UpdateHighRanker();

        serverInfo.m_resetEndTime = DateTime.Now;

        float end = UnityEngine.Time.realtimeSinceStartup;
        float fElapsedTime = end - fCurrent;
        // Adds the 300-second delay already waited to the real time this settlement took,
        // including the frames it yielded.
        float fTotal = 300f + fElapsedTime;

        ContentsInitTemplate initTemplate = BaseManager<ContentsTemplateManager>.Instance.GetContentsInitTemplate(eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS);
        if (initTemplate != null)
        {
            // Seconds after midnight of the daily init time and of the season start, both taken
            // from the content init template.
            int nDailyinitSec = (initTemplate.GetInteger(ContentsInitDataType.INIT_HOUR) * 60 * 60);
            nDailyinitSec += (initTemplate.GetInteger(ContentsInitDataType.INIT_MIN) * 60);

            int actualInitSec = (initTemplate.GetInteger(ContentsInitDataType.SEASON_START_HOUR) * 60 * 60);
            actualInitSec += (initTemplate.GetInteger(ContentsInitDataType.SEASON_START_MIN) * 60);

            // Example: init at 5:00 (18000 s) and season start at 6:00 (21600 s) leave 3600 s.
            // With fTotal 320, the end time becomes now + 3280 s. A zero or negative result leaves
            // the end time at now.
            float DisableTime = actualInitSec - nDailyinitSec;
            DisableTime -= fTotal;

            if (DisableTime > 0)
                serverInfo.m_resetEndTime += new TimeSpan(0, 0, (int)DisableTime);
        }

        // Setting END and clearing ResetStart last hands the record back to ProcessWorldbossState.
        serverInfo.WORLDBOSS_STATE = WorldBossServerState.WORLDBOSS_STATE_CALCULATE_END;
        serverInfo.ResetStart = false;
        ProcessingReset = false;
    }

    #endregion
    #region Methods
    public WorldBossInstance GetWorldBossInstance(string worldBossUUID)
    {
        // Null or empty UUIDs and unknown UUIDs give null.
        if (string.IsNullOrEmpty(worldBossUUID))
            return null;

        WorldBossInstance value = null;
        m_dicWorldBossInstance.TryGetValue(worldBossUUID, out value);
        return value;
    }

    /// <summary>
    /// Scans the user's list in order and returns the first instance with both the given grade and
    /// episode. Returns null for an unknown user or no match.
    /// </summary>
    public WorldBossInstance GetWorldBossInstance(string userUUID, int seasonGrade, int episodeID)
    {
        if (string.IsNullOrEmpty(userUUID))
            return null;

        WorldBossInstance value = null;

        var list = GetWorldBossInstanceList(userUUID);
        if (list != null)
        {
            for(int i = 0; i < list.Count; ++i)
            {
                if( list[i].SeasonGrade == seasonGrade && list[i].WorldBossEpisode == episodeID)
                {
                    value = list[i];
                    break;
                }
            }
        }
    
        return value;
    }

    /// <summary>
    /// Returns null rather than an empty array when nothing is found. endIndex is passed where the
    /// protected overload takes its count.
    /// </summary>
    public WorldBossInstance[] GetRankingList(int startIndex, int endIndex, int seasonGrade, int bossEpisode)
    {
        int RankID = GetRankID(seasonGrade, bossEpisode);
        if (RankID == -1)
            return null;

        WorldBossInstance[] array = GetRankingList(startIndex, endIndex, RankID);
        return (array == null || array.Length == 0) ? null : array;
    }

    public List<WorldBossInstance> GetWorldBossInstanceList(string userUUID)
    {
        if (string.IsNullOrEmpty(userUUID))
            return null;

        List<WorldBossInstance> value = null;
        m_dicWorldBossInstanceByUserUUID.TryGetValue(userUUID, out value);
        return value;
    }

    /// <summary>
    /// Creates the user's list with its first instance, or appends to the existing list. It does
    /// not check for duplicates; AddWorldBossInstance guards by UUID before calling it.
    /// </summary>
    public void AddWorldBossInstanceByUserUUID(WorldBossInstance worldBossInstance)
    {
        if (worldBossInstance == null)
            return;

        List<WorldBossInstance> lstValue = null;
        if (!m_dicWorldBossInstanceByUserUUID.ContainsKey(worldBossInstance.User_UUID))
        {
            lstValue = new List<WorldBossInstance>();
            lstValue.Add(worldBossInstance);
            m_dicWorldBossInstanceByUserUUID.Add(worldBossInstance.User_UUID, lstValue);
        }
        else
        {
            var value = m_dicWorldBossInstanceByUserUUID.TryGetValue(worldBossInstance.User_UUID, out lstValue);
            if (!value)
                return;

            lstValue.Add(worldBossInstance);
        }
    }

    /// <summary>
    /// Null instances and UUIDs already registered are ignored, so an instance enters both indexes
    /// only once. FreshData instances are also queued as modified.
    /// </summary>
    public void AddWorldBossInstance(WorldBossInstance worldBossInstance)
    {
        if (worldBossInstance == null)
            return;

        if (m_dicWorldBossInstance.ContainsKey(worldBossInstance.UUID))
            return;

        m_dicWorldBossInstance.Add(worldBossInstance.UUID, worldBossInstance);
        AddWorldBossInstanceByUserUUID(worldBossInstance);

        if (worldBossInstance.FreshData)
            AddModifiedInstance(worldBossInstance);
    }

    /// <summary>
    /// Clears the pending reward flag and queues the instance to be saved. Returns null when the
    /// UUID is unknown.
    /// </summary>
    public WorldBossInstance ClearSeasonReward(string worldBossUUID)
    {
        WorldBossInstance inst = GetWorldBossInstance(worldBossUUID);
        if (inst == null)
            return null;

        inst.SeasonRewardExists = false;
        AddModifiedInstance(inst);
        return inst;
    }

    /// <summary>
    /// Re-stamps rank statistics for every listed instance from startIndex onward, each queued as
    /// modified. An index below 1 becomes 1, and rankID -1 means the manager's own ranking.
    /// </summary>
    public void AdjustRankingWorldBossInstance(int startIndex, int rankID)
    {
        if (startIndex <= 0)
            startIndex = 1;

        if( rankID == -1 )  rankID = m_rankingId;

        WorldBossInstance[] array = GetRankingList(startIndex, GetMaxUserCount(rankID), rankID);

        if (array == null || array.Length == 0)
            return;

        for (int i = 0; i < array.Length; ++i)
        {
            int count = GetMaxUserCount(rankID);
            var ranking = m_rankingTree.GetUserRanking(rankID, array[i].User_UUID);
            array[i].SetRankStatistics(ranking.Position, count);
            AddModifiedInstance(array[i]);
        }
    }

    /// <summary>
    /// Maps grade and episode to a season ranking id through the key from
    /// WorldBossManager.GetWorldBossKey and m_dicRankingID.
    /// </summary>
    public int GetRankID(int seasonGrade, int episodeID)
    {
        string key = BaseManager<WorldBossManager>.Instance.GetWorldBossKey(seasonGrade, episodeID);
        int RankID = -1;

        // 에피소드에 해당하는 시즌 정보가 없을시
        bool result = m_dicRankingID.TryGetValue(key, out RankID);
        if (RankID == -1)
            RankID = m_rankingId;

        return RankID;
    }
    #endregion

    #region Ranking Method

    /// <summary>
    /// Only registered instances are ranked. The old rank is read before the new score goes in, and
    /// a changed position re-stamps everyone from the new position onward. The topClearWave and
    /// topDamageRatio arguments are not read here.
    /// </summary>
    public void UpdateRanking(WorldBossInstance worldBossInstance, int topClearWave, float topDamageRatio)
    {
        if (worldBossInstance == null || false == m_dicWorldBossInstance.ContainsKey(worldBossInstance.UUID))
            return;

        int oldRank = worldBossInstance.Ranking;

        // The new timestamp becomes the score's ScoreTimeStamp in _UpdateRanking.
        worldBossInstance.LastModifiedTime = DateTime.Now.Ticks;

        _UpdateRanking(worldBossInstance);

        // The key is the episode followed by the grade, the same season naming as OnInit.
        string key = StringUtils.Append(worldBossInstance.WorldBossEpisode.ToString(), worldBossInstance.SeasonGrade.ToString());

        int RankID = -1;
        bool result = m_dicRankingID.TryGetValue(key, out RankID);
        if (RankID == -1)
            RankID = m_rankingId;

        var ranking = m_rankingTree.GetUserRanking(RankID, worldBossInstance.User_UUID);

        if (ranking.Position != oldRank)
            AdjustRankingWorldBossInstance(ranking.Position, RankID);

        AddModifiedInstance(worldBossInstance);
    }

    protected void AddWorldBossInstance(WorldBossInstance worldBossInstance, int nSeasonGrade, int nEpisodeID)
    {
        if (worldBossInstance == null)
            return;

        AddWorldBossInstance(worldBossInstance);
        UpdateRanking(worldBossInstance);
    }

    protected void UpdateRanking(WorldBossInstance worldBossInstance)
    {
        if (worldBossInstance == null || false == m_dicWorldBossInstance.ContainsKey(worldBossInstance.UUID))
            return;

        _UpdateRanking(worldBossInstance);
    }

    /// <summary>
    /// Instances with TopClearWave 0 are kept out of the ranking. The score carries the instance
    /// UUID as ElementUUID, so ranking entries can be mapped back through m_dicWorldBossInstance.
    /// </summary>
    protected void _UpdateRanking(WorldBossInstance worldBossInstance)
    {
        if (worldBossInstance == null || worldBossInstance.TopClearWave == 0)
            return;

        RankingManager<string, float>.UserScoreInfo scoreInfo = new RankingManager<string, float>.UserScoreInfo();
        scoreInfo.ScoreValue = worldBossInstance.Score;
        scoreInfo.UserId = worldBossInstance.User_UUID;
        scoreInfo.ScoreTimeStamp = worldBossInstance.LastModifiedTime;
        scoreInfo.ElementUUID = worldBossInstance.UUID;

        string key = StringUtils.Append(worldBossInstance.WorldBossEpisode.ToString(), worldBossInstance.SeasonGrade.ToString());
        int RankID = 0;

        // 에피소드에 해당하는 시즌정보가 없을 경우
        if (false == m_dicRankingID.ContainsKey(key))
        {
            m_rankingTree.AddOrUpdateUserScore(RankingId, scoreInfo);
        }
        else
        {
            bool result = m_dicRankingID.TryGetValue(key, out RankID);
            if (result)
            {
                m_rankingTree.AddOrUpdateUserScore(RankID, scoreInfo);
            }
        }
    }
    #endregion
    #region ModifiedInstance
    public void AddModifiedInstance(WorldBossInstance worldBossInstance)
    {
        if (worldBossInstance == null || m_setModifiedInstance.Contains(worldBossInstance))
            return;

        m_setModifiedInstance.Add(worldBossInstance);
    }

    public void AddDeleteInstance(WorldBossInstance worldBossInstance)
    {
        if (worldBossInstance == null || m_listDeleteInstance.Contains(worldBossInstance))
            return;

        m_listDeleteInstance.Add(worldBossInstance);
    }

    /// <summary>
    /// Only the modified set is cleared; the delete list is left as it is.
    /// </summary>
    public void CompleteModified()
    {
        m_setModifiedInstance.Clear();
    }
    #endregion

    #region Get Rank Info
    /// <summary>
    /// Turns ranking entries into instances. Entries with no user id, with an ElementUUID not in
    /// m_dicWorldBossInstance, or with TopClearWave 0 are skipped. Returns null when the tree
    /// yields nothing.
    /// </summary>
    protected WorldBossInstance[] GetRankingList(int start, int count, int rankID)
    {
        List<RankingManager<string, float>.ElementInfo> infoList = _GetRankingList(start, count, rankID);
        if (infoList == null || infoList.Count == 0)
            return null;

        listTempWorldBossInstance.Clear();

        for (int i = 0; i < infoList.Count; i++)
        {
            RankingManager<string, float>.ElementInfo info = infoList[i];

            if (string.IsNullOrEmpty(info.UserId))
                continue;

            WorldBossInstance worldBossInstance = null;
            if (m_dicWorldBossInstance.TryGetValue(info.ElementUUID, out worldBossInstance) == false || worldBossInstance.TopClearWave == 0)
                continue;

            listTempWorldBossInstance.Add(worldBossInstance);
        }

        return listTempWorldBossInstance.ToArray();
    }
    #endregion

    /// <summary>
    /// The base class passes true when a reset begins and false when a settled record resumes,
    /// along with the WorldBossManager key.
    /// </summary>
    protected abstract void SendSeasonInit(bool isProcessing, string key);
}
