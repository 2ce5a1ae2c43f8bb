/*
 * Keeps the server's table of connected users keyed by network peer, and builds each user from the
 * shared character, item and emblem data that Init loads. Init has to run before AddUser or
 * CreateGameDB, since it creates the parent object and the arrays handed to every user. RemoveUser
 * with a positive delay saves the user but leaves it in the table and records its database in a
 * reservation dictionary keyed by player ID. Update skips reserved users. ReplaceUser moves an
 * entry to a new peer and clears its reservation, so a reconnect can take over the old state.
 * Databases made by CreateGameDB can be parked separately by player ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using uLink;
using SimpleJSON;

public class ServerUserManager : BaseManager<ServerUserManager>
{
	/// <summary>
	/// AddUser and RemoveUser report this table's count to Server_GameManager after each change.
	/// </summary>
	Dictionary<NetworkPlayer, ServerUserInfo> m_dicServerUserInfo = new Dictionary<NetworkPlayer, ServerUserInfo>();
	Dictionary<string, GameRoom> m_dicGameRoom = new Dictionary<string, GameRoom>();
	JSONDataStruct m_InitData = new JSONDataStruct();

	JSONArray m_CharacterArrayData;
	JSONArray m_ItemData;
	JSONArray m_EmblemData;

	uLinkNetworkP2P m_MatchP2P;
	GameObject m_UserParentObject;

	public override void Init()
	{
		m_UserParentObject = new GameObject();
		m_UserParentObject.name = "UserInfo";

		JSONNode root_node = null;

		// On a failed load, the parent object already exists but all three arrays stay null, and
		// users are then built with null data.
		if (!m_InitData.LoadJSONFile("INIT_INFO"))
			return;

		root_node = m_InitData.RootNode;
		if (root_node == null)
			return;

		// The as casts give null when a key is missing or is not an array.
		m_CharacterArrayData = root_node["CHARACTER"] as JSONArray;
		m_ItemData = root_node["ITEM"] as JSONArray;
		m_EmblemData = root_node["EMBLEM"] as JSONArray;
	}

	//===========================================================================================
	//유저 추가
	//===========================================================================================
	public ServerUserInfo AddUser(NetworkPlayer player, RealDatabase realDatabase = null)
	{
		//이미 존재하면 리턴
		ServerUserInfo userInfo = GetUser(player);
		// Returning the existing entry keeps the Add below from throwing on a duplicate peer.
		if (userInfo != null)
			return userInfo;

		//새로만들기
		if (null == realDatabase)
		{
			userInfo = new ServerUserInfo();
		}
		//이전 DB 가져오
		else
		{
			// With a database supplied, its owner object is reused instead of a fresh one, so the
			// user keeps the state already held there.
			userInfo = realDatabase.GetOwner();
		}

		userInfo.InitUserInfo(m_UserParentObject, player, m_EmblemData, m_CharacterArrayData, m_ItemData, m_MatchP2P, realDatabase);

		m_dicServerUserInfo.Add(player, userInfo);

		ServerBaseManager<Server_GameManager>.Instance.UpdateServerUserCount(m_dicServerUserInfo.Count);

		return userInfo;
	}
	//===========================================================================================
	//유저 삭제
	//===========================================================================================

	public void RemoveUser(NetworkPlayer player, float destroyDelay = 0)
	{
		ServerUserInfo userInfo = null;
		m_dicServerUserInfo.TryGetValue(player, out userInfo);
		if (userInfo != null)
		{
			// Connected time is updated and saved before the delay is checked, so both the delayed
			// path and the immediate path persist the data.
			userInfo.DATA_BASE.User_Instance.UpdateTotalConnectedTicks();
			userInfo.DATA_BASE.Save();

			RealDatabase database = userInfo.DATA_BASE;
			if (null != database)
			{
				// With a positive delay, the entry stays in the table under the old peer. Update
				// skips it while reserved, and ReplaceUser can reclaim it.
				if (0 < destroyDelay)
				{
					userInfo.SetNetworkPlayer(player);
					// 네트웍 에러든 뭐든 어쨋거나 destroy일 수 없음. 세팅하여 destroy 보류
					database.ReserveDestroy(destroyDelay);
					m_reserveDestroyDic.Add(database.PLAYER_ID, database);
					// 딜리트 시간동안은 replace로 계속쓰는 번호니 리턴
					return;
				}
				else
				{
					// 보류되있다면 취소
					m_reserveDestroyDic.Remove(database.PLAYER_ID);
				}
			}

			m_dicServerUserInfo.Remove(player);
			userInfo.DestroyUserInfo();

			ServerBaseManager<Server_GameManager>.Instance.UpdateServerUserCount(m_dicServerUserInfo.Count);
		}
	}
	
	public void RemoveAllUser()
	{
		// Each RemoveUser call changes the dictionary and invalidates the enumerator, so a new one
		// is taken after every removal. For example, three users take three passes.
		var enumer = m_dicServerUserInfo.GetEnumerator();
		while (enumer.MoveNext())
		{
			RemoveUser(enumer.Current.Key);
			enumer = m_dicServerUserInfo.GetEnumerator();
		}
	}

	//===========================================================================================
	//유저 정보(NetworkPlayer)
	//===========================================================================================
	public ServerUserInfo GetUser(NetworkPlayer player)
	{
		ServerUserInfo userInfo = null;
		m_dicServerUserInfo.TryGetValue(player, out userInfo);
		return userInfo;
	}

	/// <summary>
	/// A linear scan that returns the first user whose nickname matches. On a miss it outputs a
	/// default NetworkPlayer and returns false.
	/// </summary>
	public bool GetUserPeerByNickName(string nickName, out NetworkPlayer player)
	{
		if (!string.IsNullOrEmpty(nickName))
		{
			var enumer = m_dicServerUserInfo.GetEnumerator();
			while (enumer.MoveNext())
			{
				if (enumer.Current.Value.DATA_BASE.NICK_NAME == nickName)
				{
					player = enumer.Current.Key;
					return true;
				}
			}
		}

		player = new NetworkPlayer();
		return false;
	}

	public bool GetUserInfoByNickName(string nickName, out ServerUserInfo serverUserInfo)
	{
		if (!string.IsNullOrEmpty(nickName))
		{
			var enumer = m_dicServerUserInfo.GetEnumerator();
			while (enumer.MoveNext())
			{
				if (enumer.Current.Value.DATA_BASE.NICK_NAME == nickName)
				{
					serverUserInfo = enumer.Current.Value;
					return true;
				}
			}
		}

		serverUserInfo = null;
		return false;
	}

	/// <summary>
	/// Returns a copy of the keys, so a caller can remove users while looping over the list.
	/// </summary>
	public List<NetworkPlayer> GetAllUserPeer()
	{
		List<NetworkPlayer> peerList = new List<NetworkPlayer>();

		var enumer = m_dicServerUserInfo.GetEnumerator();
		while (enumer.MoveNext())
		{
			peerList.Add(enumer.Current.Key);
		}

		return peerList;
	}

	public bool GetUserPeerByPlayerId(string playerId, out NetworkPlayer player)
	{
		if (!string.IsNullOrEmpty(playerId))
		{
			var enumer = m_dicServerUserInfo.GetEnumerator();
			while (enumer.MoveNext())
			{
				// A linear scan on player ID; the first match wins.
				if (enumer.Current.Value.DATA_BASE.PLAYER_ID == playerId)
				{
					player = enumer.Current.Key;
					return true;
				}
			}
		}

		player = new NetworkPlayer();
		return false;
	}

	public bool GetUserInfoByPlayerId(string playerId, out ServerUserInfo serverUserInfo)
	{
		if (!string.IsNullOrEmpty(playerId))
		{
			var enumer = m_dicServerUserInfo.GetEnumerator();
			while (enumer.MoveNext())
			{
				if (enumer.Current.Value.DATA_BASE.PLAYER_ID == playerId)
				{
					serverUserInfo = enumer.Current.Value;
					return true;
				}
			}
		}

		serverUserInfo = null;
		return false;
	}
	
	/// <summary>
	/// Only the key changes and the count stays the same, so no count update is sent.
	/// </summary>
	public ServerUserInfo ReplaceUser(NetworkPlayer prevPlayer, NetworkPlayer player)
	{
		if (false == m_dicServerUserInfo.ContainsKey(prevPlayer))
			return null;

		ServerUserInfo userInfo = m_dicServerUserInfo[prevPlayer];
		if (userInfo == null)
		{
			return null;
		}

		// The old key is removed before the new one is added, so one ServerUserInfo is never
		// stored under two peers.
		m_dicServerUserInfo.Remove(prevPlayer);
		userInfo.SetNetworkPlayer(player);
		m_dicServerUserInfo.Add(player, userInfo);

		RealDatabase db = userInfo.DATA_BASE;
		if (null != db)
		{
			// 서버에 남아있는 유저정보의 접속 끊기 절차가 실행되면 일정 보류 시간 이후 Destroy가 실행될것.
			// 하지만 보류 시간 내에 Replace가 되었으니 Destroy 절차를 취소해줌.
			if (db.IsDestroyReserved)
			{
				db.CancelDestroy();
				// Clearing the reservation lets Update resume updating this user.
				m_reserveDestroyDic.Remove(db.PLAYER_ID);
			}
		}

		return userInfo;
	}

	public int GetUserCount()
	{
		return m_dicServerUserInfo.Count;
	}

	#region Update
	//---------------------------------------------------------------------------------------------------
	bool _CheckRemoveReservedUser(ServerUserInfo userInfo)
	{
		if (null == userInfo)
		{
			return true;
		}

		if (m_reserveDestroyDic.ContainsKey(userInfo.DATA_BASE.PLAYER_ID))
		{
			return true;
		}

		return false;
	}
	//---------------------------------------------------------------------------------------------------
	void Update()
	{
		var enumer = m_dicServerUserInfo.GetEnumerator();

		while (enumer.MoveNext())
		{
			if (enumer.Current.Value == null)
				continue;
			else if (_CheckRemoveReservedUser(enumer.Current.Value))
				continue;

			// Only users that are present and not reserved for destruction get updated.
			enumer.Current.Value.UpdateUser();

		}
	}
	#endregion

	#region DB
	public RealDatabase CreateGameDB(int dbIndex, string playerId, string nickName)
	{
		// Returns null for an empty player ID, an empty nickname, or index -1.
		if (string.IsNullOrEmpty(playerId) || string.IsNullOrEmpty(nickName) || dbIndex == -1)
			return null;

		// DB 테이블을 생성하기위해 oID를 하나 만들어줌
		ServerUserInfo dbOwner = new ServerUserInfo();
		dbOwner.InitUserInfo(m_UserParentObject, m_EmblemData, m_CharacterArrayData, m_ItemData, m_MatchP2P);
		RealDatabase db = dbOwner.DATA_BASE;
		db.Create(playerId, nickName);

		return db;
	}

	public void AddCreatedDB(string playerId, RealDatabase realDatabase)
	{
		if (null == realDatabase)
			return;

		// The first database registered for an ID wins; later ones are ignored.
		if (string.IsNullOrEmpty(playerId) || m_createdDBDic.ContainsKey(playerId))
			return;

		m_createdDBDic.Add(playerId, realDatabase);
	}

	public RealDatabase GetCreatedDB(string playerId)
	{
		if (string.IsNullOrEmpty(playerId))
			return null;

		RealDatabase db = null;
		m_createdDBDic.TryGetValue(playerId, out db);
		return db;
	}

	public bool RemoveCreatedDB(string playerId)
	{
		// Unlike the getters, this passes the ID straight to Dictionary.Remove, which throws on
		// null.
		return m_createdDBDic.Remove(playerId);
	}

	private Dictionary<string, RealDatabase> m_createdDBDic = new Dictionary<string, RealDatabase>();
	/// <summary>
	/// Filled by RemoveUser with a delay. Emptied by RemoveUser with a zero delay or by
	/// ReplaceUser.
	/// </summary>
	private Dictionary<string, RealDatabase> m_reserveDestroyDic = new Dictionary<string, RealDatabase>();
	#endregion
}
