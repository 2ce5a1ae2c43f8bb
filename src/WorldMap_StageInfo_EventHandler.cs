/*
 * Drives a stage information panel that shows a stage's title, difficulty icon, earned stars,
 * monster list with the lead monster's portrait, stats and skills, reward items, choice rewards,
 * tip text, lock overlay and fast-clear controls. Setting STAGE_TEMPLATE (or calling Init) only
 * blanks the boss widgets; Refresh then reads the fast-clear template and the user's progress for
 * the stage and redraws every section before replaying the scale tween. SetBossImage is a separate
 * entry point that loads the portrait and backdrop from asset bundles in coroutines, and the
 * portrait coroutine calls Refresh when it finishes. Fast clear runs from OnClickFastClear through
 * either a reset-ticket purchase or a confirm popup, then to OnClickFastClearOK, StartFastClear
 * and the network reply. Each network reply calls Refresh on success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Attached to the stage info panel. ActiveButton should be set before Refresh, because
/// RefreshButton reads it to decide whether the lock overlay stays visible.
/// </summary>
public class WorldMap_StageInfo_EventHandler : MonoBehaviour
{
    #region Inspector_Variables
    ////////////////////LEFT
    //ST

    [SerializeField]
    private TweenScale tweenscale;

    [SerializeField]
    private UILabel m_Label_StageTitle;

    [SerializeField]
    private UISprite m_Sprite_StageGrade;

    /// <summary>
    /// Star icons in display order. RefreshTitle turns on the first STAR_COUNT entries, and counts
    /// above the array length stop at the array length.
    /// </summary>
    [SerializeField]
    private GameObject[] m_arrStar;

    [SerializeField]
    private GameObject m_pf_GridItem_Boss;

    [SerializeField]
    private GameObject m_pf_GridItem_Elite;

    [SerializeField]
    private GameObject m_pf_GridItem_NormalMonster;

    /// <summary>
    /// Receives the texture loaded by LoadBossImage. OnDestroy detaches it so the widget no longer
    /// references the texture.
    /// </summary>
    [SerializeField]
    private UITexture m_MainBossSprite;

    [SerializeField]
    private UITexture m_MainBossBackSprite;


    [SerializeField]
    private UISprite m_MainBossGradeSprite;

    [SerializeField]
    private UISprite m_MainBossPropertyIcon;

    [SerializeField]
    private UILabel m_MainBossName_Label;

    [SerializeField]
    private UILabel m_MainBossState_HP_Label;

    [SerializeField]
    private UILabel m_MainBossState_Attack_Label;

    [SerializeField]
    private UILabel m_MainBossState_Deffence_Label;

    /// <summary>
    /// Holds every monster entry (elite and normal). RefreshBossGrid empties it before adding new
    /// entries.
    /// </summary>
    [SerializeField]
    private UIGrid m_NormalMonster_Grid_1;

    //ED

    [SerializeField]
    private UILabel m_Label_StageTip;

    //////////////////////RIGHT
    //ST

    private UITexture m_bossTexture;

    /// <summary>
    /// Prefab instanced once per visible reward item, from packages, expanded groups and
    /// VIEW_ITEM_ID extras.
    /// </summary>
    [SerializeField]
    private GameObject m_pf_GridItem_StageReward;

    [SerializeField]
    private UIScrollView m_ItemRewardScroolView;

    [SerializeField]
    private UIGrid m_ItemReward_Grid;

    [SerializeField]
    private UIWidget m_ItemReward_Scrolltouch;

    [SerializeField]
    private UILabel m_Label_RewardGold;

    [SerializeField]
    private UILabel m_Label_RewardEXP;

    /// <summary>
    /// Lock overlay. RefreshButton always turns it on with an unlock hint, then turns it off when
    /// m_bActiveButton is true.
    /// </summary>
    [SerializeField]
    private GameObject m_UnActiveButton;

    //ED

    [SerializeField]
    private CharacterSkillInfo_Popup_EventHandler[] m_SkillInfo;

    [SerializeField]
    private DeckSetting_Star_EventHandler m_Star_EventHandler;

    [SerializeField]
    private GameObject m_StarInfoPopup;

    /// <summary>
    /// Hidden by RefreshFastClearButton unless the user's stage info reports at least 3 stars.
    /// </summary>
    [SerializeField]
    private GameObject m_FastClearButton;

    [SerializeField]
    private UILabel m_FastClearCount_Label;

    [SerializeField]
    private UISprite m_FastClearCostSprite;

    [SerializeField]
    private UILabel m_FastClearCostLabel;

    /// <summary>
    /// Prefab for the reset-ticket purchase popup. OnClickFastClear instances it with no parent
    /// when every fast-clear use is spent.
    /// </summary>
    [SerializeField]
    private GameObject m_BuyTicketPopup;
	
	[SerializeField]
    private UILabel m_ChoiceItemRewardTitleLabel;
	
	[SerializeField]
    private UIGrid m_ChoiceItemReward_Grid;

    /// <summary>
    /// Prefab instanced once per deduplicated choice reward package inside m_ChoiceItemReward_Grid.
    /// </summary>
    [SerializeField]
    private GameObject m_ChoiceItemGrid;
    #endregion

    #region Local_Variables
    /// <summary>
    /// Set by LoadBossImage. It is cleared by Init and by OnDisable, so IsEmptyBossImage reports
    /// true again after either one.
    /// </summary>
    private Texture             m_BossImage = null;
    private Texture             m_BossBackImage = null;

    /// <summary>
    /// Set only through ActiveButton. When true, the lock overlay is hidden on the next
    /// RefreshButton.
    /// </summary>
    private bool                m_bActiveButton = false;                   

    /// <summary>
    /// Fetched again on every Refresh. While it is null, the fast-clear labels are not updated and
    /// both fast-clear click handlers return early.
    /// </summary>
    private FastClearTemplateData m_FastClearTemplate = null;

    /// <summary>
    /// The user's saved progress for this stage, looked up by template and the selected tree index.
    /// It supplies the star count and the fast-clear use and reset counters.
    /// </summary>
    private StageInfoData       m_StageinfoData = null;
    private StageBaseTemplateData m_StageTemplate = null;

    private List<ItemInstanceInfo>  m_listItemInstanceInfo = new List<ItemInstanceInfo>();
    private CharacterTemplateData   m_CharTemplate = null;

    /// <summary>
    /// Growth factors for the monster currently shown as the lead. RefreshBossInfo feeds them to
    /// the stat formulas for HP, attack and defence.
    /// </summary>
    private CharacterFactorTable    m_CharacterFactorTable = null;
    private SimpleJSON.JSONNode     Boss_SkillDataNode;

    private UI_TopMenu_EventHandler m_topMenu = null;

    private UIMessage               m_uiMessage = new UIMessage();

    private stUIItem                m_stUIItem = new stUIItem();

    /// <summary>
    /// Set to true only by FinishScaleTween. Nothing in this class sets it back to false.
    /// </summary>
    private bool                    m_bLoadBossImageEnd = false;

    /// <summary>
    /// Copied from the stage info in RefreshFastClearButton. Both fast-clear click handlers refuse
    /// to act below 3.
    /// </summary>
    private int                     m_nStarCount = 0;
    
    [SerializeField]
    private GameObject m_FastClearPopupObject;
    #endregion


    #region Properties
    /// <summary>
    /// Write this before Refresh. RefreshButton reads it to hide or keep the lock overlay.
    /// </summary>
    public bool ActiveButton    { get { return m_bActiveButton; } set { m_bActiveButton = value; } }
    #endregion
    #region Unity
    // 게임오브젝트 활성화
    private void OnEnable()
    {
        // Registers Onclick_Xbutton as the back-button handler each time the panel is enabled, so
        // back closes the panel through UIManager.Next.
        BaseManager<UIManager>.Instance.SetBackButtonMode(Onclick_Xbutton);
    }

    void OnDestroy()
    {
        // Detaches the boss texture from the widget as the panel is destroyed.
        if (m_MainBossSprite != null)
        {
            m_MainBossSprite.mainTexture = null;
        }
    }

    private void Awake()
    {
        if (tweenscale != null)
        {
            // Starts the tweened object at 1% scale so it is not shown at full size before Refresh
            // plays the tween forward.
            tweenscale.transform.localScale = Vector3.one*0.01f;
        }
    }

    private void OnDisable()
    {
        // 앱 종료시 크래시 대비
        if (BaseManager<UIManager>.Instance == null)
        {
            return;
        }

        if (tweenscale != null)
        {
            // The checks below leave the scale untouched when the UI stack is empty or when the
            // stage info base panel is on top. In both cases the method also returns before
            // m_BossImage is cleared. In every other case the panel shrinks back to 1% for its
            // next appearance.
            if (BaseManager<UIManager>.Instance.IsStackUIEmpty() == true)
            {
                return;
            }

            if (BaseManager<UIManager>.Instance.PeekStackUI().uiName == eUIName.Pf_Ui_StageInfo_BasePanel)
            {
                return;
            }

            if (tweenscale.transform == null)
            {
                return;
            }

            tweenscale.transform.localScale = Vector3.one * 0.01f;
        }
        // Clearing this makes IsEmptyBossImage true until SetBossImage loads a portrait again.
        m_BossImage = null;
    }

    #endregion

    #region Manager_CallBack
    /// <summary>
    /// The setter stores the template and calls Init, which only blanks the widgets. Callers still
    /// need Refresh and SetBossImage to fill them.
    /// </summary>
    public StageBaseTemplateData STAGE_TEMPLATE
    {
        get { return m_StageTemplate; }
        set
        {
            m_StageTemplate = value;
            Init(m_StageTemplate);
        }
    }

    /// <summary>
    /// A null template is ignored and the previous one is kept. Otherwise the lead monster's grade,
    /// property icon, name, stat labels and the stage grade sprite are blanked, so stale values are
    /// not shown while new data and images arrive.
    /// </summary>
    public void Init(StageBaseTemplateData stagetemplate)
    {
        if (stagetemplate == null)
        {
            return;
        }
        m_StageTemplate = stagetemplate;
        if (m_MainBossGradeSprite != null)
        {
            m_MainBossGradeSprite.spriteName = string.Empty;
        }
        if (m_MainBossPropertyIcon != null)
        {
            m_MainBossPropertyIcon.spriteName = string.Empty;
        }
        if (m_MainBossName_Label != null)
        {
            m_MainBossName_Label.text = string.Empty;
        }
        if (m_MainBossState_HP_Label != null)
        {
            m_MainBossState_HP_Label.text = string.Empty;
        }
        if (m_MainBossState_Attack_Label != null)
        {
            m_MainBossState_Attack_Label.text = string.Empty;
        }
        if (m_MainBossState_Deffence_Label != null)
        {
            m_MainBossState_Deffence_Label.text = string.Empty;
        }
        if (m_Sprite_StageGrade != null)
        {
            m_Sprite_StageGrade.spriteName = string.Empty;
        }

        // Only the cached references are dropped here. The texture widgets keep showing their old
        // mainTexture until a new load replaces it.
        m_BossImage = null;
        m_BossBackImage = null;
    }
    #endregion

    /// <summary>
    /// Sets the flag that IsLoadBossImageEnd reports.
    /// </summary>
    public void FinishScaleTween()
    {
        m_bLoadBossImageEnd = true;
    }

    public bool IsLoadBossImageEnd()
    {
        return m_bLoadBossImageEnd;
    }

    /// <summary>
    /// True until LoadBossImage obtains a texture, and true again after Init or OnDisable clears
    /// it.
    /// </summary>
    public bool IsEmptyBossImage()
    {
        if (m_BossImage == null)
        {
            return true;
        }

        return false;
    }

    #region Method
    /// <summary>
    /// Does nothing without a template. The fast-clear template and stage info are fetched first
    /// because RefreshTitle reads the star count and RefreshFastClearButton reads both. Refresh
    /// does not call SetBossImage, so the portrait coroutine can call Refresh without starting
    /// another load.
    /// </summary>
    public void Refresh()
    {
        if (m_StageTemplate == null)
        {
            return;
        }

        m_FastClearTemplate = BaseManager<StageTemplateManager>.Instance.GetFastClearTemplateData(m_StageTemplate);
        m_StageinfoData = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(m_StageTemplate, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
        RefreshTitle(m_StageTemplate);
        RefreshBossGrid(m_StageTemplate);
        RefreshStageRewardItem(m_StageTemplate);
        RefreshStageChoiceRewardItem(m_StageTemplate);
        RefreshStageStory(m_StageTemplate);
        RefreshButton(m_StageTemplate);
        RefreshFastClearButton();

        if (tweenscale != null)
        {
            // Resetting before playing makes every refresh replay the pop-in from its start, even
            // if a previous run is still in progress.
            tweenscale.ResetToBeginning();
            tweenscale.PlayForward();
        }
    }

    /// <summary>
    /// Builds the unlock hint from the episode id and the previous stage id. For example,
    /// EPISODE_ID 2 and STAGE_ID 5 give "모험 2-4 클리어 후 입장 가능". The overlay is hidden afterwards only
    /// when m_bActiveButton is true.
    /// </summary>
    void RefreshButton(StageBaseTemplateData stagetemplate)
    {
        if (stagetemplate == null)
        {
            return;
        }

        if (m_UnActiveButton != null)
        {
            m_UnActiveButton.SetActive(true);
            UILabel label = m_UnActiveButton.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = "모험 " + stagetemplate.EPISODE_ID.ToString() + "-" + (stagetemplate.STAGE_ID - 1).ToString() + " 클리어 후 입장 가능";
            }
        }

        if (m_bActiveButton == true)
        {
            if (m_UnActiveButton != null)
            {
                m_UnActiveButton.SetActive(false);
            }
        }
    }
    /// <summary>
    /// STAGE_TIP is used as a string table key, and the localized text is placed in the tip label.
    /// </summary>
    void RefreshStageStory(StageBaseTemplateData stagetemplate)
    {
        if (stagetemplate == null)
        {
            return;
        }
        if (m_Label_StageTip != null)
        {
            string stageTip = stagetemplate.STAGE_TIP;
            m_Label_StageTip.text = BaseManager<StringTable>.Instance.GetString(stageTip);
        }
    }

    /// <summary>
    /// The title is set even when the template is null. When the grid or prefab is missing, or
    /// IsSame_ChoiceRewardCountSetting returns false, the method returns before clearing the grid,
    /// so items from an earlier refresh stay in it.
    /// </summary>
    void RefreshStageChoiceRewardItem(StageBaseTemplateData stagetemplate)
    {
        if (m_ChoiceItemRewardTitleLabel != null)
        {
            m_ChoiceItemRewardTitleLabel.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_CHOICE_REWARD_GETTING_TITTLE);
        }
        if (stagetemplate == null)
        {
            return;
        }

        if (m_ChoiceItemReward_Grid == null || m_ChoiceItemGrid == null)
        {
            return;
        }
        
        if (BaseManager<StageTemplateManager>.Instance.IsSame_ChoiceRewardCountSetting(stagetemplate) == false)
        {
            return;
        }

        // 지급해야할 아이템 리스트를 만들어 준다.
        int[] nClassType = new int[2];
        nClassType[0] = 0;
        int nCharacterIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
        CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nCharacterIndex);
        if (characterData == null)
        {
            return;
        }
        nClassType[1] = characterData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);


        List<ItemPackageInstance> itemPackList = new List<ItemPackageInstance>();
        for (int i = 0; i < m_StageTemplate.CHOICE_REWARD_ID.Count; ++i )
        {
            List<ItemPackageInstance> chreatePackList = BaseManager<ItemPackageManager>.Instance.GetChoiceItemList(m_StageTemplate.CHOICE_REWARD_ID[i], nClassType, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
            foreach (ItemPackageInstance packageInstance in chreatePackList)
            {
                if (packageInstance == null)
                {
                    continue;
                }
                
                // Removes duplicates by DATA_ID_INT across all choice reward ids and keeps the
                // first occurrence. For example, lists [101, 102] and [102, 103] give 101, 102,
                // 103. The check is a linear scan of the list built so far.
                bool bFind = false;
                foreach(ItemPackageInstance inst in itemPackList)
                {
                    if (inst.DATA_ID_INT == packageInstance.DATA_ID_INT)
                    {
                        bFind = true;
                        break;
                    }
                }

                if (bFind == false)
                {
                    itemPackList.Add(packageInstance);
                }
            }
        }
        // The old entries are destroyed before new ones are added, so repeated refreshes do not
        // pile up items.
        NGUITools.DestroyChildren(m_ChoiceItemReward_Grid.transform);

        foreach (ItemPackageInstance item in itemPackList)
        {
            GameObject itemObject = NGUITools.AddChild(m_ChoiceItemReward_Grid.gameObject, m_ChoiceItemGrid);
            if (itemObject == null)
            {
                continue;
            }
            CommonItemGrid eventHandler = itemObject.GetComponent<CommonItemGrid>();
            if (eventHandler != null)
            {
                eventHandler.SetData(item.DATA_ID_INT, false);
            }
        }

        // Lays out the children added above. Without this call, new entries keep their spawn
        // positions.
        m_ChoiceItemReward_Grid.Reposition();
    }

    /// <summary>
    /// Fills the gold and EXP labels, then rebuilds the reward grid. The gold label shows MIN_COUNT
    /// of the gold package, and the EXP label shows the EXP package's DATA_ID string as it is.
    /// </summary>
    void RefreshStageRewardItem(StageBaseTemplateData stagetemplate)
    {
        if (stagetemplate == null)
        {
            return;
        }
        if (m_pf_GridItem_StageReward == null)
        {
            return;
        }

        if (BaseManager<ItemPackageManager>.Instance == null)
        {
            return;
        }

        ItemPackageInfo itemPackGoods = BaseManager<ItemPackageManager>.Instance.GetStageClearGoldItemPackage(stagetemplate.STAGE_REWARD_ID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
        ItemPackageInfo itemPackExp = BaseManager<ItemPackageManager>.Instance.GetStageClearExpItemPackage(stagetemplate.STAGE_REWARD_ID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);

        if (itemPackExp != null)
        {
            if (m_Label_RewardEXP != null)
            {
                m_Label_RewardEXP.text = itemPackExp.DATA_ID;
            }
        }
        if (m_Label_RewardGold != null)
        {
            if (itemPackGoods != null)
            {
                m_Label_RewardGold.text = itemPackGoods.MIN_COUNT.ToString();
            }
        }


        if (m_ItemReward_Grid == null || m_pf_GridItem_StageReward == null)
        {
            return;
        }

        // The class array is built the same way as for choice rewards: 0 in slot 0 and the
        // selected character's class in slot 1. It is used when expanding item groups.
        int[]                   nClassType = new int[2];
        nClassType[0] = 0;
        CharacterInstanceData   characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
        nClassType[1] = characterData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);


        // Three sources feed the grid in order: group packages expanded into item templates,
        // single-item packages, and the stage's VIEW_ITEM_ID extras appended at the end.
        List<ItemPackageInfo>                   itemPack = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(stagetemplate.STAGE_REWARD_ID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
        List<int>                               ignoreitemsubtype = stagetemplate.VIEW_IGNORE_ITEMSUBTYPE;
        List<int>                               viewitemids = stagetemplate.VIEW_ITEM_ID;

        // The grid is emptied before the null check on itemPack. A missing package list therefore
        // leaves the grid empty, and the method returns without repositioning.
        NGUITools.DestroyChildren(m_ItemReward_Grid.transform);

        if (itemPack == null)
        {
            return;
        }
        for (int i = 0; i < itemPack.Count; ++i)
        {
            if (itemPack[i] == null)
            {
                continue;
            }

            // Group packages are expanded through the item manager using the class array.
            // Sub-types listed in VIEW_IGNORE_ITEMSUBTYPE are skipped, and that filter applies
            // only to group items.
            if (itemPack[i].TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM_GROUP)
            {
                List<BaseItemTemplate> groupitemtemplate = BaseManager<ItemManager>.Instance.GetGroupItemTemplate(itemPack[i].DATA_ID, nClassType, false);
                if (groupitemtemplate == null)
                {
                    continue;
                }
                for (int j = 0; j < groupitemtemplate.Count; ++j)
                {
                    if (groupitemtemplate[j] == null)
                    {
                        continue;
                    }
                    BaseItemTemplate itemtemplate = groupitemtemplate[j];
                    if (ignoreitemsubtype.Contains((int)itemtemplate.ItemSubType) == true)
                    {
                        continue;
                    }

                    GameObject rewardgriditem = NGUITools.AddChild(m_ItemReward_Grid.gameObject, m_pf_GridItem_StageReward);

                    if (rewardgriditem == null)
                    {
                        continue;
                    }
                    WorldMap_StageInfo_StageReward_GridItem_Eventhandler eventhandler = rewardgriditem.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();
                    eventhandler.Refresh(itemtemplate, true);


                }
            }
            else if (itemPack[i].TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM)
            {
                // DATA_ID is parsed as an integer item template id, and an id of 1 adds no entry.
                int ItemTID = HavanaGlobal.GetInteger(itemPack[i].DATA_ID);
                if (ItemTID != 1)
                {
                    BaseItemTemplate itemtemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(ItemTID);

                    GameObject rewardgriditem = NGUITools.AddChild(m_ItemReward_Grid.gameObject, m_pf_GridItem_StageReward);

                    if (rewardgriditem == null)
                    {
                        continue;
                    }
                    WorldMap_StageInfo_StageReward_GridItem_Eventhandler eventhandler = rewardgriditem.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();
                    eventhandler.Refresh(itemtemplate, true);
                }
            }
        }

        // Extra display items are added whatever the class. Ids without a template are skipped.
        if (viewitemids != null && viewitemids.Count > 0)
        {
            for (int i = 0; i < viewitemids.Count; ++i)
            {
                BaseItemTemplate itemtemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(viewitemids[i]);
                if (itemtemplate == null)
                {
                    continue;
                }
                GameObject rewardgriditem = NGUITools.AddChild(m_ItemReward_Grid.gameObject, m_pf_GridItem_StageReward);
                WorldMap_StageInfo_StageReward_GridItem_Eventhandler eventhandler = rewardgriditem.GetComponent<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>();

                if (eventhandler == null)
                {
                    continue;
                }
                eventhandler.Refresh(itemtemplate, true);
            }
        }

        // Repositioning first and then resetting the scroll view keeps the view aligned with the
        // start of the new content.
        m_ItemReward_Grid.Reposition();

        if (m_ItemRewardScroolView != null)
        {
           m_ItemRewardScroolView.ResetPosition();
        }
        
    }

    void RefreshStar(StageBaseTemplateData stagetemplate)
    {
        if (m_Star_EventHandler != null)
        {
            m_Star_EventHandler.STAGE_TEMPLATE = stagetemplate;
        }
    }

    /// <summary>
    /// STAGE_NAME is a string table key. The grade icon key comes from GRADE_ID when it is below 4
    /// (GRADE_ID 2 looks up "2") and from STAGE_DIFFICULTY_ID otherwise. All stars are turned off
    /// first, then the first STAR_COUNT are turned on; for example, STAR_COUNT 2 with three stars
    /// lights the first two.
    /// </summary>
    void RefreshTitle(StageBaseTemplateData stagetemplate)
    {
        if (stagetemplate == null)
        {
            return;
        }

        if (m_Label_StageTitle != null)
        {
            if (stagetemplate.STAGE_NAME != null)
            {
                string stageName = stagetemplate.STAGE_NAME.ToString();
                m_Label_StageTitle.text = BaseManager<StringTable>.Instance.GetString(stageName);
            }
        }


        if (m_Sprite_StageGrade != null)
        {
            if (m_StageTemplate.GRADE_ID < 4)
            {
                m_Sprite_StageGrade.spriteName = BaseManager<GameSetting>.Instance.GetStageDifficultyData(m_StageTemplate.GRADE_ID.ToString(), eStageDifficultyData.STAGE_DIFFICULTY_ICON);
            }
            else
            {
                m_Sprite_StageGrade.spriteName = BaseManager<GameSetting>.Instance.GetStageDifficultyData(m_StageTemplate.STAGE_DIFFICULTY_ID, eStageDifficultyData.STAGE_DIFFICULTY_ICON);
            }
        }


        for (int i = 0; i < m_arrStar.Length; ++i)
        {
            if (m_arrStar[i] == null)
            {
                continue;
            }
            m_arrStar[i].SetActive(false);
        }


        if (m_StageinfoData != null)
        {
            for (int i = 0; i < m_StageinfoData.STAR_COUNT; ++i)
            {
                if (m_arrStar.Length <= i)
                {
                    break;
                }

                if (m_arrStar[i] == null)
                {
                    continue;
                }

                m_arrStar[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Resolves the episode's bundle name, starts an async texture load and polls it once per frame
    /// end. When the operation is null, the coroutine yields once and ends with m_BossImage still
    /// null. After the texture is assigned, the coroutine waits one frame, calls Refresh and then
    /// unloads the bundle.
    /// </summary>
    IEnumerator LoadBossImage(string _imagename,string episodeName)
    {
        string assetbundleName = BaseManager<StageTemplateManager>.Instance.GetEpisodeAssetBundleName(episodeName);
        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(assetbundleName, _imagename, typeof(Texture));

        if (operation == null)
        {
            yield return null;
        }
        else
        {
            while (!operation.IsDone())
            {
                yield return new WaitForEndOfFrame();
            }

            m_BossImage = operation.GetAsset<Texture>();

            if (m_BossImage != null)
            {
                m_MainBossSprite.mainTexture = m_BossImage;
            }
            yield return new WaitForEndOfFrame();
            // Refresh redraws every section and replays the pop-in tween after the portrait
            // arrives. It does not call SetBossImage, so the load is not repeated.
            Refresh();

            AssetBundleManager.UnloadAssetBundle(assetbundleName);
        }
        yield return null;
    }

    /// <summary>
    /// Uses the same load-and-poll pattern as LoadBossImage for the backdrop texture, but does not
    /// call Refresh afterwards.
    /// </summary>
    IEnumerator LoadBossBackImage(string _imagename, string episodeName)
    {
        string assetbundleName = BaseManager<StageTemplateManager>.Instance.GetEpisodeAssetBundleName(episodeName);
        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(assetbundleName, _imagename, typeof(Texture));

        if (operation == null)
        {
            yield return null;
        }
        else
        {
            while (!operation.IsDone())
            {
                yield return new WaitForEndOfFrame();
            }

            m_BossBackImage = operation.GetAsset<Texture>();

            if (m_BossBackImage != null)
            {
                m_MainBossBackSprite.mainTexture = m_BossBackImage;
            }

            AssetBundleManager.UnloadAssetBundle(assetbundleName);
        }
        yield return null;
    }


    /// <summary>
    /// Only the first id and the first level are used. If either list is empty, the lead monster's
    /// widgets keep the blanks set by Init. Missing property or soldier info returns early, which
    /// also skips the grade, name, skills and stat labels.
    /// </summary>
    void RefreshBossInfo(List<int> MonsterID, List<int> MonsterLV, string episodeName)
    {
        if (MonsterID.Count == 0 || MonsterLV.Count == 0)
            return;

        m_CharTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(MonsterID[0]);

        // The growth factor is built from the template and the first listed level. The same table
        // supplies all three stats below.
        m_CharacterFactorTable = BaseManager<CharacterManager>.Instance.GetGrowFactor(m_CharTemplate, MonsterLV[0], 0, 1);

        if (m_CharTemplate != null)
        {
            eMonsterGradeSprieName monsterGrade = (eMonsterGradeSprieName)m_CharTemplate.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);
            eCharacterProperty characterProperty = (eCharacterProperty)m_CharTemplate.GetInteger(eCharacterTemplateDataType.PROPERTY);
            eCharacterSoldier characterSoldierType = (eCharacterSoldier)m_CharTemplate.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);

            CharacterPropertyInfo propertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(characterProperty.ToString());
            CharacterSoldierInfo soldierInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(characterSoldierType.ToString());

            if( propertyInfo == null ||  soldierInfo == null )
            {
                return;
            }

            string propertyIcon2 = propertyInfo.GetString(eCharacterPropertyInfo.ICON_2);
            string soldierIcon = soldierInfo.GetString(eCharacterSoldierInfo.ICON_1);

            // The property icon sprite name is the soldier icon name followed by the property icon
            // name.
            string combineIconName = StringUtils.Append(soldierIcon, propertyIcon2);

            if (m_MainBossGradeSprite != null)
            {
                MonsterGradeInfo monsterGradeInfo = BaseManager<CharacterManager>.Instance.GetMonsterGradeInfo(monsterGrade.ToString());

                string gradeImage = monsterGradeInfo.GetPropertyString(eMonsterGradeInfoPropertyType.GRADE_IMAGE);
                m_MainBossGradeSprite.spriteName = gradeImage;
            }
            if (m_MainBossPropertyIcon != null)
            {
                m_MainBossPropertyIcon.spriteName = combineIconName;
            }
            if (m_MainBossName_Label != null)
            {
                string characterData = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharTemplate, eCharacterInfoDataType.NAME);
                string bossName      = BaseManager<StringTable>.Instance.GetString(characterData);
                m_MainBossName_Label.text = bossName;
            }

            /////////Skill
            if (m_SkillInfo != null)
            {
                // Every skill slot is deactivated first, so a monster with fewer skills than slots
                // leaves the remaining slots off.
                for (int i = 0; i < m_SkillInfo.Length; ++i)
                {
                    m_SkillInfo[i].SelfObject.SetActive(false);
                }
            }

            string characterskill = m_CharTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
            CharacterSkillData list = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(characterskill);

            if (list != null)
            {
                List<string> skilllist = list.GetListString(eCharacterSkillProperty.SKILL);

                // Skills beyond the number of slots are skipped. A skill id that fails to parse is
                // looked up as 0, and a skill with no data set leaves its slot deactivated.
                for (int i = 0; i < skilllist.Count; ++i)
                {
                    if (m_SkillInfo.Length <= i)
                    {
                        continue;
                    }
                    int result = 0;
                    int.TryParse(skilllist[i], out result);

                    SkillDataSet skillDataSet;
                    if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(result, out skillDataSet))
                    {
                        m_SkillInfo[i].SkillDataNode = skillDataSet;
                        m_SkillInfo[i].Init(false);
                    }
                }
            }
        }

        // Stats are formatted with "F0", which rounds to a whole number. For example, 1234.6 is
        // shown as "1235".
        if (m_CharacterFactorTable != null)
        {
            float hp        = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, m_CharacterFactorTable);
            float damage    = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, m_CharacterFactorTable);
            float defence   = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, m_CharacterFactorTable);

            if (m_MainBossState_HP_Label != null)
            {
                m_MainBossState_HP_Label.text      = hp.ToString("F0");
            }

            if (m_MainBossState_Attack_Label != null)
            {
                m_MainBossState_Attack_Label.text   = damage.ToString("F0");
            }

            if (m_MainBossState_Deffence_Label != null)
            {
                m_MainBossState_Deffence_Label.text = defence.ToString("F0");
            }


        }
    }

    /// <summary>
    /// Picks the lead monster in this order: the first boss, else the first elite, else the first
    /// normal monster. It then starts the coroutines for its portrait and the episode backdrop.
    /// Completion of the portrait load triggers Refresh.
    /// </summary>
    public void SetBossImage(StageBaseTemplateData stagetemplate)
    {
        if (stagetemplate == null)
        {
            return;
        }

        List<int> Boss_id   = stagetemplate.VIEW_BOSS_TID;
        List<int> Elite_Id  = stagetemplate.VIEW_ELITE_TID;
        List<int> Normal_Id = stagetemplate.VIEW_NORMAL_TID;
        string episodeName = stagetemplate.EPISODE_NAME;


        if (Boss_id.Count != 0)
        {
            m_CharTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(Boss_id[0]);

            m_CharacterFactorTable = BaseManager<CharacterManager>.Instance.GetGrowFactor(m_CharTemplate, Boss_id[0], 0, 1);

        }
        else if (Elite_Id.Count != 0)
        {
            m_CharTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(Elite_Id[0]);

            m_CharacterFactorTable = BaseManager<CharacterManager>.Instance.GetGrowFactor(m_CharTemplate, Elite_Id[0], 0, 1);

        }
        else
        {
            m_CharTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(Normal_Id[0]);

            m_CharacterFactorTable = BaseManager<CharacterManager>.Instance.GetGrowFactor(m_CharTemplate, Normal_Id[0], 0, 1);

        }

        if (m_MainBossSprite != null)
        {
            string bossimage = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharTemplate, eCharacterInfoDataType.CHAR_IMAGE);
            StartCoroutine(LoadBossImage(bossimage, episodeName));
        }
        if (m_MainBossBackSprite != null)
        {
            string bossbackimage = BaseManager<StageTemplateManager>.Instance.GetEpisodeMonsterBackImage(episodeName);
            StartCoroutine(LoadBossBackImage(bossbackimage, episodeName));
        }
    }

    /// <summary>
    /// Rebuilds the monster grid with 1.2x-scaled entries. Where the level list is shorter than the
    /// id list, the extra entries get level 0; for example, three normal ids with two levels give
    /// the third entry level 0. The lead monster is then filled in by boss, elite, normal priority.
    /// </summary>
    void RefreshBossGrid(StageBaseTemplateData stagetemplate)
    {
        if (m_pf_GridItem_Boss == null)
        {
            return;
        }
        if (stagetemplate == null)
        {
            return;
        }

        // The grid is cleared before the list null check, so a template with a null list leaves
        // the grid empty.
        NGUITools.DestroyChildren(m_NormalMonster_Grid_1.transform);

        List<int>       Boss_id = stagetemplate.VIEW_BOSS_TID;
        List<int>       Elite_Id = stagetemplate.VIEW_ELITE_TID;
        List<int>       Normal_Id = stagetemplate.VIEW_NORMAL_TID;
        List<int>       Boss_Lv = stagetemplate.VIEW_BOSS_LV;
        List<int>       Elite_Lv = stagetemplate.VIEW_ELITE_LV;
        List<int>       Normal_Lv = stagetemplate.VIEW_NORMAL_LV;
        string          episodeName = stagetemplate.EPISODE_NAME;

        GameObject      BossGridItem = null;

        if (Boss_id == null || Elite_Id == null || Normal_Id == null)
        {
            return;
        }
        
        if (Boss_id.Count != 0)
        {
            for (int i = 0; i < Elite_Id.Count; ++i)
            {
                BossGridItem = NGUITools.AddChild(m_NormalMonster_Grid_1.gameObject, m_pf_GridItem_Boss);

                BossGridItem.transform.localScale = Vector3.one * 1.2f;

                if (BossGridItem == null)
                {
                    continue;
                }

                WorldMap_StageInfo_MonsterGridItem_EventHandler Boss_eventhandler = BossGridItem.GetComponent<WorldMap_StageInfo_MonsterGridItem_EventHandler>();

                if (Elite_Lv.Count >= (i + 1))
                {
                    Boss_eventhandler.Refresh(Elite_Id[i], m_StageTemplate, Elite_Lv[i]);
                }
                else
                {
                    Boss_eventhandler.Refresh(Elite_Id[i], m_StageTemplate, 0);
                }
            }
        }
        for (int i = 0; i < Normal_Id.Count; ++i)
        {
            BossGridItem = NGUITools.AddChild(m_NormalMonster_Grid_1.gameObject, m_pf_GridItem_Boss);

            BossGridItem.transform.localScale = Vector3.one * 1.2f;

            if (BossGridItem == null)
            {
                continue;
            }

            WorldMap_StageInfo_MonsterGridItem_EventHandler normalmonster_eventhandler = BossGridItem.GetComponent<WorldMap_StageInfo_MonsterGridItem_EventHandler>();

            if (Normal_Lv.Count >= (i + 1))
            {
                normalmonster_eventhandler.Refresh(Normal_Id[i], m_StageTemplate, Normal_Lv[i]);
            }
            else
            {
                normalmonster_eventhandler.Refresh(Normal_Id[i], m_StageTemplate, 0);
            }
        }

        if (Boss_id.Count != 0)
        {
            RefreshBossInfo(Boss_id, Boss_Lv, episodeName);
        }
        else if (Elite_Id.Count != 0)
        {
            RefreshBossInfo(Elite_Id, Elite_Lv, episodeName);
        }
        else
        {
            RefreshBossInfo(Normal_Id, Normal_Lv, episodeName);
        }

        m_NormalMonster_Grid_1.Reposition();

    }
    #endregion

    #region UI_CallBack
    /// <summary>
    /// Closes this panel through the UI manager's stack. OnEnable also routes the back button here.
    /// </summary>
    public void Onclick_Xbutton()
    {
        BaseManager<UIManager>.Instance.Next();
    }

    /// <summary>
    /// Opens deck setting on the UI stack. _DeckSettingLoad hands the current stage template to it
    /// once the UI object exists.
    /// </summary>
    public void Onclick_DeckSettingbutton()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_DeckSetting, eUIPriority.Pf_Ui_Priority_1, _DeckSettingLoad);
    }

    private void _DeckSettingLoad(GameObject uiObject, params object[] paramData)
    {
        if (uiObject == null)
        {
            return;
        }

        BaseDeckSetting_EventHandler eventHandler = uiObject.GetComponentInChildren<BaseDeckSetting_EventHandler>();
        if (eventHandler == null)
        {
            return;
        }

        eventHandler.STAGE_TEMPLATE = m_StageTemplate;
    }

    /// <summary>
    /// Opens the clear-condition popup, passing the current stage template as its data.
    /// </summary>
    public void OnClickStarInfo()
    {
        BaseManager<PopupManager>.Instance.MakePopupPriority_2(eUIName.Pf_Popup_StageClearCondition_Info, eUIName.Pf_Popup_StageClearCondition_Info, STAGE_TEMPLATE);
    }

    /// <summary>
    /// The button is hidden by default and shown only with 3 or more stars. Below that, the label
    /// is filled as if no uses were spent, which shows the full count.
    /// </summary>
    private void RefreshFastClearButton()
    {
        if (m_FastClearButton == null)
        {
            return;
        }

        m_FastClearButton.SetActive(false);

        if (m_StageTemplate == null)
        {
            return;
        }

        var stageInfo = BaseManager<UserManager>.Instance.GetSelf().STAGE_INFO.GetStageInfo(m_StageTemplate,
            BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
        if (stageInfo != null)
        {
            m_nStarCount = stageInfo.STAR_COUNT;
            if (m_nStarCount >= 3)
            {
                m_FastClearButton.SetActive(true);
                RefreshFastClearLabel(m_StageinfoData.FAST_CLEAR_USE_COUNT);
            }
            else
            {
                RefreshFastClearLabel(0);
            }
        }
        else
        {
            RefreshFastClearLabel(0);
        }
    }

    /// <summary>
    /// Remaining uses equal USE_MAX_COUNT minus the used count. For example, a maximum of 5 with 2
    /// used shows "3 / 5". The cost shows as "x" plus COST_ITEM_COUNT, with the cost item's icon.
    /// </summary>
    private void RefreshFastClearLabel(int nUseCount)
    {
        if (m_StageTemplate == null) 
        {
            return;
        }

        if (m_FastClearTemplate == null)
        {
            return;
        }

        string strLabel = StringUtils.Append(new string[] { (m_FastClearTemplate.USE_MAX_COUNT - nUseCount).ToString(), " / ", m_FastClearTemplate.USE_MAX_COUNT.ToString() });
        if (m_FastClearCount_Label != null)
        {
            m_FastClearCount_Label.text = strLabel;
        }

        if (m_FastClearCostLabel != null)
        {
            m_FastClearCostLabel.text = StringUtils.Append("x", m_FastClearTemplate.COST_ITEM_COUNT.ToString());
        }

        if (m_FastClearCostSprite != null)
        {
            var item_template = BaseManager<ItemManager>.Instance.GetItemTemplate(m_FastClearTemplate.COST_ITEM_ID);
            if (item_template != null)
            {
                m_FastClearCostSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(item_template, eItemInfoDataType.ICON);
            }
        }
    }

    /// <summary>
    /// All fast-clear uses spent leads to one of two results. If every reset purchase is also
    /// spent, nothing happens. Otherwise the reset-ticket purchase popup opens. When uses remain, a
    /// confirm popup opens that calls OnClickFastClearOK.
    /// </summary>
    public void OnClickFastClear()
    {
        if(m_nStarCount < 3)
        {
            return;
        }

        if (m_StageTemplate == null)
        {
            return;
        }

        if (m_StageinfoData == null || m_FastClearTemplate == null)
        {
            return;
        }

        // 시전 회차 확인
        if (m_StageinfoData.FAST_CLEAR_USE_COUNT >= m_FastClearTemplate.USE_MAX_COUNT)
        {
            // 구매 가능 회차 확인
            if (m_StageinfoData.FAST_CLEAR_INIT_COUNT >= m_FastClearTemplate.INIT_MAX_COUNT)
            {
                return;
            }

            if(m_BuyTicketPopup == null)
            {
                return;
            }

            // 구매 팝업 생성
            GameObject popupObject = NGUITools.AddChild(null, m_BuyTicketPopup);
            var eventHandler = popupObject.GetComponent<UI_Buy_Recovery_Ticket_Popup>();
            if (eventHandler != null)
            {
                stRecoveryTicketData tempData = new stRecoveryTicketData();
                tempData.m_strTitle = m_FastClearTemplate.RECOVERY_BUY_TITLE;
                tempData.m_strToolTip_1 = m_FastClearTemplate.RECOVERY_BUY_TOOLTIP_1;
                tempData.m_strToolTip_2 = m_FastClearTemplate.RECOVERY_BUY_TOOLTIP_2;

                // Resets still purchasable. For example, INIT_MAX_COUNT 3 with
                // FAST_CLEAR_INIT_COUNT 1 leaves 2. The price icon and amount come from the
                // buy-grow table row indexed by the current reset count.
                int nRemainCount = m_FastClearTemplate.INIT_MAX_COUNT - m_StageinfoData.FAST_CLEAR_INIT_COUNT;

                var buyGrowTable = BaseManager<BuyGrowTableManager>.Instance.GetBuyGrow(m_FastClearTemplate.RECOVERY_GROW_TABLE_ID);
                if (buyGrowTable != null)
                {
                    tempData.m_ItemIconName = BaseManager<ItemManager>.Instance.GetItemInfo(buyGrowTable.GetWealthTID(m_StageinfoData.FAST_CLEAR_INIT_COUNT), eItemInfoDataType.ICON);
                    tempData.m_nRecoveryCount = buyGrowTable.GetWealthCount(m_StageinfoData.FAST_CLEAR_INIT_COUNT);
                }
                
                tempData.m_LimitToopTip = m_FastClearTemplate.RECOVERY_BUY_TOOLTIP_3;
                tempData.m_eRecoveryType = eRecoveryType.E_RECOVERY_LIMIT;
                tempData.m_nBuyCount = nRemainCount;
                tempData.m_nRecoveryLimit = m_FastClearTemplate.INIT_MAX_COUNT;

                // The last three arguments must stay in this order, because OnBuyResetTicket reads
                // them from paramData as template, buy-grow table id and reset count.
                eventHandler.SetRecovryData(tempData, OnBuyResetTicket, null, m_StageTemplate, m_FastClearTemplate.RECOVERY_GROW_TABLE_ID, m_StageinfoData.FAST_CLEAR_INIT_COUNT);
            }

            return;
        }

        GameObject obj = BaseManager<PopupManager>.Instance.MakePopupObject(m_FastClearPopupObject);
        if (obj != null)
        {
            Popup_FastClearCheck popup = obj.GetComponent<Popup_FastClearCheck>();
            if (popup != null)
            {
                popup.Init(m_FastClearTemplate, OnClickFastClearOK);
            }

        } 
    }

    /// <summary>
    /// Repeats the star, template and data checks, then asks the stage whether the inventory has
    /// room for its rewards for the selected character's class.
    /// </summary>
    public void OnClickFastClearOK()
    {
        if(m_nStarCount < 3)
        {
            return;
        }

        if (m_StageTemplate == null)
        {
            return;
        }

        if (m_StageinfoData == null || m_FastClearTemplate == null)
        {
            return;
        }

        int[] nClassType = new int[2];
        nClassType[0] = 0;
        CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
        nClassType[1] = characterData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
        bool bEnough = m_StageTemplate.IsEnoughSlotIn(BaseManager<UserManager>.Instance.GetSelf().Item_Instance, nClassType);

        if(bEnough == false)
        {
            // The message box calls back by method name: OK calls "StartFastClear" and cancel
            // calls "DoNothing". Both must stay public under these names.
            BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_STAGE_NOT_ENOUGH_SLOT_TITLE), 
                HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_STAGE_NOT_ENOUGH_SLOT_CONTENT), this, "StartFastClear", "DoNothing", false);
        }
        else
        {
            StartFastClear();
        }
    }

    /// <summary>
    /// Cancel target for the not-enough-slot message box.
    /// </summary>
    public void DoNothing()
    {

    }

    /// <summary>
    /// Sends the fast-clear request with the camp stored under the stage's CAMP_INDEX. The reply
    /// goes to OnReceivedFastClear.
    /// </summary>
    public void StartFastClear()
    {
        if (m_StageTemplate == null)
        {
            return;
        }

        CampDataInfo campInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_StageTemplate.CAMP_INDEX, true);
        BaseManager<NetworkManager>.Instance.SendFastClear(m_StageTemplate, campInfo, OnReceivedFastClear);
    }

    /// <summary>
    /// Acts only on a successful packet result. It begins the stage, opens the result UI, logs the
    /// main character, each occupied sub slot and the reward names, then calls Refresh so the stars
    /// and use counts update. In the sub-slot array, 0 marks an empty slot.
    /// </summary>
    private void OnReceivedFastClear(object recvBody)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            BaseManager<UserManager>.Instance.BeginStage(m_StageTemplate);

            BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Popup_FastClear_Result, eUIPriority.Pf_Ui_Priority_2, _FastClearResultInit);

            // 결과에 따른 데이터 처리 작업.

            // 1. 캐릭터 데이터 처리
            CampDataInfo campInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_StageTemplate.CAMP_INDEX, true);

            int nMainCharacterIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
            CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nMainCharacterIndex);

            if (characterData != null)
            {
                DebugCustom.Log(characterData.TreeIndex, DebugColor.red);
                DebugCustom.Log(characterData.EXP, DebugColor.red);
            }
           
            int[] subslot = campInfo.GetSubSlots();
            for (int i = 0; i < subslot.Length; ++i)
            {
                if (subslot[i] == 0)
                {
                    continue;
                }

                CharacterInstanceData characterinstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(subslot[i]);

                DebugCustom.Log(characterinstanceData.TreeIndex, DebugColor.red);
                DebugCustom.Log(characterinstanceData.EXP, DebugColor.red);
            }
        
            // 2. 아이템 데이터 처리
            DebugCustom.Log(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listStageReward.Count, DebugColor.aqua);

            foreach (var item in BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listStageReward )
            {
                if (item == null)
                {
                    continue;
                }

                string name = BaseManager<ItemManager>.Instance.GetItemInfo(item.Template, eItemInfoDataType.NAME);
                name = BaseManager<StringTable>.Instance.GetString(name);
    
                DebugCustom.Log(name, DebugColor.aqua);
            }
            Refresh();
        }
    }

    /// <summary>
    /// If the result UI has no handler component, it is closed at once with Next instead of being
    /// left blank.
    /// </summary>
    private void _FastClearResultInit(GameObject uiObject, params object[] paramData)
    {
        UI_FastClear_Result_EventHandler eventhandler = uiObject.GetComponent<UI_FastClear_Result_EventHandler>();
        if (eventhandler == null)
        {
            BaseManager<UIManager>.Instance.Next();
            return;
        }

        eventhandler.Init(m_StageTemplate);
    }

    /// <summary>
    /// Expects paramData to hold the template, the buy-grow table id and the reset count. It checks
    /// the user's stock of the required item against the cost for that reset count and shows a
    /// shortage popup when short. Otherwise it sends the reset request and destroys the purchase
    /// popup without waiting for the reply.
    /// </summary>
    private void OnBuyResetTicket(GameObject popupObject, params object[] paramData)
    {
        if(paramData == null || paramData.Length < 3)
        {
            return;
        }

        StageBaseTemplateData xTemplate = (StageBaseTemplateData)paramData[0];
        string strBuyGrowTableID = (string)paramData[1];
        int nResetCount = (int)paramData[2];
        if(xTemplate == null || string.IsNullOrEmpty(strBuyGrowTableID))
        {
            return;
        }

        var buyGrowTable = BaseManager<BuyGrowTableManager>.Instance.GetBuyGrow(strBuyGrowTableID);
        if (buyGrowTable == null)
        {
            return;
        }

        int nNeedItemTID = buyGrowTable.GetWealthTID(nResetCount);
        int nNeedCount = buyGrowTable.GetWealthCount(nResetCount);
        int nUserCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(nNeedItemTID);

        if (nNeedCount > nUserCount)
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_CASH_SHORTAGE"), null);
            return;
        }

        BaseManager<NetworkManager>.Instance.SendResetFastClearItem(xTemplate, strBuyGrowTableID, this, "OnReciveBuyTicket");

        NGUITools.Destroy(popupObject);
    }

    /// <summary>
    /// Redraws the panel only when the reset purchase succeeded, so the counts and the button state
    /// reflect the new reset.
    /// </summary>
    private void OnReciveBuyTicket(object recvBody)
    {
        ePacketResult eResult = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (eResult != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            return;
        }

        Refresh();
    }
    #endregion
}
