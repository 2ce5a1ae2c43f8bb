    /*
     * Holds the client-side world boss state. At Init it loads the WORLDBOSS_TABLE data file and
     * splits its JSON into UI string ids, infinity-mode wave rewards and grade tooltips, which
     * later calls read through the read-only properties. During infinity-mode play,
     * SetWorldBossInfinityMode samples the boss's HP to update the HP and damage percentages and
     * to advance the wave counter when the boss reaches 0 HP. CalcDamage rebuilds a cumulative
     * damage figure from the grow-table HP of each wave. The other properties are plain storage
     * for season grades, times, refresh stamps and sub-character HP maps that other code fills and
     * reads.
     */
    #region namespace

    using System;
    using System.Collections.Generic;
    using System.Data;
    using SimpleJSON;
    using UnityEngine;

    #endregion namespace

    /// <summary>
    /// Derives from BaseManager, like the other managers used here through
    /// BaseManager&lt;T&gt;.Instance.
    /// </summary>
    public class WorldBossManager : BaseManager<WorldBossManager>
    {
        #region Constants

        public const float ResetStartDelayTime = 300.0f;
        public const int ListRankingMax = 100;
        public const int StageModeEpisode = 2;
        public const int InfinityModeEpisode = 1;
        /// <summary>
        /// Stage number that CalcDamage always passes to StageTemplateManager.GetStage, whatever
        /// the grade and episode.
        /// </summary>
        public const int InfinityModeStage = 1;
        /// <summary>
        /// Equals TimeSpan.TicksPerHour; the long constants below likewise equal
        /// TimeSpan.TicksPerMinute and TimeSpan.TicksPerDay.
        /// </summary>
        public const long SeasonInitToStartHour = 36000000000L;
        public const long WorldBossTabClickRefreshTerm = 600000000L;
        public const long WorldBossOneDay = 864000000000L;
        /// <summary>
        /// Cap for PlayStageInfo.m_nWorldBossInfinity_WaveCount: SetWorldBossInfinityMode stops
        /// incrementing the count once it equals this value.
        /// </summary>
        public const int InfinityModeMaxLevel = 12;

        #endregion Constants

        #region Private field

        // WorldBoss StringTable
        private stWorldBossUIInfo m_stWorldBossUIInfo;

        /// <summary>
        /// Assigned only by LoadWorldBoss_WaveRewardInfo, so it stays null until the table supplies
        /// a WORLD_BOSS_WAVE_REWARD array.
        /// </summary>
        private WorldBossInfinityWaveRewardInfo m_WorldBossInfinityWaveRewardInfo;
        /// <summary>
        /// Assigned only by LoadWorldBossInfinityInfo, so it stays null until the table supplies a
        /// WORLDBOSS_INFINITE_INFO array.
        /// </summary>
        private WorldBossInfinityInfo m_WorldBossInfinityInfo;

        /// <summary>
        /// Boss HP as a percentage of max HP. It starts at full, SetWorldBossInfinityMode sets it
        /// from the live HP, and it goes back to 100 when the boss reaches 0 HP.
        /// </summary>
        private float m_fWorldBossCurrentHPRatio = 100f;

        /// <summary>
        /// These refresh stamps are only stored and returned through the matching properties;
        /// nothing in this class compares them.
        /// </summary>
        private long m_lWorldBossSeasonInfoRefreshTime;
        private long m_lWorldBossTotalRankingRefreshTime;
        private long m_lWorldBossFriendRankingRefreshTime;
        private long m_lWorldBossGuildRankingRefreshTime;

        /// <summary>
        /// The same-named properties also expose these public fields. Assigning through a property
        /// replaces the dictionary object itself, so references taken earlier keep pointing at the
        /// old map. GetSubCharacterHP reads only the Total map.
        /// </summary>
        public Dictionary<int, float> m_WorldBossOnceSubCharacterHPState = new Dictionary<int, float>();
        public Dictionary<int, float> m_WorldBossTotalSubCharacterHPState = new Dictionary<int, float>();

        #endregion Private field

        #region Public property

        public stWorldBossUIInfo WorldBossUIInfo
        {
            get { return m_stWorldBossUIInfo; }
        }

        public WorldBossInfinityWaveRewardInfo WorldBossInfinityWaveRewardInfo
        {
            get { return m_WorldBossInfinityWaveRewardInfo; }
        }

        public WorldBossInfinityInfo WorldBossInfinityInfo
        {
            get { return m_WorldBossInfinityInfo; }
        }

        public int SeasonStageGrade { get; set; } // 현재 시즌의 스테이지 등급 

        public int PrevSeasonStageGrade { get; set; } // 이전 시즌의 스테이지 등급 

        public long RemainingTime { get; set; } // 남은 시간이 0 이면 시즌이 끝나고 다시 월드보스 목록을 받아야 한다(서버에서 받을수있음)

        public long WorldBossContentsStartTime { get; set; } // 월드보스 컨텐츠가 오픈된 시작일

        public int EnterWeeklyEpisode { get; set; }

        /// <summary>
        /// Percentage of max HP already dealt, written by SetWorldBossInfinityMode. It is 0 after a
        /// kill or when max HP is 0.
        /// </summary>
        public float WorldBossInfinityDamageRatio { get; set; }

        public float WorldBossCurrentHPRatio
        {
            get { return m_fWorldBossCurrentHPRatio; }
            set { m_fWorldBossCurrentHPRatio = value; }
        }

        public int WorldBossEndStateWave { get; set; }

        public Dictionary<int, float> WorldBossOnceSubCharacterHPState
        {
            get { return m_WorldBossOnceSubCharacterHPState; }
            set { m_WorldBossOnceSubCharacterHPState = value; }
        }

        public Dictionary<int, float> WorldBossTotalSubCharacterHPState
        {
            get { return m_WorldBossTotalSubCharacterHPState; }
            set { m_WorldBossTotalSubCharacterHPState = value; }
        }


        public long WorldBossDayInitTime { get; set; }

        public bool NewRecord { get; set; }

        public bool ExistRankingReward { get; set; }

        public bool bDayCheck { get; set; }

        public long WorldBossNextSeasonStartTime { get; set; }

        public long WorldBossSeasonInfoRefreshTime
        {
            get { return m_lWorldBossSeasonInfoRefreshTime; }
            set { m_lWorldBossSeasonInfoRefreshTime = value; }
        }

        public long WorldBossTotalRankingRefreshTime
        {
            get { return m_lWorldBossTotalRankingRefreshTime; }
            set { m_lWorldBossTotalRankingRefreshTime = value; }
        }

        public long WorldBossFriendRankingRefreshTime
        {
            get { return m_lWorldBossFriendRankingRefreshTime; }
            set { m_lWorldBossFriendRankingRefreshTime = value; }
        }

        public long WorldBossGuildRankingRefreshTime
        {
            get { return m_lWorldBossGuildRankingRefreshTime; }
            set { m_lWorldBossGuildRankingRefreshTime = value; }
        }

        #endregion Public property

        #region Public method

        /// <summary>
        /// LoadDataFile does the loading with LoadWorldBossTableInfo as the parser, so the
        /// table-backed properties keep their defaults until that callback has run.
        /// </summary>
        public override void Init()
        {
            LoadDataFile("WORLDBOSS_TABLE", LoadWorldBossTableInfo);
        }

        /// <summary>
        /// StringUtils.Append joins the episode text before the grade text. The parameters take
        /// grade first, the reverse of their order in the key.
        /// </summary>
        public string GetWorldBossKey(int nSeasonGrade, int nEpisode)
        {
            string key = StringUtils.Append(nEpisode.ToString(), nSeasonGrade.ToString());
            
            return key;
        }

        /// <summary>
        /// Walks each top-level property of the table JSON, maps its name onto WorldBossTableKey
        /// and hands the property's array to the matching loader. A root that is not a JSON object
        /// loads nothing.
        /// </summary>
        private void LoadWorldBossTableInfo(JSONNode root)
        {
            JSONObject jsonObj = root as JSONObject;
            if (null == jsonObj)
            {
                return;
            }

            foreach (var keyPair in jsonObj)
            {
                if (string.IsNullOrEmpty(keyPair.Key))
                {
                    continue;
                }

                WorldBossTableKey eTableKey;
                // Enum.Parse is case-sensitive and throws for names outside the enum, so unknown
                // sheets are skipped. A numeric string such as "7" parses without throwing even if
                // undefined, and then matches no case below.
                try
                {
                    eTableKey = (WorldBossTableKey)Enum.Parse(typeof(WorldBossTableKey), keyPair.Key);
                }
                catch (Exception)
                {
                    continue;
                }

                JSONArray jArray = keyPair.Value.AsArray;
                // Keys that parse but have no case here are ignored.
                switch (eTableKey)
                {
                    case WorldBossTableKey.WORLDBOSS_UI_INFO:
                        LoadWorldBossUI_Info(jArray);
                        break;

                    case WorldBossTableKey.WORLD_BOSS_WAVE_REWARD:
                        LoadWorldBoss_WaveRewardInfo(jArray);
                        break;

                    case WorldBossTableKey.WORLDBOSS_INFINITE_INFO:
                        LoadWorldBossInfinityInfo(jArray);
                        break;
                }
            }
        }

        /// <summary>
        /// Only the first row of the sheet is read, and an empty array leaves the struct unchanged.
        /// Each column holds a string-table id, not display text; it is resolved later through
        /// StringTable.GetString, as MakePopupLabel does.
        /// </summary>
        private void LoadWorldBossUI_Info(JSONArray arrayNode)
        {
            if (0 < arrayNode.Count)
            {
                JSONNode jsonNode = arrayNode[0];
                // ToString("F") yields the enum member's name, which is used as the JSON column
                // name.
                m_stWorldBossUIInfo.NOT_OPEN_WORLDBOSS_STAGE_TOOLTIP = (string)jsonNode[eWorldBossUIInfo.NOT_OPEN_WORLDBOSS_STAGE_TOOLTIP.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_STAGE_MODE = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_STAGE_MODE.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_INFINITE_MODE = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_INFINITE_MODE.ToString("F")];
                m_stWorldBossUIInfo.NOT_OPEN_WORLDBOSS_STAGE_POPUP = (string)jsonNode[eWorldBossUIInfo.NOT_OPEN_WORLDBOSS_STAGE_POPUP.ToString("F")];
                m_stWorldBossUIInfo.REMAIN_SEASON_TIME = (string)jsonNode[eWorldBossUIInfo.REMAIN_SEASON_TIME.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_SEASON_1_BOSS_NAME = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_SEASON_1_BOSS_NAME.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_SEASON_1_BOSS_TOOLTIP = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_SEASON_1_BOSS_TOOLTIP.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_SEASON_1_BOSS_TIP_1 = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_SEASON_1_BOSS_TIP_1.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_PREVIOUS_STAGE_UNCLEAR_POPUP = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_PREVIOUS_STAGE_UNCLEAR_POPUP.ToString("F")];
                m_stWorldBossUIInfo.NOT_ENOUGH_WORLDBOSS_TICKET_POPUP = (string)jsonNode[eWorldBossUIInfo.NOT_ENOUGH_WORLDBOSS_TICKET_POPUP.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_SEASON_1_BOSS_TIP_2 = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_SEASON_1_BOSS_TIP_2.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_BEST_PROGRESS = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_BEST_PROGRESS.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_CLEAR_REWARD_TOOLTIP = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_CLEAR_REWARD_TOOLTIP.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_SEASON_REWARD_POPUP = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_SEASON_REWARD_POPUP.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_SEASON_1_NORMAL_MODE_IMAGE_NAME = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_SEASON_1_NORMAL_MODE_IMAGE_NAME.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_SEASON_1_INFINITY_MODE_IMAGE_NAME = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_SEASON_1_INFINITY_MODE_IMAGE_NAME.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_NO_GUILD = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_NO_GUILD.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_SELF_RANKING_RATE = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_SELF_RANKING_RATE.ToString("F")];
                m_stWorldBossUIInfo.WORLDBOSS_SEASON_1_NAME = (string)jsonNode[eWorldBossUIInfo.WORLDBOSS_SEASON_1_NAME.ToString("F")];
                m_stWorldBossUIInfo.WEEKLY_BOSS_ATTACK_BUFF_TITLE = (string)jsonNode[eWorldBossUIInfo.WEEKLY_BOSS_ATTACK_BUFF_TITLE.ToString("F")];
                m_stWorldBossUIInfo.WEEKLY_BOSS_UTILITY_BUFF_TITLE = (string)jsonNode[eWorldBossUIInfo.WEEKLY_BOSS_UTILITY_BUFF_TITLE.ToString("F")];
                m_stWorldBossUIInfo.WEEKLY_BOSS_DEFENCE_BUFF_TITLE = (string)jsonNode[eWorldBossUIInfo.WEEKLY_BOSS_DEFENCE_BUFF_TITLE.ToString("F")];
                m_stWorldBossUIInfo.RECOVERY_GROW_TABLE = (string)jsonNode[eWorldBossUIInfo.RECOVERY_GROW_TABLE.ToString("F")];
                m_stWorldBossUIInfo.TICKET_WEEKLYBOSS_RECOVERY_TITLE = (string)jsonNode[eWorldBossUIInfo.TICKET_WEEKLYBOSS_RECOVERY_TITLE.ToString("F")];
                m_stWorldBossUIInfo.TICKET_WEEKLYBOSS_RECOVERY_TOOLTIP_1 = (string)jsonNode[eWorldBossUIInfo.TICKET_WEEKLYBOSS_RECOVERY_TOOLTIP_1.ToString("F")];
                m_stWorldBossUIInfo.TICKET_WEEKLYBOSS_RECOVERY_TOOLTIP_2 = (string)jsonNode[eWorldBossUIInfo.TICKET_WEEKLYBOSS_RECOVERY_TOOLTIP_2.ToString("F")];
                m_stWorldBossUIInfo.TICKET_WEEKLYBOSS_RECOVERY_TOOLTIP_3 = (string)jsonNode[eWorldBossUIInfo.TICKET_WEEKLYBOSS_RECOVERY_TOOLTIP_3.ToString("F")];
            }
        }

        /// <summary>
        /// A null array keeps the previous container. Otherwise any earlier reward info is replaced
        /// by a new container, with one entry added per row keyed by CLEAR_WAVE.
        /// </summary>
        private void LoadWorldBoss_WaveRewardInfo(JSONArray arrayNode)
        {
            if (null == arrayNode)
            {
                return;
            }

            m_WorldBossInfinityWaveRewardInfo = new WorldBossInfinityWaveRewardInfo();

            foreach (JSONNode node in arrayNode)
            {
                int nClearWave = node[eWorldBossWaveRewardProperty.CLEAR_WAVE.ToString("F")].AsInt;
                
                var data = new stWorldBossInfinityWaveRewardInfoData();
                data.CLEAR_WAVE = nClearWave;
                // The package id is converted straight from the node, while the wave and count go
                // through AsInt.
                data.REWARD_PACKAGE_ID = node[eWorldBossWaveRewardProperty.REWARD_PACKAGE_ID.ToString("F")];
                data.REWARD_PACKAGE_ID_COUNT = node[eWorldBossWaveRewardProperty.REWARD_PACKAGE_ID_COUNT.ToString("F")].AsInt;

                m_WorldBossInfinityWaveRewardInfo.AddWorldBossWaveRewardInfo(nClearWave, data);
            }
        }

        /// <summary>
        /// A null array keeps the previous container. Otherwise any earlier grade info is replaced
        /// by a new container, with one entry per row keyed by WORLD_BOSS_GRADE.
        /// </summary>
        private void LoadWorldBossInfinityInfo(JSONArray arrayNode)
        {
            if (null == arrayNode)
            {
                return;
            }

            m_WorldBossInfinityInfo = new WorldBossInfinityInfo();

            foreach (JSONNode node in arrayNode)
            {
                int grade = node[eWorldBossInfinityInfoProperty.WORLD_BOSS_GRADE.ToString("F")].AsInt;
                
                var data = new stWorldBossInfinityInfoData();
                data.WORLD_BOSS_GRADE = grade;
                data.GRADE_TOOLTIP = node[eWorldBossInfinityInfoProperty.GRADE_TOOLTIP.ToString("F")];

                m_WorldBossInfinityInfo.AddWorldBossGrade(grade, data);
            }
        }

        /// <summary>
        /// Maps a popup reason to text and shows it in a volatile popup. Three cases look up a UI
        /// info string id in the StringTable, and E_LOCK_STAGE_MODE uses a fixed literal.
        /// E_OVER_CHALLENGE_LIMIT_COUNT and any unlisted value leave the text empty, and
        /// ShowVolatilePopup is still called with string.Empty.
        /// </summary>
        public void MakePopupLabel(eWorldBossPopupLabelType ePopupLabelType)
        {
            string strToolTip = string.Empty;

            switch (ePopupLabelType)
            {
                case eWorldBossPopupLabelType.E_LOCK_INFINITY_MODE:
                    strToolTip = BaseManager<StringTable>.Instance.GetString(m_stWorldBossUIInfo.NOT_OPEN_WORLDBOSS_STAGE_POPUP);
                    break;
                case eWorldBossPopupLabelType.E_LOCK_STAGE_MODE:
                    strToolTip = "Plz PrevStage Clear";
                    break;
                
                case eWorldBossPopupLabelType.E_OVER_CHALLENGE_LIMIT_COUNT:
                    break;
                
                case eWorldBossPopupLabelType.E_NOT_ENOUGH_TICKET:
                    strToolTip = BaseManager<StringTable>.Instance.GetString(m_stWorldBossUIInfo.NOT_ENOUGH_WORLDBOSS_TICKET_POPUP);
                    break;
                
                case eWorldBossPopupLabelType.E_EXIST_SEASON_REWARD:
                    strToolTip = BaseManager<StringTable>.Instance.GetString(m_stWorldBossUIInfo.WORLDBOSS_SEASON_REWARD_POPUP);
                    break;
            }

            UIManager.Instance.ShowVolatilePopup(strToolTip, null);
        }

        /// <summary>
        /// Looks up the Total map, not the Once map, by tree index. It falls back to 100 when the
        /// index has no entry, so an absent sub-character reads as full HP.
        /// </summary>
        public float GetSubCharacterHP(int nTreeIndex)
        {
            float nCurrentHP = 100f;

            if (WorldBossTotalSubCharacterHPState.ContainsKey(nTreeIndex))
            {
                nCurrentHP = WorldBossTotalSubCharacterHPState[nTreeIndex];
            }

            return nCurrentHP;
        }

        /// <summary>
        /// Reads max and current HP from the custom data of the world boss's parent and derives
        /// percentages. Example: max 1000 and current 250 give dmgRatio 0.75,
        /// WorldBossCurrentHPRatio 25 and WorldBossInfinityDamageRatio 75. Nothing changes if there
        /// is no boss, the boss has no parent, or the parent is not a HaObject.
        /// </summary>
        public void SetWorldBossInfinityMode()
        {
            BaseObject monster = BaseManager<HaObjectManager>.Instance.GetWorldBossMonster();
            if (null != monster && null != monster.Parent)
            {
                HaObject obj = monster.Parent as HaObject;
                if (null != obj)
                {
                    var getCustomData = new stGetCustomData();

                    // The GetCustomDataInt results are widened to float, so the divisions below
                    // are floating point, not integer.
                    float maxHp = obj.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
                    float curHP = obj.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);

                    float dmgRatio = 0;

                    // Guards the division: with max HP 0 the damage ratio is 0 and the HP
                    // percentage keeps its previous value.
                    if (maxHp == 0)
                    {
                        dmgRatio = 0;
                    }
                    else
                    {
                        dmgRatio = (maxHp - curHP) / maxHp;
                        m_fWorldBossCurrentHPRatio = curHP / maxHp * 100f;
                    }

                    // A boss at 0 HP counts as a cleared wave. The wave counter advances unless it
                    // is already at InfinityModeMaxLevel, the HP percentage returns to full, and
                    // the damage ratio reported is 0 rather than 100.
                    if (curHP == 0)
                    {
                        dmgRatio = 0;
                        if (BaseManager<UserManager>.Instance.PlayStageInfo.m_nWorldBossInfinity_WaveCount != InfinityModeMaxLevel)
                            BaseManager<UserManager>.Instance.PlayStageInfo.m_nWorldBossInfinity_WaveCount++;

                        m_fWorldBossCurrentHPRatio = 100f;
                    }

                    // Converted from a 0–1 fraction to a percentage.
                    WorldBossInfinityDamageRatio = dmgRatio * 100f;
                }
            }
        }

        /// <summary>
        /// Estimates total damage for reaching wave nWave by summing the boss's grow-table HP for
        /// every earlier wave, plus TopDamageRatio percent of wave nWave's HP. Example: wave HPs
        /// 1000, 2000 and 4000, nWave 3 and TopDamageRatio 50 give 1000 + 2000 + 4000*50*0.01 =
        /// 5000. Returns 0 for a null instance, a missing stage template, no boss id, or nWave
        /// below 1.
        /// </summary>
        public double CalcDamage(int nWave, WorldBossInstance _WorldBossInstance)
        {
            double nTotalDamage = 0;

            if (_WorldBossInstance == null)
                return nTotalDamage;

            StageBaseTemplateData stageTemplate = BaseManager<StageTemplateManager>.Instance.GetStage(_WorldBossInstance.SeasonGrade, _WorldBossInstance.WorldBossEpisode, WorldBossManager.InfinityModeStage);
            if (stageTemplate == null)
                return nTotalDamage;

            // Only the first VIEW_BOSS_TID entry is used as the boss; an absent or empty list
            // leaves the id at 0.
            List<int> BossIdArray = stageTemplate.VIEW_BOSS_TID;
            int nBossId = 0;
            if (BossIdArray != null && BossIdArray.Count > 0)
                nBossId = BossIdArray[0];

            if (nBossId == 0)
            {
                DebugCustom.Log("BossTID = 0", DebugColor.red);

                return nTotalDamage;
            }

            CharacterTemplateData bossData = BaseManager<CharacterManager>.Instance.GetTemplate(nBossId);
            // The boss's GROW_TEMPLATE_ID selects the grow table whose per-level HP feeds the sum.
            string nGrowTemplateId = bossData.GetString(eCharacterTemplateDataType.GROW_TEMPLATE_ID);

            for (int i = 1; i <= nWave; ++i)
            {
                // The wave index i is passed as the second constructor argument, so each wave
                // reads its own step of the grow table.
                CharacterFactorTable factorValues = new CharacterFactorTable(nGrowTemplateId, i, 0, 1, null, null, 0, 1);

                if (i == nWave)
                {
                    // TopDamageRatio is treated as a percentage, hence the 0.01 factor, and
                    // applies only to the final wave.
                    nTotalDamage += factorValues.GetValue(eGrowStatusType.CHA_HP) * _WorldBossInstance.TopDamageRatio * 0.01f;
                }
                else {
                    nTotalDamage += factorValues.GetValue(eGrowStatusType.CHA_HP);
                }
                
                                
                // Logs the running total after each wave, formatted with group separators and at
                // least three digits.
                DebugCustom.Log(i + " : " + nTotalDamage.ToString("#,000"), DebugColor.green);
            }

            return nTotalDamage;
        }

        #endregion Public method
    }
