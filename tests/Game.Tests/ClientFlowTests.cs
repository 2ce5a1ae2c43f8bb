/*
 * Checks five client behaviours: cancelling the nickname confirm box, bringing up the loading
 * manager while a "LoadingUI" root already stands, the terms screen's commit rule, a movie step's
 * start event, and an animation list that is not started on awake. Each test builds its objects or
 * loads a scene and advances the engine by hand through EngineLoop and LobbyFixture's helpers. Its
 * finally block destroys what it made or loads EmptyScene, and restores saved state, so the next
 * test starts from the same ground.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>
/// The rules of the client's way to the lobby (the way itself is LobbyFixture's, and LobbyTests'): the nickname's
/// confirm box and the terms (the nickname's rule is the lobby server's, in ServerRunTests).
/// </summary>
public class ClientFlowTests
{
    /// <summary>
    /// A non-empty name, so the empty label after Cancel can only come from the cancel itself.
    /// </summary>
    const string Nickname = "NewPlayer";

    [Fact]
    public void TheNicknamesConfirmBoxCancelClearsTheNicknameAndClosesTheBox()
    {
        GameObject screen = NGUITools.AddChild(null, Resources.Load<GameObject>("CharacterCreate/Pf_Ui_NickName"));
        try
        {
            UI_NickName_EventHandler nickname = screen.GetComponent<UI_NickName_EventHandler>();
            nickname.GetComponent<UIInput>().value = Nickname;
            // BoxAfter runs the commit and hands back the OK/CANCEL box that the commit opens; the
            // name picks which box prefab to expect.
            MessageBox_EventHandler box = LobbyFixture.BoxAfter(nickname.OnClickCommit, "Pf_Gui_MessageBox_OKCANCEL");
            box.transform.Find("Cancel").SendMessage("OnClick");
            // Unity destroys objects at the end of a frame, so the box is gone only after this
            // frame runs.
            EngineLoop.RunFrame();
            Assert.Equal(string.Empty, screen.GetComponent<UILabel>().text);
            // Unity's overloaded == reports a destroyed object as null, which Assert.Null would
            // not see.
            Assert.True(box == null);
            Assert.True(screen != null);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(screen);
        }
    }

    [Fact]
    public void TheLoadingManagerMadeWhileALoadingScreenStandsLeavesItAsItIs()
    {
        var thrown = new System.Collections.Generic.List<string>();
        // Only exception logs are kept, so the assertion ignores ordinary warnings and messages.
        Application.LogCallback caught = (text, stack, type) => { if (type == LogType.Exception) thrown.Add(text); };
        GameObject screen = new GameObject("LoadingUI");
        screen.AddComponent<UIRoot>();
        // The listener is attached after the screen exists and detached in finally, so it hears
        // only this test's logs.
        Application.logMessageReceived += caught;
        try
        {
            // Reading Instance brings the manager up beside the existing screen; its object is
            // destroyed at once so it does not outlive the test.
            UnityEngine.Object.Destroy(BaseManager<LoadingUI>.Instance.gameObject);
            Assert.Empty(thrown);
            Assert.True(screen.activeSelf);
        }
        finally
        {
            Application.logMessageReceived -= caught;
            UnityEngine.Object.Destroy(screen);
            // Lets the Destroy calls take effect before another test runs.
            EngineLoop.RunFrame();
        }
    }

    [Fact]
    public void TheTermsAreCommittedOnlyWithBothEssentialTermsAndOnceSavedAreNotAskedAgain()
    {
        // Loading FirstScene can change the game mode, so it is saved here and put back in
        // finally.
        eGameMode gameMode = StateManager.GameMode;
        // Clears any earlier agreement, so the terms screen must show.
        SaveTermsAgreement.InitializeSavedTerms();
        Host.RegisterScenes();
        EngineLoop.LoadSceneNow("FirstScene");
        try
        {
            GameObject screen = GameObject.Find("Terms");
            FirstUI_Terms_Handler terms = screen.GetComponent<FirstUI_Terms_Handler>();
            // Buttons are found by path under the Terms object and clicked through LobbyFixture.
            Action<string> click = button => LobbyFixture.Click(GameObject.Find("Terms/" + button));

            // Not agreed before: the screen shows.
            Assert.False(terms.CheckTermsAgreed());
            Assert.True(screen.activeSelf);

            // One essential term is not enough: the commit saves nothing.
            click("Essential1");
            click("Commit");
            Assert.False(SaveTermsAgreement.LoadSavedTerms());
            Assert.True(screen.activeSelf);

            // Ticking a term twice takes it back.
            click("Essential2");
            click("Essential2");
            click("Commit");
            Assert.False(SaveTermsAgreement.LoadSavedTerms());

            // Essential1 is still ticked from the first commit: on, then Essential2 on, off and
            // now on again, so both essential terms stand.
            click("Essential2");
            click("Commit");
            Assert.False(screen.activeSelf);
            Assert.True(terms.CheckTermsAgreed());
        }
        finally
        {
            SaveTermsAgreement.InitializeSavedTerms();
            EngineLoop.LoadSceneNow("EmptyScene");
            StateManager.GameMode = gameMode;
        }
    }

    [Fact]
    public void AMovieStepThatShowsObjectsRunsTheStartEveryStepRuns()
    {
        GameObject go = new GameObject("MovieActionScene");
        try
        {
            Movie movie = go.AddComponent<Movie>();
            MovieActionScene scene = go.AddComponent<MovieActionScene>();
            MovieAction_OBJECT_ACTIVE step = go.AddComponent<MovieAction_OBJECT_ACTIVE>();
            scene.InitMovieAction();
            scene.InitMovieActionScene(movie);
            bool started = false;
            // The handler is set after both Init calls, so those calls cannot overwrite it.
            step.m_StartMovieActionEvent = () => started = true;
            step.StartCoroutine(step.StartMoiveAction());
            // The start event must fire within RunUntil's limit of 1.
            Assert.True(RunUntil(() => started, 1), "the step's start event did not fire");
        }
        finally
        {
            UnityEngine.Object.Destroy(go);
            EngineLoop.RunFrame();
        }
    }

    [Fact]
    public void AnAnimationListNotStartedOnAwakePlaysNothingByItself()
    {
        GameObject go = new GameObject("AnimationAutoPlay");
        try
        {
            Animation animation = go.AddComponent<Animation>();
            animation.clip = new AnimationClip { name = "Show" };
            animation.AddClip(animation.clip, "Show");
            AnimationAutoPlay autoPlay = go.AddComponent<AnimationAutoPlay>();
            AnimationAutoPlay.AnimationData entry = new AnimationAutoPlay.AnimationData { animation = animation };
            // These fields are private, so reflection puts the single entry and the flag in place.
            typeof(AnimationAutoPlay).GetField("m_arrAnimationInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(autoPlay, new[] { entry });
            typeof(AnimationAutoPlay).GetField("m_bStartOnAwake", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(autoPlay, false);
            // Five frames give the component's own update logic time to start a clip if it would.
            for (int i = 0; i < 5; i++)
                EngineLoop.RunFrame();
            Assert.False(animation.isPlaying);
        }
        finally
        {
            UnityEngine.Object.Destroy(go);
            EngineLoop.RunFrame();
        }
    }
}
