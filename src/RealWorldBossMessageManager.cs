/*
 * Applies world boss ranking replies that are relayed for one player. Each top-level key of the
 * message is parsed as an eRankingMessageBody name and sent to a handler: Result checks the
 * outcome, and the instance handlers write parsed WorldBossInstance data into the player's world
 * boss manager. Every instance handler finds the player in the same way, going from player ID to
 * network peer to ServerUserInfo.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using uLink;

internal class RealWorldBossMessageManager : VirtualWorldBossMessageManager
{
	public override void Init()
	{
		// Registers this object with RankingClientMessageProcess.
		RankingClientMessageProcess.Init(this);
	}

	public override bool ProcessRelayWorldBossRankPacket(string playerID, eRankingMessageType messageType, JSONObject dicMessage)
	{
		if (string.IsNullOrEmpty(playerID) || null == dicMessage)
		{
			return false;
		}
		// Keys are handled in the order they appear in the message. If a failed Result comes after
		// instance data, that data has already been applied by the time false is returned.
		foreach (KeyValuePair<string, JSONNode> current in dicMessage)
		{
			if (!string.IsNullOrEmpty(current.Key))
			{
				eRankingMessageBody messageBody = eRankingMessageBody.None;
				try
				{
					// A key that is not an enum name makes Enum.Parse throw, and such a key is
					// skipped, as is None.
					messageBody = (eRankingMessageBody)Enum.Parse(typeof(eRankingMessageBody), current.Key);
					if (messageBody == eRankingMessageBody.None)
					{
						continue;
					}
				}
				catch (Exception)
				{
					continue;
				}
				switch (messageBody)
				{
				case eRankingMessageBody.Result:
				{
					eRankingMessageResult eRankingMessageResult;
					// A failing Result stops the loop and returns false at once. The return values
					// of the other handlers are ignored here.
					if (!this._Result(messageType, current.Value, out eRankingMessageResult))
					{
						return false;
					}
					break;
				}
				case eRankingMessageBody.WorldBossInstance:
					this._WorldBossInstance(playerID, messageType, current.Value);
					break;
				case eRankingMessageBody.WorldBossInstanceList:
					this._WorldBossInstanceList(playerID, messageType, current.Value);
					break;
				case eRankingMessageBody.WorldBossUserInstanceList:
					this._WorldBossUserInstanceList(playerID, messageType, current.Value);
					break;
				}
			}
		}
		return true;
	}

	public override bool _WorldBossUserInstanceList(string playerID, eRankingMessageType messageType, JSONNode dataObj)
	{
		// This handler needs a connected peer for playerID and a user whose DATA_BASE and world
		// boss manager exist. Otherwise it returns false.
		if (string.IsNullOrEmpty(playerID) || dataObj == null)
		{
			return false;
		}
		uLink.NetworkPlayer networkPlayer;
		bool userPeerByPlayerId = BaseManager<ServerUserManager>.Instance.GetUserPeerByPlayerId(playerID, out networkPlayer);
		if (!userPeerByPlayerId)
		{
			return false;
		}
		ServerUserInfo user = BaseManager<ServerUserManager>.Instance.GetUser(networkPlayer);
		if (user == null || null == user.DATA_BASE || user.DATA_BASE.WorldBoss_Instance_Manager == null)
		{
			return false;
		}
		if (null == dataObj)
		{
			return false;
		}
		JSONArray dataArray = dataObj as JSONArray;
		if (null == dataArray)
		{
			return false;
		}
		// Elements that are not objects, or that fail to parse, are skipped. An empty array still
		// returns true.
		for (int i = 0; i < dataArray.Count; i++)
		{
			JSONObject dataObject = dataArray[i] as JSONObject;
			if (null != dataObject)
			{
				WorldBossInstance worldBossInstance = WorldBossInstance.ParseToInstance(dataObject);
				if (worldBossInstance != null)
				{
					// An existing instance is matched by SeasonGrade together with
					// WorldBossEpisode. On a match the instance is updated, otherwise it is added.
					WorldBossInstance existing = user.DATA_BASE.WorldBoss_Instance_Manager.GetWorldBossInstance(worldBossInstance.SeasonGrade, worldBossInstance.WorldBossEpisode);
					if (existing == null)
					{
						user.DATA_BASE.WorldBoss_Instance_Manager.AddWorldBossInstance(worldBossInstance);
					}
					else
					{
						user.DATA_BASE.WorldBoss_Instance_Manager.UpdateWorldBossInstance(worldBossInstance);
					}
				}
			}
		}
		return true;
	}

	public override bool _WorldBossInstance(string playerID, eRankingMessageType messageType, JSONNode dataObj)
	{
		if (string.IsNullOrEmpty(playerID) || dataObj == null)
		{
			return false;
		}
		uLink.NetworkPlayer networkPlayer;
		bool userPeerByPlayerId = BaseManager<ServerUserManager>.Instance.GetUserPeerByPlayerId(playerID, out networkPlayer);
		if (!userPeerByPlayerId)
		{
			return false;
		}
		ServerUserInfo user = BaseManager<ServerUserManager>.Instance.GetUser(networkPlayer);
		if (user == null || null == user.DATA_BASE || user.DATA_BASE.WorldBoss_Instance_Manager == null)
		{
			return false;
		}
		if (null == dataObj)
		{
			return false;
		}
		JSONObject dataObject = dataObj as JSONObject;
		if (null == dataObject)
		{
			return false;
		}
		// The single-object form of the list handler. It returns false when the value is not an
		// object or does not parse.
		WorldBossInstance worldBossInstance = WorldBossInstance.ParseToInstance(dataObject);
		if (worldBossInstance == null)
		{
			return false;
		}
		WorldBossInstance existing = user.DATA_BASE.WorldBoss_Instance_Manager.GetWorldBossInstance(worldBossInstance.SeasonGrade, worldBossInstance.WorldBossEpisode);
		if (existing == null)
		{
			user.DATA_BASE.WorldBoss_Instance_Manager.AddWorldBossInstance(worldBossInstance);
		}
		else
		{
			user.DATA_BASE.WorldBoss_Instance_Manager.UpdateWorldBossInstance(worldBossInstance);
		}
		return true;
	}

	public override bool _WorldBossInstanceList(string playerID, eRankingMessageType messageType, JSONNode dataObj)
	{
		if (string.IsNullOrEmpty(playerID) || null == dataObj)
		{
			return false;
		}
		uLink.NetworkPlayer networkPlayer;
		bool userPeerByPlayerId = BaseManager<ServerUserManager>.Instance.GetUserPeerByPlayerId(playerID, out networkPlayer);
		if (!userPeerByPlayerId)
		{
			return false;
		}
		ServerUserInfo user = BaseManager<ServerUserManager>.Instance.GetUser(networkPlayer);
		if (user == null || null == user.DATA_BASE || user.DATA_BASE.WorldBoss_Instance_Manager == null)
		{
			return false;
		}
		JSONArray dataArray = dataObj as JSONArray;
		// Unlike the user list handler, an empty array returns false here.
		if (null == dataArray || dataArray.Count == 0)
		{
			return false;
		}
		for (int i = 0; i < dataArray.Count; i++)
		{
			JSONObject dataObject = dataArray[i] as JSONObject;
			if (null != dataObject)
			{
				WorldBossInstance instance = WorldBossInstance.ParseToInstance(dataObject);
				// Each entry goes to the friend data store, with no check against data already
				// there.
				user.DATA_BASE.WorldBoss_Instance_Manager.AddFriendWorldBossData(instance);
			}
		}
		return true;
	}

	public override bool _Result(eRankingMessageType messageType, JSONNode dataObj, out eRankingMessageResult result)
	{
		result = eRankingMessageResult.None;
		if (null == dataObj)
		{
			return false;
		}
		// The value is read as the name of an eRankingMessageResult.
		string resultName = (string)dataObj;
		if (string.IsNullOrEmpty(resultName))
		{
			return false;
		}
		result = (eRankingMessageResult)Enum.Parse(typeof(eRankingMessageResult), resultName);
		if (result != eRankingMessageResult.Success)
		{
			// For WorldBossGetInstance and WorldBossUpdateInstance, a result other than Success
			// still returns true, so the remaining keys are processed. For any other message type,
			// a result other than Success returns false.
			if (messageType == eRankingMessageType.WorldBossGetInstance || messageType == eRankingMessageType.WorldBossUpdateInstance)
			{
				return true;
			}
			return false;
		}
		return true;
	}
}
