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

    [Fact]
    public void ANewPlayerGoesFromTheTitleThroughTheVirtualLobbyLoginAndThePrologueToCharacterCreation()
    {
        eGameMode gameMode = StateManager.GameMode;
        string savedId = PlayerPrefs.HasKey("ID") ? PlayerPrefs.GetString("ID") : null;
        string nicknameKey = null;
        SaveTermsAgreement.InitializeSavedTerms();
        PlayerPrefs.DeleteKey(PlayerId + "AccountInfo");
        // A new start: no user is known yet (as after the user manager's own reset).
        ((IManagerEntity)UserManager.Instance).ResetManager();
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
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<UI_NickName_EventHandler>());
        }
        finally
        {
            // The loader (kept across scenes with the managers under it) goes, as at a new start.
            if (DataLoader.s_Loader != null) UnityEngine.Object.DestroyImmediate(DataLoader.s_Loader.gameObject);
            DataLoader.s_Loader = null;
            SaveTermsAgreement.InitializeSavedTerms();
            if (savedId != null) PlayerPrefs.SetString("ID", savedId); else PlayerPrefs.DeleteKey("ID");
            if (nicknameKey != null) PlayerPrefs.DeleteKey(nicknameKey);
            EngineLoop.LoadSceneNow("EmptyScene");
            StateManager.GameMode = gameMode;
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
