/*
 * Drives the end-of-stage result screen. Assigning ResultType collects the stage's rewards, clears
 * skills, pools and monsters, and starts either the victory or the defeat sequence as a coroutine.
 * Each sequence waits for the fade, loads and instantiates the end-setting scene object, and
 * places the surviving party on its marked positions with win or lose motions. It then reveals the
 * result panels and fills the gold, experience, clear time and character labels. Derived classes
 * can reuse the protected coroutines for the content-open notice, the first-reward and
 * additional-reward popups, the level-up effect and the auto-equip offer, which ranks new gear per
 * slot with a stat comparer. State passes through fields: SetResultUI builds the reward lists that
 * feed the gold counter, the exp refresh and the auto-equip scan both set maincharinstData, and
 * EndSocialMotion turns true once either sequence has finished.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

public class UI_GameResult_Base_EventHandler : CacheObject
{
    #region [ViewPortNormal]
    /// <summary>
    /// Parent result UI that owns the repeat-battle display. It is not serialized, so it must be
    /// assigned in code before _OpenContents runs, because that method calls InitRepeatUI on it
    /// before any null check.
    /// </summary>
    [NonSerialized]
    public GameResult_Base_EventHandler PARENT_RESULT_UI;

    public UIWidget m_ButtonWidget;
    public UITweener m_ButtonTweener;

    [SerializeField] protected GameObject m_ResultUIObject;
    [SerializeField] protected GameObject m_SucessObject;
    [SerializeField] protected GameObject m_FailObject;

    [SerializeField] protected GameObject m_SucessAniObject;
    [SerializeField] protected GameObject m_FailAniObject;
    [SerializeField] protected UI_GameResult_FactorView_EventHandler m_ResultFactorView = null;

    /// <summary>
    /// The Inspector value is replaced in Awake by the playing stage's type. The stage-type checks
    /// in the show sequences therefore follow the current stage.
    /// </summary>
    [SerializeField] protected eStageTemplateTypeData m_StageType = eStageTemplateTypeData.STAGE_TYPE_COUNT;

    /// <summary>
    /// Backing field for ResultType. The value NONE makes SetResultUI return without doing
    /// anything.
    /// </summary>
    protected eUIGameResultType m_ResultType;
    #endregion

    #region [ViewPortFail]
    [Header("[Fail Shortcut Event]")]
    [SerializeField] private List<UI_ContentsConditionChecker> m_listContentsChecker = new List<UI_ContentsConditionChecker>();
    [SerializeField] private List<GameObject> m_listOnButton = new List<GameObject>();
    [SerializeField] private List<GameObject> m_listOnDescObject = new List<GameObject>();
    [SerializeField] private List<UIToggle> m_listToggle = new List<UIToggle>();
    #endregion

    #region [CommonRefresh]
    [Header("[Common Refresh]")]
    [SerializeField] private UILabel m_EpisodeName;
    [SerializeField] protected UILabel m_StageIDLabel;
    [SerializeField] private UILabel m_ClearTimeLabel;
    [SerializeField] private UILabel m_TotalExpLabel;
    [SerializeField] private UILabel m_GoldLabel;
    [SerializeField] private UISprite m_MaincharacterIconSprite;
    [SerializeField] private UILabel m_UserLevelLabel;
    [SerializeField] private UILabel m_UserNameLabel;
    [SerializeField] private UIExpProgressAnimation m_UserExpProgress;
    [SerializeField] private GameObject m_BackGroundObject;
    /// <summary>
    /// Playing stage template, cached in Awake. CommonRefresh, _RefreshEXP and the world boss
    /// reward read names, the stage type and reward ids from it.
    /// </summary>
    private StageBaseTemplateData m_StageTemplate;
    /// <summary>
    /// Written by _RefreshEXP and shown by CommonRefresh. It keeps its previous value (0 at first)
    /// when the exp progress widget is not assigned, because _RefreshEXP returns before setting it.
    /// </summary>
    private int nMaincharacterLevel;
    #endregion

    #region [Box Ani]
    [Header("[Box Ani]")]
    [SerializeField] protected GameObject m_BoxObject;
    /// <summary>
    /// Delay before the reward box appears, in seconds. After it appears, the box stays for
    /// m_BoxMotionTime plus m_AfterBoxMotionTime.
    /// </summary>
    [SerializeField] protected float m_PreBoxMotionTime = 0.5f;
    [SerializeField] protected float m_BoxMotionTime = 3f;
    [SerializeField] protected float m_AfterBoxMotionTime = 0.5f;
    [SerializeField] private Animator m_Box_animator;
    #endregion

    #region [Contents Open]
    /// <summary>
    /// Set when _OpenContents finds newly opened contents. While it is true, StartShowRepeatUI does
    /// nothing, so the repeat UI is started only once, from _OpenContents.
    /// </summary>
    protected bool m_IsNewContent = false;
    #endregion

    #region [Repeat-Mission]
    /// <summary>
    /// Result of RepeatBattle.OnStageEnd, handed to the parent's repeat UI together with the stage
    /// type.
    /// </summary>
    protected eRepeatExitReason m_RepeatEndReason;
    #endregion

    #region [EquipNewItem Message-Box]
    [SerializeField] private GameObject m_AllLockObject;
    [Header("[AutoEquip]")]
    [SerializeField] private GameObject m_AutoEquipMessageObject;

    /// <summary>
    /// Rewards shown on the result screen, rebuilt by SetResultUI on each call. _RefreshGold sums
    /// the money entries from this list.
    /// </summary>
    protected List<ItemInstanceInfo> m_listItem = new List<ItemInstanceInfo>();
    /// <summary>
    /// ShowAutoEquip reads auto-equip candidates only from this list.
    /// </summary>
    protected List<ItemInstanceInfo> m_listGetItem = new List<ItemInstanceInfo>();
    /// <summary>
    /// Items are appended in SetResultUI, and the list is emptied only after the FirstRewardPopUp
    /// popup has closed.
    /// </summary>
    protected List<ItemInstanceInfo> m_FirstRewardItemList = new List<ItemInstanceInfo>();

    protected List<WorldMap_StageInfo_StageReward_GridItem_Eventhandler> m_ResultRewardGridItemList = new List<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();

    /// <summary>
    /// True when SetResultUI collected at least one reward item into m_listItem.
    /// </summary>
    private bool m_bGetItem = false;
    private bool m_bEndSocialMotion = false;
    private bool m_IsWaitFirstRewardPopUp = true;

    /// <summary>
    /// Best item per slot that is not already worn, filled by AutoEquipSortItem. The auto-equip
    /// popup shows this list, and PopupEvent_AutoEquip sends it to the server.
    /// </summary>
    List<ItemInstanceInfo> m_listAutoEquipedItemInstanceInfo = new List<ItemInstanceInfo>();
    /// <summary>
    /// Per-slot candidate buckets built by ShowAutoEquip. Boots go into the part bucket.
    /// </summary>
    List<ItemInstanceInfo> m_listWeaponItemInstanceInfo = new List<ItemInstanceInfo>();
    List<ItemInstanceInfo> m_listBodyItemInstanceInfo = new List<ItemInstanceInfo>();
    List<ItemInstanceInfo> m_listPartItemInstanceInfo = new List<ItemInstanceInfo>();
    List<ItemInstanceInfo> m_listHeadItemInstanceInfo = new List<ItemInstanceInfo>();
    List<ItemInstanceInfo> m_listNeckItemInstanceInfo = new List<ItemInstanceInfo>();
    List<ItemInstanceInfo> m_listRingItemInstanceInfo = new List<ItemInstanceInfo>();
    List<ItemInstanceInfo> m_listHavanaStoneItemInstanceInfo = new List<ItemInstanceInfo>();
    /// <summary>
    /// Items the main character currently wears. AutoEquipSortItem drops a slot's winner whose UUID
    /// matches one of these.
    /// </summary>
    List<ItemInstanceInfo> m_listEquipedItemInstanceInfo = new List<ItemInstanceInfo>();
    /// <summary>
    /// Sign the comparer returns when the first item ranks higher. With the default of -1, the
    /// better item sorts earlier, so a sorted bucket starts with its best item.
    /// </summary>
    protected int OrderValue = -1;
    /// <summary>
    /// Active ranking rule read by _SortAutoEquipComparer. AutoEquipSortItem sets it right before
    /// each Sort, so the comparer uses the rule of the slot being sorted.
    /// </summary>
    private eAutoEquipSortType m_eAutoEquipSortType = eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_DPS;
    #endregion

    /// <summary>
    /// Main character data, set from the selected tree index by ShowAutoEquip and _RefreshEXP. The
    /// equip request and its reply act on this character.
    /// </summary>
    CharacterInstanceData maincharinstData;

    /// <summary>
    /// Becomes true once the win or lose sequence has revealed its panels.
    /// </summary>
    public bool EndSocialMotion
    {
        get { return m_bEndSocialMotion; }
    }

    public eUIGameResultType ResultType
    {
        get { return m_ResultType; }
        // Assigning a value also runs SetResultUI, which clears the battle and starts a result
        // coroutine.
        set
        {
            m_ResultType = value;
            SetResultUI();
        }
    }

    /// <summary>
    /// Hides every result panel, the box, the background, the factor view and the buff icons, so
    /// the sequences can reveal them in order. It then caches the playing stage template, which
    /// must already be set because its type is read without a null check.
    /// </summary>
    protected virtual void Awake()
    {
        m_bEndSocialMotion = false;

        if (m_ResultUIObject != null)
        {
            m_ResultUIObject.SetActive(false);
        }
        if (m_SucessObject != null)
        {
            m_SucessObject.SetActive(false);
        }
        if (m_FailObject != null)
        {
            m_FailObject.SetActive(false);
        }
        if (m_SucessAniObject != null)
        {
            m_SucessAniObject.SetActive(false);
        }
        if (m_FailAniObject != null)
        {
            m_FailAniObject.SetActive(false);
        }
        if (m_ButtonWidget != null)
        {
            m_ButtonWidget.alpha = 0f;
        }
        if (m_BoxObject != null)
        {
            m_BoxObject.SetActive(false);
        }
        if (m_BackGroundObject != null)
        {
            m_BackGroundObject.SetActive(false);
        }
        if (m_ResultFactorView != null)
        {
            m_ResultFactorView.SelfObject.SetActive(false);
        }

        BuffActiveOnOff(m_HottimeType_1, false);
        BuffActiveOnOff(m_HottimeType_2, false);
        BuffActiveOnOff(m_HottimeType_4, false);

        BuffActiveOnOff(m_ItemBooster, false);
        BuffActiveOnOff(m_ExpBooster, false);

        m_StageTemplate = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        m_StageType = m_StageTemplate.STAGE_TYPE;
    }

    /// <summary>
    /// Collects rewards, cleans up the battle and starts the matching show coroutine. Only VICTORY
    /// and LOSE start a sequence; any other type that is not NONE gets the cleanup only.
    /// </summary>
    virtual protected void SetResultUI()
    {
        if (m_ResultType == eUIGameResultType.E_UI_GAME_RESULT_TYPE_NONE)
            return;

        // Restores normal speed and turns off time-scale control, so the result sequence plays at
        // 1x.
        BaseManager<OptionManager>.Instance.SetTimeScale(1f, true);
        BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = false;
        BaseManager<StateManager>.Instance.SetEndSetting = true;

        m_listItem.Clear();


        // Only items still in the NONE state are taken. All sources are filtered the same way, and
        // every source except the first rewards gets its template looked up here, because later
        // code reads Template.
        foreach (ItemInstanceInfo item in BaseManager<UserManager>.Instance.PlayStageInfo.m_listStageitem)
        {
            if (item.ItemState != eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE)
                continue;

            item.Template = BaseManager<ItemManager>.Instance.GetItemTemplate(item.TemplateID);
            m_listItem.Add(item);
        }

        // First rewards go into their own list for FirstRewardPopUp and are not added to
        // m_listItem.
        foreach (ItemInstanceInfo item in BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listStageFirstReward)
        {
            if (item.ItemState != eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE)
                continue;
            m_FirstRewardItemList.Add(item);
        }

        foreach (ItemInstanceInfo item in BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listGoblinReward)
        {
            if (item.ItemState != eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE)
                continue;

            item.Template = BaseManager<ItemManager>.Instance.GetItemTemplate(item.TemplateID);

            m_listItem.Add(item);
        }

        foreach (ItemInstanceInfo item in BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listStageReward)
        {
            if (item.ItemState != eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE)
                continue;

            item.Template = BaseManager<ItemManager>.Instance.GetItemTemplate(item.TemplateID);

            m_listItem.Add(item);
        }

        if (m_listItem.Count > 0)
        {
            m_bGetItem = true;
        }

        // Clears skills and pooled skill, board and effect objects, then disables every monster so
        // nothing keeps acting behind the result screen.
        BaseManager<CharacterManager>.Instance.MainCharacter.ClearAllSkill();
        BaseManager<SkillManager>.Instance.AllDespawnPoolData();
        BaseManager<BoardManager>.Instance.AllDespawnPoolData();
        BaseManager<EffectPoolManager>.Instance.AllDespawnData();
        BaseManager<SkillManager>.Instance.ClearSkill();

        List<HaObject> listMonster = BaseManager<HaObjectManager>.Instance.GetMonster();
        for (int i = 0; i < listMonster.Count; i++)
        {
            BaseObject.ThrowObject(listMonster[i], eThrowEventType.E_THROW_EVENT_TYPE_DISABLE);
        }
        
        if (m_ResultType == eUIGameResultType.E_UI_GAME_RESULT_TYPE_VICTORY)
        {
            StartCoroutine(_WinShow());
        }
        else if (m_ResultType == eUIGameResultType.E_UI_GAME_RESULT_TYPE_LOSE)
        {
            StartCoroutine(_LoseShow());
        }

        BaseManager<TriggerManager>.Instance.CLEAR_TRIGGER = true;
    }
    /// <summary>
    /// Victory sequence: waits for the fade, fades in, stages the end scene and pauses 2.5 seconds.
    /// It plays the reward box for stages other than arena PvP and goblin, then reveals the success
    /// panels.
    /// </summary>
    private IEnumerator _WinShow()
    {
        yield return Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.WaitFadeEnd());

        BaseManager<FadeManager>.Instance.FadeIn();

        // The end scene and character placement finish before the panels appear, so the party is
        // already posed when the UI shows.
        yield return StartCoroutine(LoadEndSetting(true));
        yield return new WaitForSeconds(2.5f);

        if (m_StageType != eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP && m_StageType != eStageTemplateTypeData.STAGE_TYPE_GOBLIN)
        {   
            if (m_BoxObject != null)
            {
                yield return new WaitForSeconds(m_PreBoxMotionTime);
                yield return StartCoroutine(_AnimateBox(m_BoxMotionTime));
            }
        }

        if (m_BackGroundObject != null)
        {
            m_BackGroundObject.SetActive(true);
        }

        if (m_SucessAniObject != null)
        {
            m_SucessAniObject.SetActive(true);
            
            // Stars are refreshed only for normal stages. The search for UI_Result_KeyEvent also
            // covers inactive children.
            if(m_StageType == eStageTemplateTypeData.STAGE_TYPE_NORMAL)
            {
                UI_Result_KeyEvent resultKeyEvent = m_SucessAniObject.GetComponentInChildren<UI_Result_KeyEvent>(true);
                if (resultKeyEvent != null)
                {
                    resultKeyEvent.STAGE_TEMPLATE = m_StageTemplate;
                    resultKeyEvent.UpdateStars();
                }
            }
        }
        if (m_ResultUIObject != null)
        {
            m_ResultUIObject.SetActive(true);
        }
        if (m_SucessObject != null)
        {
            m_SucessObject.SetActive(true);
        }
        // Arena PvP and goblin stages skip the common labels as well as the gold and exp
        // animations.
        if(m_StageType != eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP && m_StageType != eStageTemplateTypeData.STAGE_TYPE_GOBLIN)
            CommonRefresh();

        // Releases any outside code that polls EndSocialMotion.
        m_bEndSocialMotion = true;
        yield return null;
    }
    /// <summary>
    /// Defeat sequence: the same fade and end-scene staging with a shorter 2 second pause and no
    /// box. It then shows the fail panels and sets up the fail-shortcut entries.
    /// </summary>
    private IEnumerator _LoseShow()
    {
        yield return Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.WaitFadeEnd());

        BaseManager<FadeManager>.Instance.FadeIn();

        yield return StartCoroutine(LoadEndSetting(false));
        yield return new WaitForSeconds(2f);

        if (m_BackGroundObject != null)
        {
            m_BackGroundObject.SetActive(true);
        }

        if (m_FailAniObject != null)
        {
            m_FailAniObject.SetActive(true);
        }
        if (m_ResultUIObject != null)
        {
            m_ResultUIObject.SetActive(true);
        }
        if (m_FailObject != null)
        {
            m_FailObject.SetActive(true);
        }

        // bAllLock turns true at the first non-null checker whose IsOpenCondition returns true.
        // Later checkers are still refreshed and their descriptions hidden, but they are no longer
        // asked.
        bool bAllLock = false;
        for(int i = 0; i < m_listContentsChecker.Count; i++)
        {
            if (m_listContentsChecker[i] == null)
            {
                continue;
            }
            
            m_listContentsChecker[i].Refresh();

            // The description list may be shorter than the checker list; indexes with no entry are
            // skipped.
            if (m_listOnDescObject.Count > i && m_listOnDescObject[i] != null)
            {
                m_listOnDescObject[i].SetActive(false);
            }

            if (bAllLock == false)
            {
                bAllLock = m_listContentsChecker[i].IsOpenCondition();
            }
        }

        // The all-lock object is shown only when no checker reported its condition open. For
        // example, with three checkers that all return false it is shown, and a single true hides
        // it.
        if(m_AllLockObject != null)
        {
            m_AllLockObject.SetActive(bAllLock == false);
        }

        if (m_StageType != eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP && m_StageType != eStageTemplateTypeData.STAGE_TYPE_GOBLIN)
            CommonRefresh();

        m_bEndSocialMotion = true;

        yield return null;
    }

    /// <summary>
    /// Fills the shared result labels. Gold and exp run first because _RefreshEXP sets
    /// maincharinstData and nMaincharacterLevel, which the level label below reads.
    /// </summary>
    private void CommonRefresh()
    {
        _RefreshGold();
        _RefreshEXP();

        if (m_MaincharacterIconSprite != null)
        {
            // The icon comes from the character at the user's selected tree index, the same one
            // the exp refresh uses.
            int nTreeListIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
            CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nTreeListIndex);
            string iconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterData.CharacterTemplate, eCharacterInfoDataType.ICON);
            m_MaincharacterIconSprite.spriteName = iconName;
        }

        if(m_UserNameLabel != null)
        {
            m_UserNameLabel.text = BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME;
        }

        if (m_EpisodeName != null)
        {
            string stageName = m_StageTemplate.EPISODE_NAME;
            m_EpisodeName.text = BaseManager<StringTable>.Instance.GetString(stageName);
        }

        if (m_StageIDLabel != null)
        {
            string stageName = m_StageTemplate.STAGE_NAME;
            m_StageIDLabel.text = BaseManager<StringTable>.Instance.GetString(stageName);
        }

        if (m_ClearTimeLabel != null)
        {
            // Elapsed seconds become m:ss. For example, 125.7 gives minute 2 and second 125 % 60 =
            // 5, shown as 2:05. Minutes do not wrap into hours, so 3725 seconds shows 62:05.
            float fClearTime = BaseManager<UserManager>.Instance.PlayStageInfo.fElapsedTime;
            int minute = 0, second = 0;
            minute = (int)(fClearTime / 60f);
            second = (int)fClearTime % 60;

			string strClearTime = string.Format("{0:0}:{1:00}", minute, second);			
			m_ClearTimeLabel.text = strClearTime;
        }

        if (m_UserLevelLabel != null)
        {
            m_UserLevelLabel.text = nMaincharacterLevel.ToString();
        }
    }
    /// <summary>
    /// Turns on the exp or item booster icon for each active booster. Entries that are null or have
    /// AddTime 0 are skipped, and other categories show nothing. Awake hid both icons, so only a
    /// call here makes them visible.
    /// </summary>
    virtual protected void RefreshBooster()
    {
        foreach (KeyValuePair<string, BoosterInstanceData> booster in BaseManager<UserManager>.Instance.GetSelf().Booster_Instance_manager.DicBooster)
        {
            if (booster.Value == null)
                continue;
            if (booster.Value.AddTime == 0)
                continue;

            if (booster.Value.BoosterTemplate.CATEGORY == (int)eBoosterCategory.E_BOOSTER_CATEGORY_EXP)
            {
                BuffActiveOnOff(m_ExpBooster, true);
            }
            else if (booster.Value.BoosterTemplate.CATEGORY == (int)eBoosterCategory.E_BOOSTER_CATEGORY_ITEM)
            {
                BuffActiveOnOff(m_ItemBooster, true);
            }
        }
    }
    /// <summary>
    /// Shows the hot-time icons for the current hot time. With no key, no data or no effect list it
    /// returns and the icons stay hidden. Each effect key is mapped to a result type, and only the
    /// values 1, 2 and 4 turn on the object with the same suffix; other values are ignored.
    /// </summary>
    virtual protected void RefreshHotTime()
    {
        if (string.IsNullOrEmpty(BaseManager<HotTimeManager>.Instance.CurrentHotTimeKey) == true)
            return;

        HotTimeData hotTimeData = BaseManager<HotTimeManager>.Instance.GetHotTimeData(BaseManager<HotTimeManager>.Instance.CurrentHotTimeKey);
        if (hotTimeData == null)
            return;
        if (hotTimeData.EFFECT_TEMPLATE_KEY == null)
            return;

        for (int i = 0; i < hotTimeData.EFFECT_TEMPLATE_KEY.Count; ++i)
        {
            switch (BaseManager<HotTimeManager>.Instance.GetResultTypeKey(hotTimeData.EFFECT_TEMPLATE_KEY[i]))
            {
                case 1:
                    {
                        BuffActiveOnOff(m_HottimeType_1, true);
                    }
                    break;
                case 2:
                    {
                        BuffActiveOnOff(m_HottimeType_2, true);
                    }
                    break;
                case 4:
                    {
                        BuffActiveOnOff(m_HottimeType_4, true);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Hook for derived classes; the base version only waits one frame.
    /// </summary>
    virtual protected IEnumerator WaitSocialMotion()
    {
        yield return null;
    }

    private bool IsPrisonerRoom(StageBaseTemplateData stageTemplate)
    {
        return RepeatBattle.IsPrisonerRoom(stageTemplate);
    }
    /// <summary>
    /// Shows the reward box with its Blend parameter set to the number of rank conditions met. For
    /// example, 3 conditions of which 2 pass gives Blend 2.
    /// </summary>
    private IEnumerator _AnimateBox(float _showTime = 0)
    {
        StageBaseTemplateData clearStage = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        eStageTemplateTypeData stageType = clearStage.STAGE_TYPE;

        int score = 0;
        for (int i = 0; i < clearStage.RANK_CONDITION.Count; i++)
        {
            if (BaseManager<ConditionManager>.Instance.CheckCondition(clearStage.RANK_CONDITION[i]))
                score++;
        }

        // Infinity stages show the box only in prisoner rooms. Otherwise the box is hidden and the
        // whole wait is skipped.
        if (stageType == eStageTemplateTypeData.STAGE_TYPE_INFINITY || stageType == eStageTemplateTypeData.STAGE_TYPE_INFINITY_2)
        {
            if (IsPrisonerRoom(clearStage) == false)
            {
                m_BoxObject.SetActive(false);
                yield break;
            }
        }

        m_BoxObject.SetActive(true);

        if (m_Box_animator != null)
        {
            m_Box_animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), 1);
            m_Box_animator.SetFloat(HavanaGlobal.GetAnimatorStringToHash("Blend"), score);
        }
        
        // The box stays for _showTime plus m_AfterBoxMotionTime; with the defaults that is 3 + 0.5
        // = 3.5 seconds.
        yield return new WaitForSeconds(_showTime);
        yield return new WaitForSeconds(m_AfterBoxMotionTime);

        m_BoxObject.SetActive(false);
    }

    /// <summary>
    /// Opens the content-open UI when the manager reports new contents for the selected tree. Once
    /// the popup's callback fires, it starts the repeat UI itself; if nothing new opened, it ends
    /// without touching the repeat UI.
    /// </summary>
    protected IEnumerator _OpenContents()
    {
        bool isEndOpenContensAni = false;
        float elapsedTime = 0f;

        List<ContentsInfoData> listContentsInfoData = null;
        if (BaseManager<ContentsInfoManager>.Instance.GetNewOpenContents(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex, out listContentsInfoData, 1))
        {
            m_IsNewContent = true;

            PARENT_RESULT_UI.InitRepeatUI();
            BaseManager<UIManager>.Instance.OpenContentsOpenUI(listContentsInfoData, delegate
            {
                if (BaseManager<UITutorialManager>.Instance != null)
                    BaseManager<UITutorialManager>.Instance.IS_OpenContentsPopup = true;

                isEndOpenContensAni = true;
            }, PARENT_RESULT_UI);

            // Waits at most 6 seconds of unscaled time, so a zero or low time scale cannot stall
            // or stretch the wait.
            while (isEndOpenContensAni == false && elapsedTime < 6f)
            {
                elapsedTime += Time.unscaledDeltaTime;
                yield return null;
            }

            // On timeout the flag is cleared and the repeat UI is not started here, so a later
            // StartShowRepeatUI call can start it.
            if (elapsedTime >= 6f)
            {
                m_IsNewContent = false;
                yield break ;
            }

            if (PARENT_RESULT_UI != null)
            {
                m_RepeatEndReason = RepeatBattle.OnStageEnd(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate);
                PARENT_RESULT_UI.StartShowRepeatUI(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE,m_RepeatEndReason);
            }
        }
    }
    /// <summary>
    /// Starts the repeat UI unless _OpenContents has already taken over that step.
    /// </summary>
    public virtual void StartShowRepeatUI()
    {
        if (m_IsNewContent == false && PARENT_RESULT_UI != null)
        {
            m_RepeatEndReason = RepeatBattle.OnStageEnd(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate);
            PARENT_RESULT_UI.StartShowRepeatUI(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE, m_RepeatEndReason);
        }
    }
    protected IEnumerator _ShowEmergenceRaidDirectionPrefab()
    {
        yield return StartCoroutine(BaseManager<UIManager>.Instance.ShowDiscoverEmergenceRaidEffect());
    }

    /// <summary>
    /// Shows the first-reward popup with m_FirstRewardItemList and polls each frame until its close
    /// callback, EndWaitFirstRewardPopUp, clears the wait flag. The list is emptied only after
    /// that.
    /// </summary>
    protected IEnumerator FirstRewardPopUp()
    {
        m_IsWaitFirstRewardPopUp = true;
        BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_FirstReward_Item, m_FirstRewardItemList, EndWaitFirstRewardPopUp);

        while (m_IsWaitFirstRewardPopUp == true)
        {
            yield return null;
        }

        m_FirstRewardItemList.Clear();

        yield break;
    }

    /// <summary>
    /// Close callback for the first-reward popup; without it, FirstRewardPopUp never finishes.
    /// </summary>
    public void EndWaitFirstRewardPopUp()
    {
        m_IsWaitFirstRewardPopUp = false;
    }

    #region [Show AutoEquipUI]
    /// <summary>
    /// Shows the level-up effect only when account level rose during the stage. It uses the first
    /// ACCOUNT_LEVEL grow template, and the recovery gained is summed over each level from
    /// prselnoVex up to curLevel-1.
    /// </summary>
    virtual protected IEnumerator ShowLevelUpUI()
    {
        int prselnoVex = StageState.LevelAtStart;
        int curLevel = BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel();

        if (curLevel <= prselnoVex)
            yield break;

        // Only the first entry the dictionary enumerates is used.
        Dictionary<int, DailyGrowTemplate> accountDic = GrowTable.GetDailyTypeDic(eDailyItemGrowFactorType.ACCOUNT_LEVEL);
        DailyGrowTemplate dTmplt = null;
        foreach (var item in accountDic)
        {
            dTmplt = item.Value;
            break;
        }

        if (dTmplt == null)
            yield break;

        // The grow counts at the old and new level are passed to the effect together with the
        // summed recovery.
        int prevMax = dTmplt.GetGrowCount(prselnoVex);
        int curMax = dTmplt.GetGrowCount(curLevel);

        int changedVal = 0;
        for (int i = prselnoVex; i < curLevel; i++)
        {
            changedVal += dTmplt.GetRecoveryAmount(i);
        }

        stLvlEffect stData = new stLvlEffect(prselnoVex, curLevel, prevMax, curMax, changedVal);
        yield return StartCoroutine(BaseManager<UIManager>.Instance.ShowLevelUPEffect(stData));
    }

    /// popup
    public void PopupEvent_AutoEquip()
    {
        if (maincharinstData != null)
        {
            BaseManager<NetworkManager>.Instance.SendEquipItemList(maincharinstData, m_listAutoEquipedItemInstanceInfo, this, "OnRecvEquipItemList");
        }
    }
    /// <summary>
    /// Handles the equip reply. It stops unless the data is a JSONObject and the last packet result
    /// is success, then reads the DELETE uuid list under ITEM_MANY_UPDATE.
    /// </summary>
    private void OnRecvEquipItemList(object objectData)
    {
        JSONObject jsonData = objectData as JSONObject;
        if (jsonData == null)
            return;

        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
            return;

        JSONObject updateList = JSONDataStruct.GetDataObject(jsonData, "ITEM_MANY_UPDATE") as JSONObject;
        if (updateList == null)
            return;

        List<string> deleteList = JSONDataStruct.GetDataArrayString(updateList, "DELETE");

        HaObject targetObject = BaseManager<HaObjectManager>.Instance.GetObject(maincharinstData.UUID);
        if(targetObject != null && deleteList != null)
        {
            // For each uuid, an item the character still holds in a part slot is thrown as a used
            // item with Temp_Bool1 true. Otherwise a detach event is thrown with a null item.
            for (int i = 0; i < deleteList.Count; i++)
            {
                ItemInstanceInfo itemInstInfo = maincharinstData.GetPartItem(deleteList[i].ToString());
                stGetCustomData customdata = new stGetCustomData();
                if (itemInstInfo != null)
                {
                    customdata.Temp_Object1 = itemInstInfo;
                    customdata.Temp_Bool1 = true;
                    BaseObject.ThrowObject(targetObject, eThrowEventType.E_THROW_EVENT_TYPE_USE_ITEM, customdata);
                }
                else
                {
                    customdata.Temp_Object1 = itemInstInfo;
                    BaseObject.ThrowObject(targetObject, eThrowEventType.E_THROW_EVENT_TYPE_DETACH_EQUIP_ITEM_BY_INSTANCE, customdata);
                }
            }

            // The sound and the answer popup run only when both the character object and the
            // delete list exist.
            HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Equipment_Put_On.ToString());

            string volatileString = ePopupMessageValue.STRING_EQUIP_NEW_ITEM_ANSWER.ToString();
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(volatileString), null);
        }
    }

    public void ExitWindow()
    {

    }

    /// <summary>
    /// Builds the per-slot winners, then shows the equip offer only when a bucket is non-empty, at
    /// least one winner is not already worn, and the popup prefab is set.
    /// </summary>
    protected IEnumerator _AutoEquipMessage()
    {
        ShowAutoEquip();

        // _IsHaveEquipItem alone would pass whenever any slot has worn gear, because
        // AutoEquipSortItem adds each slot's current item to its bucket; the count of new winners
        // is what decides.
        if (_IsHaveEquipItem() == true && m_listAutoEquipedItemInstanceInfo.Count != 0 && m_AutoEquipMessageObject != null)
        {
            GameObject messagePopup = NGUITools.AddChild(null, m_AutoEquipMessageObject);
            if (messagePopup == null)
                yield break;

            MessageBox_EventHandler meessageEvnetHandler = messagePopup.GetComponent<MessageBox_EventHandler>();
            if (meessageEvnetHandler != null)
            {
                string title = BaseManager<StringTable>.Instance.GetString(ePopupMessageValue.STRING_EQUIP_NEW_ITEM_TITLE.ToString());
                meessageEvnetHandler.SetTitle(title);

                string message = BaseManager<StringTable>.Instance.GetString(ePopupMessageValue.STRING_EQUIP_NEW_ITEM_ASK.ToString());
                meessageEvnetHandler.SetText(message);

                meessageEvnetHandler.RefreshGridItem(m_listAutoEquipedItemInstanceInfo);
                meessageEvnetHandler.OKButtonEvent(this, "PopupEvent_AutoEquip", true, eMessageBoxExitMode.OnClickDestroy);
                meessageEvnetHandler.CancelButtonEvent(this, "ExitWindow", true, eMessageBoxExitMode.OnClickDestroy);
            }

            // Waits until the popup is destroyed or deactivated, which its OK and Cancel buttons
            // do through OnClickDestroy.
            while (true)
            {
                if (null == messagePopup || false == messagePopup.activeSelf)
                    yield break;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Sorts reward items into slot buckets for the main character. An item is kept only if its
    /// template passes the class check and is not ONLY_MASTER. Each kept item goes into the bucket
    /// for its sub type, and other sub types are dropped.
    /// </summary>
    void ShowAutoEquip()
    {
        int index = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
        maincharinstData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(index);
        if (maincharinstData == null)
            return;

        m_listWeaponItemInstanceInfo.Clear();
        m_listBodyItemInstanceInfo.Clear();
        m_listPartItemInstanceInfo.Clear();
        m_listHeadItemInstanceInfo.Clear();
        m_listNeckItemInstanceInfo.Clear();
        m_listRingItemInstanceInfo.Clear();
        m_listHavanaStoneItemInstanceInfo.Clear();
        m_listAutoEquipedItemInstanceInfo.Clear();

        m_listEquipedItemInstanceInfo = maincharinstData.ListItemInfo;

        List<ItemInstanceInfo> itemlist = m_listGetItem;
        for (int i = 0; i < itemlist.Count; i++)
        {
            ItemInstanceInfo itemData = itemlist[i];
            int characterClass = maincharinstData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);


            if (itemData.Template.ClassCheck((eCharacterClass)characterClass) == false)
                continue;

            if (itemData.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON
                && itemData.Template.RestrictCategory != eItemRestrictCategory.ONLY_MASTER)
            {
                m_listWeaponItemInstanceInfo.Add(itemData);
            }
            if (itemData.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY
                && itemData.Template.RestrictCategory != eItemRestrictCategory.ONLY_MASTER)
            {
                m_listBodyItemInstanceInfo.Add(itemData);
            }
            if (itemData.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS
                && itemData.Template.RestrictCategory != eItemRestrictCategory.ONLY_MASTER)
            {
                m_listPartItemInstanceInfo.Add(itemData);
            }
            if (itemData.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD
                && itemData.Template.RestrictCategory != eItemRestrictCategory.ONLY_MASTER)
            {
                m_listHeadItemInstanceInfo.Add(itemData);
            }
            if (itemData.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK
                && itemData.Template.RestrictCategory != eItemRestrictCategory.ONLY_MASTER)
            {
                m_listNeckItemInstanceInfo.Add(itemData);
            }
            if (itemData.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING
                && itemData.Template.RestrictCategory != eItemRestrictCategory.ONLY_MASTER)
            {
                m_listRingItemInstanceInfo.Add(itemData);
            }
            if (itemData.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE
                && itemData.Template.RestrictCategory != eItemRestrictCategory.ONLY_MASTER)
            {
                m_listHavanaStoneItemInstanceInfo.Add(itemData);
            }
        }

        // Each call picks the best item for one slot; boots use the PARTS rule.
        AutoEquipSortItem(m_listWeaponItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_WEAPON, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
        AutoEquipSortItem(m_listBodyItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_BODY, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY);
        AutoEquipSortItem(m_listPartItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_PARTS, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);
        AutoEquipSortItem(m_listHeadItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HEAD, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD);
        AutoEquipSortItem(m_listNeckItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_NECK, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK);
        AutoEquipSortItem(m_listRingItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_RING, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING);
        AutoEquipSortItem(m_listHavanaStoneItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HAVANASTONE, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);

    }
    /// <summary>
    /// Adds the slot's current item to the candidates so new gear must beat it, sorts best first
    /// and takes the top item. Returns null when the bucket is empty or the top item's UUID matches
    /// any worn item; otherwise the top item is also added to m_listAutoEquipedItemInstanceInfo.
    /// For example, a new sword weaker than the worn one sorts second, the worn sword wins, and
    /// nothing is offered.
    /// </summary>
    ItemInstanceInfo AutoEquipSortItem(List<ItemInstanceInfo> Itemlist, eAutoEquipSortType SortType, eItemSubTypeData SubType)
    {
        ItemInstanceInfo itemInfo = new ItemInstanceInfo();
        // Must be set before Sort, because the comparer reads this field.
        m_eAutoEquipSortType = SortType;

        ItemInstanceInfo currentItem = maincharinstData.GetPartItem(SubType);
        if (currentItem != null && false == Itemlist.Contains(currentItem))
        {
            Itemlist.Add(currentItem);
        }

        Itemlist.Sort(_SortAutoEquipComparer);

        if (Itemlist.Count != 0)
        {
            itemInfo = Itemlist[0];
        }
        else
        {
            itemInfo = null;
        }

        if (m_listEquipedItemInstanceInfo != null)
        {
            if (m_listEquipedItemInstanceInfo.Count != 0)
            {
                for (int i = 0; i < m_listEquipedItemInstanceInfo.Count; i++)
                {
                    if (itemInfo == null) 
                        break;

                    if (m_listEquipedItemInstanceInfo[i].UUID == itemInfo.UUID)
                    {
                        return null;
                    }
                }
            }
        }

        if (itemInfo != null)
        {
            m_listAutoEquipedItemInstanceInfo.Add(itemInfo);
        }
        return itemInfo;
    }

    /// <summary>
    /// True when any slot bucket holds at least one item, including a worn item added during
    /// sorting.
    /// </summary>
    bool _IsHaveEquipItem()
    {
        if (m_listWeaponItemInstanceInfo.Count == 0
            && m_listBodyItemInstanceInfo.Count == 0
            && m_listPartItemInstanceInfo.Count == 0
            && m_listHeadItemInstanceInfo.Count == 0
            && m_listNeckItemInstanceInfo.Count == 0
            && m_listRingItemInstanceInfo.Count == 0
            && m_listHavanaStoneItemInstanceInfo.Count == 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Ranks two items by the active slot rule, then by sub stat. It returns OrderValue when Data1
    /// ranks higher and -OrderValue when lower, and 0 when both measures are equal or both
    /// arguments are the same object.
    /// </summary>
    protected int _SortAutoEquipComparer(ItemInstanceInfo Data1, ItemInstanceInfo Data2)
    {
        if (Data1 == Data2)
        {
            return 0;
        }
        else
        {
            int orderValue = OrderValue;

            GrowTemplateData Data1_Normal = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
            GrowTemplateData Data2_Normal = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
            GrowTemplateData Data1_Level = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
            GrowTemplateData Data2_Level = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
            GrowTemplateData Data1_Reinforce = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
            GrowTemplateData Data2_Reinforce = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);

            // Final attack is (normal + level base damage) scaled by the reinforce percent. For
            // example, 100 + 20 with reinforce 10 gives 120 × 1.1 = 132. Final defense uses the
            // same form with base defense.
            float Data1_FinalAtk = (Data1_Normal.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + Data1_Level.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)) * (1 + 0.01f * Data1_Reinforce.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE));
            float Data2_FinalAtk = (Data2_Normal.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + Data2_Level.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)) * (1 + 0.01f * Data2_Reinforce.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE));
            float Data1_FinalDef = (Data1_Normal.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + Data1_Level.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1 + 0.01f * Data1_Reinforce.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE));
            float Data2_FinalDef = (Data2_Normal.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + Data2_Level.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1 + 0.01f * Data2_Reinforce.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE));
            
            float Data1_StatValue = 0f;
            float Data2_StatValue = 0f;
            switch (m_eAutoEquipSortType)
            {
                case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_DPS:
                    Data1_StatValue = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, Data1.ITEM_GROWTEMPLATE);
                    Data2_StatValue = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, Data2.ITEM_GROWTEMPLATE);
                    // DPS, ATTACK, DEFFENCE and BATTLE compare truncated ints, so 132.9 and 132.1
                    // tie and fall through to the sub stat.
                    if ((int)Data1_StatValue > (int)Data2_StatValue)
                        return orderValue;
                    else if ((int)Data1_StatValue < (int)Data2_StatValue)
                        return -orderValue;
                    break;

                case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_ATTACK:
                    Data1_StatValue = Data1_FinalAtk;
                    Data2_StatValue = Data2_FinalAtk;
                    if ((int)Data1_StatValue > (int)Data2_StatValue)
                        return orderValue;
                    else if ((int)Data1_StatValue < (int)Data2_StatValue)
                        return -orderValue;
                    break;

                case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_DEFFENCE:
                    Data1_StatValue = Data1_FinalDef;
                    Data2_StatValue = Data2_FinalDef;
                    if ((int)Data1_StatValue > (int)Data2_StatValue)
                        return orderValue;
                    else if ((int)Data1_StatValue < (int)Data2_StatValue)
                        return -orderValue;
                    break;

                // BATTLE adds the first normal grow value to the reinforce value of the same
                // status type. If either item has no normal values, both scores stay 0 and tie.
                case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_BATTLE:
                    if (Data1_Normal.VALUES.Count > 0 && Data2_Normal.VALUES.Count > 0)
                    {
                        stGrowValue growValue_1 = Data1_Normal.VALUES[0];
                        stGrowValue growValue_2 = Data2_Normal.VALUES[0];

                        float reinforceValue_stat_1 = Data1_Reinforce.GetValue(growValue_1.statusType);
                        float reinforceValue_stat_2 = Data2_Reinforce.GetValue(growValue_2.statusType);

                        Data1_StatValue = growValue_1.fValue + reinforceValue_stat_1;
                        Data2_StatValue = growValue_2.fValue + reinforceValue_stat_2;
                    }

                    if ((int)Data1_StatValue > (int)Data2_StatValue)
                        return orderValue;
                    else if ((int)Data1_StatValue < (int)Data2_StatValue)
                        return -orderValue;
                    break;
                case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_WEAPON:
                    // Weapon score multiplies final attack by (1 + attack speed %) and by (1 +
                    // crit % × crit damage %). For example, 132 with speed 10, crit 20 and crit
                    // damage 150 gives 132 × 1.1 × 1.3 = 188.76.
                    Data1_StatValue = Data1_FinalAtk * (1 + (Data1_Normal.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED) + Data1_Level.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED)) * 0.01f) * (1 + (Data1_Normal.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI) + Data1_Level.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI)) * 0.01f * (Data1_Normal.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE) + Data1_Level.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE)) * 0.01f);
                    Data2_StatValue = Data2_FinalAtk * (1 + (Data2_Normal.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED) + Data2_Level.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED)) * 0.01f) * (1 + (Data2_Normal.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI) + Data2_Level.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI)) * 0.01f * (Data2_Normal.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE) + Data2_Level.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE)) * 0.01f);
                    if (Data1_StatValue > Data2_StatValue)
                        return orderValue;
                    else if (Data1_StatValue < Data2_StatValue)
                        return -orderValue;
                    break;
                case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_BODY:
                    // Body score is final defense × (HP / 100) × (1 + CC resist %). HP has no 1 +
                    // offset, so an item with 0 HP scores 0.
                    Data1_StatValue = Data1_FinalDef * ((Data1_Normal.GetValue(eGrowStatusType.ITEM_BASE_HP) + Data1_Level.GetValue(eGrowStatusType.ITEM_BASE_HP)) * 0.01f) * (1 + (Data1_Normal.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) + Data1_Level.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)) * 0.01f);
                    Data2_StatValue = Data2_FinalDef * ((Data2_Normal.GetValue(eGrowStatusType.ITEM_BASE_HP) + Data2_Level.GetValue(eGrowStatusType.ITEM_BASE_HP)) * 0.01f) * (1 + (Data2_Normal.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) + Data2_Level.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)) * 0.01f);
                    if (Data1_StatValue > Data2_StatValue)
                        return orderValue;
                    else if (Data1_StatValue < Data2_StatValue)
                        return -orderValue;
                    break;
                case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HEAD:
                    // Head scales final defense by the ENHANCE_PER_ATK percent; parts below use
                    // the evade percent the same way.
                    Data1_StatValue = Data1_FinalDef * (1 + (Data1_Normal.GetValue(eGrowStatusType.ENHANCE_PER_ATK) + Data1_Level.GetValue(eGrowStatusType.ENHANCE_PER_ATK)) * 0.01f);
                    Data2_StatValue = Data2_FinalDef * (1 + (Data2_Normal.GetValue(eGrowStatusType.ENHANCE_PER_ATK) + Data2_Level.GetValue(eGrowStatusType.ENHANCE_PER_ATK)) * 0.01f);
                    if (Data1_StatValue > Data2_StatValue)
                        return orderValue;
                    else if (Data1_StatValue < Data2_StatValue)
                        return -orderValue;
                    break;
                case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_PARTS:
                    Data1_StatValue = Data1_FinalDef * (1 + (Data1_Normal.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE) + Data1_Level.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE)) * 0.01f);
                    Data2_StatValue = Data2_FinalDef * (1 + (Data2_Normal.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE) + Data2_Level.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE)) * 0.01f);
                    if (Data1_StatValue > Data2_StatValue)
                        return orderValue;
                    else if (Data1_StatValue < Data2_StatValue)
                        return -orderValue;
                    break;
                // Ring ranks by final attack alone, and neck by final defense alone.
                case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_RING:
                    Data1_StatValue = Data1_FinalAtk;
                    Data2_StatValue = Data2_FinalAtk;
                    if (Data1_StatValue > Data2_StatValue)
                        return orderValue;
                    else if (Data1_StatValue < Data2_StatValue)
                        return -orderValue;
                    break;
                case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_NECK:
                    Data1_StatValue = Data1_FinalDef;
                    Data2_StatValue = Data2_FinalDef;
                    if (Data1_StatValue > Data2_StatValue)
                        return orderValue;
                    else if (Data1_StatValue < Data2_StatValue)
                        return -orderValue;
                    break;
                case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HAVANASTONE:
                    // Havana stones are ranked by the formula table's AUTO_EQUIP_HAVANASTONE stat,
                    // compared as floats.
                    Data1_StatValue = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.AUTO_EQUIP_HAVANASTONE, Data1.ITEM_GROWTEMPLATE);
                    Data2_StatValue = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.AUTO_EQUIP_HAVANASTONE, Data2.ITEM_GROWTEMPLATE);
                    if (Data1_StatValue > Data2_StatValue)
                        return orderValue;
                    else if (Data1_StatValue < Data2_StatValue)
                        return -orderValue;
                    break;
            }

            // Tie-breaker for every rule: the item manager's sub stat value, compared as floats.
            float data1_SubStatValue = BaseManager<ItemManager>.Instance.GetSubStatValue(Data1, Data1.ITEM_GROWTEMPLATE);
            float data2_SubStatValue = BaseManager<ItemManager>.Instance.GetSubStatValue(Data2, Data2.ITEM_GROWTEMPLATE);
            if (data1_SubStatValue > data2_SubStatValue)
                return orderValue;
            else if (data1_SubStatValue < data2_SubStatValue)
                return -orderValue;
        }
        return 0;
    }
    #endregion

    /// <summary>
    /// Loads the stage's end-setting prefab named by END_SPAWN_ID from the end_setting bundle,
    /// checking at each frame end until it is done, then instantiates it and positions the party. A
    /// null operation skips the whole end scene.
    /// </summary>
    private IEnumerator LoadEndSetting(bool bWin)
    {
        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("end_setting", BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.END_SPAWN_ID, typeof(GameObject));
        if (operation == null)
            yield break ;

        while (operation.IsDone() == false)
        {
            yield return new WaitForEndOfFrame();
        }

        // The camera switches to maximum distance before the scene object is created.
        CameraController.Instance.CAMERA_DISTANCE_MODE = eCameraDistanceMode.CAMERA_DISTANCE_MAX;

        GameObject endSpawnObject = operation.GetAsset<GameObject>();
        endSpawnObject = Instantiate<GameObject>(endSpawnObject);

        // The bundle is unloaded only after the instance has been created.
        AssetBundleManager.UnloadAssetBundle("end_setting");
        
        _SetEndPositionCharacters(endSpawnObject, bWin);
    }

    /// <summary>
    /// Places the party in the end scene. The first character of the main swap goes to slot 0 and
    /// is revived if dead, then living sub characters fill the following slots.
    /// </summary>
    protected void _SetEndPositionCharacters(GameObject endSpawnObject, bool bWin)
    {
        EndPosition_EventHandler endHandler = endSpawnObject.GetComponent<EndPosition_EventHandler>();
        BaseSwapCharacter mainSwap = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

        BaseManager<HaObjectManager>.Instance.Despawn_All_HaObject_Effect();

        if(CameraController.Instance != null && CameraController.Instance.GetCamera() != null)
        {
            RenderSettings.skybox = BaseManager<UIManager>.Instance.GameSceneSkyBoxMaterial;
            CameraController.Instance.GetCamera().backgroundColor = BaseManager<UIManager>.Instance.EpCameraBackGroundColor;
        }

        if (endHandler != null && mainSwap != null)
        {
            // Nothing is placed and no BGM starts unless the prefab has an
            // EndPosition_EventHandler and the main swap exists.
            endHandler.CallTrigger();

            List<GameCharacter> characterList = mainSwap.GetCharacterArray();
            int characterIndex = 0;

            GameCharacter characterTemp = null;

            if(bWin)
            {
                StartCoroutine(BaseManager<StateManager>.Instance.PlayWinBGM());
            }
            else
            {
                StartCoroutine(BaseManager<StateManager>.Instance.PlayLoseBGM());
            }


            if (characterList.Count > 0)
            {
                characterTemp = characterList[0];
                if (characterTemp != null)
                {
                    if (characterTemp.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                    {
                        // A dead main character is revived, set active, and given its stored max
                        // HP when that value exists.
                        mainSwap.MainCharacterDie(characterTemp, false, false);
                        characterTemp.SetState(eBaseObjectState.E_OBJECT_STATE_ACTIVE);

                        int? maxHp = (int?)characterTemp.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
                        if (maxHp != null)
                        {
                            stGetCustomData customData = new stGetCustomData();
                            customData.Temp_Int1 = maxHp.Value;
                            BaseObject.ThrowObject(characterTemp.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, customData);
                        }
                    }
                }
                // Cancels any skill the first character was using before it is moved.
                BaseObject.ThrowObject(characterTemp.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILLCANCEL);

                _SetEndPosition(endHandler, characterTemp, characterIndex, bWin);
                ++characterIndex;
            }

            // Dead sub characters are skipped and do not use up a slot. For example, subs [alive,
            // dead, alive] take indexes 1 and 2.
            BaseObject[] subCharacterArray = mainSwap.GetSubCharacter();
            mainSwap.RenderEnable();
            if (subCharacterArray != null)
            {
                for (int i = 0; i < subCharacterArray.Length; ++i)
                {
                    BaseObject target = subCharacterArray[i];
                    if (target == null)
                        continue;
                    if (target.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                        continue;

                    _SetEndPosition(endHandler, target as GameCharacter, characterIndex, bWin);
                    ++characterIndex;
                }
            }
        }
    }
    /// <summary>
    /// Moves one character to its end position and queues its end-of-battle motion. Indexes 0 to 6
    /// map to POSITION_1 through POSITION_7. Index 7 or higher, a null character or one without a
    /// movable returns early, and indexes 1 to 6 skip the warp when their position is unset.
    /// </summary>
    protected void _SetEndPosition(EndPosition_EventHandler eventHandler, GameCharacter gameCharacter, int index, bool bWin)
    {
        if (index >= 7)
            return;
        if (gameCharacter == null)
            return;

        BaseMove baseMove = gameCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
        if (baseMove == null)
            return;

        // Movement is stopped and the character revived before it is warped.
        baseMove.MoveActive(false);
        gameCharacter.RevivalRun();

        BaseManager<BoardManager>.Instance.Clear();
        stGetCustomData customData = new stGetCustomData();

        // Inactive characters are enabled first, so they appear at their end position.
        if (gameCharacter.SelfObject.activeSelf == false)
        {
            customData.Temp_Bool1 = false;
            BaseObject.ThrowObject(gameCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_ENABLE, customData);
        }
        switch (index)
        {
            case 0:
                baseMove.Warp(eventHandler.POSITION_1.position);
                gameCharacter.SelfTransform.localRotation = eventHandler.POSITION_1.rotation;
                break;

            case 1:
                if (eventHandler.POSITION_2 != null)
                {
                    baseMove.Warp(eventHandler.POSITION_2.position);
                    gameCharacter.SelfTransform.localRotation = eventHandler.POSITION_2.rotation;
                }
                break;

            case 2:
                if (eventHandler.POSITION_3 != null)
                {
                    baseMove.Warp(eventHandler.POSITION_3.position);
                    gameCharacter.SelfTransform.localRotation = eventHandler.POSITION_3.rotation;
                }
                break;

            case 3:
                if (eventHandler.POSITION_4 != null)
                {
                    baseMove.Warp(eventHandler.POSITION_4.position);
                    gameCharacter.SelfTransform.localRotation = eventHandler.POSITION_4.rotation;
                }
                break;

            case 4:
                if (eventHandler.POSITION_5 != null)
                {
                    baseMove.Warp(eventHandler.POSITION_5.position);
                    gameCharacter.SelfTransform.localRotation = eventHandler.POSITION_5.rotation;
                }
                break;

            case 5:
                if (eventHandler.POSITION_6 != null)
                {
                    baseMove.Warp(eventHandler.POSITION_6.position);
                    gameCharacter.SelfTransform.localRotation = eventHandler.POSITION_6.rotation;
                }
                break;

            case 6:
                if (eventHandler.POSITION_7 != null)
                {
                    baseMove.Warp(eventHandler.POSITION_7.position);
                    gameCharacter.SelfTransform.localRotation = eventHandler.POSITION_7.rotation;
                }
                break;
        }

        // The same customData is reused: Temp_Bool1 is now true for both throws below, and
        // Temp_Int1 is 1 for the crowd-control init.
        customData.Temp_Bool1 = true;
        BaseObject.ThrowObject(gameCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DISABLE_TARGET_OBJECT, customData);
        customData.Temp_Int1 = 1;
        BaseObject.ThrowObject(gameCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_CROWD_CONTROL_INIT, customData);

        // The AI queue becomes idle followed by the end motion, with auto play disabled. On a loss
        // every character gets a social motion with Temp_Int1 101 and EndSettingIdle set. On a win
        // the main category gets the WIN status, and the others get a social motion with Temp_Int1
        // 1201.
        BaseAI ai = gameCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
        if(ai != null)
        {
            ai.ClearNextAI();
            ai.AddNextAI(eAIStatus.E_AI_STATUS_IDLE);

            ai.m_autoType = eAIAutoType.E_AI_AUTO_DISABLE;
            if (bWin == false)
            {
                ai.EndSettingIdle = true;
                stGetCustomData customData_social = new stGetCustomData();
                customData_social.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_NORMAL;
                customData_social.Temp_Int1 = 101;
                customData_social.Temp_Object2 = null;
                ai.AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, customData_social);
            }
            else
            {
                if (gameCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
                {
                    ai.AddNextAI(eAIStatus.E_AI_STATUS_WIN);
                }
                else
                {
                    stGetCustomData customData2 = new stGetCustomData();
                    customData2.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_NORMAL;
                    customData2.Temp_Int1 = 1201;
                    customData2.Temp_Object2 = null;
                    ai.AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, customData2);
                }
            }
        }
    }
    #region [Buff UI]
    [Header("[HotTime UI]")]
    [SerializeField] private GameObject m_HottimeType_1;
    [SerializeField] private GameObject m_HottimeType_2;
    [SerializeField] private GameObject m_HottimeType_4;

    [Header("[HotTime UI]")]
    [SerializeField] private GameObject m_ExpBooster;
    [SerializeField] private GameObject m_ItemBooster;

    /// <summary>
    /// Null-safe SetActive used for the optional buff icons.
    /// </summary>
    protected void BuffActiveOnOff(GameObject _object, bool bActive = false)
    {
        if (_object == null)
            return ;

        _object.SetActive(bActive);
    }
    #endregion

    #region [ExpProgress]
    /// <summary>
    /// Plays the exp bar from the backed-up pre-stage exp to the current exp, and writes the
    /// gained-exp label.
    /// </summary>
    private void _RefreshEXP()
    {
        if (m_UserExpProgress == null)
            return;

        // 메인 캐릭터 레벨 정보
        int index = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
        maincharinstData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(index);
        nMaincharacterLevel = maincharinstData.LEVEL;

        #region Calc insEXP
        long totalexp = maincharinstData.EXP;
        long curExp = maincharinstData.GET_BACK_UP_EXP;

        int preTotalLevel = maincharinstData.LEVEL_DATA.GetLevel(curExp);
        long preNextLevelRestExp = maincharinstData.LEVEL_DATA.GetNextLevelRestExp(curExp);
        long preNextLevelTableExp = maincharinstData.LEVEL_DATA.GetNextLevelRestExpByLevel(preTotalLevel);

        // Fraction of the current level already filled before the stage, measured from the
        // backed-up exp. For example, with 1000 exp needed for the level and 400 still remaining,
        // the value is (1000-400)/1000 = 0.6.
        // A zero table value counts as a full bar, as at max level below.
        double dRestExpPre = (0 == preNextLevelTableExp) ? 1.0 : (double)(preNextLevelTableExp - preNextLevelRestExp) / (double)preNextLevelTableExp;
        
        int curTotalLevel = maincharinstData.LEVEL_DATA.GetLevel(totalexp);
        long curNextLevelRestExp = maincharinstData.LEVEL_DATA.GetNextLevelRestExp(totalexp);
        long curNextLevelTableExp = maincharinstData.LEVEL_DATA.GetNextLevelRestExpByLevel(curTotalLevel);

        double dRestExpBonus = 0f;

        // The gain is measured in bars: current fill minus the pre-stage fill plus the levels
        // crossed. For example, 0.6 full at level 3 and 0.25 at level 4 gives 0.25 - 0.6 + 1 =
        // 0.65. With a zero table value at the new level, the bar just fills to the end: 1 - pre.
        if(curNextLevelTableExp == 0)
        {
            dRestExpBonus = 1f - dRestExpPre;
        }
        else
        {
            dRestExpBonus = (double)(curNextLevelTableExp - curNextLevelRestExp) / (double)curNextLevelTableExp;
            dRestExpBonus -= dRestExpPre;
            dRestExpBonus += (double)(curTotalLevel - preTotalLevel);
        }
        #endregion

        // The arguments are the starting fill and the number of bars to add.
        m_UserExpProgress.Play((float)dRestExpPre, (float)dRestExpBonus, 0f);

        if (m_TotalExpLabel != null)
        {
            m_TotalExpLabel.text = string.Empty;
            if (m_StageTemplate != null)
            {

                // The label shows the stage's base reward exp with bonuses, not the exp difference
                // computed above.
                string rewardPackageKey = m_StageTemplate.STAGE_REWARD_ID;
                ItemPackageInfo expItemPackageInfo = BaseManager<ItemPackageManager>.Instance.GetStageClearExpItemPackage(rewardPackageKey, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);

                if (expItemPackageInfo != null)
                {
                    int nGetTotalExp = 0;
                    int nGetGuildSkillExp = 0;

                    if(BaseManager<ClientGuildManager>.Instance.IsGuildExist() == true)
                    {
                        int skillLv = 0, skillExp = 0;
                        BaseManager<ClientGuildManager>.Instance.MyGuildData.GetSkillData(eGuildSkillLineType.TYPE_EXP_BONUS, out skillLv, out skillExp);
                        float fBonusExpRate = GuildSettings.GetSkillAccumulateValue(eGuildSkillLineType.TYPE_EXP_BONUS, skillLv, skillExp);

                        // The guild bonus is rounded up from the base exp. For example, 100 × 5% =
                        // 5.
                        nGetGuildSkillExp = Mathf.CeilToInt(expItemPackageInfo.DATA_ID_INT * (fBonusExpRate * 0.01f));
                    }

                    float boosterValue = BaseManager<UserManager>.Instance.GetSelf().Booster_Instance_manager.GetBoosterEffect(eBoosterCategory.E_BOOSTER_CATEGORY_EXP, (int)m_StageTemplate.STAGE_TYPE);
                    List<stHotTimeEffectInfo> listHotTimeData = new List<stHotTimeEffectInfo>();
                    BaseManager<HotTimeManager>.Instance.IsHotTimeStage(m_StageTemplate, ref listHotTimeData);

                    // Only the first EXP-type hot-time effect is used, and its percent is added to
                    // the booster percent.
                    int nFindIndex = listHotTimeData.FindIndex(hotTimeEffect => hotTimeEffect.HOT_TIME_TYPE == (int)eHotTimeEffectType.EXP);
                    if (nFindIndex == -1)
                    {
                        // Adding 0.49 before truncation rounds up only fractions of 0.51 or more.
                        // For example, base 100, booster 20 and guild 5 give (int)(120 + 0.49) + 5
                        // = 125; a hot time of 50 would make it 170 + 5.
                        nGetTotalExp = (int)(expItemPackageInfo.DATA_ID_INT * (1 + (boosterValue * 0.01f)) + 0.49f) + nGetGuildSkillExp;
                    }
                    else
                    {
                        nGetTotalExp = (int)(expItemPackageInfo.DATA_ID_INT * (1 + (listHotTimeData[nFindIndex].HOT_TIME_EFFECT * 0.01f + boosterValue * 0.01f)) + 0.49f) + nGetGuildSkillExp;
                    }

                    m_TotalExpLabel.text = string.Format("+{0:}", nGetTotalExp.ToString());
                }
                else
                {
                    m_TotalExpLabel.text = string.Format("+{0:}", 0);
                }
            }
        }
    }
    #endregion

    #region [GoldProgress]
    /// <summary>
    /// Target total for the gold count-up, reset by each _RefreshGold call.
    /// </summary>
    int m_nGold = 0;
    float m_fLimitTime = 2f;

    /// <summary>
    /// Sums the count of every money-type reward in m_listItem, then animates the label from 0 up
    /// to that sum.
    /// </summary>
    private void _RefreshGold()
    {
        m_nGold = 0;

        foreach (ItemInstanceInfo item in m_listItem)
        {
            if (item.Template.ItemType == eItemTypeData.E_ITEM_TYPE_WEALTH &&
                    item.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY)
            {
                m_nGold += item.Count;
            }
        }

        StartCoroutine(CountGold());
    }
    /// <summary>
    /// Counts up over m_fLimitTime real seconds, so the time scale has no effect. For example, 1000
    /// gold after 0.5 seconds shows 1000 × 0.25 = 250. The exact total is written after the loop,
    /// so truncation never leaves the label short.
    /// </summary>
    IEnumerator CountGold()
    {
        float fEndTime = Time.realtimeSinceStartup + m_fLimitTime;
        float fResult;

        while (true)
        {
            if (fEndTime < Time.realtimeSinceStartup)
            {
                break;
            }
            fResult = fEndTime - Time.realtimeSinceStartup;
            fResult = m_fLimitTime - fResult;
            fResult = fResult / m_fLimitTime;

            if (m_GoldLabel != null)
            {
                m_GoldLabel.text = ((int)(m_nGold * fResult)).ToString("#,##0");
            }
            yield return new WaitForEndOfFrame();
        }

        if (m_GoldLabel != null)
        {
            m_GoldLabel.text = m_nGold.ToString("#,##0");
        }
        yield break;
    }
    #endregion

    #region [Lose Result UI]
    /// <summary>
    /// Toggle callback for the fail shortcut tabs that runs only for the toggle switched on. It
    /// finds that toggle's index and shows the description object at that index, hiding the rest. A
    /// toggle not found in the list falls back to index 0.
    /// </summary>
    public void RefreshLoseTap()
    {
        if (UIToggle.current == null) return;
        if (UIToggle.current.value == false) return;

        int ToggleIndex = 0;
        for (int i = 0; i < m_listToggle.Count; i++)
        {
            if (m_listToggle[i] == null)
                continue;

            if (m_listToggle[i] == UIToggle.current)
            {
                ToggleIndex = i;
                m_listToggle[i].Set(true);
                break;
            }
        }

        for (int i = 0; i < m_listOnDescObject.Count; i++)
        {
            if (m_listOnDescObject[i] == null)
                continue;

            m_listOnDescObject[i].SetActive(false);
        }

        if (m_listOnDescObject.Count > ToggleIndex)
        {
            if (m_listOnDescObject[ToggleIndex] != null)
                m_listOnDescObject[ToggleIndex].SetActive(true);
        }
    }
    #endregion

    #region [Infinity Result UI]

    /// <summary>
    /// Writes the exp label for a world boss infinity wave from that wave's reward package, using
    /// the same bonus formula as _RefreshEXP and the playing stage's type for booster and hot time.
    /// An empty package id leaves the label unchanged.
    /// </summary>
    protected void SetWorldBossInfinityReward(int nWaveCount)
    {
        stWorldBossInfinityWaveRewardInfoData worldBossInfinityWaveRewardInfoData = BaseManager<WorldBossManager>.Instance.WorldBossInfinityWaveRewardInfo.GetWorldBossWaveRewardInfo(nWaveCount);

        if (string.IsNullOrEmpty(worldBossInfinityWaveRewardInfoData.REWARD_PACKAGE_ID) == false)
        {
            string rewardPackageKey = worldBossInfinityWaveRewardInfoData.REWARD_PACKAGE_ID;
            ItemPackageInfo expItemPackageInfo = BaseManager<ItemPackageManager>.Instance.GetStageClearExpItemPackage(rewardPackageKey, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);

            if (expItemPackageInfo != null)
            {
                int nGetTotalExp = 0;
                int nGetGuildSkillExp = 0;

                if (BaseManager<ClientGuildManager>.Instance.IsGuildExist() == true)
                {
                    int skillLv = 0, skillExp = 0;
                    BaseManager<ClientGuildManager>.Instance.MyGuildData.GetSkillData(eGuildSkillLineType.TYPE_EXP_BONUS, out skillLv, out skillExp);
                    float fBonusExpRate = GuildSettings.GetSkillAccumulateValue(eGuildSkillLineType.TYPE_EXP_BONUS, skillLv, skillExp);

                    nGetGuildSkillExp = Mathf.CeilToInt(expItemPackageInfo.DATA_ID_INT * (fBonusExpRate * 0.01f));
                }

                float boosterValue = BaseManager<UserManager>.Instance.GetSelf().Booster_Instance_manager.GetBoosterEffect(eBoosterCategory.E_BOOSTER_CATEGORY_EXP, (int)m_StageTemplate.STAGE_TYPE);
                List<stHotTimeEffectInfo> listHotTimeData = new List<stHotTimeEffectInfo>();
                BaseManager<HotTimeManager>.Instance.IsHotTimeStage(m_StageTemplate, ref listHotTimeData);

                int nFindIndex = listHotTimeData.FindIndex(hotTimeEffect => hotTimeEffect.HOT_TIME_TYPE == (int)eHotTimeEffectType.EXP);
                if (nFindIndex == -1)
                {
                    nGetTotalExp = (int)(expItemPackageInfo.DATA_ID_INT * (1 + (boosterValue * 0.01f)) + 0.49f) + nGetGuildSkillExp;
                }
                else
                {
                    nGetTotalExp = (int)(expItemPackageInfo.DATA_ID_INT * (1 + (listHotTimeData[nFindIndex].HOT_TIME_EFFECT * 0.01f + boosterValue * 0.01f)) + 0.49f) + nGetGuildSkillExp;
                }

                m_TotalExpLabel.text = string.Format("+{0:}", nGetTotalExp.ToString());
            }
            else
            {
                m_TotalExpLabel.text = string.Format("+{0:}", 0);
            }
        }
    }
    #endregion

    #region [Action - Additional]
    private bool m_IsWaitAdditionalRewardPopUp = true;

    /// <summary>
    /// Shows the additional reward popup and waits for EndAdditionalRewardPopUp. The null list is
    /// cast so that the list overload is chosen.
    /// </summary>
    protected IEnumerator _AdditionalRewardUI()
    {
        m_IsWaitAdditionalRewardPopUp = true;
        BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Ui_Additional_Reward, (List<ItemInstanceInfo>)null, EndAdditionalRewardPopUp);
        while (m_IsWaitAdditionalRewardPopUp == true)
        {
            yield return null;
        }

        yield return null;
    }

    public void EndAdditionalRewardPopUp()
    {
        m_IsWaitAdditionalRewardPopUp = false;
    }
    #endregion

    #region [Click Button]
    /// <summary>
    /// Reveals the factor view that Awake hid.
    /// </summary>
    public void OnClickResultFactorView()
    {
        if (m_ResultFactorView != null)
        {
            m_ResultFactorView.SelfObject.SetActive(true);
        }
    }

    public virtual void ShowResultFactorView()
    {

    }
#endregion
}
