using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>
/// The title's login through the default publisher, from a new start (LobbyFixture's steps up to the title and from
/// the title's touch on): its login select, whose Facebook and Google sign-ins answer not signed in, and whose guest
/// login is answered by the publisher's user service (its stand-in, on this machine).
/// </summary>
public class TitleLoginSelectTests : System.IDisposable
{
    const string GuestNickname = "GuestPlayer";

    readonly eGameMode m_gameMode = StateManager.GameMode;
    PublisherUserApi m_userService = PublisherUserApi.Start(PublisherUserApi.DefaultPort);
    string m_guestId;

    [Fact]
    public void APlayerToldNotSignedInOnFacebookAndGoogleLogsInAsAGuestThroughTheLoginSelectAndReachesTheLobby()
    {
        MainTitle_EventHandler title = StartToTheTitle();

        // Facebook, then Google, answers that nobody is signed in: the login select closes and the title asks for a
        // publisher again.
        DefaultPublisherLogin select = null;
        foreach (string signIn in new[] { "Facebook", "Google" })
        {
            select = OpenLoginSelect(title);
            Click(select.transform.Find(signIn));
            Assert.True(RunUntil(() => !select.gameObject.activeInHierarchy && title.transform.Find("PublisherSelect").gameObject.activeInHierarchy, 5), signIn + ": publisher choice again");
            Assert.Equal(ePublisherState.IDLE, PublisherManager.Instance.PUBLISHER_STATE);
            Assert.True(string.IsNullOrEmpty(PublisherManager.Instance.GetPlayerID()));
            // The player's next click comes some frames later.
            for (int f = 0; f < 5; f++) EngineLoop.RunFrame();
        }

        // The guest login asks first; its OK gets a new guest account from the publisher's user service.
        select = OpenLoginSelect(title);
        MessageBox_EventHandler ask = BoxAfter(() => Click(select.transform.Find("Guest")), "Pf_Gui_MessageBox_OKCANCEL");
        Assert.Equal("Log in as a guest? A guest account is kept on this device only.", ask.transform.Find("Text").GetComponent<UILabel>().text);
        Click(ask.transform.Find("OK"));
        Assert.True(RunUntil(() => PublisherManager.Instance.PUBLISHER_STATE == ePublisherState.LOGIN_DONE, 5), "guest login");
        m_guestId = PublisherManager.Instance.GetPlayerID();
        Assert.Equal(eLoginType.GUEST, PublisherManager.Instance.LOGIN_TYPE);

        // Logged in, the title waits for a touch; back there shows the game's close prompt, whose Cancel closes it.
        Assert.True(RunUntil(() => title.transform.Find("Touch").gameObject.activeInHierarchy, 10), "touch prompt");
        PressBack();
        EndGame_EventHandler closePrompt = WaitFor<EndGame_EventHandler>("close prompt");
        Click(closePrompt.transform.Find("Cancel"));
        Assert.True(RunUntil(() => closePrompt == null, 5), "close prompt closed");

        // The new guest goes on as a new player: the title's touch, character creation (with no Back, there is nowhere to go
        // back to) of Irene (tree 101), whose name, words and description the screen shows, with a nickname, her battle
        // tutorial, the lobby.
        TouchTheTitle(title);
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_CHARACTER_CREATE, 10), "character creation");
        UI_CharCreate_EventHandler create = WaitFor<UI_CharCreate_EventHandler>("character creation screen", 10);
        Assert.False(create.transform.Find("Back").gameObject.activeSelf);
        Click(create.transform.Find("Irene"));
        Assert.Equal("Irene", Text(create, "Name"));
        Assert.Equal("Keep up if you can!", Text(create, "Dialogue"));
        Assert.StartsWith("Irene darts", Text(create, "Desc/Description"));
        TutorialPlay tutorial = EnterTheLobby(AskForNickname(), GuestNickname);
        Assert.Equal(101, tutorial.HeroTree);
        Assert.True(tutorial.MonsterFell);
        Assert.Equal(m_guestId, Self.User_Instance.PLAYER_ID);
        Assert.Equal(GuestNickname, Self.User_Instance.VIEW_NICKNAME);
        Assert.Equal(101, Self.User_Instance.SelectTreeIndex);
        Assert.Equal(101, LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.GetMainCharacterTreeIndex());

        // The client ends (its publisher layer with it) and the user service is started again, which no longer knows the
        // saved token: the next start's auto login finds no saved login, the title asks for a publisher, and the guest
        // logs in again as himself.
        typeof(FendeVio.User.BranovikUser).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        m_userService.Stop();
        m_userService = PublisherUserApi.Start(PublisherUserApi.DefaultPort);
        title = StartToTheTitle();
        Assert.Equal(ePublisherState.START_SUCCESSED_NO_LOGIN, PublisherManager.Instance.PUBLISHER_STATE);
        Click(BoxAfter(() => Click(OpenLoginSelect(title).transform.Find("Guest")), "Pf_Gui_MessageBox_OKCANCEL").transform.Find("OK"));
        Assert.True(RunUntil(() => PublisherManager.Instance.PUBLISHER_STATE == ePublisherState.LOGIN_DONE, 5), "guest login again");
        Assert.Equal(m_guestId, PublisherManager.Instance.GetPlayerID());

        // Asked with no callback (as its default allows), the guest login of a player already logged in just ends.
        Assert.False(FendeVio.User.BranovikUser.Instance.GuestLogin().MoveNext());

        // His Google link, whose sign-in answers not signed in, is answered with that sign-in's error.
        FendeVio.User.Model.GoogleLinkResult link = null;
        Coroutiner.StartCoroutine(FendeVio.User.BranovikUser.Instance.GoogleLink(result => link = result));
        Assert.True(RunUntil(() => link != null, 5), "the Google link's answer");
        Assert.Equal(FendeVio.Social.Enum.Status.Error, link.googleLoginResponse.status);
    }

    public void Dispose()
    {
        // The publisher and the device forget the guest; the virtual server forgets his account.
        ForgetGuest();
        m_userService.Stop();
        ClearScreens();
        if (DataLoader.s_Loader != null) Object.DestroyImmediate(DataLoader.s_Loader.gameObject);
        DataLoader.s_Loader = null;
        PacketGateKeeper.Clear();
        SaveTermsAgreement.InitializeSavedTerms();
        if (m_guestId != null)
        {
            PlayerPrefs.DeleteKey(m_guestId + "NICKNAME");
            PlayerPrefs.DeleteKey(m_guestId + OptionManager.LobbySceneNameKey);
            PlayerPrefs.DeleteKey(m_guestId + OptionManager.ForceChangeUse);
            BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.DeleteAll(m_guestId);
        }
        EngineLoop.LoadSceneNow("EmptyScene");
        StateManager.GameMode = m_gameMode;
    }
}
