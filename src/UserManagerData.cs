using System.Collections.Generic;

/// <summary>
/// Everything the client knows of one user: the server's instances of that user (account, items,
/// characters, camps, skills, stages, shop, missions, ...) and the results of the last requests
/// (DATA_SET). The packet handlers (ClientPacketProcess) fill the self's data; opponents are made
/// fresh (DummyUserManager, VirtualArenaRankingManager).
/// </summary>
public class UserManagerData
{
	private string m_strLoginID = string.Empty;

	private ClientDataSet m_DataSet = new ClientDataSet();
	private UserInfoInstance m_UserInfoInstance = new UserInfoInstance();
	private ItemInstance m_ItemInstance = new ItemInstance();
	private CharacterInstance m_CharacterInstance = new CharacterInstance();
	private ShopInstance m_ShopInstance = new ShopInstance();
	private ArenaInstanceManager m_ArenaInstanceManager = new ArenaInstanceManager();
	private SkillTreeInstanceManager m_SkillTreeInstanceManager = new SkillTreeInstanceManager();
	private SwapCharacterDataInfo m_SwapCharacterDataInfo = new SwapCharacterDataInfo();
	private StageInfo m_StageInfo = new StageInfo();
	private MissionInstance m_MissionInstance = new MissionInstance();
	private WorldBossInstanceManager m_WorldBossInstanceManager = new WorldBossInstanceManager();
	private SkillInstanceDataInfo m_SkillInstanceDataInfo = new SkillInstanceDataInfo();
	private FriendInstanceManager m_FriendInstanceManager = new FriendInstanceManager();
	private LoginReward_InstanceManager m_LoginRewardInstanceManager = new LoginReward_InstanceManager();
	private PostBoxInstance m_PostBoxInstance = new PostBoxInstance();
	private BoosterInstance m_BoosterInstance = new BoosterInstance();
	private GameEventInstanceManager m_GameEventInstanceManager = new GameEventInstanceManager();
	private BillingInstanceManager m_BillingInstanceManager = new BillingInstanceManager();

	/// <summary>
	/// The user's login ID (the user UUID for the self). The camps take it when they are made, so
	/// their swap characters are named after it.
	/// </summary>
	public string LOGIN_ID
	{
		get { return m_strLoginID; }
		set
		{
			m_strLoginID = value;
			m_SwapCharacterDataInfo.LOGIN_ID = value;
		}
	}

	public ClientDataSet DATA_SET { get { return m_DataSet; } }
	public UserInfoInstance User_Instance { get { return m_UserInfoInstance; } }
	public ItemInstance Item_Instance { get { return m_ItemInstance; } }
	public CharacterInstance Character_Instance { get { return m_CharacterInstance; } }
	public ShopInstance Shop_Instance { get { return m_ShopInstance; } }
	public ArenaInstanceManager Arena_Instance { get { return m_ArenaInstanceManager; } }
	public SkillTreeInstanceManager Skill_Tree_Instance { get { return m_SkillTreeInstanceManager; } }
	public SwapCharacterDataInfo SwapDataInfo { get { return m_SwapCharacterDataInfo; } }
	public StageInfo STAGE_INFO { get { return m_StageInfo; } }
	public MissionInstance Mission_Instance { get { return m_MissionInstance; } }
	public WorldBossInstanceManager WorldBoss_Instance_Manager { get { return m_WorldBossInstanceManager; } }
	public SkillInstanceDataInfo Skill_Instance { get { return m_SkillInstanceDataInfo; } }
	public FriendInstanceManager Friend_Instance { get { return m_FriendInstanceManager; } }
	public LoginReward_InstanceManager Login_Instance { get { return m_LoginRewardInstanceManager; } }
	public PostBoxInstance PostBox_Instance { get { return m_PostBoxInstance; } }
	public BoosterInstance Booster_Instance_manager { get { return m_BoosterInstance; } }
	public GameEventInstanceManager GameEvent_Instance_manager { get { return m_GameEventInstanceManager; } }
	public BillingInstanceManager Billing_Instance_manager { get { return m_BillingInstanceManager; } }

	/// <summary>How the sub characters rush in a stage (eRushAIType as int); the in-game AI button switches it.</summary>
	public int RushAIType { get; set; }

	/// <summary>The server's account record of this user takes the place of the one held.</summary>
	public void SetUserInfo(UserInfoInstance userInfo)
	{
		m_UserInfoInstance = userInfo;
	}

	/// <summary>
	/// Combat power of the camp: for each of its main and sub characters the total damage of its
	/// factor table plus its attack weight (as the formation screen adds them up).
	/// </summary>
	public float GetCombat(eCampIndexType campIndex)
	{
		CampDataInfo campInfo = m_SwapCharacterDataInfo.GetCamp(campIndex, false);
		if (campInfo == null)
			return 0f;

		List<CharacterInstanceData> listCharacter = new List<CharacterInstanceData>();
		List<string> listMain = campInfo.GetMainCharacter();
		for (int i = 0; i < listMain.Count; ++i)
		{
			listCharacter.Add(m_CharacterInstance.GetCharacterData(listMain[i]));
		}

		int[] arrSub = campInfo.GetSubSlots();
		for (int i = 0; i < arrSub.Length; ++i)
		{
			if (arrSub[i] != 0)
				listCharacter.Add(m_CharacterInstance.GetCharacterData(arrSub[i]));
		}

		float fCombat = 0f;
		for (int i = 0; i < listCharacter.Count; ++i)
		{
			CharacterInstanceData charData = listCharacter[i];
			if (charData == null || charData.CharacterTemplate == null)
				continue;

			fCombat += (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, charData.FACTOR_TABLE)
				+ BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(charData);
		}

		return fCombat;
	}
}
