/*
 * Runs the lobby screen: it registers itself as the static UI_LOBBY_EVENT, keeps the red-point
 * badges, content checkers, secret-shop marker, package slot, badge icons, buff indicator and
 * hot-time icons up to date, and routes each lobby button to another screen or state. Most buttons
 * either call UIManager.ShowStackUI directly or start a coroutine that fades out, shows a stack UI
 * whose load callback initializes it, then fades back in. Zoom buttons and a two-finger pinch
 * share one interpolation value, m_fLerpValue, which Update turns into the camera's target
 * position between Startpos and Endpos. RefreshBooster is registered as a goods-update callback in
 * OnEnable and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UI_Lobby_EventHandler : MonoBehaviour
{
    /// <summary>
    /// Static handle to the lobby handler, assigned in Awake; when several instances wake, the last
    /// one to run Awake holds it.
    /// </summary>
    public static UI_Lobby_EventHandler UI_LOBBY_EVENT = null;

    // 카메라.
    [SerializeField]
    Camera m_Camera = null;
    /// <summary>
    /// Reads and writes bUseHide. The field starts true, but Awake sets it to false before anything
    /// else runs.
    /// </summary>
    public bool USEHIDE
    {
        get { return bUseHide; }
        set { bUseHide = value; }
    }
    bool bUseHide = true; // 보여지는 것이 막혀있는가

    /// <summary>
    /// Looks up the menu handler lazily and caches it. While FindObjectOfType finds nothing, the
    /// cache stays null, so each later access searches the scene again.
    /// </summary>
    public UI_Menu_EventHandler MENU_EVENT
    {
        get
        {
            if (m_menuEvent == null)
            {
                m_menuEvent = UnityEngine.Object.FindObjectOfType<UI_Menu_EventHandler>();
            }
            return m_menuEvent;
        }
    }

    /// <summary>
    /// When no camera is set in the inspector, the getter falls back to the first Camera among this
    /// object's children and caches it. The setter replaces whatever was cached.
    /// </summary>
    public Camera CAMERA
    {
        get
        {
            if (m_Camera == null)
            {
                m_Camera = GetComponentInChildren<Camera>();
            }
            return m_Camera;
        }
        set
        {
            m_Camera = value;
        }
    }

    /// <summary>
    /// Lazily found and cached top-menu handler. OnClickChat relies on it and does nothing while it
    /// is null.
    /// </summary>
    public UI_TopMenu_EventHandler TOP_MENU
    {
        get
        {
            if (m_topMenu == null)
            {
                m_topMenu = UnityEngine.Object.FindObjectOfType<UI_TopMenu_EventHandler>();
            }
            return m_topMenu;
        }
    }

    /// <summary>
    /// Tween for the left menu. OnToggleEvent flips its tweenGroup between m_nShowTweenGroup and
    /// m_nHideTweenGroup before playing it.
    /// </summary>
    [SerializeField]
    UIPlayTween m_LeftMenuTween = null;

    [SerializeField]
    int m_nShowTweenGroup = 4;

    [SerializeField]
    int m_nHideTweenGroup = 5;

    [SerializeField]
    UI_MissionQuickMessage m_QuickMessageHandler = null;

    [SerializeField]
    GameObject ZoomButton = null;

    [SerializeField]
    GameObject m_MissionRedPoint = null;

    [SerializeField]
    GameObject m_MainSkillRedPoint = null;

    [SerializeField]
    GameObject m_MasterRedPoint = null;

    [SerializeField]
    GameObject m_GachaShopRedPoint = null;

    [SerializeField]
    GameObject m_HeroEquipRedPoint = null;

    [SerializeField]
    GameObject m_FriendRedPoint = null;

    /// <summary>
    /// Red-point state objects that ConvenienceManager.GetOrCreateRedPoint creates on the first
    /// refresh and later refreshes reuse. One is created only when the matching red-point
    /// GameObject above is assigned.
    /// </summary>
    RedPointConvenience m_MissionRedPointConvenience = null;
    RedPointConvenience m_MasterRedPointConvenience = null;
    RedPointConvenience m_MainSkillRedPointConvenience = null;
    RedPointConvenience m_GachaShopRedPointConvenience = null;
    RedPointConvenience m_HeroEquipRedPointConvenience = null;
    RedPointConvenience m_FriendRedPointConvenience = null;


    UI_TopMenu_EventHandler m_topMenu = null;

    private UI_Menu_EventHandler m_menuEvent = null;

    [SerializeField]
    UI_BannerHandler m_LobbyBanner = null;

    [SerializeField] List<UnityEngine.GameObject> m_listHotTimeIcon = null;

    [SerializeField] List<UI_ContentsConditionChecker> m_listContentesChecker = new List<UI_ContentsConditionChecker>();


    [SerializeField] GameObject m_BuffObject = null;

    /// <summary>
    /// Zoom endpoints, copied from CameraController's zoom transforms in OnEnable. Each stays
    /// Vector3.zero when its transform is null.
    /// </summary>
    Vector3 Startpos = Vector3.zero;
    Vector3 Endpos = Vector3.zero;

    /// <summary>
    /// Set by holding the zoom-in or zoom-out button and read each frame in Update. Releasing
    /// either button clears both flags.
    /// </summary>
    bool m_bZoomin = false;
    bool m_bZoomout = false;
    /// <summary>
    /// Zoom position between Startpos (0) and Endpos (1). Buttons and pinch both move it in steps
    /// of 0.05 and clamp it to [0, 1].
    /// </summary>
    float m_fLerpValue = 0f;

    [SerializeField] ScrollGridView m_HotTimeGrid = null;

    [SerializeField] GameObject m_SecretShopEnabled = null;

    [SerializeField] ScrollGridView m_BoosterGrid = null;

    [SerializeField] private UI_LobbyOwnPackageSlot m_OwnPackageSlot = null;

    [SerializeField] private UI_ShopBadgeIcon m_EventBadgeIcon = null;

    [SerializeField] private UI_ShopBadgeIcon m_PackageBadgeIcon = null;

    [SerializeField]
    private UnityEngine.GameObject testButton;

    [SerializeField] private UnityEngine.GameObject m_EventButton;



    /// <summary>
    /// Registers this instance and refreshes before the first frame, so badges and markers are
    /// correct on the first show.
    /// </summary>
    void Awake()
    {
        bUseHide = false;
        UI_LOBBY_EVENT = this;
        Refresh();
    }

    /// <summary>
    /// Runs each time the lobby becomes active. Booster, chat, banner, hot-time reset, zoom
    /// endpoints and zoom button always run. Everything after the manager check runs only when both
    /// UIManager and the lobby character trigger exist.
    /// </summary>
    void OnEnable()
    {
        RefreshBooster();
        // The callback is added on each enable but is removed only in OnDestroy.
        BaseManager<UIManager>.Instance.AddGoodsUpdateCallback(RefreshBooster);

        // Shows the last saved chat line only when both its sender and its content are non-empty.
        if (!string.IsNullOrEmpty(BaseManager<StringTable>.Instance.LastSavedChat.sender))
        {
            if (!string.IsNullOrEmpty(BaseManager<StringTable>.Instance.LastSavedChat.content))
            {
                UI_TopMenu_EventHandler.ShowLastChattingMsg(BaseManager<StringTable>.Instance.LastSavedChat.sender, BaseManager<StringTable>.Instance.LastSavedChat.content);
            }
        }

        RefreshBannerTexture();

        // Hides every hot-time icon first. RefreshHotTimeIcon below turns them back on when a
        // hot-time key is active; if the early return below is taken, they stay hidden.
        if( m_listHotTimeIcon != null )
        {
            for( int i = 0; i < m_listHotTimeIcon.Count; ++i )
            {
                if( m_listHotTimeIcon[i] == null )
                    continue;
                m_listHotTimeIcon[i].SetActive(false);
            }
        }

        // Copies the zoom endpoints on each enable, so moving the camera's zoom transforms takes
        // effect the next time the lobby is shown.
        if (CameraController.Instance.ZoomStartPos != null)
        {
            Startpos = CameraController.Instance.ZoomStartPos.position;
        }
        if (CameraController.Instance.ZoomTargetPos != null)
        {
            Endpos = CameraController.Instance.ZoomTargetPos.position;
        }

        if(ZoomButton != null)
        {
            ZoomButton.SetActive(false);
        }


        // When either dependency is missing, the method stops here and skips the refresh, camera
        // activation, stack check, hot-time icons, review popup and ticket type.
        if (BaseManager<UIManager>.Instance == null || LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER == null)
            return;

        Refresh();
        if (CameraController.Instance != null)
        {
            CameraController.Instance.CameraON(true);
        }

        // Resets character positions and switches to account-info mode only when the lobby itself
        // is on top of the UI stack, not when another stacked screen covers it.
        if (!BaseManager<UIManager>.Instance.IsStackUIEmpty())
        {
            if (BaseManager<UIManager>.Instance.PeekStackUI().uiName == eUIName.Pf_Ui_Lobby)
            {
                LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.ReSetCharacterPos();
                BaseManager<UIManager>.Instance.SetAccountInfoMode();
            }
        }

        RefreshHotTimeIcon(BaseManager<HotTimeManager>.Instance.CurrentHotTimeKey);

        // The review popup is shown only while MarketReviewManager reports SAVEDKEY.
        if( BaseManager<MarketReviewManager>.Instance.SAVEDKEY )
            BaseManager<MarketReviewManager>.Instance.ShowReviewPopup();

        // Restores the cost ticket type on the top menu. OnComplateGachaShop switches it to the
        // gacha-master type while the gacha shop is open.
        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST);

    }

    // 메뉴 창 을 Refresh;

    public void Refresh()
    {
        // Re-evaluates all lobby indicators from current user and shop data. Awake calls it, and
        // OnEnable calls it once the managers it needs exist.
        _RefreshRedPoint();

        // Moves newly completed missions into the quick-message handler, then clears them from the
        // user's data set so the same completions are not queued again on the next refresh.
        if( m_QuickMessageHandler != null && BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listNewComplateMission.Count > 0 )
        {
            m_QuickMessageHandler.AddMissionDataList(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listNewComplateMission);
            BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearNewComplateMission();
            m_QuickMessageHandler.ShowQuickMessage();
        }

        // Null entries in the checker list are skipped rather than removed.
        for( int i = 0; i < m_listContentesChecker.Count; ++i )
        {
            if( m_listContentesChecker[i] == null )
                continue;

            m_listContentesChecker[i].Refresh();
        }

        if( m_SecretShopEnabled != null )
        {
            // Shows the secret-shop marker when the user holds at least the ticket cost. For
            // example, with a cost of 5, holding 4 tickets hides it and holding 5 shows it.
            int nCurrCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(BaseManager<ShopDataManager>.Instance.SecretShopSettings.TicketID);

            if (nCurrCount >= BaseManager<ShopDataManager>.Instance.SecretShopSettings.TicketCost)
            {
                m_SecretShopEnabled.SetActive(true);
            }
            else
            {
                m_SecretShopEnabled.SetActive(false);
            }
        }

        if(m_OwnPackageSlot != null)
        {
            m_OwnPackageSlot.Refresh();
        }
        

        // Both badge icons use the lobby-button badge type and differ only by the key passed.
        if(m_EventBadgeIcon != null)
        {
            m_EventBadgeIcon.SetData(eShopBadgeType.LOBBY_BUTTON_ICON, "LOBBY_EVENT_BUTTON");

        }
        if(m_PackageBadgeIcon != null)
        {
            m_PackageBadgeIcon.SetData(eShopBadgeType.LOBBY_BUTTON_ICON, "LOBBY_PACKAGE_BUTTON");
        }
    }

    /// <summary>
    /// Goods-update callback; it only re-evaluates the buff indicator.
    /// </summary>
    void RefreshBooster()
    {
        CheckBuffValid();
    }

    /// <summary>
    /// Each red point is refreshed on its own, so the order of these calls does not matter.
    /// </summary>
    void _RefreshRedPoint()
    {
        _RefreshMissionRedPoint();
        _RefreshMasterRedPoint();
        _RefreshMainSkillRedPoint();
        _RefreshGachaShopRedPint();
        _RefreshHeroEquipRedPoint();
        _RefreshFriendRedPoint();
    }

    /// <summary>
    /// Like the other red-point refreshes, it does nothing without an assigned GameObject, creates
    /// its state object on first use, and mirrors IsOn() onto the GameObject's active state.
    /// </summary>
    void _RefreshFriendRedPoint()
    {
        if (m_FriendRedPoint == null)
            return;

        if (m_FriendRedPointConvenience == null)
        {
            BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_FriendRedPointConvenience, "UI_Lobby_EventHandler", eLobbyRedPointName.FriendRecvRequestRedPoint.ToString(), eRedPointType.FRIEND_RECV_REQUEST);
        }

        if (m_FriendRedPointConvenience != null)
        {
            if (m_FriendRedPointConvenience.IsOn())
            {
                m_FriendRedPoint.SetActive(true);
            }
            else
            {
                m_FriendRedPoint.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Unlike the other red points, this state object has mission types registered on it. That
    /// happens only in the call that creates it, so each type is added once for the life of this
    /// handler.
    /// </summary>
    void _RefreshMissionRedPoint()
    {
        if (m_MissionRedPoint == null)
            return;

        if (m_MissionRedPointConvenience == null)
        {
            BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_MissionRedPointConvenience, "UI_Lobby_EventHandler", eLobbyRedPointName.MissionRedPoint.ToString(), eRedPointType.MISSION);

            if (m_MissionRedPointConvenience != null)
            {
                // Walks every defined eMissionInfoType value and registers all except the
                // stage-reward, gacha, guide and crystal-mileage types, so those never light this
                // red point.
                foreach (var missionType in Enum.GetValues(typeof(eMissionInfoType)))
                {
                    var value = (eMissionInfoType)missionType;
                    if (value == eMissionInfoType.E_MISSION_INFO_TYPE_STAGE_REWARD)
                        continue;

                    if (value == eMissionInfoType.E_MISSION_INFO_TYPE_GACHA)
                        continue;

                    if (value == eMissionInfoType.E_MISSION_INFO_TYPE_GUIDE)
                        continue;

                    if(value == eMissionInfoType.E_MISSION_INFO_TYPE_CRYSTAL_MILEAGE)
                        continue;

                    m_MissionRedPointConvenience.AddMission((int)value);
                }
            }
        }

        // When GetOrCreateRedPoint leaves the reference null, the GameObject keeps its current
        // active state.
        if (m_MissionRedPointConvenience != null)
        {
            if (m_MissionRedPointConvenience.IsOn())
            {
                m_MissionRedPoint.SetActive(true);
            }
            else
            {
                m_MissionRedPoint.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Lights when the MASTER_ALL red-point type is on.
    /// </summary>
    void _RefreshMasterRedPoint()
    {
        if (m_MasterRedPoint == null)
            return;

        if (m_MasterRedPointConvenience == null)
        {
            BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_MasterRedPointConvenience, "UI_Lobby_EventHandler", eLobbyRedPointName.MasterRedPoint.ToString(), eRedPointType.MASTER_ALL);
        }

        if (m_MasterRedPointConvenience != null)
            m_MasterRedPoint.SetActive(m_MasterRedPointConvenience.IsOn());
    }

    /// <summary>
    /// Lights when the MAIN_CHARACTER_SKILL red-point type is on.
    /// </summary>
    void _RefreshMainSkillRedPoint()
    {
        if (m_MainSkillRedPoint == null)
            return;

        if (m_MainSkillRedPointConvenience == null)
        {
            BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_MainSkillRedPointConvenience, "UI_Lobby_EventHandler", eLobbyRedPointName.MainSkillRedPoint.ToString(), eRedPointType.MAIN_CHARACTER_SKILL);
        }

        if (m_MainSkillRedPointConvenience != null)
            m_MainSkillRedPoint.SetActive(m_MainSkillRedPointConvenience.IsOn());
    }

    /// <summary>
    /// Lights when the GACHA_SHOP_ALL red-point type is on.
    /// </summary>
    void _RefreshGachaShopRedPint()
    {
        if (m_GachaShopRedPoint == null)
            return;

        if (m_GachaShopRedPointConvenience == null)
        {
            BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_GachaShopRedPointConvenience, "UI_Lobby_EventHandler", eLobbyRedPointName.GachaShopRedPoint.ToString(), eRedPointType.GACHA_SHOP_ALL);
        }

        if (m_GachaShopRedPointConvenience != null)
            m_GachaShopRedPoint.SetActive(m_GachaShopRedPointConvenience.IsOn());
    }
    /// <summary>
    /// Lights when the HERO_EQUIP_ALL red-point type is on.
    /// </summary>
    void _RefreshHeroEquipRedPoint()
    {
        if (m_HeroEquipRedPoint == null)
            return;

        if (m_HeroEquipRedPointConvenience == null)
        {
            BaseManager<ConvenienceManager>.Instance.GetOrCreateRedPoint(ref m_HeroEquipRedPointConvenience, "UI_Lobby_EventHandler", eLobbyRedPointName.HeroEquipRedPoint.ToString(), eRedPointType.HERO_EQUIP_ALL);
        }

        if (m_HeroEquipRedPointConvenience != null)
            m_HeroEquipRedPoint.SetActive(m_HeroEquipRedPointConvenience.IsOn());
    }





    // UI적인 부분.

    // 커뮤니티....
    public void OnClickCommunity()
    {
        // Delegates entirely to PublisherManager.
        BaseManager<PublisherManager>.Instance.ShowCommunityView();
    }

    public void OnClickNotice()
    {
        BaseManager<UIManager>.Instance.OnClickAnnounceMent();
    }

    public void OnClickEvent()
    {
        BaseManager<UIManager>.Instance.OnClickEvent();
    }

    /// <summary>
    /// The transition runs as a coroutine so the fade can finish before the state changes.
    /// </summary>
    public void OnClickWorldMap()
    {
        Coroutiner.StartCoroutine(OpenWorldMap());
    }

    /// <summary>
    /// Fades out over 0.5 seconds first, then refreshes all character instance data before the
    /// state change, so the world map starts from current character data.
    /// </summary>
    IEnumerator OpenWorldMap()
    {
        yield return StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0f, 0.5f, eFadeType.SPRITE_CHENCHEN));
        BaseManager<UIManager>.Instance.RefreshAllCharacterInstanceData();
        BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_WORLD_MAP);

    }

	public void OnToggleEvent()
    {
        // Any tweenGroup other than the show group, including the hide group, switches to the show
        // group. With the defaults 4 and 5, repeated clicks alternate 4 → 5 → 4.
        if (m_nShowTweenGroup == m_LeftMenuTween.tweenGroup)
        {
            m_LeftMenuTween.tweenGroup = m_nHideTweenGroup;
            m_LeftMenuTween.Play(true);
        }
        else
        {
            m_LeftMenuTween.tweenGroup = m_nShowTweenGroup;
            m_LeftMenuTween.Play(true);
        }
    }

    public void OnClickSmith()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Gui_Smith, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickExplore()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Mission, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickShop()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_NormalShop, eUIPriority.Pf_Ui_Priority_1);
    }
    public void OnClickSoulStoneEventShop()
    {
        BaseManager<ShortCutManager>.Instance.ChangeUI(eShortCutUIType.E_UI_SOULSTONE_SHOP);
    }

    public void OnClickRefinery()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Refinery, eUIPriority.Pf_Ui_Priority_1);
    }

    // 가챠!...
    public void OnClickGachaShop()
    {
        // OnComplateGachaShop runs once the gacha shop UI has been created.
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_GachaShop, eUIPriority.Pf_Ui_Priority_1, OnComplateGachaShop);
    }

    /// <summary>
    /// Switches the top-menu ticket type only when the UI object actually loaded.
    /// </summary>
    private void OnComplateGachaShop(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
            return;

        UI_TopMenu_EventHandler.SetTicketType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_MASTER);
    }

    /// <summary>
    /// Fades out over a shorter 0.25 seconds and opens the gacha shop without the ticket-type
    /// callback that OnClickGachaShop uses.
    /// </summary>
    IEnumerator GachaShop()
    {
        yield return BaseManager<FadeManager>.Instance.FadeOutCoroutine(0f, 0.25f, eFadeType.SPRITE_CHENCHEN);
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_GachaShop, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickOption()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Option, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickCharacter()
    {
        // This handler and the two below differ only in the condition value passed to the trigger,
        // here 1. Each returns quietly when no trigger exists.
        LobbyCharacterTrigger tTrigger = LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER;
        if (tTrigger == null)
            return;

        int nConditionType = 1;
        tTrigger.OnClickCharacter(nConditionType);
    }

    public void OnClickIreneCharacter()
    {
        LobbyCharacterTrigger tTrigger = LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER;
        if (tTrigger == null)
            return;

        // Same path as OnClickCharacter, with condition value 101.
        int nConditionType = 101;

        tTrigger.OnClickCharacter(nConditionType);
    }

    public void OnClickLeahCharacter()
    {
        LobbyCharacterTrigger tTrigger = LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER;
        if (tTrigger == null)
            return;

        // Same path as OnClickCharacter, with condition value 201.
        int nConditionType = 201;

        tTrigger.OnClickCharacter(nConditionType);
    }

    public void OnClickModeList()
    {
        Coroutiner.StartCoroutine(OpenModeList());
    }
    /// <summary>
    /// 모드 리스트 부분을 여기서 처리한다
    /// </summary>
    /// <returns></returns>
    IEnumerator OpenModeList()
    {
        // Same fade, refresh and state-change sequence as OpenWorldMap, but it targets the
        // mode-list state.
        yield return StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0f, 0.5f, eFadeType.SPRITE_CHENCHEN));
        BaseManager<UIManager>.Instance.RefreshAllCharacterInstanceData();
        BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_MODE_LIST);

    }

    public void OnClickSkillTree()
    {

        Coroutiner.StartCoroutine(OpenSkillTree());
    }

    /// <summary>
    /// Fades out, then opens the skill tree with SkillTreeUIInit as its load callback, which fades
    /// back in.
    /// </summary>
    IEnumerator OpenSkillTree()
    {
        yield return StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0f, 0.5f, eFadeType.SPRITE_CHENCHEN));
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Hero_SkillTree, eUIPriority.Pf_Ui_Priority_1, SkillTreeUIInit);
    }

    /// <summary>
    /// Static so it can be passed as a load callback. It reaches the fade-in only after finding the
    /// skill-tree handler and calling Init.
    /// </summary>
    static public void SkillTreeUIInit(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
            return;

        UI_Hero_SkillTree_EventHandler uiEvent = uiObject.GetComponentInChildren<UI_Hero_SkillTree_EventHandler>();
        if (uiEvent == null)
            return;

        uiEvent.Init();
        Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0f, 0.5f));
    }

    public void OnClickChange()
    {
        // Passes the lobby state as a parameter to the character-create state, then clears the UI
        // stack.
        BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_CHARACTER_CREATE, new object[] { eStateType.E_STATE_TYPE_LOBBY });
        BaseManager<UIManager>.Instance.ClearStackUI();
    }

    public void OnClickHero()
    {
        Coroutiner.StartCoroutine(OpenHero());
    }

    /// <summary>
    /// Opens the hero panel after the fade-out; HeroBasePanelLoad does the setup and the fade-in.
    /// </summary>
    IEnumerator OpenHero()
    {
        yield return StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0f, 0.5f, eFadeType.SPRITE_CHENCHEN));
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Hero_BasePanel_2D, eUIPriority.Pf_Ui_Priority_1, HeroBasePanelLoad);

    }

    /// <summary>
    /// Every check returns before the fade-in. It needs the hero-detail handler, the lobby
    /// character trigger, the lobby stage handler, and a non-zero main-character tree index.
    /// </summary>
    public static void HeroBasePanelLoad(GameObject uiObject, object[] paramData)
    {
        if (uiObject == null)
            return;

        UI_HeroDetail_EventHandler uiEvent = uiObject.GetComponentInChildren<UI_HeroDetail_EventHandler>();
        if (uiEvent == null)
            return;
        LobbyCharacterTrigger lobbyCharacterTrigger = LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER;
        UI_Lobby_Stage_EventHandler lobby_Stage_EventHandler = UI_Lobby_Stage_EventHandler.FindObjectOfType<UI_Lobby_Stage_EventHandler>();
        if (lobbyCharacterTrigger == null)
            return;
        if (lobby_Stage_EventHandler == null)
            return;
        int nTreeIndex = lobbyCharacterTrigger.GetMainCharacterTreeIndex(); 
        if (nTreeIndex == 0)
            return;

        // The tree index is stored on the panel before the character view and camera move and
        // before both refresh calls run.
        uiEvent.SELECT_TREEINDEX = nTreeIndex;

        lobbyCharacterTrigger.MoveTetailView(nTreeIndex);
        lobby_Stage_EventHandler.ChangeDetailCamera();
        // 저장된 장비 리프레쉬 해주고
        uiEvent.RefreshEquipPage();
        // 메인 장비 셀렉트 해줌
        uiEvent.RefreshSelect();

        Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0f, 0.5f));
    }



    /// <summary>
    /// Guards OnComplateTroopView. It is set just before OpenkMaster shows the troop panel and
    /// cleared once the callback initializes it, so only a load started by OpenkMaster runs Init
    /// and the fade-in.
    /// </summary>
    bool bFristShow = false;

    public void OnClickMaster()
    {
        Coroutiner.StartCoroutine(OpenkMaster());
    }
    /// <summary>
    /// Fades out, raises the first-show flag, then shows the troop panel with OnComplateTroopView
    /// as its callback.
    /// </summary>
    IEnumerator OpenkMaster()
    {
        yield return StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0f, 0.5f, eFadeType.SPRITE_CHENCHEN));
        bFristShow = true;
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_TroopDetail_BasePanel, eUIPriority.Pf_Ui_Priority_1, OnComplateTroopView);
    }

    private void OnComplateTroopView(GameObject uiObject, object[] paramData)
    {
        if (bFristShow == false)
            return;

        if (uiObject == null)
            return;

        // Init is skipped when the root object lacks the base-panel component, but the flag is
        // still cleared and the fade-in still runs.
        TroopDetail_BasePanel_EventHandler tBasePanel = uiObject.GetComponent<TroopDetail_BasePanel_EventHandler>();
        if (tBasePanel != null)
        {
            tBasePanel.Init();
        }
        bFristShow = false;
        Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0f, 0.5f));
    }


    /// -----------------------------------------------------------
    public void OnClickFriend()
    {

        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Friends, eUIPriority.Pf_Ui_Priority_1);
    }

    /// <summary>
    /// While a zoom button is held, each frame moves m_fLerpValue by 0.05, so a full zoom from 0 to
    /// 1 takes 20 frames. The camera target is rewritten every frame the flag is set, even at the
    /// clamp limit. Pinch input is handled afterwards in the same frame.
    /// </summary>
    private void Update()
    {
        if (m_bZoomin)
        {
            m_fLerpValue += 0.05f;
            if (m_fLerpValue >= 1f)
            {
                m_fLerpValue = 1f;
            }

            CameraController.Instance.m_targetPosition = Vector3.Lerp(Startpos, Endpos, m_fLerpValue);
        }
        if(m_bZoomout)
        {
            m_fLerpValue -= 0.05f;
            if (m_fLerpValue <= 0f)
            {
                m_fLerpValue = 0f;
            }

            CameraController.Instance.m_targetPosition = Vector3.Lerp(Startpos, Endpos, m_fLerpValue);
        }

        touchZoom();
    }

    /// <summary>
    /// Compares the current distance between two moving touches with their distance one step
    /// earlier. Each earlier position is rebuilt by subtracting that touch's deltaPosition.
    /// </summary>
    private void touchZoom()
    {
        if (Input.touchCount == 2)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                float dis = 0;

                Vector2 oldTouchPos = new Vector2();
                Vector2 newTouchPos = new Vector2();

                newTouchPos = Input.GetTouch(0).position - Input.GetTouch(1).position;
                oldTouchPos = Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition -
                    (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
                // For example, touches now at (0,0) and (100,0), each having moved 10 units apart,
                // were 80 apart before. The difference is 20, so the camera zooms in one step.
                dis = newTouchPos.magnitude - oldTouchPos.magnitude;
                // A positive difference zooms in; zero or negative falls to the zoom-out branch.
                if (dis > 0) // zoom in
                {
                    m_fLerpValue += 0.05f;
                    if (m_fLerpValue >= 1f)
                    {
                        m_fLerpValue = 1f;
                    }

                    CameraController.Instance.m_targetPosition = Vector3.Lerp(Startpos, Endpos, m_fLerpValue);
                }
                else //zoom out
                {
                    m_fLerpValue -= 0.05f;
                    if (m_fLerpValue <= 0f)
                    {
                        m_fLerpValue = 0f;
                    }

                    CameraController.Instance.m_targetPosition = Vector3.Lerp(Startpos, Endpos, m_fLerpValue);
                }
            }
        }
    }
    /// <summary>
    /// Zoom in continues every frame until one of the release handlers runs.
    /// </summary>
    public void OnPressZoomIn()
    {
        m_bZoomin = true;
    }

    /// <summary>
    /// Clears both directions, so releasing either button stops any held zoom.
    /// </summary>
    public void OnReleaseZoomIn()
    {
        m_bZoomin = false;
        m_bZoomout = false;
    }
    public void OnPressZoomOut()
    {
        m_bZoomout = true;
    }
    public void OnReleaseZoomOut()
    {
        m_bZoomin = false;
        m_bZoomout = false;
    }

    /// <summary>
    /// Hides the banner first, then starts the load coroutine. The callback shows the banner only
    /// when a texture arrives, and a null texture keeps it hidden.
    /// </summary>
    private void RefreshBannerTexture()
    {
        if (m_LobbyBanner != null)
        {
            m_LobbyBanner.SetEnable(false);
        }

        // The current local time is passed so the manager can choose the lobby top-right banner.
        StartCoroutine(BaseManager<NewsCheckManager>.Instance.LoadSuitableBannerTexture(eBannerType.LOBBY_TOPRIGHT, DateTime.Now,
            delegate (Texture tex, string url)
            {
                if (m_LobbyBanner != null)
                {
                    if (tex != null)
                    {
                        m_LobbyBanner.SetBanner(tex, url);
                        m_LobbyBanner.SetEnable(true);


                    }
                    else
                    {
                        m_LobbyBanner.SetEnable(false);
                    }
                }
            }));
    }

    public void OnClickChat()
    {
        if ( TOP_MENU != null )
        {
            TOP_MENU.OnClickChat();
        }
    }

    public void OnClickBuffIcon()
    {
        BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Ui_BuffInfo_Popup);
    }

    public void SetBuffObjectActive(bool bActive)
    {
        if (m_BuffObject != null)
            m_BuffObject.SetActive(bActive);
    }

    /// <summary>
    /// The buff object is shown when at least one of three holds: a valid booster, a non-empty
    /// current hot-time key, or a member-card item. Otherwise it is hidden.
    /// </summary>
    public void CheckBuffValid()
    {
        bool bBootserValid = false;
        bool bHotTimeValid = false;
        bool bMemberCard = false;

        bBootserValid = BaseManager<BoosterManager>.Instance.IsValidBooster();

        bHotTimeValid = !string.IsNullOrEmpty(BaseManager<HotTimeManager>.Instance.CurrentHotTimeKey);

        bMemberCard = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.HasAlreadyItem(eItemSubTypeData.E_ITEM_SUB_TYPE_MEMBER_CARD);

        if (bBootserValid || bHotTimeValid || bMemberCard)
            SetBuffObjectActive(true);
        else
            SetBuffObjectActive(false);
    }

    /// <summary>
    /// Only ever switches icons on. An empty or null key leaves them as they are, which after
    /// OnEnable means hidden. The buff check runs either way.
    /// </summary>
    public void RefreshHotTimeIcon(string HottimeKey)
    {
        if( !string.IsNullOrEmpty(HottimeKey) && m_listHotTimeIcon != null )
        {
            for( int i = 0; i < m_listHotTimeIcon.Count; ++i)
            {
                if( m_listHotTimeIcon[i] == null )
                    continue;
                m_listHotTimeIcon[i].SetActive(true);
            }
        }

        CheckBuffValid();
    }



    /// <summary>
    /// Asks the hot-time manager to despawn its UI whenever the lobby is disabled, when that
    /// manager exists.
    /// </summary>
    void OnDisable()
    {
        if( BaseManager<HotTimeManager>.Instance != null)
            BaseManager<HotTimeManager>.Instance.HotTimeUIDespawn();
    }

    public void OnClickSecretShop()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_SecretShop_Entrance, eUIPriority.Pf_Ui_Priority_1);
    }

    public void OnClickGuild()
    {
        Coroutiner.StartCoroutine(OpenGuild());
    }

    /// <summary>
    /// Starts the guild info request and the guild UI load together. Each completion callback sets
    /// its own flag, and the loop then waits frame by frame until both flags are true before the
    /// special-popup handling and the fade-in.
    /// </summary>
    IEnumerator OpenGuild()
    {
        yield return StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0f, 0.5f, eFadeType.SPRITE_CHENCHEN));
        bool _isUI_prepared = false;
        bool _isData_prepared = false;

        // 커스텀 패킷 요구 및 결과 처리
        BaseManager<ClientGuildManager>.Instance.Action_SendGuildInfoRefresh(delegate ()
        {
            _isData_prepared = true;
        });
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Guild, eUIPriority.Pf_Ui_Priority_1, delegate (GameObject uiObject, object[] _paramData)
        {
            if (uiObject == null)
                return;

            Ui_GuildEventHandler uiEvent = uiObject.GetComponentInChildren<Ui_GuildEventHandler>();
            if (uiEvent == null)
                return;

            // 길드 메인 UI초기화
            if (Ui_GuildEventHandler.Instance != null)
            {
                Ui_GuildEventHandler.Instance.InitUI();
            }
            _isUI_prepared = true;
            // Marks the guild stack UI's callback step as done once the main UI has been
            // initialized.
            BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_Guild);
        });
        
        // 처리가 끝나길 대기
        while (_isData_prepared == false || _isUI_prepared == false)
        {
            yield return null;
        }

        // 특정 팝업을 여는게 있다면 길드 메인 UI 초기화 도중에 씌였다면 패킷을 먼저 보낸 상태가 되니
        // 추가적으로 관여하지 못할 수준이 되었을 것이다.
        // 따라서 다른 팝업을 여는것이 우선하므로 캐시해놓은 . 특정 UI를 여는 행동은 취소한다.
        if(Ui_GuildEventHandler.Instance != null)
        {
            BaseManager<ClientGuildManager>.Instance.ActivateSpecialPopupUI(false, Ui_GuildEventHandler.Instance.OpenUI);
        }
        else
        {
            BaseManager<ClientGuildManager>.Instance.ActivateSpecialPopupUI(false, null);
        }
        

        Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0f, 0.5f));
    }
    public void OnClickArena()
    {
        // Opens the episode with the fixed arguments 400 and 1.
        BaseManager<ShortCutManager>.Instance.OpenEpisode(400, 1);
    }

    void OnDestroy()
    {
        // Removes the goods callback that OnEnable added; the check covers the case where
        // UIManager is already gone.
        if (BaseManager<UIManager>.Instance != null)
        {
            BaseManager<UIManager>.Instance.RemoveGoodsUpdateCallback(RefreshBooster);
        }
    }

    public void OnClickPromotionShop()
    {
        Coroutiner.StartCoroutine(OpenPromotionShop());
    }

    /// <summary>
    /// The promotion shop is set up with shop type 3 and fades in as soon as ShowStackUI returns,
    /// without waiting for the load callback.
    /// </summary>
    IEnumerator OpenPromotionShop()
    {
        yield return StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0f, 0.5f, eFadeType.SPRITE_CHENCHEN));
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Promotion_Shop_Thai, eUIPriority.Pf_Ui_Priority_1, delegate (GameObject uiObject, object[] paramData)
        {
            if (uiObject == null)
                return;

            UI_TotalShopEventHandler uiEvent = uiObject.GetComponent<UI_TotalShopEventHandler>();
            if (uiEvent != null)
            {
                // 초기화
                uiEvent.InitTotalShop(3);

                // 아무것도 선택된게 없으니 일단 있는것 중 현재 매칭되는 인덱스 찾아보자.
                eShopPageType targetType = eShopPageType.SHOP_COMMON;
                eShopViewListType eShopViewListType = eShopViewListType.NONE;

                // Picks the first view-list entry of shop type 3 in dictionary enumeration order.
                // Only when none is found does it fall back to the first shop-data entry of that
                // type. If neither matches, SetShopPage receives NONE.
                foreach (var viewList in BaseManager<ShopDataManager>.Instance.DicShopViewList)
                {
                    if (viewList.Value.SHOP_TYPE == 3)
                    {
                        eShopViewListType = BaseManager<ShopDataManager>.Instance.ConvertStringToViewlist(viewList.Key);
                        break;
                    }
                }

                if (eShopViewListType == eShopViewListType.NONE)
                {
                    foreach (var shopData in BaseManager<ShopDataManager>.Instance.DicShopData)
                    {
                        if (shopData.Value.SHOP_TYPE == 3)
                        {
                            targetType = shopData.Key;
                            eShopViewListType = BaseManager<ShopDataManager>.Instance.ConvertShopPageToViewlist(targetType);
                            break;
                        }
                    }
                }

                // 뷰로 바꾼다
                uiEvent.SetShopPage(eShopViewListType);
            }

            // Reports the promotion shop's callback step as done, even when the shop component was
            // missing.
            BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_Promotion_Shop_Thai);
        });
        Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0f, 0.5f));
    }

    public void OnClickPackageShop()
    {
        Coroutiner.StartCoroutine(OpenPackageShop());
    }

    /// <summary>
    /// Same flow as OpenPromotionShop, but for the goods shop with shop type 2.
    /// </summary>
    IEnumerator OpenPackageShop()
    {
        yield return StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0f, 0.5f, eFadeType.SPRITE_CHENCHEN));
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_GoodsShop_new, eUIPriority.Pf_Ui_Priority_1, delegate (GameObject uiObject, object[] paramData)
        {
            if (uiObject == null)
                return;

            UI_TotalShopEventHandler uiEvent = uiObject.GetComponent<UI_TotalShopEventHandler>();
            if (uiEvent != null)
            {
                // 초기화
                uiEvent.InitTotalShop(2);

                // 아무것도 선택된게 없으니 일단 있는것 중 현재 매칭되는 인덱스 찾아보자.
                eShopPageType targetType = eShopPageType.SHOP_COMMON;
                eShopViewListType eShopViewListType = eShopViewListType.NONE;

                // First match of shop type 2 in the view list; otherwise the shop-data fallback
                // below; otherwise NONE.
                foreach (var viewList in BaseManager<ShopDataManager>.Instance.DicShopViewList)
                {
                    if (viewList.Value.SHOP_TYPE == 2)
                    {
                        eShopViewListType = BaseManager<ShopDataManager>.Instance.ConvertStringToViewlist(viewList.Key);
                        break;
                    }
                }

                if(eShopViewListType == eShopViewListType.NONE)
                {
                    foreach (var shopData in BaseManager<ShopDataManager>.Instance.DicShopData)
                    {
                        if (shopData.Value.SHOP_TYPE == 2)
                        {
                            targetType = shopData.Key;
                            eShopViewListType = BaseManager<ShopDataManager>.Instance.ConvertShopPageToViewlist(targetType);
                            break;
                        }
                    }
                }

                // 뷰로 바꾼다
                uiEvent.SetShopPage(eShopViewListType);
            }

            BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_GoodsShop_new);
        });
        Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0f, 0.5f));
    }

    /// <summary>
    /// Debug helper that asks the lobby character trigger to log character positions, when that
    /// trigger exists.
    /// </summary>
    public void MasterPositionShowLog()
    {
        if(LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER != null)
            LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.LogCharacterPos();
    }

    /// <summary>
    /// Debug helper that asks the lobby character trigger to reposition characters, when that
    /// trigger exists.
    /// </summary>
    public void MasterPositionSetTest()
    {
        if (LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER != null)
            LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.SetCharacterRepos();
    }

    public void CaptureAndUploadTest()
    {
        // Captures the screen through SaveImageExample, then passes the captured texture's PNG
        // bytes to the upload library.
        StartCoroutine(SaveImageExample(delegate (Texture2D result)
        {
            StartCoroutine(FendeVio.Lib.Upload.Image("https://upload.example/"
                                                                    , "YOUR_UPLOAD_APP_ID"
                                                                    , "YOUR_UPLOAD_APP_SECRET"
                                                                    , result.EncodeToPNG()));
        }));
    }
    IEnumerator SaveImageExample(Action<Texture2D> callback)
    {
        // ReadPixels must run after rendering has finished, so the capture waits for the end of
        // the frame.
        yield return new WaitForEndOfFrame();
        
        var width = Screen.width;
        var height = Screen.height;
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        int maxHeight = 450;
        Texture2D result=null;

        // Only screens taller than 450 pixels are scaled down; smaller captures are passed on
        // unscaled.
        if (height > maxHeight)
        {
            // Keeps the aspect ratio with integer math. For example, a 1920×1080 screen gives 1920
            // × 450 / 1080 = 800, so the texture is 800×450.
            Texture2D resizeTex = new Texture2D(width * maxHeight / height, maxHeight);
            Color[] resizePixels = new Color[resizeTex.width * resizeTex.height];
            for (int y = 0; y < resizeTex.height; ++y)
            {
                for (int x = 0; x < resizeTex.width; ++x)
                {
                    // Samples the source bilinearly at each target pixel's centre; the +0.5 keeps
                    // the samples off the pixel edges.
                    resizePixels[y * resizeTex.width + x] = tex.GetPixelBilinear((x + 0.5f) / resizeTex.width, (y + 0.5f) / resizeTex.height);
                }
            }
            resizeTex.SetPixels(resizePixels);
            resizeTex.Apply();

            result = resizeTex;
            Destroy(resizeTex);
        }
        else
        {
            result = tex;            
        }

        Destroy(tex);

        callback(result);
        
    }


    /// <summary>
    /// 페이스북 스크린샷 버튼 이벤트 
    /// </summary>
    public void OnClick_FacebookShare()
    {
        // _facebookshare receives the publisher result, and an empty string is passed as the
        // second argument.
        BaseManager<PublisherManager>.Instance.FaceBookShare(new PublisherCB(_facebookshare), string.Empty);
    }
    /// <summary>
    /// 콜백
    /// </summary>
    /// <param name="result"></param>
    /// <param name="param"></param>
    void _facebookshare(ePublisherResult result, params object[] param)
    {
        // Only SUCCESS and RETRY produce a log entry; FAILED and RESET are ignored.
        switch (result)
        {
            case ePublisherResult.SUCCESS:
                Debug.ForceLogError("ScreenShot Success");
                break;
            case ePublisherResult.FAILED:
                break;
            case ePublisherResult.RESET:
                break;
            case ePublisherResult.RETRY:
                Debug.ForceLogError("none login");
                break;
        }
    }

}
