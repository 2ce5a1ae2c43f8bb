using Xunit;
using static LobbyFixture;

/// <summary>A client in the real network mode (RealLobbyFixture), against the servers on this machine, as a player clicks.</summary>
public class ServerModeTests : IClassFixture<RealLobbyFixture>
{
    readonly RealLobbyFixture m_lobby;
    public ServerModeTests(RealLobbyFixture lobby) { m_lobby = lobby; }

    [Fact]
    public void ANewPlayerLogsInToTheGame()
    {
        // The lobby server knew no such account; the nickname made it, and the game server logged the player in
        // (LOGIN_GAME) with a new user of the chosen main character.
        Assert.Equal(ePacketResult.PACKET_RESULT_NEW_ACCOUNT, m_lobby.LoginResult);
        Assert.Equal(eNetworkMode.E_NETWORK_MODE_REAL, BaseManager<NetworkManager>.Instance.NETWORK_MODE);
        Assert.True(BaseManager<NetworkManager>.Instance.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER));
        Assert.Equal(m_lobby.RealNickname, Self.User_Instance.VIEW_NICKNAME);
        Assert.Single(Self.Character_Instance.GetMainCharacterList());
        Assert.True(Lobby.gameObject.activeInHierarchy);
    }
}
