/*
 * Keeps per-player friend state (FriendInstanceManager) in memory, keyed by owner nickname, and
 * applies friend operations to both players involved: requests, accepts, removals, cancellations,
 * gifts and recommendations. Each changed manager is queued in a modifier list. A coroutine
 * started after loading passes that queue to _Save and then _Flush every five seconds. Those two
 * methods and _LoadFriendData are empty here and meant to be overridden. Lookups whose TimeCheck
 * passes also queue the manager in an update list that GetUpdateData exposes. m_listNickName is
 * the pool that recommendations draw from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VirtualFriendManager : BaseObject
{
	/// <summary>
	/// Upper bound on m_listNickName in RefreshLoginTime. With 2000 names, adding a new one makes
	/// 2001, so the entry at index 0 is dropped.
	/// </summary>
	private const int MAX_LIMIT_SEARCH_COUNT = 2000;

	protected Dictionary<string, FriendInstanceManager> m_dicGameFriendManager = new Dictionary<string, FriendInstanceManager>();

	/// <summary>
	/// Recommendation pool. RefreshLoginTime moves a name to the end, so index 0 holds the least
	/// recently refreshed name. The string overload of AddGameFriendManager does not add to this
	/// list.
	/// </summary>
	protected List<string> m_listNickName = new List<string>();

	/// <summary>
	/// Managers changed since the last save pass. _AddModifierManager keeps the entries unique, and
	/// the list is cleared after each pass.
	/// </summary>
	private List<FriendInstanceManager> m_listModifierManager = new List<FriendInstanceManager>();

	/// <summary>
	/// Nothing in this class removes entries. GetUpdateData returns this list itself, not a copy,
	/// so changes a caller makes show up here.
	/// </summary>
	private List<FriendInstanceManager> m_listUpdateManager = new List<FriendInstanceManager>();

	public bool READY
	{
		get;
		set;
	}

	/// <summary>
	/// READY stays false until _LoadFriendData completes, and the save loop starts only after that.
	/// An override must set READY itself, as the base version does.
	/// </summary>
	private IEnumerator Start()
	{
		READY = false;
		yield return StartCoroutine(_LoadFriendData());
		StartCoroutine(_UpdateModifier());
	}

	protected virtual IEnumerator _LoadFriendData()
	{
		READY = true;
		yield break;
	}

	public List<FriendInstanceManager> GetUpdateData()
	{
		return m_listUpdateManager;
	}

	protected virtual void _Save(FriendInstanceManager saveManager)
	{
	}

	protected virtual void _Flush()
	{
	}

	/// <summary>
	/// Each pass saves every queued manager, flushes once, then clears the queue. Managers queued
	/// after the clear wait for the next pass, five seconds later.
	/// </summary>
	private IEnumerator _UpdateModifier()
	{
		while (true)
		{
			for (int i = 0; i < m_listModifierManager.Count; i++)
			{
				FriendInstanceManager saveManager = m_listModifierManager[i];
				_Save(saveManager);
			}
			_Flush();
			m_listModifierManager.Clear();
			yield return new WaitForSeconds(5f);
		}
	}

	/// <summary>
	/// The manager is dropped from both indexes but still queued with DELETE_MANAGER set, so the
	/// next save pass sees the deletion. An unknown nickname changes nothing.
	/// </summary>
	public void RemoveGameFriendManager(string strOwnerNickname)
	{
		FriendInstanceManager value = null;
		m_dicGameFriendManager.TryGetValue(strOwnerNickname, out value);
		m_dicGameFriendManager.Remove(strOwnerNickname);
		m_listNickName.Remove(strOwnerNickname);
		if (value != null)
		{
			value.ClearFriendData();
			value.DELETE_MANAGER = true;
			_AddModifierManager(value);
		}
	}

	/// <summary>
	/// This lookup has side effects: when TimeCheck returns true, the manager is queued for both
	/// saving and update. It returns null for an unknown name. A null name throws from the
	/// dictionary.
	/// </summary>
	public FriendInstanceManager GetGameFriendManager(string strOwnerNickname)
	{
		FriendInstanceManager value = null;
		m_dicGameFriendManager.TryGetValue(strOwnerNickname, out value);
		if (value != null)
		{
			if (value.TimeCheck())
			{
				_AddModifierManager(value);
				_AddUpdateManager(value);
			}
		}
		return value;
	}

	public void AddGameFriendManager(FriendInstanceManager friendInstanceManager, bool bModifierCheck = true)
	{
		if (friendInstanceManager == null)
		{
			return;
		}
		// A duplicate owner nickname is ignored, so an existing entry is never replaced. Passing
		// false for bModifierCheck adds the manager without queuing it for saving.
		if (!m_dicGameFriendManager.ContainsKey(friendInstanceManager.OWNER_NICK_NAME))
		{
			m_dicGameFriendManager.Add(friendInstanceManager.OWNER_NICK_NAME, friendInstanceManager);
			m_listNickName.Add(friendInstanceManager.OWNER_NICK_NAME);
			if (bModifierCheck)
			{
				_AddModifierManager(friendInstanceManager);
			}
		}
	}

	/// <summary>
	/// The name moves to the end of the list, or is added even if no manager exists for it, and
	/// then the list is trimmed to the cap.
	/// </summary>
	public void RefreshLoginTime(string strOwnerNickName)
	{
		if (m_listNickName.Contains(strOwnerNickName))
		{
			m_listNickName.Remove(strOwnerNickName);
		}
		m_listNickName.Add(strOwnerNickName);
		if (m_listNickName.Count > MAX_LIMIT_SEARCH_COUNT)
		{
			m_listNickName.RemoveAt(0);
		}
	}

	/// <summary>
	/// Returns the existing manager, or creates one, stores it and queues it for saving. Empty or
	/// null names return null.
	/// </summary>
	public FriendInstanceManager AddGameFriendManager(string strOwnerNickName)
	{
		if (string.IsNullOrEmpty(strOwnerNickName))
		{
			return null;
		}
		FriendInstanceManager friendInstanceManager = GetGameFriendManager(strOwnerNickName);
		if (friendInstanceManager == null)
		{
			friendInstanceManager = new FriendInstanceManager();
			friendInstanceManager.OWNER_NICK_NAME = strOwnerNickName;
			m_dicGameFriendManager.Add(strOwnerNickName, friendInstanceManager);
			_AddModifierManager(friendInstanceManager);
		}
		return friendInstanceManager;
	}

	public ePacketResult RecommendFriendList(string strOwnerNickName, List<string> listRecommend)
	{
		FriendInstanceManager gameFriendManager = GetGameFriendManager(strOwnerNickName);
		if (gameFriendManager == null)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
		}
		// The most picks is the pool size, minus the owner's records of every type, minus the
		// owner. For example, a pool of 30 names with 5 records gives 30 - 5 - 1 = 24, and
		// pickCount becomes the smaller of that and the setting. An empty pool makes maxPicks
		// negative, so no draw runs.
		int count = m_listNickName.Count;
		int pickCount = FriendSettings.RECOMMENDED_FRIEND_LIST_LIMIT;
		int friendCount = gameFriendManager.GetFriendCount(eFriendInstanceType.NONE);
		int maxPicks = count - friendCount;
		maxPicks--;
		if (maxPicks < pickCount)
		{
			pickCount = maxPicks;
		}
		// At most 50 random draws. Draws that hit the owner, an existing record or an already
		// chosen name are wasted, so listRecommend can end up with fewer names than pickCount.
		// With a null list the names are counted but not collected.
		int drawsLeft = 50;
		while (pickCount > 0 && drawsLeft > 0)
		{
			drawsLeft--;
			int index = Random.Range(0, count);
			string nickName = m_listNickName[index];
			if (gameFriendManager.OWNER_NICK_NAME == nickName)
			{
				continue;
			}
			if (gameFriendManager.HasFriendData(nickName))
			{
				continue;
			}
			if (listRecommend != null)
			{
				if (listRecommend.Contains(nickName))
				{
					continue;
				}
				listRecommend.Add(nickName);
			}
			pickCount--;
		}
		return ePacketResult.PACKET_RESULT_SUCCESSED;
	}

	public ePacketResult AcceptFriend(string strOwnerNickName, string strTargetNickName, out FriendInstanceManager ownerManager, out FriendInstanceManager targetManager)
	{
		ownerManager = GetGameFriendManager(strOwnerNickName);
		targetManager = GetGameFriendManager(strTargetNickName);
		if (ownerManager == null || targetManager == null)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
		}
		// The accept needs records that match on both sides: RECV_REQUEST on the owner and
		// SEND_REQUEST on the target. Anything else is reported as an unknown target.
		FriendInstanceData friendData = ownerManager.GetFriendData(strTargetNickName);
		if (friendData == null || friendData.FRIEND_INSTANCE_TYPE != eFriendInstanceType.RECV_REQUEST)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
		}
		FriendInstanceData targetFriendData = targetManager.GetFriendData(strOwnerNickName);
		if (targetFriendData == null || targetFriendData.FRIEND_INSTANCE_TYPE != eFriendInstanceType.SEND_REQUEST)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
		}
		if (!ownerManager.CheckDailyRequestAcceptable())
		{
			return ePacketResult.PACKET_RESULT_FRIEND_REGIST_DAILY_LIMIT;
		}
		int ownerFriendCount = ownerManager.GetFriendCount(eFriendInstanceType.FRIEND);
		if (ownerFriendCount >= FriendSettings.FRIEND_LIST_LIMIT)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_REGISTED_LIST_FULL;
		}
		int targetFriendCount = targetManager.GetFriendCount(eFriendInstanceType.FRIEND);
		if (targetFriendCount >= FriendSettings.FRIEND_LIST_LIMIT)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_TARGET_LIST_FULL;
		}
		// Date.Ticks is local midnight today. Both records get the same stamp, and only the
		// owner's daily accept count goes up.
		long validTime = System.DateTime.Now.Date.Ticks;
		friendData.FRIEND_INSTANCE_TYPE = eFriendInstanceType.FRIEND;
		friendData.VALID_TIME = validTime;
		targetFriendData.FRIEND_INSTANCE_TYPE = eFriendInstanceType.FRIEND;
		targetFriendData.VALID_TIME = validTime;
		ownerManager.DAILY_ACCEPT_REQUEST_COUNT++;
		_AddModifierManager(ownerManager);
		_AddModifierManager(targetManager);
		return ePacketResult.PACKET_RESULT_SUCCESSED;
	}

	public ePacketResult AcceptFriendAll(string strOwnerNickName, out FriendInstanceManager ownerManager, out List<FriendInstanceManager> listTargetManager)
	{
		// listTargetManager stays null on every early return. After the loop it holds only the
		// requesters whose records changed.
		ownerManager = GetGameFriendManager(strOwnerNickName);
		listTargetManager = null;
		if (ownerManager == null)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
		}
		if (!ownerManager.CheckDailyRequestAcceptable())
		{
			return ePacketResult.PACKET_RESULT_FRIEND_REGIST_DAILY_LIMIT;
		}
		int ownerFriendCount = ownerManager.GetFriendCount(eFriendInstanceType.FRIEND);
		if (ownerFriendCount >= FriendSettings.FRIEND_LIST_LIMIT)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_REGISTED_LIST_FULL;
		}
		List<FriendInstanceData> friendDataList = ownerManager.GetFriendDataList(eFriendInstanceType.RECV_REQUEST);
		if (friendDataList == null || friendDataList.Count == 0)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_RECEIVED_REQUEST;
		}
		long validTime = System.DateTime.Now.Date.Ticks;
		listTargetManager = new List<FriendInstanceManager>();
		for (int i = 0; i < friendDataList.Count; i++)
		{
			// Checked again on each pass, because every accept raises the owner's FRIEND count and
			// daily counter. This can stop partway through the list.
			int friendCount = ownerManager.GetFriendCount(eFriendInstanceType.FRIEND);
			if (friendCount >= FriendSettings.FRIEND_LIST_LIMIT)
			{
				break;
			}
			if (!ownerManager.CheckDailyRequestAcceptable())
			{
				break;
			}
			FriendInstanceData friendInstanceData = friendDataList[i];
			if (friendInstanceData == null)
			{
				continue;
			}
			FriendInstanceManager gameFriendManager = GetGameFriendManager(friendInstanceData.FRIEND_NICK_NAME);
			if (gameFriendManager == null)
			{
				continue;
			}
			// A requester with a full list, or with no loaded manager, is skipped, and the owner
			// keeps that RECV_REQUEST record.
			int requesterFriendCount = gameFriendManager.GetFriendCount(eFriendInstanceType.FRIEND);
			if (requesterFriendCount >= FriendSettings.FRIEND_LIST_LIMIT)
			{
				continue;
			}
			friendInstanceData.FRIEND_INSTANCE_TYPE = eFriendInstanceType.FRIEND;
			friendInstanceData.VALID_TIME = validTime;
			FriendInstanceData friendData = gameFriendManager.GetFriendData(strOwnerNickName);
			friendData.FRIEND_INSTANCE_TYPE = eFriendInstanceType.FRIEND;
			friendData.VALID_TIME = validTime;
			ownerManager.DAILY_ACCEPT_REQUEST_COUNT++;
			_AddModifierManager(gameFriendManager);
			listTargetManager.Add(gameFriendManager);
		}
		// The owner is queued once, even when the loop accepted nobody.
		_AddModifierManager(ownerManager);
		return ePacketResult.PACKET_RESULT_SUCCESSED;
	}

	public ePacketResult SendRequestFriend(string strOwnerNickName, string strTargetNickName, out FriendInstanceManager ownerManager, out FriendInstanceManager targetManager)
	{
		ownerManager = GetGameFriendManager(strOwnerNickName);
		targetManager = GetGameFriendManager(strTargetNickName);
		if (ownerManager == null || targetManager == null)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
		}
		int ownerFriendCount = ownerManager.GetFriendCount(eFriendInstanceType.FRIEND);
		if (ownerFriendCount >= FriendSettings.FRIEND_LIST_LIMIT)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_REGISTED_LIST_FULL;
		}
		// Blocks only once the count is above DAILY_FRIEND_REQUEST_LIMIT. CheckRequestSendable is
		// a second gate that reports the same code.
		if (ownerManager.DAILY_FRIEND_REQUEST_COUNT > FriendSettings.DAILY_FRIEND_REQUEST_LIMIT)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_SEND_REQUEST_DAILY_LIMIT;
		}
		if (!ownerManager.CheckRequestSendable())
		{
			return ePacketResult.PACKET_RESULT_FRIEND_SEND_REQUEST_DAILY_LIMIT;
		}
		// Any existing record, of any type and in either direction, blocks a new request.
		FriendInstanceData friendData = ownerManager.GetFriendData(strTargetNickName);
		if (friendData != null)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_ALREADY_EXIST_REQUEST;
		}
		FriendInstanceData targetFriendData = targetManager.GetFriendData(strOwnerNickName);
		if (targetFriendData != null)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_ALREADY_EXIST_REQUEST;
		}
		int targetFriendCount = targetManager.GetFriendCount(eFriendInstanceType.FRIEND);
		if (targetFriendCount >= FriendSettings.FRIEND_LIST_LIMIT)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_TARGET_LIST_FULL;
		}
		// The target's incoming requests have their own cap. Reaching it reports the same
		// TARGET_LIST_FULL code as a full friend list.
		int targetRecvCount = targetManager.GetFriendCount(eFriendInstanceType.RECV_REQUEST);
		if (targetRecvCount >= FriendSettings.FRIEND_RECEIVE_LIST_LIMIT)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_TARGET_LIST_FULL;
		}
		ownerManager.AddSendRequestData(strTargetNickName);
		targetManager.AddRecvRequestData(strOwnerNickName);
		ownerManager.DAILY_FRIEND_REQUEST_COUNT++;
		_AddModifierManager(ownerManager);
		_AddModifierManager(targetManager);
		return ePacketResult.PACKET_RESULT_SUCCESSED;
	}

	public ePacketResult RemoveFriend(string strOwnerNickName, string strTargetNickName, out FriendInstanceManager ownerManager, out FriendInstanceManager targetManager)
	{
		ownerManager = GetGameFriendManager(strOwnerNickName);
		targetManager = GetGameFriendManager(strTargetNickName);
		if (ownerManager == null || targetManager == null)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
		}
		// Each side removes its FRIEND-typed record of the other, and both managers are queued for
		// saving.
		ownerManager.RemoveFriend(strTargetNickName, eFriendInstanceType.FRIEND);
		targetManager.RemoveFriend(strOwnerNickName, eFriendInstanceType.FRIEND);
		_AddModifierManager(ownerManager);
		_AddModifierManager(targetManager);
		return ePacketResult.PACKET_RESULT_SUCCESSED;
	}

	public ePacketResult CancelSendRequestFriend(string strOwnerNickName, string strTargetNickName, out FriendInstanceManager ownerManager, out FriendInstanceManager targetManager)
	{
		ownerManager = GetGameFriendManager(strOwnerNickName);
		targetManager = GetGameFriendManager(strTargetNickName);
		if (ownerManager == null || targetManager == null)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
		}
		// Withdrawing a sent request clears the mirrored pair: SEND_REQUEST on the owner and
		// RECV_REQUEST on the target.
		ownerManager.RemoveFriend(strTargetNickName, eFriendInstanceType.SEND_REQUEST);
		targetManager.RemoveFriend(strOwnerNickName, eFriendInstanceType.RECV_REQUEST);
		_AddModifierManager(ownerManager);
		_AddModifierManager(targetManager);
		return ePacketResult.PACKET_RESULT_SUCCESSED;
	}

	public void OutUser(string strOwnerNickName)
	{
		FriendInstanceManager gameFriendManager = GetGameFriendManager(strOwnerNickName);
		if (gameFriendManager == null)
		{
			return;
		}
		// For each record the owner holds, the other player's record of the owner is removed with
		// type NONE, and that player is queued for both saving and update. After the loop,
		// RemoveGameFriendManager clears the owner and marks it for deletion.
		using (Dictionary<string, FriendInstanceData>.Enumerator enumerator = gameFriendManager.DIC_FRIEND_INSTANCE_DATA.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, FriendInstanceData> current = enumerator.Current;
				FriendInstanceData value = current.Value;
				if (value == null)
				{
					continue;
				}
				FriendInstanceManager gameFriendManager2 = GetGameFriendManager(value.FRIEND_NICK_NAME);
				if (gameFriendManager2 == null)
				{
					continue;
				}
				gameFriendManager2.RemoveFriend(gameFriendManager.OWNER_NICK_NAME, eFriendInstanceType.NONE);
				_AddModifierManager(gameFriendManager2);
				_AddUpdateManager(gameFriendManager2);
			}
		}
		RemoveGameFriendManager(strOwnerNickName);
	}

	public ePacketResult CancelRecvRequestFriend(string strOwnerNickName, string strTargetNickName, out FriendInstanceManager ownerManager, out FriendInstanceManager targetManager)
	{
		ownerManager = GetGameFriendManager(strOwnerNickName);
		targetManager = GetGameFriendManager(strTargetNickName);
		if (ownerManager == null || targetManager == null)
		{
			return ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
		}
		// Declining a received request clears RECV_REQUEST on the owner and SEND_REQUEST on the
		// requester.
		ownerManager.RemoveFriend(strTargetNickName, eFriendInstanceType.RECV_REQUEST);
		targetManager.RemoveFriend(strOwnerNickName, eFriendInstanceType.SEND_REQUEST);
		_AddModifierManager(ownerManager);
		_AddModifierManager(targetManager);
		return ePacketResult.PACKET_RESULT_SUCCESSED;
	}

	public ePacketResult SendGiftAll(string strOwnerNickName, out FriendInstanceManager ownerManager, out List<string> listGiftFriend)
	{
		ownerManager = GetGameFriendManager(strOwnerNickName);
		if (ownerManager == null)
		{
			listGiftFriend = null;
			return global::ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
		}
		// The owner's manager decides the result. It is queued for saving only on success, and
		// listGiftFriend is null when the owner is unknown.
		ePacketResult ePacketResult = ownerManager.SendGiftAll(out listGiftFriend);
		if (ePacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			_AddModifierManager(ownerManager);
		}
		return ePacketResult;
	}

	public ePacketResult SendGift(string strOwnerNickName, string strTargetNickName, out FriendInstanceManager ownerManager)
	{
		ownerManager = GetGameFriendManager(strOwnerNickName);
		if (ownerManager == null)
		{
			return global::ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET;
		}
		// Only the owner's manager is queued; this method never looks up the target's manager.
		ePacketResult ePacketResult = ownerManager.SendGift(strTargetNickName);
		if (ePacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			_AddModifierManager(ownerManager);
		}
		return ePacketResult;
	}

	/// <summary>
	/// Keeps the queue unique, so a manager changed several times in five seconds is saved once per
	/// pass. Contains is a linear scan of the list.
	/// </summary>
	protected void _AddModifierManager(FriendInstanceManager friendInstanceManager)
	{
		if (friendInstanceManager == null)
		{
			return;
		}
		if (!m_listModifierManager.Contains(friendInstanceManager))
		{
			m_listModifierManager.Add(friendInstanceManager);
		}
	}

	/// <summary>
	/// Keeps the update list unique in the same way.
	/// </summary>
	protected void _AddUpdateManager(FriendInstanceManager friendInstanceManager)
	{
		if (friendInstanceManager == null)
		{
			return;
		}
		if (!m_listUpdateManager.Contains(friendInstanceManager))
		{
			m_listUpdateManager.Add(friendInstanceManager);
		}
	}
}
