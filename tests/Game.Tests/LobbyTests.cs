using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>The lobby a new player reaches (LobbyFixture), and its buttons as the player clicks them.</summary>
public class LobbyTests : IClassFixture<LobbyFixture>
{
    /// <summary>The first main character to choose (Kei), as CharacterCreateEventHandler keys it.</summary>
    const int KeiTreeIndex = 1;

    readonly LobbyFixture m_lobby;
    public LobbyTests(LobbyFixture lobby) { m_lobby = lobby; }

    [Fact]
    public void ANewPlayerGoesFromTheTitleThroughThePrologueAndCharacterCreationToTheLobby()
    {
        // The virtual lobby knew no such account, and the title went on to the prologue.
        Assert.Equal(ePacketResult.PACKET_RESULT_NEW_ACCOUNT, m_lobby.LoginResult);
        Assert.Equal(eStateType.E_STATE_TYPE_PROLOGUE, m_lobby.StateAfterTitle);

        // The account has the nickname and the chosen main character.
        Assert.Equal(Nickname, Self.User_Instance.VIEW_NICKNAME);
        Assert.Equal(Nickname, PublisherManager.Instance.GetNickName());
        CharacterInstanceData main = Assert.Single(Self.Character_Instance.GetMainCharacterList());
        Assert.Equal(KeiTreeIndex, main.TreeIndex);
        Assert.Equal(KeiTreeIndex, Self.User_Instance.SelectTreeIndex);

        // The lobby's screen is open and its stage shows the main character.
        Assert.True(Lobby.gameObject.activeInHierarchy);
        HaObject shown = LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.GetComponentInChildren<HaObject>();
        Assert.NotNull(shown);
        Assert.Same(main, shown.InstanceData);

        // The top menu over the lobby shows the player; its user button opens the user info screen.
        UI_TopMenu_EventHandler topMenu = UI_TopMenu_EventHandler.TOP_MENU_EVENT;
        Assert.Equal(Nickname, topMenu.transform.Find("Nickname").GetComponent<UILabel>().text);
        Assert.Equal(main.LEVEL.ToString(), topMenu.transform.Find("Level").GetComponent<UILabel>().text);
        Click(topMenu.transform.Find("UserInfo"));
        UI_UserInfo_EventHandler userInfo = WaitFor<UI_UserInfo_EventHandler>("user info");
        Assert.Equal(Nickname, userInfo.transform.Find("Nickname").GetComponent<UILabel>().text);
        Assert.Equal("Lv. " + Self.User_Instance.GetAccountLevel(), userInfo.transform.Find("Level").GetComponent<UILabel>().text);
        Click(userInfo.transform.Find("Confirm"));
        Assert.True(RunUntil(() => userInfo == null || !userInfo.gameObject.activeInHierarchy, 5), "user info closed");
    }

    [Fact]
    public void ANicknameTheClientRefusesShowsTheRefusalsTextFromThePacketResultTable()
    {
        // PACKET_RESULT_INVALID_NICKNAME's row names the strings and an OK box (PACKET_RESULT_TABLE); the texts are the
        // packet result strings' (STRING_PACKET_RESULT_TABLE_GLO), not their keys.
        Assert.Equal(new[] { "Notice", "This nickname cannot be used. Use 4 to 12 letters or digits, with no banned words." },
            m_lobby.NicknameRefusal);
    }
}
