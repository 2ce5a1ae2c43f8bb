/*
 * Parses the JSON packet of an incoming chat RPC and sends it to the matching Server_ChatManager
 * action based on the message type. Each handler receives the sending peer, the three identity
 * strings and the parsed node. A message is dropped if its playerID is null or empty, or if its
 * packet does not parse to a node.
 */
using UnityEngine;
using uLink;

public static class ChatServerMessageProcess
{
	public static void ReceivedChatMessage(NetworkPeer sender, string playerID, string nickName, string guildName,
	                                       eChatMessageType messageType, string packet)
	{
		// Parsing runs before the playerID check, so every packet is parsed, including ones that
		// are then dropped.
		SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(packet);

		// Game-server connect messages are sent with an empty playerID, and any such message stops
		// here.
		if (string.IsNullOrEmpty(playerID) || node == null)
		{
			return;
		}
		
		// Message types without a case are ignored silently.
		switch (messageType)
		{
			case eChatMessageType.TYPE_CHAT_ENTER_CHANNEL:
				{
					ServerBaseManager<Server_ChatManager>.Instance.EnterChannel(sender, playerID, nickName, guildName, node);
				}
				break;

			case eChatMessageType.TYPE_CHAT_LEAVE_CHANNEL:
				{
					ServerBaseManager<Server_ChatManager>.Instance.LeaveChannel(sender, playerID, nickName, guildName, node);
				}
				break;
			
			case eChatMessageType.TYPE_CHAT_CHANGE_CHANNEL:
				{
					ServerBaseManager<Server_ChatManager>.Instance.ChangeChannel(sender, playerID, nickName, guildName, node);
				}
				break;
			
			case eChatMessageType.TYPE_CHAT_NORMAL_CHAT:
				{
					ServerBaseManager<Server_ChatManager>.Instance.SendNormalChat(sender, playerID, nickName, guildName, node);
				}
				break;
			
			case eChatMessageType.TYPE_CHAT_GUILD__CHAT:
				{
					ServerBaseManager<Server_ChatManager>.Instance.SendGuildChat(sender, playerID, nickName, guildName, node);
				}
				break;

			case eChatMessageType.TYPE_CHAT_GAMESERVER_CONNECT:
				{
					ServerBaseManager<Server_ChatManager>.Instance.ConnectGameServer(sender, playerID, nickName, guildName, node);
				}
				break;

			case eChatMessageType.TYPE_CHAT_INGAME_EVENT_MESSAGE:
				{
					ServerBaseManager<Server_ChatManager>.Instance.SendGameEventMesageAllChannel(sender, playerID, nickName, guildName, node);
				}
				break;
		}
	}

}
