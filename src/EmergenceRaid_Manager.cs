/*
 * Keeps the client-side state for emergence raids. That state has three parts: table data loaded
 * from the EMERGENCE_TABLE file, raid and ranking collections exposed for other code to fill, and
 * the currently selected raid and boss values. Init registers LoadEmergenceTableInfo as the load
 * callback. That callback sends each recognised top-level key to a loader, which fills the
 * template struct, the UI text struct or one of the two per-episode reward dictionaries. The
 * lookup methods only read those stores, so until the table has loaded they return defaults, null
 * or false. ForceEndEmergenceRaid resets play state and sends the end request, and its reply
 * handler returns the game to the emergence raid mode list.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 출몰 레이드 매니저(돌발 레이드 매니저)
/// </summary>
public class EmergenceRaid_Manager : BaseManager<EmergenceRaid_Manager>
{
    public const int StageGrade = 500;

    // 갱신 간격
    public const long EmergenceRaidListRefreshTerm = 600000000L;
    /// <summary>
    /// Both refresh terms are public constants with the same value; nothing in this class reads
    /// them.
    /// </summary>
    public const long EmergenceRaidRankingListRefreshTerm = 600000000L;
    #region 레이드 정보 목록 변수
    /// <summary>
    /// Holds a single refresh time for the whole raid list, unlike the per-key ranking times below;
    /// this class only stores it.
    /// </summary>
    private long _EmergenceRaidListRefreshTime;
    public long EmergenceRaidListRefreshTime
    {
        get { return _EmergenceRaidListRefreshTime; }
        set { _EmergenceRaidListRefreshTime = value; }
    }
    /// <summary>
    /// Holds refresh times per string key for ranking lists. The setter replaces the whole
    /// dictionary, so a reference taken earlier keeps pointing at the old instance.
    /// </summary>
    private Dictionary<string, long> m_dicEmergenceRaidRankingListRefreshTime = new Dictionary<string, long>();
    public Dictionary<string, long> DicEmergenceRaidRankingListRefreshTime
    {
        get
        {
            return m_dicEmergenceRaidRankingListRefreshTime;
        }
        set
        {
            m_dicEmergenceRaidRankingListRefreshTime = value;
        }
    }
    #endregion

    #region 디스커버, 레이드 스테이지 관련 변수
    private StageBaseTemplateData _emergenceRaid_DiscoveryStageTemplate;
    public StageBaseTemplateData EmergenceRaid_Discovery_StageTemplate
    {
        get { return _emergenceRaid_DiscoveryStageTemplate; }
        set { _emergenceRaid_DiscoveryStageTemplate = value; }
    }
    /// <summary>
    /// The selected raid ID is sent by ForceEndEmergenceRaid, so it must be set before that call.
    /// </summary>
    private string _selectedEmergenceRaid_ID;
    public string SelectedEmergenceRaidID
    {
        get { return _selectedEmergenceRaid_ID; }
        set { _selectedEmergenceRaid_ID = value; }
    }
    private int _bossStartHP;
    public int EmergenceRaidBoss_StartHP
    {
        get { return _bossStartHP; }
        set { _bossStartHP = value;}
    }
    /// <summary>
    /// ForceEndEmergenceRaid zeroes this value before sending its request, so that request always
    /// reports 0.
    /// </summary>
    private int _bossDamage;
    public int EmergenceRaidBoss_Damage
    {
        get { return _bossDamage; }
        set { _bossDamage = value; }
    }
    #endregion

    #region 현재 i디스커버a 상대 레이드 정보(입장 버튼 보이기용) 
    private EmergenceRaidInfo _playedEmergenceRaidInfo;
    public EmergenceRaidInfo PlayedEmergenceRaidInfo
    {
        get
        {
            return _playedEmergenceRaidInfo;
        }
        set
        {
            _playedEmergenceRaidInfo = value;
        }
    }
    #endregion

    #region 데이터 정보
    /// <summary>
    /// Returned by reference with no setter, so any change must go to this same instance;
    /// GetStartEmergenceRaidInfo searches it.
    /// </summary>
    private List<EmergenceRaidInfo> m_listEmergenceRaidInfo = new List<EmergenceRaidInfo>();
    public List<EmergenceRaidInfo> ListEmergenceRaidInfo
    {
        get
        {
            return m_listEmergenceRaidInfo;
        }
    }
    /// <summary>
    /// Keyed by emergence ID string and read by GetEmergenceRaidRankingInfo; nothing in this class
    /// adds entries.
    /// </summary>
    private Dictionary<string, EmergenceRaidRankingInfo> m_dicEmergenceRaidRankingInfo = new Dictionary<string, EmergenceRaidRankingInfo>();
    public Dictionary<string, EmergenceRaidRankingInfo> DicEmergenceRaidRankingInfo
    {
        get
        {
            return m_dicEmergenceRaidRankingInfo;
        }
    }
    /// <summary>
    /// Filled from the first row of EMERGENCE_TEMPLATE. Until then its fields keep their default
    /// values, which IsFixedtDiscoverStage still compares against.
    /// </summary>
    private stEmergenceRaid_TemplateData m_stEmergenceRaid_TemplateData;
    public stEmergenceRaid_TemplateData EmergenceRaid_TemplateData
    {
        get { return m_stEmergenceRaid_TemplateData; }
    }
    /// <summary>
    /// Filled from the first row of EMERGENCE_UI_INFO; GetBossLevelAndName reads its five stage
    /// titles.
    /// </summary>
    private stEmergenceRaid_UIInfo m_stEmergenceRaid_UIInfo;
    public stEmergenceRaid_UIInfo EmergenceRaid_UIInfo
    {
        get { return m_stEmergenceRaid_UIInfo; }
    }
    #endregion

    #region 보상 정보
    /// <summary>
    /// Groups ranking rewards by episode ID, with one EmergenceRaid_Rank_RewardInfo per episode
    /// that receives every rank row for it.
    /// </summary>
    private Dictionary<int, EmergenceRaid_Rank_RewardInfo> m_dicEmergenceRaidRewardByEpisodeID = new Dictionary<int, EmergenceRaid_Rank_RewardInfo>();
    public Dictionary<int, EmergenceRaid_Rank_RewardInfo> DicEmergenceRaidRewardByEpisodeID
    {
        get { return m_dicEmergenceRaidRewardByEpisodeID; }
    }
    /// <summary>
    /// Holds one discoverer reward per episode ID; when rows repeat an episode, only the first row
    /// is kept.
    /// </summary>
    private Dictionary<int, stEmergenceRaid_RewardInfoData> m_dicEmergenceRaidDiscovererRewardByEpisodeID = new Dictionary<int, stEmergenceRaid_RewardInfoData>();
    public Dictionary<int, stEmergenceRaid_RewardInfoData> DicEmergenceRaidDiscovererRewardByEpisodeID
    {
        get { return m_dicEmergenceRaidDiscovererRewardByEpisodeID; }
    }
    #endregion

    #region 체력 관련 변수
    private float _selectedRaidBoss_CurrentHPRatio;
    public float SelectedRaidBoss_CurrentHPRatio
    {
        get { return _selectedRaidBoss_CurrentHPRatio; }
        set { _selectedRaidBoss_CurrentHPRatio = value; }
    }
    #endregion

    #region 이벤트 참여중인 레이드 정보(현재 참여한 레이드만 준다)
    // 이벤트 참여중인 레이드 정보(현재 참여한 레이드만 준다)
    public EmergenceRaidInstance m_selfEmergenceInstance = new EmergenceRaidInstance();
    #endregion

    #region override
    public override void Init()
    {
        // Only registers the callback. The table data arrives when LoadEmergenceTableInfo runs, so
        // lookups made before then see empty or default stores.
        LoadDataFile("EMERGENCE_TABLE", LoadEmergenceTableInfo, eLoadDataPriority.NORMAL);        
    }
    #endregion

    #region 함수
    /// <summary>
    /// 래이드 출몰 테이블 파일 읽기 및 변수 할당
    /// </summary>
    /// <param name="root"></param>
    private void LoadEmergenceTableInfo(JSONNode root)
    {
        var jsonRoot = root as JSONObject;
        // A root that is not a JSON object loads nothing and leaves every store as it was.
        if (jsonRoot == null)
        {
            return;
        }

        foreach (var node in jsonRoot)
        {
            if (string.IsNullOrEmpty(node.Key))
            {
                continue;
            }
            EmergenceTableKey emergenceTableKey;
            // Enum.Parse throws for names that are not EmergenceTableKey members, and those keys
            // are skipped. A numeric key still parses to a value, finds no matching case and also
            // loads nothing.
            try
            {
                emergenceTableKey = (EmergenceTableKey)Enum.Parse(typeof(EmergenceTableKey), node.Key);
            }
            catch (Exception)
            {
                continue;
            }
            // A value that is not an array casts to null, and each loader returns early on null.
            var node_Array = node.Value as JSONArray;
            // Keys that parse but have no case here are ignored, so the order of keys in the file
            // does not matter.
            switch (emergenceTableKey)
            {
                case EmergenceTableKey.EMERGENCE_TEMPLATE:
                    {
                        LoadEmergence_Template(node_Array);
                    }
                    break;
                case EmergenceTableKey.EMERGENCE_UI_INFO:
                    {
                        LoadEmergenceUI_Info(node_Array);
                    }
                    break;
                case EmergenceTableKey.EMERGENCE_RAID_RANKING:
                    {
                        LoadEmergence_Raid_RankingRewardInfo(node_Array);
                    }
                    break;
                case EmergenceTableKey.EMERGENCE_RAID_DISCOVER_REWARD:
                    {
                        LoadEmergence_Raid_DiscovererRewardInfo(node_Array);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 돌발 템플릿 정보 로드
    /// </summary>
    /// <param name="arrayNode"></param>
    private void LoadEmergence_Template(JSONArray arrayNode)
    {
        // Only the first row is read; any further rows in the array are ignored.
        if (arrayNode == null || arrayNode.Count <= 0)
        {
            return;
        }

        var itemNode = arrayNode[0];
        // ToString("F") turns the enum member into its name, so the JSON column must be spelled
        // exactly like the member, for example STAGE_REMAIN_TIME.
        m_stEmergenceRaid_TemplateData.STAGE_REMAIN_TIME = itemNode[eEmergenceRaid_TemplateProperty.STAGE_REMAIN_TIME.ToString("F")].AsInt;
        m_stEmergenceRaid_TemplateData.STAGE_REOPEN_TIME = itemNode[eEmergenceRaid_TemplateProperty.STAGE_REOPEN_TIME.ToString("F")].AsInt;
        m_stEmergenceRaid_TemplateData.STAGE_DISCOVER_LIMIT = itemNode[eEmergenceRaid_TemplateProperty.STAGE_DISCOVER_LIMIT.ToString("F")].AsInt;
        m_stEmergenceRaid_TemplateData.STAGE_DISCOVER_COOLTIME = itemNode[eEmergenceRaid_TemplateProperty.STAGE_DISCOVER_COOLTIME.ToString("F")].AsInt;
        m_stEmergenceRaid_TemplateData.DISCOVERER_ENTRANCE_TIME = itemNode[eEmergenceRaid_TemplateProperty.DISCOVERER_ENTRANCE_TIME.ToString("F")].AsInt;
        m_stEmergenceRaid_TemplateData.BOSS_COUNT = itemNode[eEmergenceRaid_TemplateProperty.BOSS_COUNT.ToString("F")].AsInt;
        m_stEmergenceRaid_TemplateData.BOSS_MAX_LEVEL = itemNode[eEmergenceRaid_TemplateProperty.BOSS_MAX_LEVEL.ToString("F")].AsInt;
        m_stEmergenceRaid_TemplateData.FIXED_FIRST_DISCOVER_GRADE = itemNode[eEmergenceRaid_TemplateProperty.FIXED_FIRST_DISCOVER_GRADE.ToString("F")].AsInt;
        m_stEmergenceRaid_TemplateData.FIXED_FIRST_DISCOVER_EPISODE = itemNode[eEmergenceRaid_TemplateProperty.FIXED_FIRST_DISCOVER_EPISODE.ToString("F")].AsInt;
        m_stEmergenceRaid_TemplateData.FIXED_FIRST_DISCOVER_STAGE = itemNode[eEmergenceRaid_TemplateProperty.FIXED_FIRST_DISCOVER_STAGE.ToString("F")].AsInt;
    }

    /// <summary>
    /// 돌발 UI 부분 로드
    /// </summary>
    /// <param name="arrayNode"></param>
    private void LoadEmergenceUI_Info(JSONArray arrayNode)
    {
        if (arrayNode == null || arrayNode.Count <= 0)
        {
            return;
        }
        // As with the template, only the first row counts, and each field is looked up by its enum
        // member's name.
        var itemNode = arrayNode[0];
        m_stEmergenceRaid_UIInfo.STAGE_REMAIN_TIME_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.STAGE_REMAIN_TIME_TOOLTIP.ToString("F")];
        m_stEmergenceRaid_UIInfo.STAGE_REMAIN_TIME_TOOLTIP_2 = itemNode[eEmergenceRaid_UIInfo.STAGE_REMAIN_TIME_TOOLTIP_2.ToString("F")];

        m_stEmergenceRaid_UIInfo.STAGE_1_TITLE = itemNode[eEmergenceRaid_UIInfo.STAGE_1_TITLE.ToString("F")];
        m_stEmergenceRaid_UIInfo.STAGE_2_TITLE = itemNode[eEmergenceRaid_UIInfo.STAGE_2_TITLE.ToString("F")];
        m_stEmergenceRaid_UIInfo.STAGE_3_TITLE = itemNode[eEmergenceRaid_UIInfo.STAGE_3_TITLE.ToString("F")];
        m_stEmergenceRaid_UIInfo.STAGE_4_TITLE = itemNode[eEmergenceRaid_UIInfo.STAGE_4_TITLE.ToString("F")];
        m_stEmergenceRaid_UIInfo.STAGE_5_TITLE = itemNode[eEmergenceRaid_UIInfo.STAGE_5_TITLE.ToString("F")];

        m_stEmergenceRaid_UIInfo.USER_OVERLAP_LIMIT_POPUP_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.USER_OVERLAP_LIMIT_POPUP_TOOLTIP.ToString("F")];
        m_stEmergenceRaid_UIInfo.TEAM_SETTING_BUTTON_NAME = itemNode[eEmergenceRaid_UIInfo.TEAM_SETTING_BUTTON_NAME.ToString("F")];
        m_stEmergenceRaid_UIInfo.ATTRIBUTION_RANKING_INFO_TITLE = itemNode[eEmergenceRaid_UIInfo.ATTRIBUTION_RANKING_INFO_TITLE.ToString("F")];
        m_stEmergenceRaid_UIInfo.RANKING_INFO_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.RANKING_INFO_TOOLTIP.ToString("F")];

        m_stEmergenceRaid_UIInfo.ATTRIBUTION_INFO_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.ATTRIBUTION_INFO_TOOLTIP.ToString("F")];
        m_stEmergenceRaid_UIInfo.RANK_LIMIT_1_REWARD_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.RANK_LIMIT_1_REWARD_TOOLTIP.ToString("F")];
        m_stEmergenceRaid_UIInfo.RANK_LIMIT_2_REWARD_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.RANK_LIMIT_2_REWARD_TOOLTIP.ToString("F")];
        m_stEmergenceRaid_UIInfo.RANK_LIMIT_3_REWARD_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.RANK_LIMIT_3_REWARD_TOOLTIP.ToString("F")];
        m_stEmergenceRaid_UIInfo.RANK_LIMIT_10_REWARD_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.RANK_LIMIT_10_REWARD_TOOLTIP.ToString("F")];
        m_stEmergenceRaid_UIInfo.DISCOVERER_REWARD_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.DISCOVERER_REWARD_TOOLTIP.ToString("F")];

        m_stEmergenceRaid_UIInfo.RANK_1_ICON = itemNode[eEmergenceRaid_UIInfo.RANK_1_ICON.ToString("F")];
        m_stEmergenceRaid_UIInfo.RANK_2_ICON = itemNode[eEmergenceRaid_UIInfo.RANK_2_ICON.ToString("F")];
        m_stEmergenceRaid_UIInfo.RANK_3_ICON = itemNode[eEmergenceRaid_UIInfo.RANK_3_ICON.ToString("F")];
        m_stEmergenceRaid_UIInfo.RANK_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.RANK_TOOLTIP.ToString("F")];

        m_stEmergenceRaid_UIInfo.REMAIN_HP_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.REMAIN_HP_TOOLTIP.ToString("F")];
        m_stEmergenceRaid_UIInfo.NO_RAID_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.NO_RAID_TOOLTIP.ToString("F")];
        m_stEmergenceRaid_UIInfo.NO_RAID_RANKING_USER_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.NO_RAID_RANKING_USER_TOOLTIP.ToString("F")];

        m_stEmergenceRaid_UIInfo.EXIT_EMERGENCE_RAID_TITLE = itemNode[eEmergenceRaid_UIInfo.EXIT_EMERGENCE_RAID_TITLE.ToString("F")];
        m_stEmergenceRaid_UIInfo.EXIT_EMERGENCE_RAID_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.EXIT_EMERGENCE_RAID_TOOLTIP.ToString("F")];

        m_stEmergenceRaid_UIInfo.RESULT_CLOSED_EMERGENCE_RAID = itemNode[eEmergenceRaid_UIInfo.RESULT_CLOSED_EMERGENCE_RAID.ToString("F")];
        m_stEmergenceRaid_UIInfo.TIME_EXCEED_EMERGENCE_RAID_FAIL = itemNode[eEmergenceRaid_UIInfo.TIME_EXCEED_EMERGENCE_RAID_FAIL.ToString("F")];

        m_stEmergenceRaid_UIInfo.DISCOVER_REMAIN_TIME = itemNode[eEmergenceRaid_UIInfo.DISCOVER_REMAIN_TIME.ToString("F")];
        m_stEmergenceRaid_UIInfo.DISCOVER_AVAILABLE_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.DISCOVER_AVAILABLE_TOOLTIP.ToString("F")];

        m_stEmergenceRaid_UIInfo.EMERGENCE_RAID_RESET_TIME_TOOLTIP = itemNode[eEmergenceRaid_UIInfo.EMERGENCE_RAID_RESET_TIME_TOOLTIP.ToString("F")];
    }
    
    private void LoadEmergence_Raid_RankingRewardInfo(JSONArray arrayNode)
    {
        // Unlike the single-row loaders, this one accepts an empty array and simply adds nothing.
        if (arrayNode == null)
        {
            return;
        }

        // Each row becomes one reward entry that is grouped by episode. For example, rows (episode
        // 3, rank 1) and (episode 3, rank 10) give one dictionary entry for 3 that receives two
        // adds.
        foreach (JSONNode node in arrayNode)
        {
            int nRankLimit = node[eEmergenceRaid_RewardProperty.RANK_LIMIT.ToString("F")].AsInt;
            int nEpisodeID = node[eEmergenceRaid_RewardProperty.EPISODE_ID.ToString("F")].AsInt;
            // The struct is declared without new, so all three fields are assigned before it is
            // passed on.
            stEmergenceRaid_RewardInfoData stEmergenceRewardInfo;
            stEmergenceRewardInfo.RANK_LIMIT = nRankLimit;
            stEmergenceRewardInfo.EPISODE_ID = nEpisodeID;
            stEmergenceRewardInfo.POST_ID = node[eEmergenceRaid_RewardProperty.POST_ID.ToString("F")];
            // The first row for an episode creates its container, and later rows for that episode
            // go to the else branch.
            if (!m_dicEmergenceRaidRewardByEpisodeID.ContainsKey(nEpisodeID))
            {
                EmergenceRaid_Rank_RewardInfo rankingRewardInfo = new EmergenceRaid_Rank_RewardInfo();
                rankingRewardInfo.AddEmergenceRankRewardInfo(nRankLimit, stEmergenceRewardInfo);

                m_dicEmergenceRaidRewardByEpisodeID.Add(nEpisodeID, rankingRewardInfo);
            }
            else
            {
                // 생성됐으면 데이터만 넣자
                m_dicEmergenceRaidRewardByEpisodeID[nEpisodeID].AddEmergenceRankRewardInfo(nRankLimit, stEmergenceRewardInfo);
            }
        }
    }

    private void LoadEmergence_Raid_DiscovererRewardInfo(JSONArray arrayNode)
    {
        if (arrayNode == null)
        {
            return;
        }

        foreach (JSONNode node in arrayNode)
        {
            stEmergenceRaid_RewardInfoData stEmergenceRewardInfo;
            stEmergenceRewardInfo = new stEmergenceRaid_RewardInfoData();

            // The discoverer reward rows carry no rank limit; only the episode and post ID are
            // copied.
            int nEpisodeID = node[eEmergenceRaid_RewardProperty.EPISODE_ID.ToString("F")].AsInt;

            stEmergenceRewardInfo.EPISODE_ID = nEpisodeID;
            stEmergenceRewardInfo.POST_ID = node[eEmergenceRaid_RewardProperty.POST_ID.ToString("F")];
            // Repeated episodes are dropped. If two rows both have episode 5, the first one's
            // POST_ID is the one kept.
            if(!m_dicEmergenceRaidDiscovererRewardByEpisodeID.ContainsKey(nEpisodeID))
            {
                m_dicEmergenceRaidDiscovererRewardByEpisodeID.Add(nEpisodeID, stEmergenceRewardInfo);
            }
        }
    }

    /// <summary>
    /// 스테이지 템플릿이 데이터 테이블에 고지된 도전과제 그레이드, 에피소드, 스테이지 일치 여부
    /// </summary>
    /// <param name="templateData"></param>
    /// <returns></returns>
    public bool IsFixedtDiscoverStage(StageBaseTemplateData templateData)
    {
        if (templateData == null)
        {
            return false;
        }

        // All three IDs must match. Before the template loads the fields are 0, so only a template
        // whose grade, episode and stage are all 0 would match.
        return (templateData.GRADE_ID == m_stEmergenceRaid_TemplateData.FIXED_FIRST_DISCOVER_GRADE
            && templateData.EPISODE_ID == m_stEmergenceRaid_TemplateData.FIXED_FIRST_DISCOVER_EPISODE
            && templateData.STAGE_ID == m_stEmergenceRaid_TemplateData.FIXED_FIRST_DISCOVER_STAGE);
    }

    /// <summary>
    /// 출몰 레이드에 대한 랭킹 정보를 리턴해준다.
    /// </summary>
    /// <param name="strEmergenceID"></param>
    /// <returns></returns>
    public EmergenceRaidRankingInfo GetEmergenceRaidRankingInfo(string strEmergenceID)
    {
        EmergenceRaidRankingInfo emergenceRankingInfo = null;
        // TryGetValue leaves null on a miss, so callers must handle null. A null key makes
        // Dictionary throw ArgumentNullException.
        m_dicEmergenceRaidRankingInfo.TryGetValue(strEmergenceID, out emergenceRankingInfo);

        return emergenceRankingInfo;
    }

    public EmergenceRaid_Rank_RewardInfo GetRankingRewardInfoByEpisodeID(int nEpisodeID)
    {
        EmergenceRaid_Rank_RewardInfo rankingRewardInfo = null;
        // Returns null when the episode has no ranking rows.
        m_dicEmergenceRaidRewardByEpisodeID.TryGetValue(nEpisodeID, out rankingRewardInfo);

        return rankingRewardInfo;
    }

    public bool GetDiscovererRewardInfoByEpisodeID(int nEpisodeID, out stEmergenceRaid_RewardInfoData rewardInfo)
    {
        // On a miss this returns false and sets rewardInfo to the struct's default value.
        return m_dicEmergenceRaidDiscovererRewardByEpisodeID.TryGetValue(nEpisodeID, out rewardInfo);
    }

    /// <summary>
    /// 포스트 아이디가 디스커버러 보상으로 등록되어 있는 포스트 중에 하나인지 확인
    /// </summary>
    /// <param name="strPostID"></param>
    /// <returns></returns>
    public bool IsDiscovererReward(string strPostID)
    {
        // 데이터가 없으면
        if (string.IsNullOrEmpty(m_dicEmergenceRaidDiscovererRewardByEpisodeID.FirstOrDefault(pair => pair.Value.POST_ID == strPostID).Value.POST_ID))
        {
            // When nothing matches, FirstOrDefault returns a default pair whose struct Value has a
            // null POST_ID, and the check ends up here. A null or empty strPostID also returns
            // false, because any matched POST_ID would itself be empty.
            return false;
        }

        return true;
    }

    public string GetBossLevelAndName(int nStageID)
    {
        string strStageName = string.Empty;
        // Maps stage IDs 1 to 5 to the loaded titles; any other ID returns an empty string. The
        // titles are read through the singleton Instance rather than this object.
        switch (nStageID)
        {
            case 1:
                strStageName = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.STAGE_1_TITLE;
                break;
            case 2:
                strStageName = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.STAGE_2_TITLE;
                break;
            case 3:
                strStageName = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.STAGE_3_TITLE;
                break;
            case 4:
                strStageName = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.STAGE_4_TITLE;
                break;
            case 5:
                strStageName = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.STAGE_5_TITLE;
                break;
        }

        return strStageName;
    }

    public Color GetBossStageColor(int nStageID)
    {
        // White is the fallback for IDs outside 1 to 5 and for an empty setting value.
        Color stageColor = Color.white;
        string strColorValue = string.Empty;
        switch (nStageID)
        {
            case 1:
                // Each stage's color comes from GameSetting, not from the emergence table.
                strColorValue = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.EMERGENCE_STAGE_1_COLOR);
                break;
            case 2:
                strColorValue = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.EMERGENCE_STAGE_2_COLOR);
                break;
            case 3:
                strColorValue = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.EMERGENCE_STAGE_3_COLOR);
                break;
            case 4:
                strColorValue = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.EMERGENCE_STAGE_4_COLOR);
                break;
            case 5:
                strColorValue = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.EMERGENCE_STAGE_5_COLOR);
                break;
        }

        if (!string.IsNullOrEmpty(strColorValue))
		{
			// Each component is divided by 255 to map 0–255 values onto Unity's 0–1 range. For
			// example, (255, 128, 0) becomes (1, about 0.502, 0).
			Vector3 vecColorValue = HavanaGlobal.GetVector3(strColorValue);
            stageColor = new Color((vecColorValue.x / 255.0f), (vecColorValue.y / 255.0f), (vecColorValue.z / 255.0f));
		}

        return stageColor;
    }

    #endregion

    #region 서버 통신
    /// <summary>
    /// 출몰 레이드 강제 종료 요청 => 나감버튼
    /// </summary>
    public void ForceEndEmergenceRaid()
    {
        // 도전했던 보스정보 클리어
        EmergenceRaidBoss_Damage = 0;

        // These play flags and the spawn data are cleared before the request is sent, so they are
        // reset whether or not a reply comes back.
        BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear = false;
        BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime = false;

        BaseManager<StateManager>.Instance.ClearSpawnData();

        // OnRecvResult runs when the reply arrives; the damage sent is the 0 set above.
        BaseManager<NetworkManager>.Instance.SendEmergenceRaidEnd(SelectedEmergenceRaidID, EmergenceRaidBoss_Damage, OnRecvResult);
    }

    private void OnRecvResult(object recvBody)
    {
        // The reply body is ignored. The state change passes the current play stage template so
        // the emergence raid mode list can open with it.
        BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_MODE_LIST, eModeListParamType.EMERGENCE_RAID_MODE, BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate);
    }
    #endregion

    /// <summary>
    ///  출몰 레이드 정보 리턴해준다.
    /// </summary>
    /// <param name="strEmergenceID"></param>
    /// <returns></returns>
    public EmergenceRaidInfo GetStartEmergenceRaidInfo(string strEmergenceID)
    {
        if( m_listEmergenceRaidInfo == null )
        {
            // Returns null when there is no list or, further down, when no entry matches.
            return( null );
        }

        // Linear scan that skips null entries; if IDs repeat, the first match wins.
        for (int i = 0; i < m_listEmergenceRaidInfo.Count; i++)
        {
            if (m_listEmergenceRaidInfo[i] == null)
            {
                continue;
            }

            // A null strEmergenceID never matches, because string.Equals(null) returns false.
            if ( m_listEmergenceRaidInfo[i].EmergenceID.Equals(strEmergenceID))
            {            
                return( m_listEmergenceRaidInfo[i] );
            }
        }

        return( null );
    }
}
