using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// A new player in the lobby, reached as a player does, by clicks: the first scene, the steps of DataLoader.Start
/// behind the package check (which stays in force), the terms, the title's login without a publisher through
/// the virtual server, the prologue, character creation with a nickname, the battle tutorial, and the lobby. A screen's
/// test class takes it once (IClassFixture), and clicks on from the lobby.
/// </summary>
public class LobbyFixture : IDisposable
{
    public const string PlayerId = "screen_new_player";
    public const string Nickname = "NewPlayer";
    public const string RefusedNickname = "New_Player";

    /// <summary>The login's answer from the virtual lobby, and the states the title went through.</summary>
    public readonly ePacketResult LoginResult;
    public readonly eStateType StateAfterTitle;
    /// <summary>The title and text of the box that refused the nickname with a symbol.</summary>
    public readonly string[] NicknameRefusal;
    /// <summary>What the battle tutorial after character creation showed.</summary>
    public readonly TutorialPlay Tutorial;

    readonly eGameMode m_gameMode = StateManager.GameMode;
    readonly string m_savedId = PlayerPrefs.HasKey("ID") ? PlayerPrefs.GetString("ID") : null;
    readonly string m_nicknameKey;

    public LobbyFixture() : this(PlayerId, Nickname) { }

    /// <summary>The same steps for a player of another ID and nickname (a real-mode client's new player).</summary>
    protected LobbyFixture(string playerId, string nickName)
    {
        // A start that stops on its way is cleaned up as a finished one is (xunit disposes no fixture that threw).
        try
        {
            ForgetPlayer();
            MainTitle_EventHandler title = StartToTheTitle();

            // Once the title's intro has played, the player picks the login without a publisher and types an ID (with no ID,
            // the default publisher's guest login, whose question he answers OK).
            if (playerId == null)
            {
                Click(BoxAfter(() => Click(OpenLoginSelect(title).transform.Find("Guest")), "Pf_Gui_MessageBox_OKCANCEL").transform.Find("OK"));
                Assert.True(RunUntil(() => PublisherManager.Instance.PUBLISHER_STATE == ePublisherState.LOGIN_DONE, 5), "guest login");
            }
            else
                LogInWithoutPublisher(title, playerId);

            // The virtual lobby login knows no such account: the player taps the title once it asks for a touch,
            // and goes to the prologue, then to character creation.
            TouchTheTitle(title);
            LoginResult = UserManager.Instance.GetSelf().DATA_SET.LastPacketResult;
            StateAfterTitle = StateManager.Instance.GetCurrentStateType();
            m_nicknameKey = UserManager.Instance.GetSelf().User_Instance.PLAYER_ID + "NICKNAME";
            UI_NickName_EventHandler nickname = AskForNickname();
            // A nickname with a symbol is refused as it is typed: the refusal's box tells why (kept for the tests), and its
            // OK closes it.
            MessageBox_EventHandler refusal = BoxAfter(() => nickname.GetComponent<UIInput>().value = RefusedNickname, "Pf_Gui_MessageBox_OK");
            NicknameRefusal = new[] { refusal.transform.Find("Title").GetComponent<UILabel>().text, refusal.transform.Find("Text").GetComponent<UILabel>().text };
            Click(refusal.transform.Find("OK"));
            Assert.True(RunUntil(() => refusal == null, 5), "refusal box closed");
            Tutorial = EnterTheLobby(nickname, nickName);
            // The contents still locked are this player's (the manager keeps them for the process, from its first player).
            BaseManager<ContentsInfoManager>.Instance.ArrangementContents();
        }
        catch
        {
            Dispose();
            throw;
        }
    }

    /// <summary>
    /// A new start up to the title: the first scene, the loading behind the package check, and the terms, which the
    /// player agrees to; then what the start asks of him (<paramref name="agreed"/>: the patch's boxes).
    /// </summary>
    public static MainTitle_EventHandler StartToTheTitle(Action<FirstUI_EventHandler> agreed = null)
    {
        SaveTermsAgreement.InitializeSavedTerms();
        // A new start: no user is known yet (as after the user manager's own reset), no packet waits for its answer, and
        // the state manager is the first scene's own, made in client mode (not one that another test made in its mode).
        ((IManagerEntity)UserManager.Instance).ResetManager();
        // Nor his guild (a real-mode player's, whose exp bonus a later player's result would add).
        ((IManagerEntity)BaseManager<ClientGuildManager>.Instance).ResetManager();
        PacketGateKeeper.Clear();
        // Nor does the virtual server still answer an earlier client's request (a lobby refresh waiting on its web request
        // would mark the day's attendance in the next player's fresh records, so his login would show no attendance book).
        UnityEngine.Object.FindObjectOfType<VirtualServerManager>()?.StopAllCoroutines();
        // The network manager asks for the lobby's address again (an earlier real-mode client's is kept for the process).
        typeof(NetworkManager).GetField("m_bNetworkConfigLoaded", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(BaseManager<NetworkManager>.Instance, false);
        // Nor the connection-failed box that an earlier client's cut connection (its servers stopped) called for, which
        // would show over the new title: the connection's flags are a new start's, as ResetClient leaves them.
        BaseManager<NetworkManager>.Instance.InitializeConnectControlFlags();
        // Nor a mini-loading of a request whose answer never came (a virtual-mode guild screen's), which keeps the input
        // gate closed: cleared as the network's reconnect clears them.
        BaseManager<MiniLoadingManager>.Instance.AllFinishMiniLoading();
        UIGateKeeper.ForceOpen();
        // Nor the emergence raid list an earlier client got (kept a minute, so the new player's raid screen would ask none).
        BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaidListRefreshTime = 0;
        // Nor the message boxes that an earlier client's refusals left open (kept across scenes), on the popup stack that
        // the back key closes first.
        foreach (MessageBox_EventHandler box in UnityEngine.Object.FindObjectsOfType<MessageBox_EventHandler>())
            UnityEngine.Object.DestroyImmediate(box.gameObject);
        BaseManager<PopupManager>.Instance.ClearPopupStack();
        // Nor the screens that an earlier client's UI manager still holds (VirtualJobsTests' packets leave a top menu, the
        // mode list and a raid screen): the title's back key would press that top menu's Back and show the mode list again,
        // whose top menu would look without end for the stamina of the new user, who has none yet.
        ClearScreens();
        // No emergence raid that an earlier player discovered is shown again by a stage's result.
        BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_Discovery_StageTemplate = null;
        StateManager made = UnityEngine.Object.FindObjectOfType<StateManager>();
        if (made != null) UnityEngine.Object.DestroyImmediate(made.gameObject);
        // The market review's manager is a new one too, not one that kept an earlier player's review asked for.
        MarketReviewManager review = UnityEngine.Object.FindObjectOfType<MarketReviewManager>();
        if (review != null) UnityEngine.Object.DestroyImmediate(review.gameObject);
        // So is the touch effect's (a test without the first scene makes a bare one, without its drag particle).
        TouchEffectManager touch = UnityEngine.Object.FindObjectOfType<TouchEffectManager>();
        if (touch != null) UnityEngine.Object.DestroyImmediate(touch.gameObject);
        // And the string table, which the loading fills once (a second fill throws): one that a test without a loader
        // made stays when the loader goes.
        StringTable strings = UnityEngine.Object.FindObjectOfType<StringTable>();
        if (strings != null) UnityEngine.Object.DestroyImmediate(strings.gameObject);

        Host.RegisterScenes();
        EngineLoop.LoadSceneNow("FirstScene");
        FirstUI_EventHandler firstUI = FirstUI_EventHandler.Instance;
        DataLoader loader = UnityEngine.Object.FindObjectOfType<DataLoader>();
        loader.StartCoroutine(AfterThePackageCheck(loader, firstUI));

        // The player agrees to both essential terms on the terms screen; the loading goes on to the title.
        Assert.True(RunUntil(() => !string.IsNullOrEmpty(firstUI.GotCDNAddress), 5));
        Click(GameObject.Find("Terms/Essential1"));
        Click(GameObject.Find("Terms/Essential2"));
        Click(GameObject.Find("Terms/Commit"));
        Assert.True(firstUI.IS_TERM_AGREED);
        agreed?.Invoke(firstUI);
        Assert.True(RunUntil(() => MainTitle_EventHandler.instance != null, 20), "title");
        return MainTitle_EventHandler.instance;
    }

    /// <summary>The title's publisher choice picks the default publisher, which shows its login select.</summary>
    public static DefaultPublisherLogin OpenLoginSelect(MainTitle_EventHandler title)
    {
        Assert.True(RunUntil(() => title.transform.Find("PublisherSelect").gameObject.activeInHierarchy, 5), "publisher choice");
        Click(title.transform.Find("PublisherSelect/Kakao"));
        return WaitFor<DefaultPublisherLogin>("login select");
    }

    /// <summary>The title's publisher choice picks the login without a publisher, where the player types his ID.</summary>
    public static void LogInWithoutPublisher(MainTitle_EventHandler title, string playerId)
    {
        Assert.True(RunUntil(() => title.transform.Find("PublisherSelect").gameObject.activeInHierarchy, 5), "publisher choice");
        Click(title.transform.Find("PublisherSelect/Debug"));
        NonePublisherLogin login = WaitFor<NonePublisherLogin>("login screen");
        login.GetComponent<UIInput>().value = playerId;
        Click(login.transform.Find("Submit"));
        Assert.Equal(playerId, PublisherManager.Instance.GetPlayerID());
    }

    /// <summary>
    /// The guest logs out of the publisher, which forgets his account, and the device forgets him. The publisher is the one
    /// without a platform again, as the other classes' title leaves it (a later class's login would write its account into
    /// the default publisher's).
    /// </summary>
    public static void ForgetGuest()
    {
        FendeVio.User.BranovikUser.Instance.Logout();
        PublisherManager.Instance.InitCommonSavedData();
        PublisherManager.Instance.SelectPublisher(ePublisherType.NONE);
        PlayerPrefs.DeleteKey("BRANOVIK_GUEST_ID");
        PlayerPrefs.DeleteKey("BRANOVIK_DEVICE_ID");
    }

    /// <summary>The player, logged in, taps the title once it asks for a touch, and leaves the title.</summary>
    public static void TouchTheTitle(MainTitle_EventHandler title)
    {
        Assert.True(RunUntil(() => title.transform.Find("Touch").gameObject.activeInHierarchy, 10), "touch prompt");
        EngineLoop.RunFrame();
        Click(title.transform.Find("Touch"));
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() != eStateType.E_STATE_TYPE_TITLE, 10), "after title");
    }

    /// <summary>A new account, past the prologue: the player without a nickname who makes a character (the one shown first,
    /// or the <paramref name="hero"/> he picks) is asked for one.</summary>
    public static UI_NickName_EventHandler AskForNickname(string hero = null)
    {
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_CHARACTER_CREATE, 10), "character creation");
        UI_CharCreate_EventHandler create = WaitFor<UI_CharCreate_EventHandler>("character creation screen", 10);
        if (hero != null) Click(create.transform.Find(hero));
        Click(create.transform.Find("FirstMake"));
        return WaitFor<UI_NickName_EventHandler>("nickname screen");
    }

    /// <summary>
    /// The player types the nickname; the confirm box's OK makes the account, logs into the game, creates the chosen
    /// character, plays the battle tutorial and goes to the lobby (the run's first lobby, unless <paramref name="firstOfTheRun"/> is false).
    /// </summary>
    public static TutorialPlay EnterTheLobby(UI_NickName_EventHandler nickname, string name, bool firstOfTheRun = true)
    {
        nickname.GetComponent<UIInput>().value = name;
        Click(BoxAfter(() => Click(nickname.transform.Find("Commit")), "Pf_Gui_MessageBox_OKCANCEL").transform.Find("OK"));
        TutorialPlay tutorial = PlayTheBattleTutorial();
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_LOBBY, 10), "lobby");
        Assert.True(RunUntil(() => !StateManager.Instance.IS_SCENE_CHANING && UI_Lobby_EventHandler.UI_LOBBY_EVENT != null, 10), "lobby screen");

        // The run's first lobby shows the publisher's announcement (its notice kept for the tests).
        if (firstOfTheRun) Announcement = ReadTheAnnouncement();

        // The day's first login shows the attendance book over the lobby (the day's reward); the player closes it.
        Click(WaitFor<UI_Total_Attendance_EventHandler>("attendance book").transform.Find("Back"));
        Assert.True(RunUntil(() => UI_Lobby_EventHandler.UI_LOBBY_EVENT.gameObject.activeInHierarchy, 5), "lobby shown");
        return tutorial;
    }

    /// <summary>The publisher's announcement shows with its tabs (after a Logout, the Notice button loads it anew): its main
    /// tab opens the notice, whose text is returned; its close hands the lobby back (the UI camera and the back key).</summary>
    public static string ReadTheAnnouncement()
    {
        FendeVio.Announcement announcement = WaitFor<FendeVio.Announcement>("announcement");
        Assert.True(RunUntil(() => announcement.isInitializationDone && announcement.announcementMain.activeInHierarchy, 5), "announcement shown");
        Press(announcement.announcementMainTabs.transform.GetChild(0));
        string notice = announcement.announcementNoticeText.GetComponent<UnityEngine.UI.Text>().text;
        Press(announcement.announcementNotice.transform.Find("Base/Close"));
        Assert.True(RunUntil(() => !announcement.announcementNotice.activeSelf && !UIGateKeeper.IsClosed && !BaseManager<PopupManager>.Instance.IgnoreEsc, 5), "announcement closed");
        return notice;
    }

    /// <summary>The notice of the announcement that the last first lobby showed.</summary>
    public static string Announcement { get; private set; }

    /// <summary>What the battle tutorial showed the new player.</summary>
    public class TutorialPlay
    {
        /// <summary>The tutorial's stage (grade-episode-stage), the hero (his tree), his level and the items he wore in it, the speaker and
        /// the line the player tapped on, the text that refused the auto battle's switch, and whether the tutorial's monster
        /// fell.</summary>
        public string Stage, Speaker, Line, AutoRefusal;
        public int HeroLevel, HeroTree;
        public int[] HeroItems;
        public bool MonsterFell;
    }

    /// <summary>
    /// A new player's first character goes on to the battle tutorial (UI_CharCreate_EventHandler.TutorialShow; the code
    /// offers no skip): the hero says his line, which the player taps on; the auto battle's switch is refused during the
    /// tutorial, so the hero fights the tutorial's monster on his own, and its fall ends the tutorial, which goes to the lobby.
    /// </summary>
    public static TutorialPlay PlayTheBattleTutorial()
    {
        var play = new TutorialPlay();
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_BALLTE_TUTOIRAL && !StateManager.Instance.IS_SCENE_CHANING, 10), "battle tutorial");
        StageBaseTemplateData stage = ((BattleTutorialState)StateManager.Instance.GetCurrentState()).StageTemplate;
        play.Stage = stage.GRADE_ID + "-" + stage.EPISODE_ID + "-" + stage.STAGE_ID;
        MovieAction_BOTTOM_CHATTING_EventHandler chat = WaitFor<MovieAction_BOTTOM_CHATTING_EventHandler>("the tutorial's line", 10);
        play.Speaker = chat.transform.Find("Name").GetComponent<UILabel>().text;
        play.Line = chat.transform.Find("Text").GetComponent<UILabel>().text;
        GameCharacter hero = null;
        Assert.True(RunUntil(() => (hero = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID)) != null, 10), "the tutorial's hero");
        play.HeroLevel = hero.CHAR_INSTANCE_DATA.LEVEL;
        play.HeroTree = hero.CHAR_INSTANCE_DATA.TreeIndex;
        play.HeroItems = hero.CHAR_INSTANCE_DATA.GetPartItems().ConvertAll(item => item.TemplateID).ToArray();

        GameGUI gui = UnityEngine.Object.FindObjectOfType<GameGUI>();
        Click(gui.transform.Find(gui.transform.Find("AutoOn").gameObject.activeInHierarchy ? "AutoOn" : "AutoOff"));
        play.AutoRefusal = WaitFor<UI_Flexible_LabelPopup>("the auto battle's refusal").transform.Find("Label").GetComponent<UILabel>().text;

        Click(chat);
        HaObject monster = null;
        Assert.True(RunUntil(() => (monster = Array.Find(UnityEngine.Object.FindObjectsOfType<HaObject>(), h => h.name == "Monster")) != null, 10), "the tutorial's monster");
        play.MonsterFell = RunUntil(() => monster == null || monster.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE, 20);
        return play;
    }

    public virtual void Dispose()
    {
        // The loader (kept across scenes with the managers under it) goes, as at a new start, and no packet is left
        // waiting for an answer that will not come (a screen's request, sent as the player left). The UI manager
        // forgets its screens, as a state that leaves the lobby has it do (else a next start's first Next would show
        // this lobby again, over its title).
        ClearScreens();
        if (DataLoader.s_Loader != null) UnityEngine.Object.DestroyImmediate(DataLoader.s_Loader.gameObject);
        DataLoader.s_Loader = null;
        PacketGateKeeper.Clear();
        SaveTermsAgreement.InitializeSavedTerms();
        if (m_savedId != null) PlayerPrefs.SetString("ID", m_savedId); else PlayerPrefs.DeleteKey("ID");
        if (m_nicknameKey != null) PlayerPrefs.DeleteKey(m_nicknameKey);
        ForgetPlayer();
        EngineLoop.LoadSceneNow("EmptyScene");
        StateManager.GameMode = m_gameMode;
    }

    /// <summary>The UI manager's own clean-up of its screens (ClearStackUI; the class is internal to the game).</summary>
    public static void ClearScreens()
    {
        Type uiManager = typeof(UI_Lobby_EventHandler).Assembly.GetType("UIManager");
        uiManager.GetMethod("ClearStackUI").Invoke(uiManager.BaseType.GetProperty("Instance").GetValue(null), new object[] { true });
    }

    /// <summary>The player himself, as the client knows him.</summary>
    public static UserManagerData Self { get { return UserManager.Instance.GetSelf(); } }

    /// <summary>The client's network manager.</summary>
    public static NetworkManager Net { get { return BaseManager<NetworkManager>.Instance; } }

    /// <summary>The lobby screen, and the side menu on it.</summary>
    public static UI_Lobby_EventHandler Lobby { get { return UI_Lobby_EventHandler.UI_LOBBY_EVENT; } }

    /// <summary>The top menu's Back closes the screen (gone or hidden), and the lobby shows again (or what <paramref name="shows"/> waits for).</summary>
    public static void Back(Component screen, Func<bool> shows = null)
    {
        string name = screen.name;
        Click(UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Back"));
        Assert.True(RunUntil(() => (screen == null || !screen.gameObject.activeInHierarchy) && (shows ?? (() => Lobby.gameObject.activeInHierarchy))(), 10), name + " closed");
    }

    /// <summary>The top menu's Back, screen by screen, to the lobby.</summary>
    public static void BackToLobby(bool assert = true)
    {
        for (int i = 0; i < 5 && !Lobby.gameObject.activeInHierarchy; ++i)
        {
            UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Back").SendMessage("OnClick");
            RunUntil(() => Lobby.gameObject.activeInHierarchy, 1);
        }
        if (assert) Assert.True(Lobby.gameObject.activeInHierarchy, "lobby");
    }

    /// <summary>How many of the item the player owns.</summary>
    public static int Count(int templateID) { return Self.Item_Instance.GetItemCount(templateID); }

    /// <summary>The text of a label under the screen.</summary>
    public static string Text(Component screen, string path) { return screen.transform.Find(path).GetComponent<UILabel>().text; }

    /// <summary>A player's click on a shown button: the button object gets OnClick, as NGUI's camera sends it.</summary>
    public static void Click(Component button) { Click(button.gameObject); }
    public static void Click(GameObject button)
    {
        Assert.True(button.activeInHierarchy, button.name + " is not shown");
        button.SendMessage("OnClick");
    }

    /// <summary>A player's click on a shown uGUI button (the publisher's pages), which no canvas group over it blocks.</summary>
    public static void Press(Component button)
    {
        for (Transform t = button.transform; t != null; t = t.parent)
            Assert.True(t.GetComponent<CanvasGroup>()?.blocksRaycasts ?? true, button.name + " is blocked");
        var ui = button.GetComponent<UnityEngine.UI.Button>();
        Assert.True(ui.IsInteractable(), button.name + " is not shown or not interactable");
        ui.onClick.Invoke();
    }

    /// <summary>The player presses the device's back key (Android's back is Escape): it is down for a frame, then up.</summary>
    public static void PressBack()
    {
        Input.PressKey(KeyCode.Escape);
        EngineLoop.RunFrame();
        EngineLoop.RunFrame();
    }

    /// <summary>A player's tap on a pressed-and-released widget (at the screen's point): NGUI's camera sends OnPress down and up with the touch.</summary>
    public static void Tap(Component widget, Vector2 point = default)
    {
        Assert.True(widget.gameObject.activeInHierarchy, widget.name + " is not shown");
        UICamera.currentTouch = new UICamera.MouseOrTouch { current = widget.gameObject, pos = point };
        widget.SendMessage("OnPress", true);
        widget.SendMessage("OnPress", false);
        UICamera.currentTouch = null;
    }

    /// <summary>Runs frames until the screen with the script is shown.</summary>
    public static T WaitFor<T>(string what, double seconds = 5) where T : UnityEngine.Object
    {
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, seconds), what);
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>Runs frames after the player's action until a message box of the prefab that was not shown before it is shown.</summary>
    public static MessageBox_EventHandler BoxAfter(Action action, string prefab)
    {
        var shown = UnityEngine.Object.FindObjectsOfType<MessageBox_EventHandler>();
        action();
        MessageBox_EventHandler box = null;
        Assert.True(RunUntil(() => (box = Array.Find(UnityEngine.Object.FindObjectsOfType<MessageBox_EventHandler>(), b => b.name == prefab && Array.IndexOf(shown, b) < 0)) != null, 5), prefab);
        return box;
    }

    /// <summary>Runs frames (and <paramref name="others"/>, a pause apart) until done, for at most the given seconds of the game's
    /// clock (unscaled; a long frame counts for no more than the engine's longest step).</summary>
    public static bool RunUntil(Func<bool> done, double seconds, Action others = null, int pause = 2)
    {
        double end = Time.unscaledTime + seconds;
        while (!done() && Time.unscaledTime < end)
        {
            EngineLoop.RunFrame();
            others?.Invoke();
            System.Threading.Thread.Sleep(pause);
        }
        return done();
    }

    /// <summary>Runs frames until the game's clock (Time.time, sped by Time.timeScale) has gone on by the given seconds.</summary>
    public static void PlayFor(float seconds)
    {
        float end = Time.time + seconds;
        Assert.True(RunUntil(() => Time.time >= end, 60), "the game's clock stood still");
    }

    /// <summary>DataLoader.Start's steps after the package check, as it runs them.</summary>
    static IEnumerator AfterThePackageCheck(DataLoader loader, FirstUI_EventHandler firstUI)
    {
        Starter starter = UnityEngine.Object.FindObjectOfType<Starter>();
        AssetLoader assetLoader = UnityEngine.Object.FindObjectOfType<AssetLoader>();
        while (VersionChecker.Instance == null) yield return null;
        while (string.IsNullOrEmpty(firstUI.GotCDNAddress)) yield return null;
        VersionChecker.Instance.SetBaseURL(firstUI.GotCDNAddress);
        DataLoader.s_Loader = loader;
        yield return loader.StartCoroutine((IEnumerator)typeof(BaseLoader).GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(loader, null));
        while (firstUI.IS_TERM_AGREED == false) yield return null;
        // The version check, and the bundles it finds to fetch: the patch question's answer, the fetch, and a failed
        // fetch's box, whose answer checks again.
        for (bool? done = null; done != true; )
        {
            done = null;
            yield return loader.StartCoroutine(VersionChecker.Instance.CheckVersion(firstUI.GotCDNAddress));
            if (VersionChecker.Instance.NEED_DOWNLOAD == 0) { VersionChecker.Instance.OnFinishDownAsset(); break; }
            firstUI.SetDownSizeLabel(true, VersionChecker.Instance.NEED_SIZE_MB);
            while (!firstUI.IS_PATCH_DOWN) yield return null;
            loader.StartCoroutine(VersionChecker.Instance.LoadAssets(null));
            while (VersionChecker.Instance.NEED_DOWNLOAD != 0 && done != false)
            {
                if (VersionChecker.Instance.AssetState == eVCstate.ASSET_DOWNLOADING) firstUI.SetDownProgress();
                else yield return firstUI.ShowConnectionErrorPopup(() => done = false);
                yield return null;
            }
            if (done == false) continue;
            StateManager.Instance.NotifyUIEvent(eUIEvent.E_UI_LOGO_STATE_CHANGE, new object[] { LogoState.eLogoStateType.E_DOWNLOAD_FINISHED });
            done = true;
        }
        yield return loader.StartCoroutine(assetLoader.AssetBundleCheck());
        yield return loader.StartCoroutine(starter.StartGame());
        while (loader.MAIN_TITLE == null) yield return null;
        loader.MAIN_TITLE.ReadyToStart();
    }

    /// <summary>
    /// The virtual server forgets the player (what it saved of him, and the user it holds), as on a new install;
    /// the lobby scene the player's options chose goes too, the sorts he picked for the hero's item lists, and the kinds he
    /// ticked for the sell lists' auto-pick.
    /// </summary>
    static void ForgetPlayer()
    {
        BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.DeleteAll(PlayerId);
        PlayerPrefs.DeleteKey(PlayerId + OptionManager.LobbySceneNameKey);
        PlayerPrefs.DeleteKey(PlayerId + OptionManager.ForceChangeUse);
        foreach (eHeroDetailSelectTab tab in System.Enum.GetValues(typeof(eHeroDetailSelectTab))) PlayerPrefs.DeleteKey(PlayerId + tab);
        foreach (string ticked in new[] { "_SellAutoFlag_Types", "_SellAutoFlag_Grades", "_RuneAutoFlag_Types", "_RuneAutoFlag_Grades" }) PlayerPrefs.DeleteKey(PlayerId + ticked);
        // The device forgets the day the events' popup was put off on, and the event it showed last.
        PlayerPrefs.DeleteKey("HAVANA_PROMOTION_SHOW");
        PlayerPrefs.DeleteKey("HAVANA_PROMOTION_SHOW_INDEX");
    }
}
