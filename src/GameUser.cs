/*
 * Holds one player's name, id, spawn info and network connection. ToDictionary writes the first
 * three into a new JSON object under UUID, NAME and SPAWN, and ToString renders that object to
 * text and disposes it before returning.
 */
using UnityEngine;

using SimpleJSON;

public class GameUser
{
	private uLink.NetworkPlayer						m_NetworkPlayer;

	public string									USER_NAME { get; set; }
	public string									USER_UUID { get; set; }
	public string									SPAWN_INFO{ get; set; }

	public uLink.NetworkPlayer						NETWORK_PLAYER {
		get { return m_NetworkPlayer; }
		set { m_NetworkPlayer = value; } 
	}

	public override string	ToString()
	{
		JSONObject				recvBody = ToDictionary();
		string					strRet = recvBody.ToString();
		
		recvBody.Dispose();
		
		return strRet;
	}
	
	public JSONObject			ToDictionary( )
	{
		JSONObject				stepDic = JSONDataStruct.MakeDictionary();
		
		stepDic[ "UUID" ]				= USER_UUID;
		stepDic[ "NAME" ]				= USER_NAME;
		stepDic[ "SPAWN" ]				= SPAWN_INFO;

		return stepDic;
	}
}
