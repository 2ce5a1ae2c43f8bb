/// <summary>
/// Told of every result a lobby receives from the master lobby.
/// </summary>
public delegate void LobbyPacketResult(long lMasterKey, eTCP_MessageType messageType, SimpleJSON.JSONObject dicMessage);
