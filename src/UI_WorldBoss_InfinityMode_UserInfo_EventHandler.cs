/*
 * Fills one row of the world boss infinity-mode ranking list from a WorldBossInstance. Setting
 * UserWorldBossInstance copies its ranking rate and calls Init. Init hides the select effect, then
 * shows placeholder values for a player with no record yet (IsEmpty) or otherwise runs Refresh.
 * Refresh takes emblem, guild and level from the local player for the self and previous-self row
 * types, and from the instance's RepresentInfo for other rows. SetUserType therefore has to be
 * called before the instance is assigned for the right source to be used.
 */
using UnityEngine;

public class UI_WorldBoss_InfinityMode_UserInfo_EventHandler : BaseScrollItem {

    #region Variable

    #region SerializeField member
    /// <summary>
    /// Decides in Refresh whose data fills the ranking, emblem, guild and level fields; a new row
    /// defaults to the self type.
    /// </summary>
    [SerializeField]
    private eWorldBossGridItemUserType      m_UserType              = eWorldBossGridItemUserType.E_WORLDBOSS_GRID_USER_TYPE_SELF;   //  그리드 타입.

    [SerializeField]
    private UILabel                         m_Ranking_Label         = null;             // 총 랭킹 순위 Label

    [SerializeField]
    private Ui_Represent_GridItem           m_EmblemGrid            = null;             // 엠블럼 그리드 아이템

    [SerializeField]
    private UILabel                         m_GuildName_Label       = null;             // 길드이름 Label

    [SerializeField]
    private UILabel                         m_Level_Label           = null;             // 레벨 Label

    [SerializeField]
    private UILabel                         m_Name_Label            = null;             // 닉네임 Label

    [SerializeField]
    private UILabel                         m_TopScoreWave_Label    = null;             // 최고점수 웨이브 Label

    [SerializeField]
    private UILabel                         m_TopScoreDamageRatio_Label = null;         // 최고점수 총대미지량 비율 Label

    [SerializeField]
    private GameObject                      m_SelectEffect = null;

    #endregion SerializeField member


    /// <summary>
    /// Shown as both the top wave and the damage value in the first-join layout.
    /// </summary>
    private int                             defaultValue = 0;                   // default value.
    
    private WorldBossInstance               m_SelfWorldBossInstance = null;

    /// <summary>
    /// Assigned only in Refresh, and only for self row types. SetFirstJoinSetting leaves the level
    /// label untouched while it is still null.
    /// </summary>
    private CharacterInstanceData           m_MaincharInstanceData  = null;

    private string                          strguildName            = string.Empty;     // 본인의 길드이름.

    /// <summary>
    /// Starts at -1. For self rows, Refresh copies the instance's rank into it; other rows show
    /// whatever the caller set through Ranking.
    /// </summary>
    private int                             m_nRanking              = -1;               // 랭킹

    /// <summary>
    /// Filled from the instance's RankingRate when UserWorldBossInstance is set, and used only in
    /// the self row's ranking text.
    /// </summary>
    private float                           m_fRankingRate          = -1;               // 랭킹 상위 백분율

    #endregion


    #region Property 
    /// <summary>
    ///       본인의 월드보스 인스턴스, 세팅시, UI에 바인딩 됨.
    /// </summary>
    public WorldBossInstance UserWorldBossInstance
    {
        // The rate is copied before Init so Refresh can format it. Assigning null still runs Init,
        // which then only hides the select effect, because Refresh returns at once.
        set
        {
            m_SelfWorldBossInstance     = value;


            if (null != m_SelfWorldBossInstance)
            {
                // 랭킹 상위 백분율 defaultValue 갱신.
                RankingRate = m_SelfWorldBossInstance.RankingRate;
            }

            Init();
        }

        get
        {
            return m_SelfWorldBossInstance;
        }
    }

    public int Ranking
    {
        get
        {
            return m_nRanking;
        }

        set
        {
            m_nRanking = value;
        }
    }

    public float RankingRate
    {
        get
        {
            return m_fRankingRate;
        }

        set
        {
            m_fRankingRate = value;
        }
    }

    #endregion


    #region Public - Method

    /// <summary>
    ///     초기 셋팅..
    /// </summary>
    public override void Init()
    {
        // Hidden first, and turned back on only by Refresh for the local player's own row, so a
        // row rebound to another user loses the highlight.
        if(null != m_SelectEffect)
        {
            m_SelectEffect.SetActive(false);
        }

        // IsEmpty marks a player with no world boss record yet. That layout uses local account
        // data and zeros instead of the instance's values.
        if (m_SelfWorldBossInstance != null && m_SelfWorldBossInstance.IsEmpty == true)
        {
            SetFirstJoinSetting();
        }
        else
        {
            Refresh();
        }
    }
    #endregion

    private void SetFirstJoinSetting()
    {
        if (null != m_EmblemGrid)
        {
            // 0 : 내 엠블렘 정보.
            m_EmblemGrid.UIInit();
            m_EmblemGrid.Icon       = BaseManager<UserManager>.Instance.GetSelf().User_Instance.EmblemIconIndex;
            m_EmblemGrid.Outline    = BaseManager<UserManager>.Instance.GetSelf().User_Instance.EmblemOutlineIndex;
        }

        if (null != m_Level_Label)
        {
            if(null != m_MaincharInstanceData)
                 m_Level_Label.text = m_MaincharInstanceData.LEVEL.ToString();        
        }

        if (null != m_Ranking_Label)
        {
            // "--" marks a player without a rank.
            m_Ranking_Label.text = "--";
        }

        if(null != m_TopScoreWave_Label)
        {
            m_TopScoreWave_Label.text = defaultValue.ToString();
        }

        if(null != m_TopScoreDamageRatio_Label)
        {
            m_TopScoreDamageRatio_Label.text = string.Format("{0}", defaultValue);
        }

        if (null != m_GuildName_Label)
        {
            strguildName = GetSelfGuildName();

            // An empty guild name shows the no-guild string from the string table instead.
            if (true == string.IsNullOrEmpty(strguildName))
            {
                m_GuildName_Label.text      = BaseManager<StringTable>.Instance.GetString(BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_NO_GUILD);
            }
            else                
                m_GuildName_Label.text = strguildName;
        }

        if (null != m_Name_Label)
        {
            m_Name_Label.text = BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME.ToString();
        }
    }
    #region Private - Method
    
    /// <summary>
    /// Requires an instance; with none set it returns without touching any label.
    /// </summary>
    public void Refresh()
    {
        if(null == m_SelfWorldBossInstance)
            return;
        if (null != m_Ranking_Label)
        {
            if(m_UserType == eWorldBossGridItemUserType.E_WORLDBOSS_GRID_USER_TYPE_SELF)
            {
                // A rank of -1 shows "--". Otherwise the rank and RankingRate are passed as the
                // first and second format arguments of the string-table text, for example 12 and
                // 3.5.
                if(m_SelfWorldBossInstance.Ranking == -1)
                {
                    m_Ranking_Label.text = "--";
                }
                else
                {
                    string rankingRateString = BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_SELF_RANKING_RATE;

                    Ranking = m_SelfWorldBossInstance.Ranking;
                    m_Ranking_Label.text = string.Format(BaseManager<StringTable>.Instance.GetString(rankingRateString), Ranking, RankingRate);
                }
            }
            else
            {
                // Non-self rows show only the Ranking value set from outside, as a plain number.
                m_Ranking_Label.text = Ranking.ToString();
            }
        }

        if (null != m_EmblemGrid)
        {
            // 0 : 내 엠블렘 정보.
            if (m_UserType == eWorldBossGridItemUserType.E_WORLDBOSS_GRID_USER_TYPE_SELF
                || m_UserType == eWorldBossGridItemUserType.E_WORLDBOSS_GRID_USER_TYPE_TOTALUSER_PREV_SELFINFO)
            {
                // The level label later reads this character, chosen by the player's selected tree
                // index.
                int nCurCharacterIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;

                m_MaincharInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nCurCharacterIndex);

                m_EmblemGrid.UIInit();
                m_EmblemGrid.Icon = BaseManager<UserManager>.Instance.GetSelf().User_Instance.EmblemIconIndex;
                m_EmblemGrid.Outline = BaseManager<UserManager>.Instance.GetSelf().User_Instance.EmblemOutlineIndex;
            }
            else
            {
                m_EmblemGrid.UIInit();
                m_EmblemGrid.Icon = m_SelfWorldBossInstance.RepresentInfo.EmblemIconIndex;
                m_EmblemGrid.Outline = m_SelfWorldBossInstance.RepresentInfo.EmblemOutlineIndex;
            }
        }

        if (null != m_GuildName_Label)
        {
            if (m_UserType == eWorldBossGridItemUserType.E_WORLDBOSS_GRID_USER_TYPE_SELF
                || m_UserType == eWorldBossGridItemUserType.E_WORLDBOSS_GRID_USER_TYPE_TOTALUSER_PREV_SELFINFO)
            {
                strguildName = GetSelfGuildName();
                
                if(true == string.IsNullOrEmpty(strguildName))
                {
                    m_GuildName_Label.text      = BaseManager<StringTable>.Instance.GetString(BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_NO_GUILD);
                }
                else                
                    m_GuildName_Label.text = strguildName;
            }
            else
            {
                if (true == string.IsNullOrEmpty(m_SelfWorldBossInstance.RepresentInfo.GuildName))
                {
                    m_GuildName_Label.text      = BaseManager<StringTable>.Instance.GetString(BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_NO_GUILD);
                }
                else
                    m_GuildName_Label.text = m_SelfWorldBossInstance.RepresentInfo.GuildName;
            }
        }

        if(null != m_Level_Label)
        {
            if(m_UserType == eWorldBossGridItemUserType.E_WORLDBOSS_GRID_USER_TYPE_SELF
                || m_UserType == eWorldBossGridItemUserType.E_WORLDBOSS_GRID_USER_TYPE_TOTALUSER_PREV_SELFINFO)
            {
                if(m_MaincharInstanceData != null)
                {
                    m_Level_Label.text = m_MaincharInstanceData.LEVEL.ToString();

                }
            }
            else
            {
                m_Level_Label.text = m_SelfWorldBossInstance.RepresentInfo.GetAccountLevel().ToString();
            }
        }

        if (null != m_Name_Label)
        {
            // Falls back to the local player's nickname when the instance carries none.
            if (true == string.IsNullOrEmpty(m_SelfWorldBossInstance.RepresentInfo.VIEW_NICKNAME))
            {
                m_Name_Label.text = BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME;
            }
            else
            {
                m_Name_Label.text = m_SelfWorldBossInstance.RepresentInfo.VIEW_NICKNAME;
            }
        }

        if(null != m_TopScoreWave_Label)
        {
            m_TopScoreWave_Label.text = m_SelfWorldBossInstance.TopClearWave.ToString();
        }

        if(null != m_TopScoreDamageRatio_Label)
        {
            // CalcDamage turns the top cleared wave into an accumulated damage figure. It is shown
            // rounded with thousands separators, so 1234567.8 becomes 1,234,568.
            double fAccumulatedDamage = BaseManager<WorldBossManager>.Instance.CalcDamage(m_SelfWorldBossInstance.TopClearWave, m_SelfWorldBossInstance);
            DebugCustom.Log(fAccumulatedDamage, DebugColor.aqua);

            m_TopScoreDamageRatio_Label.text = fAccumulatedDamage.ToString("#,##0");
        }

        // Highlights the row whose nickname equals the local player's NICKNAME, whatever the row
        // type.
        if(m_SelfWorldBossInstance.UserNickName == BaseManager<UserManager>.Instance.GetSelf().User_Instance.NICKNAME)
        {
            if(null != m_SelectEffect)
            { 
                m_SelectEffect.SetActive(true);
            }
        }
    }


    /// <summary>
    ///  char type에 따라 guildname 가져옴.
    /// </summary>
    /// <returns></returns>
    private string GetSelfGuildName()
    {
        string returnname = string.Empty;
        
        UserInfoInstance userInstance = BaseManager<UserManager>.Instance.GetSelf().User_Instance;
        if (null == userInstance)
            return string.Empty;

        // Base users take the name from the guild manager's own guild data. Other user types must
        // be a RepresentInstance, otherwise the result is empty and callers show the no-guild
        // string.
        if (eUserInstanceType.BASE_USER == userInstance.GetUserInfoType())
        {
            returnname = BaseManager<ClientGuildManager>.Instance.MyGuildData.Name;
        }
        else
        {
            RepresentInstance representInstance = userInstance as RepresentInstance;

            if (null == representInstance)
                return string.Empty;

            returnname = representInstance.GuildName;
        }

        return returnname;
    }

    /// <summary>
    /// Only stores the type; the labels change at the next Init or Refresh.
    /// </summary>
    public void SetUserType(eWorldBossGridItemUserType userType)
    {
        m_UserType = userType;
    }

    #endregion
}
