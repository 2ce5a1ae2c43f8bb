/*
 * Drives one stage button on the world map from its StageBaseTemplateData. Refresh first resets
 * the view with InitView. It then shows the farming icon, the earned stars, the "episode-stage"
 * label, an animated boss portrait and the first-clear reward marker. It checks the template's
 * open conditions and either greys the button out or enables it with its effect and tweens.
 * OnEnable caches the button sprite and runs Refresh, so the template must be set before the
 * object is enabled, or Refresh called again afterwards. UpdateStageInfo opens the stage info
 * panel only when the stage effect is active. That makes the effect's active state the open/locked
 * flag that Refresh sets. The nested StageFarming shows at most one farming-type icon.
 */
using UnityEngine;
using System;

public class DetailMapGrid_EventHandler : CacheObject
{
    [SerializeField]
    private UILabel m_EpisodeNameLabel;
    [SerializeField]
    private GameObject m_StageNameUI;
    [SerializeField]
    private GameObject m_DisableObject;   
    [SerializeField]
    private UISprite m_BossSprite;
    [SerializeField]
    private GameObject m_BossGameObject;
    [SerializeField]
    private UISpriteAnimation m_BossSpriteAni;
    [SerializeField]
    private UISprite[] m_arrStarSprite;
    [SerializeField]
    private GameObject[] m_arrObjStageStar;
    [SerializeField]
    private GameObject m_StageEffect;
    [SerializeField]
    private Transform m_BossStarPos;
    [SerializeField]
    private Transform m_StarPos;
    /// <summary>
    /// Alpha given to each stage star object when the stars are toggled. m_fOffAlpha is declared
    /// next to it but is never read in the shown code.
    /// </summary>
    [SerializeField]
    private float m_fOnAlpha = 1.0f;
    [SerializeField]
    private float m_fOffAlpha = 0.5f;
    /// <summary>
    /// Full-color atlas for the boss sprite. BossGrayScaleON swaps it with m_BossGrayScaleAtlas to
    /// show a locked boss stage.
    /// </summary>
    [SerializeField]
    private UIAtlas m_BossColorAtlas;
    [SerializeField]
    private UIAtlas m_BossGrayScaleAtlas;

    [SerializeField]
    private MidTermRewardSetting m_midtermReward;

    [SerializeField]
    private GameObject m_straightIcon;

    [SerializeField]
    StageFarming    m_StageFarming;

    int m_nGrade = 0;
    int m_nEpisodeNumber = 0;
    int m_nStageNumber = 0;

    StageBaseTemplateData m_StageTemplate = null;

    /// <summary>
    /// Set to true when Refresh finds the stage open. Nothing in this class resets it to false.
    /// </summary>
    bool m_bActivebutton = false;

    private UI_WorldMap_EventHandler m_worldMapEvent = null;
    private UI_Menu_EventHandler m_menuEvent = null;

    /// <summary>
    /// Public flag set from outside. It gates the boss portrait and the boss gray-scale swaps in
    /// Refresh.
    /// </summary>
    public bool m_bBossStage = false;

    private string m_strBossimg = string.Empty;
    
    private bool m_bchekcurrentstage = false;

    public Color ButtonColor { get; set; }

    /// <summary>
    /// Sprite of the first stage-star object, cached in OnEnable. Refresh tints it with ButtonColor
    /// when the stage is open.
    /// </summary>
    private UISprite m_buttonSprite = null;

    private Crystal m_Crystal = null;

    public bool CHKCURRENTSTAGE
    {
        get
        {
            return m_bchekcurrentstage;
        }
        set
        {
            m_bchekcurrentstage = value;
        }
    }

  public Crystal  CRYSTAL
    {
        get
      {
            return m_Crystal;
      }

       set
        {
            m_Crystal = value;
        }
    }

    /// <summary>
    /// Looked up lazily with FindObjectOfType on first access and then cached. If no handler
    /// exists, the search repeats on each access and returns null.
    /// </summary>
    public UI_Menu_EventHandler MENU_EVENT
    {
        get
        {
            if (m_menuEvent == null)
                m_menuEvent = GameObject.FindObjectOfType<UI_Menu_EventHandler>() as UI_Menu_EventHandler;

            return m_menuEvent;
        }
    }

    public GameObject DISABLE_OBJECT
    {
        get
        {
            return m_DisableObject;
        }
    }

    public GameObject STAGENAMEUI
    {
        get
        {
            return m_StageNameUI;
        }
    }

    public UISprite BOSSSPRITE
    {
        get
        {
            return m_BossSprite;
        }
    }

    public StageBaseTemplateData STAGE_TEMPLATE
    {
        get
        {
            return m_StageTemplate;
        }
        set
        {
            m_StageTemplate = value;
        }
    }

    public int GRADE_ID
    {
        get
        {
            return m_nGrade;
        }
        set
        {
            m_nGrade = value;
        }
    }

    public int EPISODE_ID
    {
        get
        {
            return m_nEpisodeNumber;
        }
        set
        {
            m_nEpisodeNumber = value;
        }
    }

    public int STAGE_ID
    {
        get
        {
            return m_nStageNumber;
        }
        set
        {
            m_nStageNumber = value;
        }
    }

    /// <summary>
    /// The boss object is hidden and the button sprite cached before Refresh, because Refresh reads
    /// m_buttonSprite to apply ButtonColor. The parent world-map handler is fetched after Refresh
    /// and is not used by it.
    /// </summary>
    void OnEnable()
    {
        if (m_BossGameObject != null) m_BossGameObject.SetActive(false);

        if (m_arrObjStageStar != null)
            m_buttonSprite = m_arrObjStageStar[0].GetComponent<UISprite>();

        Refresh();

        if (m_worldMapEvent == null)
            m_worldMapEvent = gameObject.GetComponentInParent<UI_WorldMap_EventHandler>();
    }

    #region 인풋. OnClickInfo
    public void OnClickInfo()
    {
    }
    #endregion


    public void StraightIconOn(bool bOn)
    {
        if (m_straightIcon == null)
            return;

        m_straightIcon.SetActive(bOn);
    }

    public void ChangeBlindColor(Color _ChangeColor)
    {
        if(m_BossSprite != null)
        {
            m_BossSprite.color = _ChangeColor;
        }
    }

    /// <summary>
    /// Switches the boss portrait between the gray and color atlases without changing its sprite
    /// name. Both atlases therefore need the same sprite names.
    /// </summary>
    public void BossGrayScaleON(bool bOn)
    {
        if (m_BossSprite == null) return;
        if(bOn)
        {
            m_BossSprite.atlas = m_BossGrayScaleAtlas;
        }
        else
        {
            m_BossSprite.atlas = m_BossColorAtlas;
        }
    }

    #region 정보 갱신. Refresh
    /// <summary>
    /// 정보 갱신.
    /// </summary>
    public void Refresh()
    {
        // Resetting first means any early return below leaves the grid blank, with stars, boss,
        // effect and reward hidden, rather than showing the previous stage.
        InitView();

        if (STAGE_TEMPLATE == null)
            return;

        #region Farming

        // Star objects are shown even for a locked stage. ToggleStar only stops their tweens; it
        // does not hide them.
        if (m_arrObjStageStar != null)
            for (int i = 0; i < m_arrObjStageStar.Length; i++) m_arrObjStageStar[i].gameObject.SetActive(true);
        m_strBossimg = m_StageTemplate.BOSS_STAGE_IMAGE;

        if (m_StageFarming != null)
            m_StageFarming.Refresh((eStageTemplateFarming)m_StageTemplate.STAGE_FARMING);

        #endregion


        // Progress is looked up for this template under the user's currently selected tree index.
        // A different tree selection can give a different star count for the same template.
        StageInfoData dataStage = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(STAGE_TEMPLATE, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);

        // Either no record or zero stars counts as not yet cleared. The first-clear reward marker
        // is then placed using the template's reward direction and reward id; otherwise it is
        // hidden.
        if (dataStage == null || dataStage.STAR_COUNT <= 0)
        {

            if (m_midtermReward != null)
            {
                int nTreeDir = m_StageTemplate.STAGE_FIRST_REWARD_DIR;
                m_midtermReward.PosSetting(nTreeDir, m_StageTemplate.STAGE_FIRST_REWARD_ID);
            }
        }
        else
        {
            if (m_midtermReward != null)
                m_midtermReward.SelfObject.SetActive(false);
        }


        #region 스테이지 별 활성화
        if (m_arrStarSprite != null)
        {
            foreach (UISprite spStar in m_arrStarSprite)
            {
                if (spStar == null) continue;

                spStar.gameObject.SetActive(false);
            }

            // Shows the first STAR_COUNT sprites in order, capped at the array length. For
            // example, STAR_COUNT 2 with three sprites lights [0] and [1]; STAR_COUNT 5 with three
            // lights all three, then breaks.
            if (dataStage != null)
            {
                for (int i = 0; i < dataStage.STAR_COUNT; i++)
                {
                    if (m_arrStarSprite.Length <= i) break;

                    if (m_arrStarSprite[i] == null) continue;

                    m_arrStarSprite[i].gameObject.SetActive(true);
                }
            }
        }
        #endregion 스테이지 별 활성화

        // Label reads "episode-stage". For example, episode 3 and stage 7 give "3-7".
        if (m_EpisodeNameLabel != null)
            m_EpisodeNameLabel.text = StringUtils.Append(STAGE_TEMPLATE.EPISODE_ID.ToString(), "-", STAGE_TEMPLATE.STAGE_ID.ToString());

        if (m_StageNameUI != null)
        {
            m_StageNameUI.SetActive(true);
        }

        //월드맵 보스스테이지
        if (m_BossGameObject != null && m_bBossStage && !string.IsNullOrEmpty(m_strBossimg))
        {
            m_BossGameObject.SetActive(true);

            if (m_BossSprite != null)
                m_BossSprite.spriteName = StringUtils.Append(m_strBossimg, "01");

            if (m_BossSpriteAni != null)
            {
                m_BossSpriteAni.namePrefix = m_strBossimg;
                m_BossSpriteAni.Play();
            }

            if (m_StageNameUI != null)
                m_StageNameUI.SetActive(false);
        }


        #region 오픈조건 검사
        bool bIsOpen = true;

        // Each condition string is parsed with Convert.ToInt32, which throws on non-numeric text.
        // A null list means the stage is open.
        if (STAGE_TEMPLATE.OPEN_CONDITION != null)
        {
            foreach (string s in STAGE_TEMPLATE.OPEN_CONDITION)
            {
                int nConditionID = System.Convert.ToInt32(s);

                // The first failed condition locks the stage and stops the loop. The remaining
                // conditions are not checked because one failure is enough.
                if (!BaseManager<ConditionManager>.Instance.CheckCondition(nConditionID))
                {
                    m_DisableObject.SetActive(true);

                    ToggleStar(false);

                    bIsOpen = false;

                    if (m_StageEffect != null)
                        m_StageEffect.SetActive(false);

                    if (m_bBossStage)
                        BossGrayScaleON(true);

                    if (m_straightIcon != null)
                        m_straightIcon.SetActive(false);


                    break;
                }
            }


        }
        #endregion

        // An open stage gets its effect turned on. That active effect is what UpdateStageInfo
        // later checks before opening the info panel.
        if (bIsOpen)
        {
            m_DisableObject.SetActive(false);

            ToggleStar(true);


            m_bActivebutton = true;
            if (m_buttonSprite != null)
                m_buttonSprite.color = ButtonColor;

            if (m_StageEffect != null)
                m_StageEffect.SetActive(true);

            if (m_bBossStage)
                BossGrayScaleON(false);
        }
    }
    #endregion

    #region 현재 위치 표시. SetCurrent
    /// <summary>
    /// 현재 위치 표시.
    /// </summary>
    public void SetCurrent()
    {
    }
    #endregion


    /// <summary>
    /// 별 일괄 제어.
    /// </summary>
    /// <param name="bIsOn"></param>
    private void ToggleStar(bool bIsOn)
    {
        if (m_arrObjStageStar == null)
            return;

        // Null entries are skipped. Every tween found is rewound to its start, then enabled or
        // disabled, so turning stars on always replays the animation from the beginning rather
        // than resuming it.
        foreach (GameObject go in m_arrObjStageStar)
        {
            if (go == null) continue;

            UISprite spObject           = go.GetComponent<UISprite>();
            TweenAlpha traTweenAlpha    = go.gameObject.GetComponent<TweenAlpha>();
            TweenScale traTweenScale    = go.gameObject.GetComponent<TweenScale>();
            TweenRotation traTweenRot   = go.gameObject.GetComponent<TweenRotation>();

            if (bIsOn)
            {
                if (spObject != null) 
                    spObject.alpha = m_fOnAlpha;

                if (traTweenAlpha != null)
                {
                    traTweenAlpha.ResetToBeginning();
                    traTweenAlpha.enabled = true;
                }

                if (traTweenScale != null)
                {
                    traTweenScale.ResetToBeginning();
                    traTweenScale.enabled = true;
                }

                if (traTweenRot != null)
                {
                    traTweenRot.ResetToBeginning();
                    traTweenRot.enabled = true;
                }
            }
            else
            {
                if (traTweenAlpha != null)
                {
                    traTweenAlpha.ResetToBeginning();
                    traTweenAlpha.enabled = false;
                }
                if (traTweenScale != null)
                {
                    traTweenScale.ResetToBeginning();
                    traTweenScale.enabled = false;
                }
                if (traTweenRot != null)
                {
                    traTweenRot.ResetToBeginning();
                    traTweenRot.enabled = false;
                }

                if (spObject != null)
                {
                    spObject.alpha = m_fOnAlpha;
                }
            }            
        }
    }


    /// <summary>
    /// Opens the info panel only when a template is set, no UI asset is loading, and the stage
    /// effect is active, which Refresh turns on only for open stages. Locked or unset grids ignore
    /// the request.
    /// </summary>
    public void UpdateStageInfo()
    {        
        if (m_StageTemplate == null)
            return;

        if (BaseManager<UIManager>.Instance.LOADING_ASSET)
            return;

        if (m_StageEffect != null && m_StageEffect.activeSelf)
        {   
            BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_StageInfo_BasePanel, eUIPriority.Pf_Ui_Priority_1, _StageInfoLoad);
        }
    }

    /// <summary>
    /// Called after the stack UI panel is created. It passes this grid's template and boss image to
    /// the panel's handler, then sets the panel's callback to null so the handler stops pointing
    /// back at this grid.
    /// </summary>
    private void _StageInfoLoad(GameObject uiObject, object[] paramData)
    {
        WorldMap_StageInfo_EventHandler eventHandler = uiObject.GetComponentInChildren<WorldMap_StageInfo_EventHandler>();
        if (eventHandler == null)
            return;

        eventHandler.STAGE_TEMPLATE = m_StageTemplate;
        eventHandler.SetBossImage(m_StageTemplate);

        BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_StageInfo_BasePanel, null);
    }



    #region 화면 재설정. InitView
    /// <summary>
    /// Hides every per-stage visual so Refresh can show only what the current template needs. It
    /// also runs on its own when Refresh returns early for a null template.
    /// </summary>
    public void InitView()
    {
        if (m_StageNameUI != null)
            m_StageNameUI.SetActive(false);

        //월드맵 보스스테이지
        if (m_BossGameObject != null)
            m_BossGameObject.SetActive(false);

        if (m_arrStarSprite != null)
        {
            for (int i = 0; i < m_arrStarSprite.Length; i++)
                m_arrStarSprite[i].gameObject.SetActive(false);
        }

        if (m_arrObjStageStar != null) for (int i = 0; i < m_arrObjStageStar.Length; i++) m_arrObjStageStar[i].gameObject.SetActive(false);

        if (m_StageEffect != null)
            m_StageEffect.SetActive(false);

        if (m_midtermReward != null)
            m_midtermReward.SelfObject.SetActive(false);

        if (m_StageFarming != null)
            m_StageFarming.InitView();
    }
    #endregion


    /// <summary>
    /// The straight icon is forced off on disable, even mid-play, so it is not left visible when
    /// the grid is enabled again.
    /// </summary>
    void OnDisable()
    {
        //플레이 중이라도 강제 오프
        if(m_straightIcon != null)
            m_straightIcon.SetActive(false);
    }

    /// <summary>
    /// Per-grid farming icons, set in the inspector through the Serializable attribute. At most one
    /// is visible at a time.
    /// </summary>
    [Serializable]
    public class StageFarming
    {
        public GameObject   ItemObject;
        public GameObject   StoneObject;
        public GameObject   GoldObject;
        public GameObject   ExpObject;

        public void Refresh(eStageTemplateFarming _eStageTemplateFarming)
        {
            // If any of the four objects is unassigned, Refresh changes nothing, including leaving
            // the earlier visible icon in place. Callers rely on the outer InitView to have hidden
            // them.
            if (ItemObject == null || StoneObject == null || GoldObject == null || ExpObject == null)
                return;

            InitView();

            // A farming value outside these four cases leaves all icons hidden after the InitView
            // call above.
            switch (_eStageTemplateFarming)
            {
                case eStageTemplateFarming.ITEM:        ItemObject.SetActive(true);  break;
                case eStageTemplateFarming.HAVANASTONE: StoneObject.SetActive(true); break;
                case eStageTemplateFarming.GOLD:        GoldObject.SetActive(true);  break;
                case eStageTemplateFarming.EXP:         ExpObject.SetActive(true);   break;
            }
        }

        public void InitView()
        {
            if (ItemObject != null)
                ItemObject.SetActive(false);

            if (StoneObject != null)
                StoneObject.SetActive(false);

            if (GoldObject != null)
                GoldObject.SetActive(false);

            if (ExpObject != null)
                ExpObject.SetActive(false);
        }
    }
}
