/*
 * Runs the client's data-loading phase and reports its progress to FirstUI. AssetBundleCheck is
 * the entry point: it resets the progress bar, waits for DataLoader.s_Loader and then runs
 * LoadManager. LoadManager loads the shared sound prefab from the "bgm" bundle, reads settings and
 * initialises purchases, starts the loading threads and reads the Instance getter of each manager.
 * It then shows a progress value, blending elapsed time with the number of running load
 * coroutines, until both allow it to finish. FirstUI must be assigned before AssetBundleCheck
 * runs, because every step calls it.
 */
using UnityEngine;
using System.Collections;

public class AssetLoader : MonoBehaviour
{


    /// <summary>
    /// Target of every SetUIinfo progress call and of OnCameraPath; assigned from outside through
    /// the FirstUI property.
    /// </summary>
    FirstUI_EventHandler m_FirstUI;
    private float m_DownloadAssetProgress;
    private float m_LoadingAssetProgress;

    /// <summary>
    /// Switches the NetworkManager singleton to the real server mode; SetServerVirtual selects the
    /// virtual mode instead.
    /// </summary>
    public void SetServerReal()
    {
        BaseManager<NetworkManager>.Instance.NETWORK_MODE = eNetworkMode.E_NETWORK_MODE_REAL;
    }
    
    public void SetServerVirtual()
    {
        BaseManager<NetworkManager>.Instance.NETWORK_MODE = eNetworkMode.E_NETWORK_MODE_VIRTUAL;
    }

    public FirstUI_EventHandler FirstUI
    {
        get
        {
            return m_FirstUI;
        }
        set
        {
            m_FirstUI = value;
        }
    }

    public float DOWNLOAD_PROGRESS
    {
        get
        {
            return m_DownloadAssetProgress;
        }

    }

    public float LOAD_ASSET_PROGRESS
    {
        get
        {
            return m_LoadingAssetProgress;
        }
    }

    

    /// <summary>
    /// Waits one end of frame plus 0.1 seconds before polling s_Loader. DataLoader.Start sets
    /// s_Loader before it starts this coroutine, so on that path the wait loop exits at once.
    /// </summary>
    public IEnumerator AssetBundleCheck()
    {
        FirstUI.SetUIinfo(0);

        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.1f);

        while (DataLoader.s_Loader == null)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return StartCoroutine(LoadManager());
    }

    /// <summary>
    /// Loads the Pf_SoundManager prefab from the "bgm" bundle, creates one instance of it and then
    /// calls OptionManager.SoundInit.
    /// </summary>
    IEnumerator  _LoadSoundManager()
    {
        // Polls once per second until the bundle manifest exists, because the asset request below
        // goes through AssetBundleManager.
        while (AssetBundleManager.AssetBundleManifestObject == null)
        {
            yield return new WaitForSeconds(1.0f);
        }


        AssetBundleLoadAssetOperation bgm_Manager = AssetBundleManager.LoadAssetAsync("bgm", "Pf_SoundManager", typeof(GameObject));

        // A null operation ends the coroutine quietly, so sound setup is skipped and startup
        // carries on.
        if(bgm_Manager == null)
        {
            yield break;
        }

        yield return StartCoroutine(bgm_Manager);

        GameObject prefabManager = bgm_Manager.GetAsset<GameObject>();

        // SoundInit runs only after the prefab has been instantiated and is skipped if the asset
        // came back null.
        if(prefabManager != null)
        {
            Instantiate(prefabManager);

            OptionManager.Instance.SoundInit();

        }
    }

    /// <summary>
    /// Order matters here: thread data is cleared before loading threads start, and sound, settings
    /// and purchase setup finish before the managers are touched.
    /// </summary>
    IEnumerator LoadManager()
    {
        ManagerManager.ClearThreadData();

        yield return null;
        yield return null;

        // Reading StringTable.Instance before anything else runs its getter early; manager_ only
        // ever keeps the last value read.
        BaseObject manager_ = StringTable.Instance;

        // 공통 사운드 모음
        yield return StartCoroutine(_LoadSoundManager());

        PacketResultDataManager.Instance.FastLoadPacketResultString();
        yield return StartCoroutine(NetworkManager.Instance.LoadSettingJson());

        yield return StartCoroutine(PurchaseHelper.PrepareInitDataSet());
        // Waits until the purchase helper reports it is initialised or records a failure reason. A
        // failure does not stop startup: after loading stored receipts, it is only logged.
        while (!PurchaseHelper.Instance.IsInitialized() && !PurchaseHelper.eRecentInitFailReason.HasValue)
            yield return null;

        PurchaseHelper.Instance.LoadIncompleteReceipts_InDevice();
        if (PurchaseHelper.eRecentInitFailReason.HasValue)
            Debug.ForceLogError("Recent PurchaseHelper Init Failed");

        // One loading thread is requested per logical processor reported by the device.
        int iProcessorCount = SystemInfo.processorCount;
        ManagerManager.StartLoadingThread(iProcessorCount);

        OptionManager.Instance.Init();

        // Each assignment reads only the Instance property so that its getter runs; the values are
        // thrown away in turn.
        manager_ = ItemManager.Instance;
        manager_ = GrowTable.Instance;
        manager_ = CharTreeManager.Instance;
        manager_ = CharacterManager.Instance;
        manager_ = ItemPackageManager.Instance;

        manager_ = SkillManager.Instance;
        manager_ = BoardManager.Instance;
        manager_ = SkillEnhanceManager.Instance;

        manager_ = FadeManager.Instance;
        manager_ = UITutorialManager.Instance;

        manager_ = StringFilteringManager.Instance;

        manager_ = AggroManager.Instance;

        manager_ = ArenaTemplateManager.Instance;
        manager_ = BubbleSystemManager.Instance;
        manager_ = ChallengeManager.Instance;
        manager_ = CharacterCreateManager.Instance;
        manager_ = CharacterEnhanceManager.Instance;
        manager_ = FormulaTableManager.Instance;
        manager_ = ContentsInfoManager.Instance;
        manager_ = ContentsTemplateManager.Instance;
        manager_ = DailyStageManager.Instance;
        manager_ = HaObjectManager.Instance;
        manager_ = DestinyDataManager.Instance;
        manager_ = DestinyTemplateManager.Instance;
        manager_ = GachaShopManager.Instance;
        manager_ = GachaShopTemplateManager.Instance;
        manager_ = GameSetting.Instance;
        manager_ = HavanaFactorManager.Instance;
        manager_ = InfiniteDungeonManager.Instance;
        manager_ = LotteryTemplateManager.Instance;
        manager_ = MissionTemplateManager.Instance;
        manager_ = MonsterTemplates.Instance;
        manager_ = PostTemplateManager.Instance;
        manager_ = BuyGrowTableManager.Instance;
        manager_ = StageTemplateManager.Instance;
        manager_ = SetItemManager.Instance;
        manager_ = ShopDataManager.Instance;
        manager_ = ShopTemplateManager.Instance;
        manager_ = ShortCutManager.Instance;
        manager_ = SkillTreeTemplateManager.Instance;
        manager_ = FormationManager.Instance;
        manager_ = StageSettingManager.Instance;
        manager_ = ConditionManager.Instance;
        manager_ = WorldBossManager.Instance;
        manager_ = LevelupTable.Instance;

        manager_ = PacketResultDataManager.Instance;

        manager_ = GuideMissionDataManager.Instance;
        manager_ = EmergenceRaid_Manager.Instance;
        manager_ = EmblemManager.Instance;
        manager_ = DisposableItemRewardManager.Instance;
		manager_ = UiInfoManager.Instance;
        manager_ = NewsCheckManager.Instance;
        manager_ = MeatWagon.Instance;
        manager_ = HotTimeManager.Instance;
        manager_ = ClientGuildManager.Instance;
        manager_ = MarketReviewManager.Instance;
        manager_ = HelpManager.Instance;
        manager_ = BoosterManager.Instance;
        manager_ = OwnPackageDataManager.Instance;
        manager_ = PromotionManager.Instance;
        manager_ = RefineryManager.Instance;
        manager_ = RefineryShopDataManager.Instance;
        manager_ = BenefitManager.Instance;
        manager_ = RouletteManager.Instance;

        StringTable.Instance.StringTableLazyLoad();

        PublisherManager.Instance.LoadLogTemplate();

        FriendSettings.LoadTemplateData();

        GuildSettings.LoadTemplateData();

        StateManager.Instance.LoadStateInfoData();

        LogInRewardTemplate.LoadTemplateData();
        GameEventTemplate.LoadTemplateData();

        // The number of load coroutines still running after all managers were touched becomes the
        // baseline for the progress ratio below.
        int iMaxTick = ManagerManager.GetCoroutineRunningCount();

        if (manager_ != null)
        {
        }


        // The time ramp is elapsed seconds × 0.4, capped at 0.5. bWaitEnd turns true only once the
        // value goes past 0.5, after about 1.25 seconds, so the bar is shown for at least that
        // long.
        float fElapsedTime = 0.0f;
        bool bWaitEnd = false;

        while (true)
        {

            fElapsedTime += Time.deltaTime;
            float fTimeWaitValue = fElapsedTime * 0.4f;

            if(fTimeWaitValue > 0.5f)
            {
                fTimeWaitValue = 0.5f;
                bWaitEnd = true;
            }

            bool bLoadEnd = false;

            // In coroutine mode the bar shows the larger of the time ramp and the share of
            // coroutines finished. In any other mode loading counts as done at once, and only the
            // time ramp decides when the loop ends.
            if (ManagerManager.DATA_LOAD_MODE == eDataLoadMode.Coroutine)
            {
                int count = ManagerManager.GetCoroutineRunningCount();
                float fCoroutineWaitValue = 0;

                // Zero running coroutines means loading is done. The division below is reached
                // only when 0 < count ≤ iMaxTick, so the divisor is at least 1.
                if (count <= 0)
                {
                    fCoroutineWaitValue = 1.0f;
                    bLoadEnd = true;
                }
                else if(count > iMaxTick)
                {
                    fCoroutineWaitValue = 0.0f;
                }
                else
                {
                    // Example: iMaxTick 10 and count 4 give (10 − 4) / 10 = 0.6. After the time
                    // cap of 0.5, the bar shows 0.6.
                    fCoroutineWaitValue = (float)(iMaxTick - count) / (float)(iMaxTick);
                }

                FirstUI.SetUIinfo(fTimeWaitValue > fCoroutineWaitValue ? fTimeWaitValue : fCoroutineWaitValue);

            }else
            {
                FirstUI.SetUIinfo(fTimeWaitValue);
                bLoadEnd = true;
            }

            // Both conditions must hold, so a fast load still waits for the time ramp and a slow
            // load keeps polling every frame.
            if(bWaitEnd && bLoadEnd)
            {
                break;
            }

            yield return null;
        }

       

        // After the data wait come the TelneLioManager setup and the new loading UI. After one
        // more second the bar is set to full and the camera path starts.
        yield return StartCoroutine(TelneLioManager.Instance.InitManager());

        yield return StartCoroutine(UIManager.Instance.MakeNewLoadingUI());

        yield return new WaitForSeconds(1.0f);

        FirstUI.SetUIinfo(1.0f);
        FirstUI.OnCameraPath();
    }   
    


    /// <summary>
    /// Loads the managers one by one in fixed steps. Each step raises the bar by 0.1 and is timed
    /// under DebugManager timer indexes 0 to 8.
    /// </summary>
    private IEnumerator LoadData()
    {

        yield return StartCoroutine(_LoadSoundManager());

        DebugManager.Instance.StartTimer(0);
        FirstUI.SetUIinfo(0.1f);
      
        yield return StartCoroutine(JSONDataStruct.LoadTextAssets());
        DebugManager.Instance.EndTimer("loadTextAssets", 0);

        DebugManager.Instance.StartTimer(1);
        BaseObject manager_ = ItemManager.Instance;
        FirstUI.SetUIinfo(0.2f);
        DebugManager.Instance.EndTimer("itemManager", 1);

        yield return new WaitForEndOfFrame();
        DebugManager.Instance.StartTimer(2);
        manager_ = CharacterManager.Instance;
        FirstUI.SetUIinfo(0.3f);
        DebugManager.Instance.EndTimer("characterManager", 2);
        yield return new WaitForEndOfFrame();

        DebugManager.Instance.StartTimer(3);
        manager_ = ItemPackageManager.Instance;
        FirstUI.SetUIinfo(0.4f);
        DebugManager.Instance.EndTimer("itemPackageManager", 3);
        yield return new WaitForEndOfFrame();

        DebugManager.Instance.StartTimer(4);
        manager_ = SkillManager.Instance;
        FirstUI.SetUIinfo(0.5f);
        DebugManager.Instance.EndTimer("Skills", 4);
        yield return new WaitForEndOfFrame();

        // SkillManager, BoardManager and FadeManager each signal readiness through INIT_LOADED, so
        // later steps wait for it frame by frame.
        while (!SkillManager.Instance.INIT_LOADED)
        {
            yield return new WaitForEndOfFrame();
        }

        // The camera path starts once skills are loaded, while the remaining managers are still
        // loading.
        FirstUI.OnCameraPath();

        DebugManager.Instance.StartTimer(5);
        manager_ = HaObjectManager.Instance;
        FirstUI.SetUIinfo(0.6f);
        DebugManager.Instance.EndTimer("HaObjectManager", 5);
        yield return new WaitForEndOfFrame();

        DebugManager.Instance.StartTimer(6);
        manager_ = BoardManager.Instance;
        FirstUI.SetUIinfo(0.7f);

        while (!BoardManager.Instance.INIT_LOADED)
        {
            yield return new WaitForEndOfFrame();
        }


        DebugManager.Instance.EndTimer("boardManager, reinforceManager", 6);
        yield return new WaitForEndOfFrame();

        DebugManager.Instance.StartTimer(7);
        manager_ = SkillEnhanceManager.Instance;
        FirstUI.SetUIinfo(0.8f);
        DebugManager.Instance.EndTimer("SkillEnhanceManager", 7);
        yield return new WaitForEndOfFrame();

        manager_ = FadeManager.Instance;

        while (!FadeManager.Instance.INIT_LOADED)
        {
            yield return new WaitForEndOfFrame();
        }

        manager_ = UITutorialManager.Instance;

        yield return new WaitForEndOfFrame();

        DebugManager.Instance.StartTimer(8);
        FirstUI.SetUIinfo(0.9f);
        DebugManager.Instance.EndTimer("UIManager", 8);
        yield return new WaitForEndOfFrame();

        FirstUI.SetUIinfo(1.0f);

        yield return new WaitForEndOfFrame();

        // Tells the state manager that asset loading has finished, once the bar has reached 1.0.
        StateManager.Instance.NotifyUIEvent(eUIEvent.E_UI_LOGO_STATE_CHANGE, new object[] { LogoState.eLogoStateType.E_ASSET_LOAD_FINISHED });

        manager_ = StringFilteringManager.Instance;

        if (manager_ != null)
        {
        }
    }



}
