/*
 * Fills the left-hand panel of the PVP screen with the player's own arena standing and handles its
 * buttons. _Refresh copies values from the user's arena data, the arena score table, the ranking
 * data and the crystal wealth count into cached fields. It then calls _RefreshLabel, which writes
 * those fields into each label or sprite that is assigned. The cached fields persist between
 * calls, so a value that a later refresh does not reload keeps its earlier content. The deck
 * button opens the defence deck screen and points it at the arena defence team through a load
 * callback.
 */
using UnityEngine;

public class UI_PVP_LeftView_EventHandler : CacheObject
{
    #region Public Variables
    public UI_PVP_EventHandler ParentHandler
    {
        get { return m_ParentHandler; }
        set { m_ParentHandler = value; }
    }
    #endregion

    #region Private Variables
    [SerializeField]
    UISprite m_MyArenaGradeFlagSprite;

    [SerializeField]
    UISprite m_MyArenaGradeTierSprite;

    [SerializeField]
    UILabel m_MyLeagueNameLabel;

    [SerializeField]
    UILabel m_MyTierNameLabel;

    [SerializeField]
    UILabel m_MyArenaScoreLabel;

    [SerializeField]
    UILabel m_MyArenaCrystalLabel;

    [SerializeField]
    UILabel m_MyArenaRecordWinCountLabel;

    [SerializeField]
    UILabel m_MyArenaRecordLoseCountLabel;

    [SerializeField]
    UILabel m_MyArenaRankingLabel;

    [SerializeField]
    UILabel m_MyArenaRanking_PerLabel;

    [SerializeField]
    UILabel m_MyArenaPrevSeasonRankingLabel;

    [SerializeField]
    UILabel m_MyArenaPrevSeasonRanking_PerLabel;

    [SerializeField]
    UIButton m_RankingRewardButton;

    UI_PVP_EventHandler m_ParentHandler = null;

    // Temp Data
    int m_nArenaGrade = 1;

    float m_ArenaScore = 0;
    int m_nArenaCrystalCount = 0;

    int m_nCurrentRanking = 0;
    float m_fCurrentRankingRate = 0;

    int m_nPrevRanking = 0;
    float m_fPrevRankingRate = 0;

    int m_nWinCount = 0;
    int m_nLoseCount = 0;

    /// <summary>
    /// Starts as true, so no ranking or percentile label is written until a refresh finds arena
    /// data marking the user as not first.
    /// </summary>
    bool m_bFirstUser = true;

    ArenaInstance m_SelfArenaInstance = null;
    ArenaScoreDataInfo m_ArenaDataInfo = null;
    ArenaIconInfo m_SelfArenaIconInfo = null;

    #endregion

    #region Function

    /// <summary>
    /// Reads the user's arena record first, then derives the grade icon from score and ranking,
    /// then the crystal count. It redraws last, so _RefreshLabel always sees the values from this
    /// call. If the user has no arena data, the record fields keep their previous values.
    /// </summary>
    public void _Refresh()
    {
        m_SelfArenaInstance = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaData;
        if (m_SelfArenaInstance != null)
        {
            m_bFirstUser = m_SelfArenaInstance.IsFirstUser;
            m_ArenaScore = m_SelfArenaInstance.ArenaScore;
            m_ArenaDataInfo = BaseManager<ArenaTemplateManager>.Instance.ScoreData;
            m_nCurrentRanking = (int)m_SelfArenaInstance.Ranking;
            m_nWinCount = (int)m_SelfArenaInstance.WinCount;
            m_nLoseCount = (int)m_SelfArenaInstance.LoseCount;
            // Ranking, wins and losses are loaded for everyone, but the ranking rate and
            // previous-season values are loaded only for users not flagged as first.
            if (!m_bFirstUser)
            {
                m_nCurrentRanking = (int)m_SelfArenaInstance.Ranking;
                m_fCurrentRankingRate = (float)m_SelfArenaInstance.RankingRate;
                // A PrevSeasonRanking of -1 leaves the previous-season fields as they were;
                // _RefreshLabel makes the same check before showing them.
                if (m_SelfArenaInstance.PrevSeasonRanking != -1)
                {
                    m_nPrevRanking = (int)m_SelfArenaInstance.PrevSeasonRanking;
                    m_fPrevRankingRate = (float)m_SelfArenaInstance.PrevSeasonRankingRate;
                }
            }
        }

        // The grade comes from both the score and the current ranking, and the icon info is picked
        // by that grade. If the score table or ranking data is missing, the icon info keeps its
        // earlier value, which is null on the first call, and _RefreshLabel then writes nothing.
        if (m_ArenaDataInfo != null)
        {
            ArenaRankingData rankingData = BaseManager<ContentsTemplateManager>.Instance.GetArenaRankingData();
            if (rankingData != null)
            {
                m_nArenaGrade = rankingData.GetArenaGrade(m_ArenaScore, m_nCurrentRanking);
                m_SelfArenaIconInfo = m_ArenaDataInfo.GetIconInfo(m_nArenaGrade);
            }
        }        

        // The crystal count is read from the user's wealth items even when there is no arena data.
        m_nArenaCrystalCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL);
        
        _RefreshLabel();
    }

    void _RefreshLabel()
    {
        // Both the arena data and a grade icon are required; without either, every label and
        // sprite keeps what it showed before.
        if (m_SelfArenaInstance != null && m_SelfArenaIconInfo != null)
        {
            if (m_MyArenaGradeFlagSprite != null)
            {
                // 깃발 스프라이트
                m_MyArenaGradeFlagSprite.spriteName = m_SelfArenaIconInfo.strFlagImage;
            }

            if (m_MyArenaGradeTierSprite != null)
            {
                // 계급장 스프라이트
                m_MyArenaGradeTierSprite.spriteName = m_SelfArenaIconInfo.strEmblemImage;
            }

            if (m_MyLeagueNameLabel != null)
            {
                // 리그 이름
                m_MyLeagueNameLabel.text = BaseManager<StringTable>.Instance.GetString(m_SelfArenaIconInfo.strLeague_Name);
            }

            if (m_MyTierNameLabel != null)
            {
                // 티어 이름
                m_MyTierNameLabel.text = BaseManager<StringTable>.Instance.GetString(m_SelfArenaIconInfo.strLeague_Tier_Name);
            }

            if (m_MyArenaScoreLabel != null)
            {
                // 아레나점수
                m_MyArenaScoreLabel.text = Mathf.RoundToInt(m_ArenaScore - 0.49f).ToString("#,##0");
            }

            if (m_MyArenaCrystalLabel != null)
            {
                // 크리스탈 수
                m_MyArenaCrystalLabel.text = m_nArenaCrystalCount.ToString("#,##0");
            }            

            if (m_MyArenaRecordWinCountLabel != null)
            {
                // 승리
                m_MyArenaRecordWinCountLabel.text = m_nWinCount.ToString("#,##0");
            }

            if (m_MyArenaRecordLoseCountLabel != null)
            {
                // 패배
                m_MyArenaRecordLoseCountLabel.text = m_nLoseCount.ToString("#,##0");
            }

            if (!m_bFirstUser)
            {
                if (m_MyArenaRankingLabel != null)
                {
                    // 현재 랭킹
                    m_MyArenaRankingLabel.text = m_nCurrentRanking.ToString();
                }

                if (m_MyArenaRanking_PerLabel != null)
                {
                    // 백분위
                    if (m_fCurrentRankingRate < 1.0f)
                    {
                        m_MyArenaRanking_PerLabel.text = string.Format("({0:f2}%)", m_fCurrentRankingRate);
                    }
                    else
                    {
                        m_MyArenaRanking_PerLabel.text = string.Format("({0:f0}%)", m_fCurrentRankingRate);
                    }
                }

                if (m_SelfArenaInstance.PrevSeasonRanking != -1)
                {
                    if (m_MyArenaPrevSeasonRankingLabel != null)
                    {
                        // 이전 시즌 랭킹
                        m_MyArenaPrevSeasonRankingLabel.text = m_nPrevRanking.ToString();
                    }

                    if (m_MyArenaPrevSeasonRanking_PerLabel != null)
                    {
                        // 백분위
                        if (m_fPrevRankingRate < 1.0f)
                        {
                            m_MyArenaPrevSeasonRanking_PerLabel.text = string.Format("({0:f2}%)", m_fPrevRankingRate);
                        }
                        else
                        {
                            m_MyArenaPrevSeasonRanking_PerLabel.text = string.Format("({0:f0}%)", m_fPrevRankingRate);
                        }                        
                    }
                }
            }
        }
    }

    #endregion

    #region UI Button CallBack

    public void OnClickArenaShopButton()
    {
        BaseManager<ShortCutManager>.Instance.ChangeUI(eShortCutUIType.E_UI_ARENA_SHOP);
    }

    public void OnClickDefenceDeckSetting()
    {
        // Opens the defence deck screen as a stacked UI and passes _PVPDefenceDeckLoad as the
        // callback that receives the created object.
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_PVP_Defence_DeckSetting, eUIPriority.Pf_Ui_Priority_1, _PVPDefenceDeckLoad);
    }

    /// <summary>
    /// Sets the deck screen to the arena defence camp so that it edits that team. It returns
    /// quietly if the object or its deck-setting handler is missing.
    /// </summary>
    void _PVPDefenceDeckLoad(GameObject uiObject, params System.Object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }
        BaseDeckSetting_EventHandler baseDeckSetting_Handler = uiObject.GetComponentInChildren<BaseDeckSetting_EventHandler>();
        if (baseDeckSetting_Handler == null)
        {
            return;
        }
        baseDeckSetting_Handler.CAMP_INDEX = eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM;
    }


    public void OnClickGetRewardButton()
    {
        
    }

    #endregion
}
