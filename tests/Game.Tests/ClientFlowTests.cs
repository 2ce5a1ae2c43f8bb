using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The client's way from behind the package check to the lobby: the rest of DataLoader.Start's
/// steps (terms, version check, asset and table loading, title), the title's login through the
/// virtual server, and the lobby state.
/// </summary>
public class ClientFlowTests
{
    /// <summary>Runs frames until done, for at most the given seconds (the engine's time is the real clock's).</summary>
    static bool RunUntil(Func<bool> done, double seconds)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < seconds)
        {
            EngineLoop.RunFrame();
            System.Threading.Thread.Sleep(2);
        }
        return done();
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
        yield return loader.StartCoroutine(VersionChecker.Instance.CheckVersion(firstUI.GotCDNAddress));
        Assert.Equal(0, VersionChecker.Instance.NEED_DOWNLOAD);
        VersionChecker.Instance.OnFinishDownAsset();
        yield return loader.StartCoroutine(assetLoader.AssetBundleCheck());
        yield return loader.StartCoroutine(starter.StartGame());
        while (loader.MAIN_TITLE == null) yield return null;
        loader.MAIN_TITLE.ReadyToStart();
    }

    const string PlayerId = "clientflow_new_player";
    const string Nickname = "NewPlayer";
    /// <summary>The first main character to choose (Kei), as CharacterCreateEventHandler keys it.</summary>
    const int KeiTreeIndex = 1;

    /// <summary>
    /// The virtual server forgets the player (what it saved of him, and the user it holds), as on a new install;
    /// the lobby scene the player's options chose goes too.
    /// </summary>
    static void ForgetPlayer()
    {
        BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.DeleteAll(PlayerId);
        PlayerPrefs.DeleteKey(PlayerId + OptionManager.LobbySceneNameKey);
        PlayerPrefs.DeleteKey(PlayerId + OptionManager.ForceChangeUse);
    }

    [Fact]
    public void ANewPlayerGoesFromTheTitleThroughThePrologueAndCharacterCreationToTheLobby()
    {
        eGameMode gameMode = StateManager.GameMode;
        string savedId = PlayerPrefs.HasKey("ID") ? PlayerPrefs.GetString("ID") : null;
        string nicknameKey = null;
        SaveTermsAgreement.InitializeSavedTerms();
        ForgetPlayer();
        // A new start: no user is known yet (as after the user manager's own reset), and the state manager is the
        // first scene's own, made in client mode (not one that another test made in its mode).
        ((IManagerEntity)UserManager.Instance).ResetManager();
        StateManager made = UnityEngine.Object.FindObjectOfType<StateManager>();
        if (made != null) UnityEngine.Object.DestroyImmediate(made.gameObject);
        try
        {
            Host.RegisterScenes();
            EngineLoop.LoadSceneNow("FirstScene");
            FirstUI_EventHandler firstUI = FirstUI_EventHandler.Instance;
            DataLoader loader = UnityEngine.Object.FindObjectOfType<DataLoader>();
            loader.StartCoroutine(AfterThePackageCheck(loader, firstUI));

            // The player agrees to both terms on the terms screen; the loading goes on to the title.
            Assert.True(RunUntil(() => !string.IsNullOrEmpty(firstUI.GotCDNAddress), 5));
            FirstUI_Terms_Handler terms = UnityEngine.Object.FindObjectOfType<FirstUI_Terms_Handler>();
            terms.ToggleEssential_1();
            terms.ToggleEssential_2();
            terms.OnClickCommit();
            Assert.True(firstUI.IS_TERM_AGREED);
            Assert.True(RunUntil(() => MainTitle_EventHandler.instance != null, 20), "title");
            Assert.Equal(eStateType.E_STATE_TYPE_TITLE, StateManager.Instance.GetCurrentStateType());
            MainTitle_EventHandler title = MainTitle_EventHandler.instance;

            // Once the title's intro has played, the player picks the login without a publisher and types an ID.
            RunUntil(() => false, 1.5);
            title.SelectDebug();
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<NonePublisherLogin>() != null, 5), "login screen");
            NonePublisherLogin login = UnityEngine.Object.FindObjectOfType<NonePublisherLogin>();
            login.GetComponent<UIInput>().value = PlayerId;
            login.OnClickSubmit();
            Assert.Equal(PlayerId, PublisherManager.Instance.GetPlayerID());

            // The virtual lobby login knows no such account: the player taps the title (taps before the
            // touch prompt are not taken) and goes to the prologue, then to character creation.
            Assert.True(RunUntil(() => { title.OnReceiveTouch(); return StateManager.Instance.GetCurrentStateType() != eStateType.E_STATE_TYPE_TITLE; }, 10), "after title");
            Assert.Equal(ePacketResult.PACKET_RESULT_NEW_ACCOUNT, UserManager.Instance.GetSelf().DATA_SET.LastPacketResult);
            Assert.Equal(eStateType.E_STATE_TYPE_PROLOGUE, StateManager.Instance.GetCurrentStateType());
            Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_CHARACTER_CREATE, 10), "character creation");

            // The player without a nickname who makes a character is asked for one first.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<UI_CharCreate_EventHandler>() != null, 10), "character creation screen");
            Assert.Equal(eCharacterCreateSelectType.KEI, CharacterCreateEventHandler.INSTANCE.SELECT_TYPE);
            nicknameKey = UserManager.Instance.GetSelf().User_Instance.PLAYER_ID + "NICKNAME";
            UnityEngine.Object.FindObjectOfType<UI_CharCreate_EventHandler>().OnClickMake();
            UI_NickName_EventHandler nickname = UnityEngine.Object.FindObjectOfType<UI_NickName_EventHandler>();
            Assert.NotNull(nickname);

            // The player types a nickname and commits it; the confirm box's OK makes the account, logs into the
            // game, creates the chosen character and goes to the lobby.
            nickname.GetComponent<UIInput>().value = Nickname;
            nickname.OnNicknameInput();
            nickname.OnClickCommit();
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<MessageBox_EventHandler>() != null, 5), "confirm box");
            UnityEngine.Object.FindObjectOfType<MessageBox_EventHandler>().transform.Find("OK").SendMessage("OnClick");
            Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_LOBBY, 10), "lobby");
            UserManagerData self = UserManager.Instance.GetSelf();
            Assert.Equal(Nickname, self.User_Instance.VIEW_NICKNAME);
            Assert.Equal(Nickname, PublisherManager.Instance.GetNickName());
            CharacterInstanceData main = Assert.Single(self.Character_Instance.GetMainCharacterList());
            Assert.Equal(KeiTreeIndex, main.TreeIndex);
            Assert.Equal(KeiTreeIndex, self.User_Instance.SelectTreeIndex);

            // The lobby's scene loads: its screen opens and its stage shows the main character.
            Assert.True(RunUntil(() => !StateManager.Instance.IS_SCENE_CHANING && UI_Lobby_EventHandler.UI_LOBBY_EVENT != null, 10), "lobby screen");
            Assert.True(UI_Lobby_EventHandler.UI_LOBBY_EVENT.gameObject.activeInHierarchy);
            HaObject shown = LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.GetComponentInChildren<HaObject>();
            Assert.NotNull(shown);
            Assert.Same(main, shown.InstanceData);

            // The top menu over the lobby shows the player; its user button opens the user info screen.
            UI_TopMenu_EventHandler topMenu = UI_TopMenu_EventHandler.TOP_MENU_EVENT;
            Assert.Equal(Nickname, topMenu.transform.Find("Nickname").GetComponent<UILabel>().text);
            Assert.Equal(main.LEVEL.ToString(), topMenu.transform.Find("Level").GetComponent<UILabel>().text);
            topMenu.OnClickUserInfo();
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<UI_UserInfo_EventHandler>() != null, 5), "user info");
            UI_UserInfo_EventHandler userInfo = UnityEngine.Object.FindObjectOfType<UI_UserInfo_EventHandler>();
            Assert.Equal(Nickname, userInfo.transform.Find("Nickname").GetComponent<UILabel>().text);
            Assert.Equal("Lv. " + self.User_Instance.GetAccountLevel(), userInfo.transform.Find("Level").GetComponent<UILabel>().text);
        }
        finally
        {
            // The loader (kept across scenes with the managers under it) goes, as at a new start.
            if (DataLoader.s_Loader != null) UnityEngine.Object.DestroyImmediate(DataLoader.s_Loader.gameObject);
            DataLoader.s_Loader = null;
            SaveTermsAgreement.InitializeSavedTerms();
            if (savedId != null) PlayerPrefs.SetString("ID", savedId); else PlayerPrefs.DeleteKey("ID");
            if (nicknameKey != null) PlayerPrefs.DeleteKey(nicknameKey);
            ForgetPlayer();
            EngineLoop.LoadSceneNow("EmptyScene");
            StateManager.GameMode = gameMode;
        }
    }

    [Fact]
    public void ANicknameOfJustFourOrTwelveLettersIsTakenAndAThaiMarkIsNoLetterOfItsOwn()
    {
        // (Too short, too long, a space and a banned word are refused through the lobby server in ServerRunTests.)
        StringFilteringManager filter = BaseManager<StringFilteringManager>.Instance;
        Assert.True(filter.Check_Validation_NicknameString("abc1"));
        Assert.True(filter.Check_Validation_NicknameString("abcdefghij12"));
        Assert.False(filter.Check_Validation_NicknameString("player_1"));
        Assert.True(filter.Check_Validation_NicknameString("\u0e01\u0e01\u0e01\u0e01"));
        Assert.False(filter.Check_Validation_NicknameString("\u0e01\u0e01\u0e01\u0e48"));
    }

    [Fact]
    public void TheNicknamesConfirmBoxCancelClearsTheNicknameAndClosesTheBox()
    {
        GameObject screen = NGUITools.AddChild(null, Resources.Load<GameObject>("CharacterCreate/Pf_Ui_NickName"));
        try
        {
            UI_NickName_EventHandler nickname = screen.GetComponent<UI_NickName_EventHandler>();
            nickname.GetComponent<UIInput>().value = Nickname;
            nickname.OnClickCommit();
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<MessageBox_EventHandler>() != null, 5), "confirm box");
            MessageBox_EventHandler box = UnityEngine.Object.FindObjectOfType<MessageBox_EventHandler>();
            box.transform.Find("Cancel").SendMessage("OnClick");
            EngineLoop.RunFrame();
            Assert.Equal(string.Empty, screen.GetComponent<UILabel>().text);
            Assert.True(box == null);
            Assert.True(screen != null);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(screen);
        }
    }

    [Fact]
    public void TheTermsAreCommittedOnlyWithBothEssentialTermsAndOnceSavedAreNotAskedAgain()
    {
        var go = new GameObject("terms");
        FirstUI_Terms_Handler terms = go.AddComponent<FirstUI_Terms_Handler>();
        SaveTermsAgreement.InitializeSavedTerms();
        try
        {
            // Not agreed before: the screen shows.
            Assert.False(terms.CheckTermsAgreed());
            Assert.True(go.activeSelf);

            // One essential term is not enough: the commit saves nothing.
            terms.ToggleEssential_1();
            terms.OnClickCommit();
            Assert.False(SaveTermsAgreement.LoadSavedTerms());
            Assert.True(go.activeSelf);

            // Ticking a term twice takes it back.
            terms.ToggleEssential_2();
            terms.ToggleEssential_2();
            terms.OnClickCommit();
            Assert.False(SaveTermsAgreement.LoadSavedTerms());

            terms.ToggleEssential_2();
            terms.OnClickCommit();
            Assert.False(go.activeSelf);
            Assert.True(terms.CheckTermsAgreed());
        }
        finally
        {
            SaveTermsAgreement.InitializeSavedTerms();
            UnityEngine.Object.DestroyImmediate(go);
        }
    }
}
