using System.Collections.Generic;
using UnityEngine;
using uLobby;

/// <summary>
/// The accounts logged in to this lobby, found by player id and by the client's lobby peer. An
/// account that leaves is removed only after RemoveDelayTime seconds, so a login within that time
/// cancels the removal and keeps the account.
/// </summary>
public class Server_AccountManager : BaseManager<Server_AccountManager>
{
	private Dictionary<string, AccountInfoBucket> m_dicAccountByPlayerID = new Dictionary<string, AccountInfoBucket>();
	private Dictionary<LobbyPeer, AccountInfoBucket> m_dicAccountByPeer = new Dictionary<LobbyPeer, AccountInfoBucket>();

	// player id -> time (realtimeSinceStartup) at which the account is removed
	private Dictionary<string, float> m_dicRemoveTime = new Dictionary<string, float>();
	private List<string> m_listExpired = new List<string>();

	public float RemoveDelayTime { get; set; }

	public override void Init()
	{
	}

	public ePlayerLogInStatus IsLoggedInPlayer(string playerID, string deviceID)
	{
		if (string.IsNullOrEmpty(playerID))
			return ePlayerLogInStatus.Unknown;

		AccountInfoBucket bucket = GetAccountBucket(playerID);
		if (null == bucket)
			return ePlayerLogInStatus.NotLogin;

		if (bucket.DeviceId == deviceID)
			return ePlayerLogInStatus.LoggedIn;

		return ePlayerLogInStatus.LoggedInOtherDevice;
	}

	/// <summary>
	/// Null when the player id or the peer is missing, or the player is logged in already.
	/// </summary>
	public AccountInfoBucket AddAccount(LobbyPeer sender, string playerID, string deviceID)
	{
		if (null == sender || string.IsNullOrEmpty(playerID) || m_dicAccountByPlayerID.ContainsKey(playerID))
			return null;

		AccountInfoBucket bucket = new AccountInfoBucket();
		bucket.AccountInfo = new AccountInfoData();
		bucket.AccountInfo.PlayerId = playerID;
		bucket.DeviceId = deviceID;
		bucket.Sender = sender;

		m_dicAccountByPlayerID.Add(playerID, bucket);
		m_dicAccountByPeer[sender] = bucket;

		return bucket;
	}

	/// <summary>
	/// The player's account now belongs to the client <paramref name="sender"/> on <paramref name="deviceID"/>.
	/// </summary>
	public AccountInfoBucket ReplaceAccount(string playerID, LobbyPeer sender, string deviceID)
	{
		return Replace(GetAccountBucket(playerID), sender, deviceID);
	}

	public AccountInfoBucket ReplaceAccount(LobbyPeer prevSender, LobbyPeer sender, string deviceID)
	{
		return Replace(GetAccountBucket(prevSender), sender, deviceID);
	}

	private AccountInfoBucket Replace(AccountInfoBucket bucket, LobbyPeer sender, string deviceID)
	{
		if (null == bucket || null == sender)
			return null;

		if (null != bucket.Sender)
			m_dicAccountByPeer.Remove(bucket.Sender);

		bucket.Sender = sender;
		bucket.DeviceId = deviceID;
		m_dicAccountByPeer[sender] = bucket;

		return bucket;
	}

	public AccountInfoBucket GetAccountBucket(string playerID)
	{
		if (string.IsNullOrEmpty(playerID))
			return null;

		AccountInfoBucket bucket;
		m_dicAccountByPlayerID.TryGetValue(playerID, out bucket);
		return bucket;
	}

	public AccountInfoBucket GetAccountBucket(LobbyPeer sender)
	{
		if (null == sender)
			return null;

		AccountInfoBucket bucket;
		m_dicAccountByPeer.TryGetValue(sender, out bucket);
		return bucket;
	}

	/// <summary>
	/// The clients of every logged-in account.
	/// </summary>
	public List<LobbyPeer> GetAllSender()
	{
		return new List<LobbyPeer>(m_dicAccountByPeer.Keys);
	}

	/// <summary>
	/// The account goes RemoveDelayTime seconds from now (a pending removal starts over).
	/// </summary>
	public void RemoveAccount(string playerID)
	{
		if (string.IsNullOrEmpty(playerID) || false == m_dicAccountByPlayerID.ContainsKey(playerID))
			return;

		m_dicRemoveTime[playerID] = Time.realtimeSinceStartup + RemoveDelayTime;
	}

	public void CancelRemoveAccount(string playerID)
	{
		if (string.IsNullOrEmpty(playerID))
			return;

		m_dicRemoveTime.Remove(playerID);
	}

	public bool HasRemoveAccount(string playerID)
	{
		if (string.IsNullOrEmpty(playerID))
			return false;

		return m_dicRemoveTime.ContainsKey(playerID);
	}

	void Update()
	{
		if (m_dicRemoveTime.Count == 0)
			return;

		float now = Time.realtimeSinceStartup;
		m_listExpired.Clear();
		foreach (KeyValuePair<string, float> pair in m_dicRemoveTime)
		{
			if (pair.Value <= now)
				m_listExpired.Add(pair.Key);
		}

		for (int i = 0; i < m_listExpired.Count; ++i)
		{
			string playerID = m_listExpired[i];
			m_dicRemoveTime.Remove(playerID);

			AccountInfoBucket bucket;
			if (m_dicAccountByPlayerID.TryGetValue(playerID, out bucket))
			{
				m_dicAccountByPlayerID.Remove(playerID);
				if (null != bucket.Sender)
					m_dicAccountByPeer.Remove(bucket.Sender);
			}
		}
	}
}
