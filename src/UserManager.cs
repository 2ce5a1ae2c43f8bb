using System.Collections.Generic;

/// <summary>
/// The client's users: the self (what the server sent about this account) and the other users of a
/// room or match, each a UserManagerData keyed by login ID; the stage being played
/// (PlayStageInfo); and the co-op room the server last described (host, stage, joined users,
/// triggers the host has to pass on).
/// </summary>
public class UserManager : BaseManager<UserManager>
{
	private UserManagerData m_SelfData = new UserManagerData();

	/// <summary>Users other than the self, by login ID, in the order they came.</summary>
	private Dictionary<string, UserManagerData> m_dicUser = new Dictionary<string, UserManagerData>();
	private List<string> m_listUserOrder = new List<string>();

	private stPlayStageInfo m_PlayStageInfo = new stPlayStageInfo();

	#region Room
	/// <summary>Set once the server's room info has been applied (ClientPacketProcess._RoomInfo).</summary>
	public bool m_bRoomInfoApply = false;
	/// <summary>Login ID of the user who made the room.</summary>
	public string m_HostUser = string.Empty;
	public int m_nRoomGrade = 0;
	public int m_nRoomEpisode = 0;
	public int m_nRoomStage = 0;
	/// <summary>Login IDs of the users in the room; more than one means a co-op play.</summary>
	public List<string> m_listJoinUser = new List<string>();
	/// <summary>Triggers the host fired that the other players still have to be told of (StageState sends and clears them).</summary>
	public List<string> m_listInvokeTrigger = new List<string>();
	#endregion

	public UserManager()
	{
	}

	/// <summary>The stage being played: BeginStage sets it up for the stage's template.</summary>
	public stPlayStageInfo PlayStageInfo
	{
		get { return m_PlayStageInfo; }
	}

	public string SELF_LOGIN_ID
	{
		get { return m_SelfData.LOGIN_ID; }
	}

	/// <summary>Login ID of the last other user added (the opponent of a match).</summary>
	public string ENEMY_LAST_ADD_LOGIN_ID { get; private set; } = string.Empty;

	/// <summary>More than one user is in the room.</summary>
	public bool MultiPlaying
	{
		get { return m_listJoinUser.Count > 1; }
	}

	/// <summary>The self runs the stage: it made the room, or it plays with no room.</summary>
	public bool SelfHost
	{
		get { return string.IsNullOrEmpty(m_HostUser) || m_HostUser == SELF_LOGIN_ID; }
	}

	public UserManagerData GetSelf()
	{
		return m_SelfData;
	}

	/// <summary>The self's data, for the packet handlers that build it up while the data is coming in.</summary>
	public UserManagerData GetSelf_Temp()
	{
		return m_SelfData;
	}

	/// <summary>The last other user added, or null when there is none.</summary>
	public UserManagerData GetEnemy()
	{
		return GetUser(ENEMY_LAST_ADD_LOGIN_ID);
	}

	/// <summary>The user of that login ID (the self included), or null.</summary>
	public UserManagerData GetUser(string strLoginID)
	{
		if (string.IsNullOrEmpty(strLoginID))
			return null;

		if (strLoginID == SELF_LOGIN_ID)
			return m_SelfData;

		UserManagerData userData = null;
		m_dicUser.TryGetValue(strLoginID, out userData);
		return userData;
	}

	public bool IsUser(string strLoginID)
	{
		return GetUser(strLoginID) != null;
	}

	/// <summary>Every user but the self, in the order they were added.</summary>
	public List<UserManagerData> GetOtherUserList()
	{
		List<UserManagerData> listUser = new List<UserManagerData>();
		for (int i = 0; i < m_listUserOrder.Count; ++i)
		{
			listUser.Add(m_dicUser[m_listUserOrder[i]]);
		}
		return listUser;
	}

	/// <summary>
	/// Takes a user's account record from the server. For the self it replaces the self's record and
	/// the self's login ID becomes the user UUID; any other user is added (or updated) under its UUID
	/// and becomes the last added enemy.
	/// </summary>
	public UserManagerData AddUser(UserInfoInstance userInfo, bool bSelf)
	{
		if (userInfo == null)
			return null;

		if (bSelf)
		{
			m_SelfData.SetUserInfo(userInfo);
			m_SelfData.LOGIN_ID = userInfo.UUID;
			return m_SelfData;
		}

		string strLoginID = userInfo.UUID;
		UserManagerData userData = null;
		if (!m_dicUser.TryGetValue(strLoginID, out userData))
		{
			userData = new UserManagerData();
			m_dicUser.Add(strLoginID, userData);
			m_listUserOrder.Add(strLoginID);
		}
		userData.SetUserInfo(userInfo);
		userData.LOGIN_ID = strLoginID;

		ENEMY_LAST_ADD_LOGIN_ID = strLoginID;
		return userData;
	}

	/// <summary>
	/// A stage starts: the play info is set up for its template (its setting data and time limit,
	/// the stars the self had on it) and the counts of the last play start over. Whether the goblin
	/// spawns is the server's answer to the stage select and is kept.
	/// </summary>
	public void BeginStage(StageBaseTemplateData stageTemplate)
	{
		stPlayStageInfo playStageInfo = new stPlayStageInfo();
		playStageInfo.m_bSpawnGoblin = m_PlayStageInfo.m_bSpawnGoblin;
		playStageInfo.m_playStageTemplate = stageTemplate;

		if (stageTemplate != null)
		{
			playStageInfo.m_playStageSettingData = BaseManager<StageSettingManager>.Instance.GetSettingData(stageTemplate.STAGE_SETTING_ID);
			if (playStageInfo.m_playStageSettingData != null)
				playStageInfo.fLimitTime = playStageInfo.m_playStageSettingData.TIME_LIMIT;

			StageInfoData stageInfo = m_SelfData.STAGE_INFO.GetStageInfo(stageTemplate, m_SelfData.User_Instance.SelectTreeIndex);
			if (stageInfo != null)
				playStageInfo.m_nStartStarCount = stageInfo.STAR_COUNT;
		}

		m_PlayStageInfo = playStageInfo;
	}

	/// <summary>The host fired a network trigger: in a co-op play it is queued for the other players.</summary>
	public void InvokeTrigger(string strTriggerName)
	{
		if (MultiPlaying)
			m_listInvokeTrigger.Add(strTriggerName);
	}

	/// <summary>The client starts over (logout): no user, no stage and no room is known any more.</summary>
	protected override void OnResetManager()
	{
		m_SelfData = new UserManagerData();
		m_dicUser.Clear();
		m_listUserOrder.Clear();
		ENEMY_LAST_ADD_LOGIN_ID = string.Empty;
		m_PlayStageInfo = new stPlayStageInfo();

		m_bRoomInfoApply = false;
		m_HostUser = string.Empty;
		m_nRoomGrade = 0;
		m_nRoomEpisode = 0;
		m_nRoomStage = 0;
		m_listJoinUser.Clear();
		m_listInvokeTrigger.Clear();
	}
}
