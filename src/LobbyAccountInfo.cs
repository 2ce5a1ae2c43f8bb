/*
 * Plain holder pairing an account ID, empty by default, with that account's lobby peer; both can
 * be read and written freely.
 */
using LitJson;
using uLobby;

public class LobbyAccountInfo
{
    private LobbyPeer m_Peer = null;

    private string m_strAccountID = string.Empty;
    public string ACCOUNT_ID
    {
        get
        {
            return m_strAccountID;
        }

        set
        {
            m_strAccountID = value;
        }
    }
    public uLobby.LobbyPeer PEER
    {
        get
        {
            return m_Peer;
        }

        set
        {
            m_Peer = value;
        }
    }
}
