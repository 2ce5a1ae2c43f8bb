using System;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>
/// The arena, which the client plays only against the real servers (RealLobbyFixture): two players enter it from the
/// mode list, one attacks the other from his enemy list, and the ranking and the battle history show the battle.
/// </summary>
public class ArenaTests : IClassFixture<RealLobbyFixture>
{
    readonly RealLobbyFixture m_lobby;
    public ArenaTests(RealLobbyFixture lobby) { m_lobby = lobby; }

    /// <summary>Another player on the same device: the first leaves the servers, and the second logs in as LobbyFixture's does.</summary>
    sealed class OtherPlayer : LobbyFixture
    {
        public OtherPlayer(string id, string nickName) : base(id, nickName) { }
    }

    static void LogInAnotherPlayer(string id, string nickName)
    {
        BaseManager<NetworkManager>.Instance.DisconnectImmediateAll();
        if (DataLoader.s_Loader != null) UnityEngine.Object.DestroyImmediate(DataLoader.s_Loader.gameObject);
        DataLoader.s_Loader = null;
        PacketGateKeeper.Clear();
        new OtherPlayer(id, nickName);
    }

    /// <summary>From the lobby to the arena, by the lobby's mode button and the mode list's arena button.</summary>
    static UI_PVP_EventHandler OpenArena()
    {
        Assert.True(RunUntil(() => StateManager.Instance.GetCurrentStateType() == eStateType.E_STATE_TYPE_LOBBY && Lobby != null && Lobby.gameObject.activeInHierarchy, 10), "the lobby");
        Click(Lobby.transform.Find("ModeList"));
        UI_ModeList_EventHandler list = null;
        Assert.True(RunUntil(() => (list = UnityEngine.Object.FindObjectOfType<UI_ModeList_EventHandler>()) != null && list.gameObject.activeInHierarchy
            && !StateManager.Instance.IS_SCENE_CHANING, 10), "the mode list");
        Click(list.transform.Find("Scroll/PVP"));
        return WaitFor<UI_PVP_EventHandler>("the arena", 10);
    }

    /// <summary>The enemy list's item of the player of that nickname.</summary>
    static Transform Enemy(Transform grid, string nickName)
    {
        foreach (Transform item in grid) if (Text(item, "Name") == nickName) return item;
        return null;
    }

    static string Text(Component screen, string path) { return screen.transform.Find(path).GetComponent<UILabel>().text; }

    [Fact]
    public void APlayerEntersTheArenaAndSeesHisLeagueAndScore()
    {
        // The first player enters the arena: the server makes his arena data, and the left view shows his league,
        // score and place.
        UI_PVP_EventHandler arena = OpenArena();
        Assert.True(RunUntil(() => Text(arena, "Left/League") != "", 10), "the player's league");
        Assert.Equal("Bronze League", Text(arena, "Left/League"));
        Assert.Equal("1,000", Text(arena, "Left/Score"));
        Assert.Equal("0", Text(arena, "Left/Win"));
        Assert.False(Self.Arena_Instance.ArenaData.IsEmpty);
    }
}
