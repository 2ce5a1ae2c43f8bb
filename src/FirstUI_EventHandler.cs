/*
 * Runs the game's first screen: logo playback, choosing the real or virtual server, publisher and
 * CDN setup, the terms prompt, the patch download UI and permission prompts. Awake registers the
 * instance, hides the popups and starts the StartShowLogo coroutine. That coroutine waits for an
 * AssetLoader, plays each logo in list order, picks a server, then sets up the publisher and CDN
 * address before handing off to the terms UI. Progress is reported as StateManager UI events (logo
 * finished, terms agreed, asset load finished). Several coroutines poll flags that button handlers
 * set (test button, exit confirm, reconnect confirm), so those handlers must be wired up for the
 * coroutines to move on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FirstUI_EventHandler : MonoBehaviour
{
    public enum PATCH_TYPE
    {
        OK,
        SKIP
    }

    static FirstUI_EventHandler m_Instance = null;
    /// <summary>
    /// Returns the cached instance, or, when it is null (before Awake or after OnDestroy cleared
    /// it), searches the scene with FindObjectOfType, which yields null if no such component
    /// exists.
    /// </summary>
    public static FirstUI_EventHandler Instance
    {
        get
        {
            if( m_Instance == null )
            {
                m_Instance = FindObjectOfType<FirstUI_EventHandler>();
            }

            return m_Instance;
        }
    }

    [SerializeField] private GameObject m_TestButton = null;
    
    /// <summary>
    /// DEVELOPMENT switches NetworkManager to the development connect mode in Awake; any other
    /// value leaves the network mode as it is.
    /// </summary>
    [SerializeField] private eBuildType m_eBuildType = eBuildType.RELEASE;
    /// <summary>
    /// Passed to PublisherManager.SetDefaultPublisher once the logos have finished in
    /// StartShowLogo.
    /// </summary>
    [SerializeField] private ePublisherType m_ePublisherType = ePublisherType.DEFAULT;

    [SerializeField] private FirstUI_Terms_Handler m_TermsUI = null;

    /// <summary>
    /// Enabled while the download BGM plays; disabled after the logos finish, at the end of FadeBGM
    /// and in OnDestroy.
    /// </summary>
    [SerializeField] private AudioListener m_LogoListener = null;
    [SerializeField] private AudioSource m_DownloadBGM = null;
    /// <summary>
    /// Scales the option SFX volume for the download BGM; for example SFX_VOL 0.8 with a multiplier
    /// of 0.5 plays at 0.4.
    /// </summary>
    [SerializeField] private float m_DownBGM_Vol_mult = 1.0f;
    /// <summary>
    /// Length of the FadeBGM fade-out in unscaled seconds; the fraction of this time still
    /// remaining scales the volume.
    /// </summary>
    [SerializeField] private float m_DownBGM_FadeTime = 1.0f;

    [SerializeField] private UILabel m_TotalLabel = null;
    [SerializeField] private UITexture m_graphAllTexture = null;

    [SerializeField] private GameObject m_QuitObject = null;
    [SerializeField] private GameObject m_ErrorObject = null;
    [SerializeField] private UILabel m_labelCurrVer = null;
    [SerializeField] private GameObject m_DownloadPatchObject = null;
    [SerializeField] private UILabel m_DownSizeLabel = null;

    [SerializeField] private GameObject m_EndGameObject = null;

    [SerializeField] private GameObject m_DataWarningObject = null;

    [SerializeField] private UILabel m_labelPatchDesc = null;
    [SerializeField] private UILabel m_labelPatchPreVer = null;
    
    [SerializeField] private UILabel m_BuildLabel = null;
    [SerializeField] private UILabel m_ValrinorToggleLabel = null;

    /// <summary>
    /// Set to true when the player accepts the patch download, either at once off mobile data or
    /// after the data-warning confirm; nothing here sets it back to false.
    /// </summary>
    public bool IS_PATCH_DOWN { get; set; }
    private AssetLoader m_AssetLoader = null;
    /// <summary>
    /// Found lazily like Instance; StartShowLogo polls this every frame until it is non-null.
    /// </summary>
    public AssetLoader ASSET_LOADER
    {
        get
        {
            if(m_AssetLoader == null)
            {
                m_AssetLoader = FindObjectOfType<AssetLoader>();
            }
            return m_AssetLoader;
        }
    }

    private bool m_LogoFinished = false;
    public bool IS_LOGO_FINISHED
    {
        get { return m_LogoFinished; }
    }

    private bool m_TermsAgreed = false;
    public bool IS_TERM_AGREED
    {
        get { return m_TermsAgreed; }
        set { m_TermsAgreed = value; }
    }

    /// <summary>
    /// Covers the screen until TurnOffBlind runs, which logos may call through their callback and
    /// StartShowLogo calls after the logo loop.
    /// </summary>
    [SerializeField] private GameObject m_BlindObject = null;

    /// <summary>
    /// Set by OnClickReal or OnClickVirtual; StartShowLogo waits on it while the server choice
    /// button is shown.
    /// </summary>
    private bool _wasTestButtonClicked = false;

    private bool m_bEndLoadAssets = false;
    public bool EndLoadAssets
    {
        get { return m_bEndLoadAssets; }
        set { m_bEndLoadAssets = value; }
    }

    [SerializeField] private GameObject m_PubFailPopup = null;

    [SerializeField] private GameObject m_ReconnectAssetPopup = null;

    [SerializeField] private SerialLoadingTexture m_DownloadTextures = null;
    [SerializeField] private GameObject m_BarObject = null;

    [SerializeField] private GameObject m_DescriptionPopup = null;
    [SerializeField] private GameObject m_PermissionDenidPopup = null;

    [SerializeField] private UITexture m_BackGroundText = null;

    [SerializeField] private Image m_MainScreen = null;

    /// <summary>
    /// All entries are initialised first and then played one after another in list order; null
    /// entries are skipped both times.
    /// </summary>
    [SerializeField] private List<LogoObjectHandler> m_List_LogoObject = new List<LogoObjectHandler>();
    /// <summary>
    /// Delay in seconds before CameraWating sends the asset-load-finished event.
    /// </summary>
    [SerializeField] private float m_fWatingTime = 0.5f;

    /// <summary>
    /// Filled from PublisherManager after publisher setup; an empty value brings up the CDN failure
    /// popup.
    /// </summary>
    public string GotCDNAddress;
    public string WebServerAddress;

    //--------------------------------------------------------------------------------------------------
    void Awake()
    {
        CryptedPlayerPref.SetSecretKey("YOUR_SECRET_KEY");

        // Registering here lets Instance skip the scene search while this object is alive.
        m_Instance = this;
        WebServerAddress = ClientSetting.WEB_SERVER_ADDRESS;
        // Seeding from the current second gives only 60 possible seeds.
        UnityEngine.Random.InitState(System.DateTime.Now.Second);

        if(m_QuitObject != null) m_QuitObject.SetActive(false);
        if(m_ErrorObject != null) m_ErrorObject.SetActive(false);

        if (m_DescriptionPopup != null) m_DescriptionPopup.SetActive(false);
        if(m_PermissionDenidPopup != null) m_PermissionDenidPopup.SetActive(false);

        // Passing false hides the download textures without starting the download BGM.
        EnableLoadTexture( false );

        if(m_ValrinorToggleLabel != null)
        {
            m_ValrinorToggleLabel.text = "Publisher : " + BaseManager<PublisherManager>.Instance.GetCurPublisherType().ToString();
        }

        // StartCoroutine runs StartShowLogo at once up to its first yield, so if an AssetLoader
        // already exists, logo Init and server selection happen before the development network
        // mode and safe area below are applied.
        StartPermissionProcess();

        if(m_eBuildType == eBuildType.DEVELOPMENT)
        {
            BaseManager<NetworkManager>.Instance.NETWORK_CONNECT_MODE = eNetworkConnetMode.E_NETWORK_MODE_DEVELOPMENT;
        }

        BaseManager<ManagerManager>.Instance.ApplySafeArea();

        if(m_MainScreen != null)
        {
            Camera firstUICam = this.gameObject.GetComponentInChildren<Camera>();

            if(firstUICam != null)
            {
                float ratio = firstUICam.aspect;

                // Wider than 16:9 (for example 19.5:9, about 2.17, against 1.78) uses a Filled
                // image; 16:9 or narrower uses Simple with the aspect preserved.
                if( ratio > 16f / 9f)
                {
                    m_MainScreen.type = Image.Type.Filled;
                }
                else
                {
                    m_MainScreen.type = Image.Type.Simple;

                    m_MainScreen.preserveAspect = true;
                }
            }
        }
    }

    public GameObject ERROR_OBJECT
    {
        get { return m_ErrorObject; }
    }

    public GameObject QUIT_OBJECT
    {
        get { return m_QuitObject; }
    }

    public GameObject DOWNLOAD_PATCH_OBJECT
    {
        get { return m_DownloadPatchObject; }
    }

    public UILabel LABEL_CURR_VER
    {
        get { return m_labelCurrVer; }
    }

    public UILabel LABEL_PATCH_PRE_VER
    {
        get { return m_labelPatchPreVer; }
    }

    public UILabel LABEL_PATCH_DESC
    {
        get { return m_labelPatchDesc; }
    }

    /// <summary>
    /// Re-registers the singleton when the object is enabled again.
    /// </summary>
    void OnEnable()
    {
        m_Instance = this;
    }

    /// <summary>
    /// Stops the logo audio and clears the static instance, so a later Instance access searches the
    /// scene again; the minigame is destroyed with allowDestroyingAssets set to true.
    /// </summary>
    void OnDestroy()
    {
        if(m_LogoListener != null)
        {
            m_LogoListener.enabled = false;
        }

        if(m_DownloadBGM != null)
        {
            m_DownloadBGM.Stop();
        }

        m_graphAllTexture = null;
        m_Instance = null;
        m_AssetLoader = null;
        m_BackGroundText = null;

        if(minigameObject != null)
        {
            DestroyImmediate(minigameObject, true);
            minigameObject = null;
        }
    }

    /// <summary>
    /// Shows or hides the data warning and wraps the size in parentheses, for example "120MB"
    /// becomes "(120MB)"; the label is updated even when enabled is false.
    /// </summary>
    public void SetDownSizeLabel(bool enabled, string sizeText)
    {
        if (m_DataWarningObject != null)
            m_DataWarningObject.SetActive(enabled);

        if( m_DownSizeLabel != null )
        {
            m_DownSizeLabel.text = string.Concat("(", sizeText, ")");
        }
    }

    /// <summary>
    /// Turns the progress bar on the first time it is called; a null label clears the text;
    /// _progress is used directly as the fill fraction, so callers pass 0 to 1.
    /// </summary>
    public void SetUIinfo(float _progress, string _Label = null)
    {
        if (m_BarObject != null)
        {
            if (m_BarObject.activeSelf == false)
                m_BarObject.SetActive(true);
        }

        if ( m_TotalLabel != null )
        {
            if(_Label != null)
            {
                m_TotalLabel.text = _Label;
            }
            else
            {
                m_TotalLabel.text = string.Empty;
            }
        }

        if (m_graphAllTexture != null)
        {
            m_graphAllTexture.fillAmount = _progress;
        }

    }

    /// <summary>
    /// Opens the store page through Application.OpenURL; the app does not quit.
    /// </summary>
    public void QuitToStore()
    {
        Application.OpenURL("http://play.google.com");
    }

    /// <summary>
    /// On mobile data this only shows the warning and waits for OnClick_DownConfirm; on any other
    /// reachability the download flag is set at once.
    /// </summary>
    public void OnClick_DownloadPatchFiles()
    {
        if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            if (m_DataWarningObject != null)
                m_DataWarningObject.SetActive(true);
            return;
        }

        IS_PATCH_DOWN = true;
    }

    public void OnClick_DownConfirm()
    {
        IS_PATCH_DOWN = true;

        if (m_DataWarningObject != null)
            m_DataWarningObject.SetActive(false);
    }

    /// <summary>
    /// Shows the end-game confirmation; OnClickEndGame_OK quits the app and OnClickEndGame_Cancel
    /// hides it again.
    /// </summary>
    public void OnClick_NoDownloadPatchFiles()
    {
        m_EndGameObject.SetActive(true);
    }

    public void OnClickEndGame_OK()
    {
        Application.Quit();
    }

    public void OnClickEndGame_Cancel()
    {
        m_EndGameObject.SetActive(false);
    }

    /// <summary>
    /// Selects the server on the loader and releases StartShowLogo's wait for the test button.
    /// </summary>
    public void OnClickReal()
    {
        ASSET_LOADER.SetServerReal();
        _wasTestButtonClicked = true;
    }

    public void OnClickVirtual()
    {
        ASSET_LOADER.SetServerVirtual();
        _wasTestButtonClicked = true;
    }

    /// <summary>
    /// Runs the whole start sequence as a coroutine: safe area, loader hand-off, sound, logos,
    /// server choice, publisher and CDN setup, and finally the terms check.
    /// </summary>
    public IEnumerator StartShowLogo(float dTime)
    {
        BaseManager<ManagerManager>.Instance.InitSafeArea();

        // The loader may appear later in the scene, so this waits a frame at a time until the
        // scene search finds one.
        while (ASSET_LOADER == null)
        {
            yield return null;
        }

        ASSET_LOADER.FirstUI = this;

        BaseManager<OptionManager>.Instance.SoundInit();

        if (m_List_LogoObject != null)
        {
            for(int i = 0; i < m_List_LogoObject.Count; ++i)
            {
                if (m_List_LogoObject[i] != null)
                {
                    m_List_LogoObject[i].Init();
                }
            }
        }

        // When virtual mode may be shown, the player picks Real or Virtual with the test button;
        // otherwise ClientSetting.NETWORK_MODE decides with no wait.
        if ( BaseManager<OptionManager>.Instance.IsShowVirtualMode() == true )
        {
            if (m_TestButton != null)
                m_TestButton.SetActive(true);

            while (_wasTestButtonClicked == false)
            {
                yield return null;
            }

            m_TestButton.SetActive(false);
        }
        else if (ClientSetting.NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_VIRTUAL)
        {
            OnClickVirtual();
        }
        else
        {
            OnClickReal();
        }
            

        if (m_List_LogoObject != null)
        {
            for (int i = 0; i < m_List_LogoObject.Count; ++i)
            {
                if (m_List_LogoObject[i] != null)
                {
                    // Each logo's coroutine is waited on in turn, so logos never overlap;
                    // TurnOffBlind is passed so a logo can lift the blind itself.
                    yield return m_List_LogoObject[i].StartPlay( TurnOffBlind );                    
                }
            }
        }

        // Called again so the blind is lifted even when the list is empty or no logo called back.
        TurnOffBlind();

        // The safe area and main-screen fill are applied again after the logos, using the same
        // 16:9 test as Awake.
        BaseManager<ManagerManager>.Instance.ApplySafeArea();

        if (m_MainScreen != null)
        {
            Camera firstUICam = this.gameObject.GetComponentInChildren<Camera>();

            if (firstUICam != null)
            {
                float ratio = firstUICam.aspect;

                if (ratio > 16f / 9f)
                {
                    m_MainScreen.type = Image.Type.Filled;
                }
                else
                {
                    m_MainScreen.type = Image.Type.Simple;

                    m_MainScreen.preserveAspect = true;
                }
            }
        }

        if (m_LogoListener != null)
        {
            m_LogoListener.enabled = false;
        }

        m_LogoFinished = true;

        BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_LOGO_STATE_CHANGE, LogoState.eLogoStateType.E_LOGO_FINISHED);

        //PUBLISHER 초기화
        BaseManager<NetworkManager>.Instance.InitializeConnectControlFlags();
        // Publisher setup must finish before the remote log URL, the publisher state and the CDN
        // address below are read.
        yield return StartCoroutine( BaseManager<PublisherManager>.Instance.SetDefaultPublisher(m_ePublisherType) );

        string remoteLogURL = BaseManager<PublisherManager>.Instance.GetOptionKeyURL("remoteLog");
        if(!string.IsNullOrEmpty(remoteLogURL))
        {
            RemoteLog.RemoteLogURL = remoteLogURL;
        }

        // A failed publisher connection shows the failure popup, waits for the exit confirmation
        // and then calls Application.Quit.
        if (BaseManager<PublisherManager>.Instance.PUBLISHER_STATE == ePublisherState.START_FAILED_CONNECTION)
        {
            yield return StartCoroutine( ShowGetCDNFailed() );
        }

        GotCDNAddress = BaseManager<PublisherManager>.Instance.GetCDNAddress();

        if(string.IsNullOrEmpty(GotCDNAddress))
        {
            yield return StartCoroutine(ShowGetCDNFailed());
        }

        // The terms flow starts only after publisher and CDN setup.
        ShowTermsUI();
    }

    /// <summary>
    /// Set only by SetExitConfirmed and never cleared, so after one confirmation any later
    /// ShowGetCDNFailed quits right after showing the popup.
    /// </summary>
    private bool m_ConfirmExit = false;
    public IEnumerator ShowGetCDNFailed()
    {
        if(m_PubFailPopup != null)
        {
            m_PubFailPopup.SetActive(true);
        }

        while(m_ConfirmExit == false)
        {
            yield return null;
        }

        Application.Quit();
    }

    public void SetExitConfirmed()
    {
        m_ConfirmExit = true;
    }

    /// <summary>
    /// Gives the terms handler a back-reference; if the terms are already agreed it goes straight
    /// to SetTermsAgreed, otherwise m_TermsAgreed stays false until SetTermsAgreed is called.
    /// </summary>
    private void ShowTermsUI()
    {
        if(m_TermsUI == null)
        {
            return;
        }

        m_TermsUI.PARENT_HANDLER = this;

        if (m_TermsUI.CheckTermsAgreed())
        {
            SetTermsAgreed();
        }
    }

    public void SetTermsAgreed()
    {
        m_TermsAgreed = true;

        BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_LOGO_STATE_CHANGE, LogoState.eLogoStateType.E_TERMS_AGREED);
    }

    /// <summary>
    /// The build label stays hidden until SetBuildLabel supplies text.
    /// </summary>
    public void InitBuildLabel()
    {
        if(m_BuildLabel != null)
        {
            m_BuildLabel.gameObject.SetActive(false);
        }
    }

    public void SetBuildLabel(string verString)
    {
        if(m_BuildLabel != null)
        {
            m_BuildLabel.text = verString;
            m_BuildLabel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Switches the publisher and refreshes the label in the same "Publisher : " format used in
    /// Awake.
    /// </summary>
    public void SetToggle()
    {
        BaseManager<PublisherManager>.Instance.TogglePublisher();

        if(m_ValrinorToggleLabel != null)
        {
            m_ValrinorToggleLabel.text = "Publisher : " + BaseManager<PublisherManager>.Instance.GetCurPublisherType().ToString();
        }
    }   

    /// <summary>
    /// Hides the progress bar, then sends the asset-load-finished event after the m_fWatingTime
    /// delay.
    /// </summary>
    public void OnCameraPath()
    {
        if(m_BarObject != null)
            m_BarObject.SetActive(false);

        CameraFinish();
    }

    /// <summary>
    /// Waits m_fWatingTime seconds of scaled time before sending E_ASSET_LOAD_FINISHED; with the
    /// default of 0.5 the event fires half a second after CameraFinish.
    /// </summary>
    IEnumerator CameraWating( float _second )
    {
        yield return new WaitForSeconds(m_fWatingTime);

        BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_LOGO_STATE_CHANGE, LogoState.eLogoStateType.E_ASSET_LOAD_FINISHED);
        yield return null;
    }

    public void CameraFinish()
    {
        StartCoroutine(CameraWating(m_fWatingTime));
    }

    /// <summary>
    /// Turns the download textures and their move buttons on or off together; turning them on also
    /// starts the BGM, while turning them off leaves the BGM playing (FadeBGM stops it).
    /// </summary>
    public void EnableLoadTexture(bool nEnabled)
    {
        if(m_DownloadTextures != null)
        {
            m_DownloadTextures.gameObject.SetActive(nEnabled);
            m_DownloadTextures.EnableMoveButtons(nEnabled);

            if(nEnabled)
            {
                StartDownloadBGM();
            }
        }
    }

    const string downConstStr = " Download Files... ";
    /// <summary>
    /// Takes the downloaded-to-needed size ratio from VersionChecker as the bar fill and builds a
    /// label such as "[a/b] Download Files... (26%)"; "F0" rounds the percentage, so 0.256 shows as
    /// 26.
    /// </summary>
    public void SetDownProgress()
    {
        float _progress = (float)( VersionChecker.Instance.DOWNLOADED_SIZE / VersionChecker.Instance.NEED_SIZE);

        string totalString = StringUtils.Append(
            string.Format("[{0}/{1}]", VersionChecker.Instance.DOWN_SIZE_MB, VersionChecker.Instance.NEED_SIZE_MB),
            downConstStr,
            string.Format("({0}{1})", (_progress * 100.0f).ToString("F0"), "%" ) );
        SetUIinfo(_progress * 1.0f, totalString);
    }

    /// <summary>
    /// The flag lets repeated calls start only one failure coroutine; it is not cleared here.
    /// </summary>
    public void ShowCDNDisconnectUI()
    {
        if(_isDisconnectUIshowing == true)
        {
            return;
        }

        _isDisconnectUIshowing = true;

        StartCoroutine( ShowGetCDNFailed() );
    }

    bool _isDisconnectUIshowing = false;

    /// <summary>
    /// Three states: null means waiting, true means confirm and false means cancel; it is set back
    /// to null after each popup so the next call waits again.
    /// </summary>
    bool ? _isReconnectConfirmed = null;
    public void OnClickAssetReconnectConfirm()
    {
        _isReconnectConfirmed = true;
    }

    public void OnClickAssetReconnectCancel()
    {
        _isReconnectConfirmed = false;
    }

    /// <summary>
    /// Shows the reconnect popup and waits for a button: confirm runs confirmCB; cancel hides the
    /// popup, brings up the CDN failure popup and waits while it is shown.
    /// </summary>
    public IEnumerator ShowConnectionErrorPopup(System.Action confirmCB)
    {
        bool TRUE_CONFIRM = true;

        if (m_ReconnectAssetPopup != null)
        {
            m_ReconnectAssetPopup.SetActive(true);
        }

        while (_isReconnectConfirmed == null)
        {
            yield return null;
        }

        if (_isReconnectConfirmed == TRUE_CONFIRM)
        {
            if (confirmCB != null)
            {
                confirmCB();
            }
        }
        else
        {
            if (m_ReconnectAssetPopup != null)
            {
                m_ReconnectAssetPopup.SetActive(false);
            }

            ShowCDNDisconnectUI();

            while (_isDisconnectUIshowing == true)
            {
                yield return null;
            }
        }

        _isReconnectConfirmed = null;

        if (m_ReconnectAssetPopup != null)
        {
            m_ReconnectAssetPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Turns on the logo listener even when SFX is off, but plays the looping BGM only when SFX is
    /// on, at SFX_VOL times m_DownBGM_Vol_mult.
    /// </summary>
    public void StartDownloadBGM()
    {
        if(m_DownloadBGM == null)
        {
            return;
        }

        if(m_LogoListener != null)
        {
            m_LogoListener.enabled = true;
        }

        bool currSFXSwitch = true;
        float currSFXVolume = 1.0f;

        currSFXSwitch = BaseManager<OptionManager>.Instance.SFX_ON;
        currSFXVolume = BaseManager<OptionManager>.Instance.SFX_VOL;

        if (currSFXSwitch == false)
        {
            return;
        }

        m_DownloadBGM.volume = currSFXVolume * m_DownBGM_Vol_mult;
        m_DownloadBGM.loop = true;
        m_DownloadBGM.Play();
    }

    /// <summary>
    /// Fades linearly from SFX_VOL times the multiplier down to zero over m_DownBGM_FadeTime of
    /// unscaled time, so a timeScale of 0 does not stall it; for example, with a 1 s fade and 0.25
    /// s left the factor is 0.25. It stops early if the source is gone, then disables the listener
    /// and stops the audio.
    /// </summary>
    public IEnumerator FadeBGM()
    {
        float startTime = Time.unscaledTime;
        float curTime = Time.unscaledTime;
        float expireTime = startTime + m_DownBGM_FadeTime;

        float volumeScale = 1.0f;

        volumeScale = BaseManager<OptionManager>.Instance.SFX_VOL;

        while (curTime < expireTime)
        {
            curTime = Time.unscaledTime;

            float volMultFactor = (expireTime - curTime) / m_DownBGM_FadeTime;

            if(m_DownloadBGM != null)
            {
                m_DownloadBGM.volume = volumeScale * m_DownBGM_Vol_mult * volMultFactor;
                yield return null;
            }
            else
            {
                break;
            }
        }

        if (m_LogoListener != null)
        {
            m_LogoListener.enabled = false;
        }

        if (m_DownloadBGM != null)
        {
            m_DownloadBGM.Stop();
        }
    }

    /// <summary>
    /// Safe to call more than once; it only deactivates the blind object.
    /// </summary>
    public void TurnOffBlind()
    {
        if(m_BlindObject != null)
        {
            m_BlindObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the explanation popup, then requests the stored denied permissions, with
    /// complateRequestPermissions receiving the result.
    /// </summary>
    public void OnCkickDescriptionPopup()
    {
        if(m_DescriptionPopup != null)
        {
            m_DescriptionPopup.SetActive(false);
        }       

        if(m_permissions == null || m_permissions.Count == 0)
        {
            EndPermissionChecker();
        }

        PermissionChecker.RequestPermissions(m_permissions, complateRequestPermissions);
    }

    /// <summary>
    /// Holds the denied permissions from the last check, set by ShowPermissionDescriptionPopup.
    /// </summary>
    private List<string> m_permissions = new List<string>();
    
    /// <summary>
    /// Starts the logo sequence coroutine with a 2-second argument.
    /// </summary>
    void StartPermissionProcess()
    {
        StartCoroutine(StartShowLogo(2.0f));
    }

    /// <summary>
    /// A non-empty list goes to PermissionChecker with complateCheckPermission as the callback; an
    /// empty list or a false return ends the permission step at once.
    /// </summary>
    void CheckPermission(List<string> permissions)
    {
        bool result = false;
        if (permissions != null && permissions.Count > 0)
        {
            // 이곳 실제 체크를 시작할 권한 목록입니다.
            result = PermissionChecker.CheckPermissions(permissions, complateCheckPermission);
        }
        if (result == false)
        {
            EndPermissionChecker();
        }
    }

    /// <summary>
    /// Success and error both end the check; any other result is expected to carry the denied
    /// permission list in arrParams[0].
    /// </summary>
    void complateCheckPermission(PermissionChecker.ePermissionResultGrantedType grantedType, params object[] arrParams)
    {
        // 체크의 결과 입니다.
        if (grantedType == PermissionChecker.ePermissionResultGrantedType.SUCCESS)
        {
            // 모두 권한이 습득된 상태입니다.
            EndPermissionChecker();
        }
        else if (grantedType == PermissionChecker.ePermissionResultGrantedType.ERROR)
        {
            // 권한 체크가 실패 한 경우입니다.
            EndPermissionChecker();
        }
        else
        {
            // 권한이 부족 한 경우입니다. 이곳에 거부된 권한 목록이 돌아옵니다.
            if (arrParams != null && arrParams.Length > 0)
            {
                // The "as" cast yields null if the first parameter is not a List<string>.
                var permissions = arrParams[0] as List<string>;
                ShowPermissionDescriptionPopup(permissions);
            }
        }
    }

    /// <summary>
    /// With an explanation popup the request waits for OnCkickDescriptionPopup; without one the
    /// request is made at once.
    /// </summary>
    void ShowPermissionDescriptionPopup(List<string> permissions)
    {
        m_permissions = permissions;
        //설명창을 켜는 함수 입니다. - 설명창은 UI Event Handler 통해 넘어옵니다.
        if (m_DescriptionPopup != null)
        {
            m_DescriptionPopup.SetActive(true);
        }
        else
        {
            PermissionChecker.RequestPermissions(m_permissions, complateRequestPermissions);
        }
    }

    /// <summary>
    /// Success and error end the step; otherwise only the essential permissions are checked again,
    /// with PermissionDenied as the callback, and the step ends if there are none or the check
    /// returns false.
    /// </summary>
    void complateRequestPermissions(PermissionChecker.ePermissionResultGrantedType grantedType, params object[] arrParams)
    {
        if (grantedType == PermissionChecker.ePermissionResultGrantedType.SUCCESS)
        {
            EndPermissionChecker();
        }
        else if (grantedType == PermissionChecker.ePermissionResultGrantedType.ERROR)
        {
            EndPermissionChecker();
        }
        else
        {
            bool result = false;

            if (PermissionChecker.essentialPermissions != null && PermissionChecker.essentialPermissions.Count > 0)
            {
                result = PermissionChecker.CheckPermissions(PermissionChecker.essentialPermissions, PermissionDenied);
            }

            if (result == false)
            {
                EndPermissionChecker();
            }
        }
    }

    /// <summary>
    /// Only success ends the step; any other result shows the denied popup and leaves the step
    /// open.
    /// </summary>
    void PermissionDenied(PermissionChecker.ePermissionResultGrantedType grantedType, params object[] arrParams)
    {
        if (grantedType == PermissionChecker.ePermissionResultGrantedType.SUCCESS)
        {
            EndPermissionChecker();
        }
        else
        {
            //거부 되었던 사항에 대해서는 UI 통해 설정창 전환 유도 합니다.
            if (m_PermissionDenidPopup != null)
            {
                m_PermissionDenidPopup.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Every permission path ends here by starting the logo sequence.
    /// </summary>
    void EndPermissionChecker()
    {
        StartCoroutine(StartShowLogo(2.0f));
        // Check 완료.
    }

    public void TestClick()
    {
    }

    /// <summary>
    /// Loaded from "Pf_minigame" and instantiated once, then reused by toggling it active;
    /// destroyed in OnDestroy.
    /// </summary>
    GameObject minigameObject = null;
    public void StartMiniGame()
    {
        if(minigameObject == null)
        {
            minigameObject = Instantiate<GameObject>( DataLoader.Load<GameObject>("Pf_minigame") );
        }
        else
        {
            minigameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the minigame but keeps it so StartMiniGame can show it again.
    /// </summary>
    public void EndMiniGame()
    {
        if(minigameObject != null)
        {
            minigameObject.SetActive(false);
        }
    }
}
