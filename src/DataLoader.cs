/*
 * Drives client startup from Start and offers a static, cached loader for Resources assets. Start
 * waits for StateManager and the first UI, and runs the GameDataManager checks. It then waits for
 * a CDN address and term agreement, and repeats the version check and download until it succeeds.
 * After that it hands off to AssetLoader.AssetBundleCheck, Starter.StartGame and the main title.
 * Load<T> maps a requested name to a path through the RESOURCE_INFO text asset, then caches every
 * non-null result under the requested name.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;


public class DataLoader : BaseLoader
{
    const string m_strRepository = "http://beta-patch.example/HavanaBundles/";
    private MainTitle_EventHandler m_mainTitle;
    /// <summary>
    /// Looks up the scene's MainTitle_EventHandler on first read and keeps it until OnDisable
    /// clears it.
    /// </summary>
    public MainTitle_EventHandler MAIN_TITLE
    {
        get
        {
            if (m_mainTitle == null)
            {                
                m_mainTitle = FindObjectOfType<MainTitle_EventHandler>();

            }

            return m_mainTitle;
        }
    }



    /// <summary>
    /// /////////////////////////////////////////// APK 내부 resources 폴더를 사용하는 버젼
    /// </summary>
    private static Dictionary<string, string> m_dicResourceFile = new Dictionary<string, string>();
    /// <summary>
    /// Maps asset names to Resources paths. It is filled from RESOURCE_INFO on the first Load and
    /// again after InitFolder is set to true.
    /// </summary>
    private static Dictionary<string, string> m_dicGameDataFile = new Dictionary<string, string>();
    private static AssetBundle s_assetBundle;
    /// <summary>
    /// Set in Start just before Initialize; AssetLoader.AssetBundleCheck waits for it to be
    /// non-null.
    /// </summary>
    public static DataLoader s_Loader = null;
    private static bool m_bResourceFolderLoaded = false;
    /// <summary>
    /// The setter is inverted: InitFolder = true stores false, so the next Load reads RESOURCE_INFO
    /// again.
    /// </summary>
    public static bool InitFolder
    {
        set { m_bResourceFolderLoaded = !value; }
    }
    /// <summary>
    /// Stores the bundle that Unload later releases; Load itself reads only from Resources.
    /// </summary>
    public static void Init(AssetBundle resourcesAssetBundle)
    {
        s_assetBundle = resourcesAssetBundle;
    }

    private IEnumerator Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        StateManager.GameMode = eGameMode.E_GAME_MODE_CLIENT;

		StateManager stageManager = StateManager.Instance;
        // stageManager is re-read each frame until the instance exists.
        while (stageManager == null)
        {
            yield return null;
            stageManager = StateManager.Instance;
        }
		StringTable.Instance.FastLoadPacketResultString();

        FirstUI_EventHandler firstUI = FirstUI_EventHandler.Instance;

        if (firstUI == null)
        {
            yield break;
        }

        Starter starter = GameObject.FindObjectOfType<Starter>();
        AssetLoader _assetLoader = GameObject.FindObjectOfType<AssetLoader>();

        firstUI.InitBuildLabel();

        // The GameDataManager checks run in order. If NOT_SAME is set afterwards, the application
        // is asked to quit.
        yield return BaseManager<GameDataManager>.Instance._DownLoadCheck();

        BaseManager<GameDataManager>.Instance.CheckNativeLib();
        yield return BaseManager<GameDataManager>.Instance.CheckClassDex();
        yield return BaseManager<GameDataManager>.Instance.CheckCode();

        if (BaseManager<GameDataManager>.Instance.NOT_SAME == true)
        {
            Application.Quit();
        }

        if (starter == null || _assetLoader == null)
        {
            yield break;
        }

        while (VersionChecker.Instance == null)
        {
            yield return null;
        }
        while (string.IsNullOrEmpty(firstUI.GotCDNAddress))
        {
            yield return null;
        }

        VersionChecker.Instance.SetBaseURL(firstUI.GotCDNAddress);

        // s_Loader is published before Initialize, so coroutines waiting on it can go on from this
        // point.
        s_Loader = this;
        yield return StartCoroutine(Initialize());

        float fStartTime = Time.time;

        while (firstUI.IS_TERM_AGREED == false)
        {
            yield return null;
        }

        float fEndTime = Time.time;

        // Three-state flag: null while an attempt runs, false when the connection-error popup asks
        // for a retry, and true once the attempt completes.
        bool? isAssetDownloadFinished = null;

        while (isAssetDownloadFinished != true)
        {
            isAssetDownloadFinished = null;

            float fStartDown = Time.time;

            // The CDN failure callback is set again before every version check, so each retry
            // keeps the force-end popup.
            VersionChecker.Instance.CDN_CONNECT_FAIL_CALLBACK = () =>
                                                                {
                                                                    Debug.ForceLogError("CDN_CONNECT_FAIL_CALLBACK :: Show Force End Game UI");
                                                                    PublisherManager.Instance.ShowForceEndGameUI();
                                                                };

            yield return StartCoroutine(VersionChecker.Instance.CheckVersion(firstUI.GotCDNAddress));

            firstUI.SetBuildLabel(StringUtils.Append("v", VersionChecker.Instance.GetCurVerString()));

            // Download needed: show its size and wait for the patch button. A version with nothing
            // to download only calls OnFinishDownAsset.
            if (VersionChecker.Instance.NEED_DOWNLOAD != 0)//다운로드 있으면 
            {

                firstUI.SetDownSizeLabel(true, VersionChecker.Instance.NEED_SIZE_MB);

                while (!firstUI.IS_PATCH_DOWN)//있는데 클릭하지 않았으면 
                {
                    yield return null;
                }

                // NEED_SIZE is in bytes. For example, 50,000,000 / 1,048,576 ≈ 47.7 MB is 30 or
                // more, so the mini game and its music start; 20,000,000 ≈ 19.1 MB shows the
                // loading texture instead.
                double mb = VersionChecker.Instance.NEED_SIZE / 1048576d;

                bool minigame = mb < 30 ? false : true;
                if (minigame == true)
                {
                    firstUI.StartDownloadBGM();
                    firstUI.StartMiniGame();
                }
                else
                {
                    firstUI.EnableLoadTexture(true);
                }
                //성공버튼 눌렀을 때나 컨트롤을 얻어온 다음에 다운로드 시작 
                StartCoroutine(VersionChecker.Instance.LoadAssets(null));


                // LoadAssets is started without being awaited, so this loop polls until
                // NEED_DOWNLOAD reaches zero. While polling it updates progress or shows the error
                // popup.
                while ((VersionChecker.Instance.NEED_DOWNLOAD != 0))
                {



                    if (VersionChecker.Instance.AssetState == eVCstate.ASSET_DOWNLOADING)
                    {
                        firstUI.SetDownProgress();
                    }
                    else
                    {
                        // The popup's callback sets the flag to false. The checks below then leave
                        // the loop, and the outer loop runs CheckVersion again.
                        yield return firstUI.ShowConnectionErrorPopup(() => isAssetDownloadFinished = false);       //연결 실패 팝업
                    }

                    if (isAssetDownloadFinished != null)
                    {
                       if (isAssetDownloadFinished == false)
                        {
                           break;
                        }
                    }
                   
                    yield return null;
                }

                if (isAssetDownloadFinished == false)
                {
                    continue;
                }

                firstUI.EndMiniGame();
                firstUI.EnableLoadTexture(false);
                StateManager.Instance.NotifyUIEvent(eUIEvent.E_UI_LOGO_STATE_CHANGE, new object[] { LogoState.eLogoStateType.E_DOWNLOAD_FINISHED });
                yield return StartCoroutine(firstUI.FadeBGM());
            }
            else
            {
                VersionChecker.Instance.OnFinishDownAsset();
            }


            float fEndDown = Time.time;

            isAssetDownloadFinished = true;
        }



		// Runs only after the download loop has succeeded: data loading first, then the game
		// start, then the main title once it can be found.
		yield return StartCoroutine(_assetLoader.AssetBundleCheck());
        yield return StartCoroutine(starter.StartGame());


        while (MAIN_TITLE == null)
        {
            yield return null;
        }
        MAIN_TITLE.ReadyToStart();
    }

    /// <summary>
    /// Rebuilds the name-to-path map from the RESOURCE_INFO JSON object. If the text asset is
    /// missing or fails to parse, the map stays empty and Load falls back to the raw name.
    /// </summary>
    private static void InitResourceFolder(string strFolder)
    {
        m_dicResourceFile.Clear();

        TextAsset txt = Resources.Load<TextAsset>("RESOURCE_INFO");
        if (txt != null)
        {
            JSONNode info = SimpleJSON.JSON.Parse(txt.text);

            if (info != null)
            {//성공일 때 

                foreach (KeyValuePair<string, JSONNode> info_var in info as JSONObject)
                {
                    string new_path = (string)info_var.Value;

                    m_dicResourceFile.Add(info_var.Key, new_path);
                }
            }
        }
    }

    /// <summary>
    /// Empties only the asset cache; the name-to-path map is kept.
    /// </summary>
    public static void RefreshLoadData()
    {
        m_CachingDictionary.Clear();
    }

    /// <summary>
    /// A cache hit returns at once. An object cached under the same name but of another type comes
    /// back as null through the cast rather than being reloaded.
    /// </summary>
    public static AssetType Load<AssetType>(string name) where AssetType : UnityEngine.Object
    {
        if (!m_bResourceFolderLoaded)
        {
            InitResourceFolder("Assets/Resources");
            m_bResourceFolderLoaded = true;
        }

        CachingValue<Object> caching = m_CachingDictionary.Get(name);
        if (caching != null && caching.m_data != null)
        {
            return caching.m_data as AssetType;
        }

        string new_Path = null;

        // A name without an entry in the map is passed to Resources.Load unchanged.
        m_dicResourceFile.TryGetValue(name, out new_Path);


        AssetType obj = null;

        if (new_Path != null)
        {
            obj = Resources.Load(new_Path) as AssetType;
        }
        else
        {
            obj = Resources.Load(name) as AssetType;
        }

        if (obj == null)
        {

        }

        // Only non-null results are cached, so a missing asset is looked up again on every call.
        if (obj != null)
        {
            m_CachingDictionary.Add(name, obj);
        }

        return obj;
    }

    public static GameObject LoadGameObjectInstantiate(string prefabName)
    {
        var original = Load<GameObject>(prefabName);
        if (original == null)
            return null;

        return GameObject.Instantiate(original);
    }

    public static GameObject LoadGameObjectInstantiate(string prefabName, Vector3 position, Quaternion rotation)
    {
        var original = Load<GameObject>(prefabName);
        if (original == null)
            return null;

        return MonoBehaviour.Instantiate(original, position, rotation) as GameObject;
    }

    /// <summary>
    /// allUnload is passed to AssetBundle.Unload; true also unloads objects already loaded from
    /// that bundle.
    /// </summary>
    public static void Unload(bool allUnload = false)
    {
        if (s_assetBundle != null)
        {
            s_assetBundle.Unload(allUnload);
        }

    }

    /// <summary>
    /// Shared by every Load call, keyed by the requested name rather than the mapped path.
    /// </summary>
    private static CachingDictionary<string, Object> m_CachingDictionary = new CachingDictionary<string, Object>();


    /// <summary>
    /// Clearing the cached title handler makes MAIN_TITLE search the scene again after the
    /// component is enabled again.
    /// </summary>
    private void OnDisable()
    {
        m_mainTitle = null;
    }
}
