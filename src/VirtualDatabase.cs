/*
 * Holds one player's game state as a set of instance objects and persists each one under its own
 * PlayerPrefs key. The key is the player id joined to a section name, and the value is a base64
 * BinaryFormatter blob. InitData creates empty defaults. Load first checks the first-run marker,
 * then replaces each default that has a stored blob, rebinds templates, and applies any starting
 * grants through InitUpdate. The Save methods write sections back to PlayerPrefs, or into a single
 * JSON file while nodeSaveData is set. Level-up handling collects account level gains in
 * AccountLevelUp until ApplyChangesByAcountLevel turns them into daily recovery items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using SimpleJSON;


[System.Serializable]
public class VirtualDatabase : MonoBehaviour
{
	[SerializeField]
	protected AccountInfoData m_AccountInfoData = null;
	[SerializeField]
	protected UserInfoInstance m_UserInfoInstance = null;
	[SerializeField]
	protected RepresentInstance m_RepresentInfoInstance = null;
	[SerializeField]
	protected CharacterInstance m_CharacterInstance;
	[SerializeField]
	protected ShopInstance m_ShopInstance;
	[SerializeField]
	protected ItemInstance m_ItemInstance;
	[SerializeField]
	protected SwapCharacterDataInfo m_swapCharacterDataInfo;
	[SerializeField]
	protected StageInfo m_stageInfo;
	[SerializeField]
	protected SkillSpecializeInstance m_SpecializeInstance;
	[SerializeField]
	protected SkillInstanceDataInfo m_SkillInstanceDataInfo;
	[SerializeField]
	protected SkillTreeInstanceManager m_SkillTreeInstanceManager;
	[SerializeField]
	protected PostBoxInstance m_postBoxInstance;
	[SerializeField]
	protected MissionInstance m_missionInstance;
	[SerializeField]
	protected LoginReward_InstanceManager m_logInRewardInstanceManager;
	[SerializeField]
	protected ArenaInstanceManager m_arenaInstanceManager;
	[SerializeField]
	protected WorldBossInstanceManager m_worldBossInstanceManager;
	[SerializeField]
	protected WorldBossInstanceInfoManager m_worldBossInstanceInfoManager;
	[SerializeField]
	protected EmergenceRaidInstance m_emergenceRaidInstance;
	[SerializeField]
	protected OperateManager m_operateManager;
	[SerializeField]
	protected DisposableItemRewardInstance m_DisposableItemRewardInstance;
	[SerializeField]
	protected BoosterInstance m_BoosterManager;
	[SerializeField]
	protected GameEventInstanceManager m_GameEventInstanceManager;
	[SerializeField]
	protected BillingInstanceManager m_BillingInstanceManager;
	
	/// <summary>
	/// Starting grants read from the INIT_INFO file by SetFirst. They stay here only until Load
	/// passes them to InitUpdate and then clears them, so later loads grant nothing.
	/// </summary>
	protected JSONArray m_CharacterArrayData = null;
	protected JSONArray m_ItemData = null;
	protected JSONArray m_EmblemData = null;
 
	/// <summary>
	/// Section names whose PlayerPrefs keys DeleteAll removes for a user, each one appended to the
	/// user name.
	/// </summary>
	protected static string[] s_DataNameArray =
	{
		"INIT_INFO_FIRST",
        "AccountInfo",
		"UserInfo",
		"RepresentInfo",
		"ScoreInstance",
		"SwapData",
		"Character",
		"Item",
		"Stage",
		"Refinery",
		"SkillSpecialize",
		"SkillData",
		"SkillTreeData",
		"PostBox",
		"ShopData",
		"Mission",
		"Explore",
		"LogInReward",
        "ArenaData",
		"WorldBossData",
		"GameFriendData",
		"EmergenceRaidData",
		"DisposableRewardItem",
		"OperateData",
		"BoosterData",
		"GameEvent",
	};

	public string USER_UUID { get { return m_UserInfoInstance.UUID; } }
	public string PLAYER_ID { get { return m_UserInfoInstance.PLAYER_ID; } }
	public string NICK_NAME { get { return m_UserInfoInstance.PLAYER_ID; } }
	public string VIEW_NICKNAME { get { return m_UserInfoInstance.NICKNAME; } }

	public AccountInfoData AccountInfo {
		get {
			return m_AccountInfoData;
		}
		set {
			m_AccountInfoData = value;
		}
	}
	public UserInfoInstance User_Instance   { get { return m_UserInfoInstance; } }
	public RepresentInstance RepresentInfo_Instance { get { return m_RepresentInfoInstance; } }
	public SwapCharacterDataInfo SwapDataInfo { get { return m_swapCharacterDataInfo; } }
	public CharacterInstance Character_Instance { get { return m_CharacterInstance; } }
	public ItemInstance Item_Instance { get { return m_ItemInstance; } }
	public StageInfo Stage_Info { get { return m_stageInfo; } }
	public ShopInstance Shop_Instance { get { return m_ShopInstance; } }
	
	public SkillSpecializeInstance Specialize_Instance { get { return m_SpecializeInstance; } }
	public SkillInstanceDataInfo Skill_Instance { get { return m_SkillInstanceDataInfo; } }
	public SkillTreeInstanceManager Skill_Tree_Instance_Manager { get { return m_SkillTreeInstanceManager; } }
	public PostBoxInstance PostBox_Instance { get { return m_postBoxInstance; } }
	public MissionInstance Mission_Instance { get { return m_missionInstance; } }
	public LoginReward_InstanceManager Login_Instance_Manager { get { return m_logInRewardInstanceManager; } }
	public ArenaInstanceManager Arena_Instance_Manager { get { return m_arenaInstanceManager; } }
	public WorldBossInstanceManager WorldBoss_Instance_Manager { get { return m_worldBossInstanceManager; } }
	public WorldBossInstanceInfoManager WorldBoss_Instance_Info_Manager { get { return m_worldBossInstanceInfoManager; } }
	public EmergenceRaidInstance EmergenceRaid_Instance { get { return m_emergenceRaidInstance; } }
	public DisposableItemRewardInstance Disposable_ItemReward_Manager { get { return m_DisposableItemRewardInstance; } }
	public OperateManager Operate_Manager { get { return m_operateManager; } }
	public BoosterInstance Booster_Manager { get { return m_BoosterManager; } }
	public GameEventInstanceManager GameEvent_Instance_Manager { get { return m_GameEventInstanceManager; } }
	public BillingInstanceManager Billing_Instance_Manager { get { return m_BillingInstanceManager; } }

	public eTCP_MessageType CurrentProcessMessageType { get; set; }
	public VirtualServerManager SERVER_MANAGER { get { return m_serverManager; } }
	/// <summary>
	/// Set by ApplyCharacterLevelUp when a main character levels, and cleared again by
	/// SaveRepresentInfo.
	/// </summary>
	public bool RepresentFresh { get; set; }
	private VirtualServerManager m_serverManager = null;

	public void SetServerManager(VirtualServerManager serverManager) {
		m_serverManager = serverManager;
	}

	/// <summary>
	/// Replaces every section with a fresh empty instance. The arena and world boss managers get
	/// Init(this) so they can call back into this database. DeleteAll also calls this after
	/// clearing the stored keys.
	/// </summary>
	public virtual void InitData()
	{
		m_AccountInfoData = new AccountInfoData();
		m_UserInfoInstance = new UserInfoInstance();
		m_ShopInstance = new ShopInstance();
		m_CharacterInstance = new CharacterInstance();
		m_ItemInstance = new ItemInstance();
		m_swapCharacterDataInfo = new SwapCharacterDataInfo();
		m_stageInfo = new StageInfo();
		m_SpecializeInstance = new SkillSpecializeInstance();
		m_SkillInstanceDataInfo = new SkillInstanceDataInfo();
		m_SkillTreeInstanceManager = new SkillTreeInstanceManager();
		m_postBoxInstance = new PostBoxInstance();
		m_missionInstance = new MissionInstance();
		m_logInRewardInstanceManager = new LoginReward_InstanceManager();
		m_arenaInstanceManager = new ArenaInstanceManager();
		m_arenaInstanceManager.Init(this);
		m_worldBossInstanceManager = new WorldBossInstanceManager();
		m_worldBossInstanceManager.Init(this);
		m_worldBossInstanceInfoManager = new WorldBossInstanceInfoManager();
		m_RepresentInfoInstance = new RepresentInstance();
		m_emergenceRaidInstance = new EmergenceRaidInstance();
		m_DisposableItemRewardInstance = new DisposableItemRewardInstance();
		m_operateManager = new OperateManager();
		m_BoosterManager = new BoosterInstance();
		m_GameEventInstanceManager = new GameEventInstanceManager();
		m_BillingInstanceManager = new BillingInstanceManager();
	}
	/// <summary>
	/// A user counts as first-run when the INIT_INFO_FIRST marker for that name is missing or
	/// empty. Only its presence is checked, never its value.
	/// </summary>
	public bool IsFirst(string strUserName) {
		string strDataName = StringUtils.Append(strUserName, "INIT_INFO_FIRST");
		string jsonData = PlayerPrefs.GetString(strDataName);
		
		if (string.IsNullOrEmpty(jsonData)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true whenever the user was first-run, even if the INIT_INFO file failed to load. The
	/// marker is written only after a root node is read, so a failed read leaves the user first-run
	/// on the next call.
	/// </summary>
	bool SetFirst(string strUserName)
	{
		if (IsFirst(strUserName)) {
			string strDataName = StringUtils.Append(strUserName, "INIT_INFO_FIRST");
			JSONNode node = null;
			var jsonData = new JSONDataStruct();
			if(jsonData.LoadJSONFile("INIT_INFO")) {
				node = jsonData.RootNode;
				if(node != null)
				{
					m_CharacterArrayData = node["CHARACTER"] as JSONArray;
					m_ItemData = node["ITEM"] as JSONArray;
					m_EmblemData = node["EMBLEM"] as JSONArray;
					PlayerPrefs.SetString(strDataName, true.ToString());
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Applies starting grants, and each non-null group saves its own section right away. Emblems
	/// and items are added on every call. A character is created only when its tree index is not
	/// already owned, so a repeat call never duplicates characters.
	/// </summary>
	public void InitUpdate(JSONArray characterArrayData, JSONArray itemArrayData, JSONArray emblemArrayData = null) {
		if(emblemArrayData != null)
		{
			foreach(JSONNode node in emblemArrayData)
			{
				int emblemIconIndex = node["EMBLEM_TEMPLATE"].AsInt;

				User_Instance.AchieveEmblemIcon(emblemIconIndex);
			}

			SaveUserInfo();
		}

		if(itemArrayData != null)
		{
			foreach(JSONNode node in itemArrayData)
			{
				int itemTemplateID = node["ITEM_TEMPLATE"].AsInt;
				int itemCount = node["ITEM_COUNT"].AsInt;
				Item_Instance.AddItem(itemTemplateID, itemCount, null);
			}

			SaveItemInstance();
		}

		if(characterArrayData != null)
		{
			foreach(JSONNode node in characterArrayData)
			{
				int characterTreeIndex = node["TREE_INDEX"].AsInt;
				CharacterInstanceData charInfo = m_CharacterInstance.GetCharacterData(characterTreeIndex);
				if(charInfo == null) {
					int level = node["LEVEL"].AsInt;
					int reinforce = node["REINFORCE"].AsInt;
					int rank = node["RANK"].AsInt;
					int awakeningRank = node["AWAKENING_RANK"].AsInt;

					// Each granted character gets a new UUID, which is also the key for its skill
					// data below.
					string charUUID = HavanaGlobal.GenerateID();

					charInfo = m_CharacterInstance.AddCharacterData(charUUID, characterTreeIndex, level, reinforce, rank, null, true, awakeningRank);

					JSONArray parts = node["PARTS"] as JSONArray;

					// 파츠 셋팅
					if(parts != null)
					{
						// Each PARTS entry is read as an item template ID. The created item's
						// count is forced to 1, and a null result is skipped.
						for (int i = 0; i < parts.Count; ++i) 
						{
							JSONNode part = parts[i];
							int itemTemplateID = part.AsInt;
							ItemInstanceInfo item = BaseManager<ItemManager>.Instance.CreateItem(itemTemplateID, true);
							if(item != null)
							{
								item.Count = 1;

								charInfo.AddPartItem(item);
							}
						}
					}

					// The character's skill is looked up by the name in its template, and skill
					// data is set up only when the CharacterManager finds that skill.
					string skillName = charInfo.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
					CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill (skillName);
					if (skillData != null) {
						m_SkillInstanceDataInfo.InitCharSkill (charInfo.UUID, skillData);
					}


				}
			}
			// Both sections are saved because a new character changes skill data as well as the
			// character list.
			SaveSkillData();
			SaveCharacterInstance();
		}		
	}

	/// <summary>
	/// PlayerId is set before loading so the default object carries it when nothing is stored. On
	/// success the loaded object replaces it and is stamped again with the id passed in.
	/// </summary>
	public bool LoadAccount(string strPlayerID)
	{
		m_AccountInfoData.PlayerId = strPlayerID;
		var loadData = LoadData(strPlayerID, "AccountInfo");
		if(loadData == null)
		{
			return false;
		}

		m_AccountInfoData = loadData as AccountInfoData;
		m_AccountInfoData.PlayerId = strPlayerID;
		return true;
	}


	/// <summary>
	/// The coroutine does all its work before its only yield, so completeFunction runs during the
	/// first MoveNext. SetFirst runs first so the INIT_INFO arrays are captured, and InitUpdate
	/// runs last so grants land on top of the loaded data. Every section keeps its InitData default
	/// when LoadData returns null.
	/// </summary>
	public virtual IEnumerator Load(string strPlayerID, string strNickName, Action completeFunction)
	{		
		if (SetFirst(strPlayerID)) {
			Item_Instance.InitRestrictCount();
			EmergenceRaid_Instance.Init();
		}

		// These values are set on the default instance, so they remain in effect when no stored
		// user info exists or it is rejected below.
		m_UserInfoInstance.PLAYER_ID = strPlayerID;
		m_UserInfoInstance.VIEW_NICKNAME = strNickName;
		// SaveData keys by PLAYER_ID while LoadData keys by the name given here. Setting PLAYER_ID
		// to strPlayerID above makes later saves use the same keys as this load.
		var loadData = LoadData(strPlayerID, "UserInfo");
		if(loadData != null)
		{
			UserInfoInstance info = (loadData as UserInfoInstance);
			
			// Stored user info is accepted only if it has a non-empty VIEW_NICKNAME. Otherwise the
			// default holding strNickName is kept.
			if (!string.IsNullOrEmpty(info.VIEW_NICKNAME))
			{
				m_UserInfoInstance = info;
				m_UserInfoInstance.PLAYER_ID = strPlayerID;
			}
		}

		loadData = LoadData(strPlayerID, "Character");
		if(loadData != null)
		{
			m_CharacterInstance = loadData as CharacterInstance;
			// For each loaded character, the template is rebound through its tree node's prefab
			// list indexed by Rank, so Rank must lie within m_listPrefabName. IsMain, part item
			// templates and FACTOR_TABLE are then derived again from that template.
			foreach (CharacterInstanceData data in m_CharacterInstance.CharacterData)
			{
				CharTreeNode characterNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(data.TreeIndex);
				data.CharacterTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(characterNode.m_listPrefabName[data.Rank]);

				eCharacterCategory charCode = (eCharacterCategory)data.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);
				if (charCode == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
					data.IsMain = true;
				else
					data.IsMain = false;
				
				foreach(ItemInstanceInfo itemInfo in data.ListItemInfo)
				{
					BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(itemInfo.TemplateID);
					itemInfo.Template = template;
				}

				data.FACTOR_TABLE = BaseManager<CharacterManager>.Instance.GetGrowFactor(data.CharacterTemplate, data.LEVEL, data.Reinforce, data.Rank, data.ENHANCE_GROUP, data.EX_ENHANCE_GROUP, 0, data.AwakeningRank);
			}

		}

		loadData = LoadData(strPlayerID, "SwapData");
		if(loadData != null)
		{
			m_swapCharacterDataInfo = loadData as SwapCharacterDataInfo;
		}
		
		loadData = LoadData(strPlayerID, "Item");
		if(loadData != null)
		{
			m_ItemInstance = loadData as ItemInstance;
			// Each stored item gets its template back, plus the level and enhance tables named by
			// that template.
			foreach(ItemInstanceInfo itemInfo in m_ItemInstance.GetItemAll())
			{
				BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(itemInfo.TemplateID);
				itemInfo.Template = template;
				
				itemInfo.LEVEL_DATA = BaseManager<ItemManager>.Instance.GetItemLevelData(template.LevelUpTableID);
				itemInfo.ENHANCE_DATA = BaseManager<ItemManager>.Instance.GetItemEnhanceData(template.ItemEnhanceID);
			}
		}
		loadData = LoadData(strPlayerID, "Stage");
		if(loadData != null)
		{
			m_stageInfo = loadData as StageInfo;
		}
		loadData = LoadData(strPlayerID, "SkillSpecialize");
		if(loadData != null)
		{
			m_SpecializeInstance = loadData as SkillSpecializeInstance;
		}
		loadData = LoadData(strPlayerID, "ShopData");
		if(loadData != null)
		{
			m_ShopInstance = loadData as ShopInstance;
		}
		loadData = LoadData(strPlayerID, "SkillData");
		if(loadData != null)
		{
			m_SkillInstanceDataInfo = loadData as SkillInstanceDataInfo;
		}
		loadData = LoadData(strPlayerID, "SkillTreeData");
		if(loadData != null)
		{
			m_SkillTreeInstanceManager = loadData as SkillTreeInstanceManager;
		}
		
		loadData = LoadData(strPlayerID, "PostBox");
		if(loadData != null)
		{
			m_postBoxInstance = loadData as PostBoxInstance;
		}
		
		loadData = LoadData(strPlayerID, "Mission");
		if(loadData != null)
		{
			m_missionInstance = loadData as MissionInstance;
		}

		loadData = LoadData(strPlayerID, "LogInReward");
		if(loadData != null)
		{
			// If the cast gives null, or anything in this block throws, a new empty manager is put
			// in place of the stored one.
			try {
				m_logInRewardInstanceManager = loadData as LoginReward_InstanceManager;
				if(m_logInRewardInstanceManager == null) {
					m_logInRewardInstanceManager = new LoginReward_InstanceManager();
				}
			}
			catch {
				if(m_logInRewardInstanceManager == null) {
					m_logInRewardInstanceManager = new LoginReward_InstanceManager();
				}
			}
		}

		loadData = LoadData(strPlayerID, "ArenaData");
		if(loadData != null)
		{
			// The loaded manager replaces the one from InitData, so it needs Init(this) again
			// before its defence team is applied.
			m_arenaInstanceManager = loadData as ArenaInstanceManager;
			m_arenaInstanceManager.Init(this);
			m_arenaInstanceManager.ApplyDefenceTeam();
		}

		loadData = LoadData(strPlayerID, "WorldBossData");
		if(loadData != null)
		{
			m_worldBossInstanceManager = loadData as WorldBossInstanceManager;
			m_worldBossInstanceManager.Init(this);
		}

		loadData = LoadData(strPlayerID, "WorldBossInfoData");
		if(loadData != null)
		{
			m_worldBossInstanceInfoManager = loadData as WorldBossInstanceInfoManager;			
		}

		loadData = LoadData(strPlayerID, "EmergenceRaidData");
		if(loadData != null)
		{
			m_emergenceRaidInstance = loadData as EmergenceRaidInstance;			
		}

		loadData = LoadData(strPlayerID, "DisposableRewardItem");
		if(loadData != null)
		{
			m_DisposableItemRewardInstance = loadData as DisposableItemRewardInstance;
		}

		loadData = LoadData(strPlayerID, "BoosterData");
		if(loadData != null)
		{
			m_BoosterManager = loadData as BoosterInstance;
		}

		loadData = LoadData(strPlayerID, "GameEvent");
		if(loadData != null)
		{
			m_GameEventInstanceManager = loadData as GameEventInstanceManager;
		}
		
		// On a non-first load all three arrays are null, so InitUpdate does nothing. They are
		// cleared afterwards so a later Load cannot apply them twice.
		InitUpdate(m_CharacterArrayData, m_ItemData, m_EmblemData);
		m_CharacterArrayData = m_ItemData = m_EmblemData = null;
		
		if (completeFunction != null)
			completeFunction();

		yield break;
	}

	/// <summary>
	/// Gives each time-based section a chance to reset, skipping any that are null. A world boss
	/// result of INIT_SEASON also removes the stages of the CAMP_INDEX_WORLD_BOSS_1 camp type.
	/// </summary>
	public virtual void CheckTimeRelatedInstances()
	{
		if(m_missionInstance != null)
		{
			m_missionInstance.AllCheck(this);
		}

		if(m_ShopInstance != null)
		{
			m_ShopInstance.AllCheck();
		}

		if(m_worldBossInstanceManager != null)
		{
			eWorldBossCheckAndUpdateResult result = m_worldBossInstanceManager.CheckAndUpdateReset();
			if(result == eWorldBossCheckAndUpdateResult.INIT_SEASON)
			{
				m_stageInfo.RemoveStagesCampIndexType(eCampIndexType.CAMP_INDEX_WORLD_BOSS_1);
			}
		}

		if(m_emergenceRaidInstance != null)
		{
			m_emergenceRaidInstance.CheckAndReset();
		}
	}


	public void SetServerModeData()
	{
	}

	/// <summary>
	/// While this is non-null, SaveData adds each blob here instead of writing PlayerPrefs. Only
	/// Save(string) sets it, and only for the length of that call.
	/// </summary>
	JSONObject nodeSaveData = null;
	/// <summary>
	/// Collects the listed sections as key-to-base64 entries in one JSON dictionary and writes it
	/// to strFilePath. nodeSaveData is then cleared so later saves go back to PlayerPrefs.
	/// </summary>
	public void Save(string strFilePath)
	{
		nodeSaveData = JSONDataStruct.MakeDictionary();
        SaveAccountInfo();
		SaveUserInfo();
		SaveSwapCharacter();
		SaveCharacterInstance();
		SaveItemInstance();
		SaveStage();
		SaveSkillSpecialize();
		SaveSkillData();
		SaveSkillTreeData();
		SavePostBox();
		SaveMission();
		SaveShop();
		SaveArenaData();
		SaveWorldBossData();
		SaveWorldBossInfoData();
		SaveEmergenceRaidData();
		SaveDisposableRewardItem();
        SaveOperateData();
		SaveBoosterData();
		SaveGameEvent();
		SaveBilling();

		StreamWriter stream = new StreamWriter(strFilePath);
		stream.Write(nodeSaveData.ToString(5));
		stream.Close();

		nodeSaveData = null;
	}

	/// <summary>
	/// Writes every section to PlayerPrefs. Account info is skipped in server mode, and some of the
	/// methods called here do nothing in this class.
	/// </summary>
	public virtual void Save()
	{
            if(!HavanaGlobal.SERVER_MODE)
            {
                SaveAccountInfo();
            }

			SaveUserInfo();
			SaveRepresentInfo();
			SaveSwapCharacter();
			SaveCharacterInstance();
			SaveItemInstance();
			SaveStage();
			SaveSkillSpecialize();
			SaveSkillData();
			SaveSkillTreeData();
			SavePostBox();
			SaveMission();
			SaveShop();
			SaveArenaData();
			SaveWorldBossData();
			SaveWorldBossInfoData();
			SaveEmergenceRaidData();
			SaveGameFriendData();
			SaveLogInReward();
			SaveDisposableRewardItem();
			SaveOperateData();
            SaveBoosterData();
			SaveGameEvent();
			SaveBilling();
	}
	
	public virtual void SaveAccountInfo()
	{
		this.SaveData("AccountInfo", m_AccountInfoData);
	}
	
	public virtual void SaveUserInfo()
	{
		this.SaveData("UserInfo", m_UserInfoInstance);
	}
	
	/// <summary>
	/// Stores nothing. It only clears the RepresentFresh flag that ApplyCharacterLevelUp sets.
	/// </summary>
	public virtual void SaveRepresentInfo()
	{
		RepresentFresh = false;
	}
	
	public virtual void SaveSwapCharacter()
	{
		this.SaveData("SwapData", m_swapCharacterDataInfo);
	}

	public virtual void SaveCharacterInstance()
	{
		this.SaveData("Character", m_CharacterInstance);
	}	
	
	public virtual void SaveItemInstance()
	{
		this.SaveData("Item", m_ItemInstance);
	}
	
	public virtual void SaveStage()
	{
		this.SaveData("Stage", m_stageInfo);
	}
	
	public virtual void SaveSkillSpecialize()
	{
		this.SaveData("SkillSpecialize", m_SpecializeInstance);
	}

	public virtual void SaveSkillData()
	{
		this.SaveData("SkillData", m_SkillInstanceDataInfo);
	}
	
	public virtual void SaveSkillTreeData()
	{
		this.SaveData("SkillTreeData", m_SkillTreeInstanceManager);
	}
	
	public virtual void SavePostBox()
	{
		this.SaveData("PostBox", m_postBoxInstance);
	}

	public virtual void SaveShop()
	{
		this.SaveData("ShopData", m_ShopInstance);
	}
	
	public virtual void SaveMission()
	{
		this.SaveData("Mission", m_missionInstance);
	}
	
	public virtual void SaveLogInReward()
	{
		this.SaveData("LogInReward", m_logInRewardInstanceManager);
	}
	
	/// <summary>
	/// An empty arena state is not written, so any blob already stored under ArenaData stays in
	/// place.
	/// </summary>
	public virtual void SaveArenaData()
	{
		if (!this.m_arenaInstanceManager.ArenaData.IsEmpty)
		{
			this.SaveData("ArenaData", m_arenaInstanceManager);
		}
	}	
	
	public virtual void SaveWorldBossInfoData()
	{
		this.SaveData("WorldBossInfoData", m_worldBossInstanceInfoManager);
		
	}
	
	public virtual void SaveWorldBossData()
	{
		this.SaveData("WorldBossData", m_worldBossInstanceManager);
	}

	public virtual void SaveEmergenceRaidData()
	{
		this.SaveData("EmergenceRaidData", m_emergenceRaidInstance);
	}
	
	public virtual void SaveDisposableRewardItem()
	{
		this.SaveData("DisposableRewardItem", m_DisposableItemRewardInstance);
	}
	
	/// <summary>
	/// Does nothing here, like the other empty virtual Save methods below; subclasses can override
	/// them.
	/// </summary>
	public virtual void SaveGameFriendData()
	{
		
	}

	public virtual void SaveKakaoFriendData(KakaoFriendData friendData)
	{

	}

	public virtual void SavePaymentReceiptData(ReceiptValidationData rValData, ePacketResult result, params object[] paramObj)
	{

	}

	public virtual void SaveOperateData()
	{
		this.SaveData("OperateData", m_operateManager);
	}

	public virtual void SaveBoosterData()
	{
		this.SaveData("BoosterData", m_BoosterManager);
	}

	public virtual void SavePaymentResult(PaymentResultData data)
	{

	}

	public virtual void SaveGameEvent()
	{
		this.SaveData("GameEvent", m_GameEventInstanceManager);
	}

	public virtual void SaveBilling()
	{
		this.SaveData("Billing", m_BillingInstanceManager);
	}
	/// <summary>
	/// Serializes data with BinaryFormatter and base64-encodes the bytes. The key is built with
	/// StringUtils.Append from PLAYER_ID and strDataName. Any exception is swallowed, so a failed
	/// save leaves the previous stored value unchanged.
	/// </summary>
	protected virtual void SaveData<DataType>(string strDataName, DataType data)
	{	
		string strSaveData = StringUtils.Append(PLAYER_ID, strDataName);
		
		try {			
			BinaryFormatter bf = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();
			bf.Serialize(ms, data);
			ms.Flush();
			
			// The whole stream is read back from position 0 into a buffer sized to its length.
			byte[] convert = new byte[ms.Length];
			ms.Seek(0, SeekOrigin.Begin);
			int endBlock = ms.Read(convert,0,convert.Length);
			
			string strBinary = Convert.ToBase64String(convert);
			
			if (nodeSaveData != null)
			{
				nodeSaveData.Add(strSaveData, strBinary);
				return;
			}
			
			PlayerPrefs.SetString(strSaveData, strBinary);
		}
		catch (Exception) {}
	}
	
	/// <summary>
	/// Returns the deserialized object, or null when the key is absent or decoding or deserializing
	/// throws. Load treats null as keeping the default instance.
	/// </summary>
	protected virtual object LoadData(string strUserName, string strDataName)
	{	
		try {
			string strSaveData = StringUtils.Append(strUserName, strDataName);
			if (PlayerPrefs.HasKey(strSaveData))
			{
				string strBinary = PlayerPrefs.GetString(strSaveData);
				byte[] convert = Convert.FromBase64String(strBinary);
				
				BinaryFormatter bf = new BinaryFormatter();
				MemoryStream ms = new MemoryStream();
				ms.Write(convert,0,convert.Length);
				ms.Flush();
				ms.Seek(0, SeekOrigin.Begin);
				return bf.Deserialize(ms);
			}
		} catch (Exception) {}
		
		return null;
	}

	/// <summary>
	/// Removes the PlayerPrefs key for every name in s_DataNameArray for this user, then resets the
	/// in-memory state with InitData. An empty name does nothing.
	/// </summary>
	public virtual void DeleteAll(string strUserName)
	{
		if (string.IsNullOrEmpty(strUserName))
			return;

		string strSaveData = string.Empty;
		foreach (string dataname in s_DataNameArray)
		{
			strSaveData = StringUtils.Append(strUserName, dataname);			
			PlayerPrefs.DeleteKey(strSaveData);
		}
		
		this.InitData();
	}

	/// <summary>
	/// Updates the represent level, the arena defence team and missions for one character, then
	/// adds any account level change to AccountLevelUp. Missions get the gain LEVEL minus
	/// prselnoVex; for example LEVEL 12 with prselnoVex 9 passes 3. The achievement check always
	/// receives the current level.
	/// </summary>
	public virtual void ApplyCharacterLevelUp(CharacterInstanceData characterInstanceData, int prselnoVex)
	{
		if(characterInstanceData == null)
		{
			return;
		}

		int prevAccountLevel = User_Instance.GetAccountLevel();

		if(characterInstanceData.IsMain == true)
		{
			User_Instance.ApplyRepresentLevel(characterInstanceData);
			RepresentFresh = true;
		}

		if(Arena_Instance_Manager.IsDefenceTeamCharacter(characterInstanceData.UUID, characterInstanceData.TreeIndex))
		{
			Arena_Instance_Manager.ApplyDefenceTeam();
		}

		if(characterInstanceData.LEVEL - prselnoVex > 0)
		{
			Mission_Instance.ApplyCharacterLevelUP(User_Instance.SelectTreeIndex, characterInstanceData.CharacterTemplate.TEMPLATE_INDEX, characterInstanceData.Rank, characterInstanceData.AwakeningRank, characterInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP), characterInstanceData.LEVEL - prselnoVex, this);
		}

		Mission_Instance.ApplyCharacterLevelAchivement(User_Instance.SelectTreeIndex, characterInstanceData.CharacterTemplate.TEMPLATE_INDEX, characterInstanceData.Rank, characterInstanceData.AwakeningRank, characterInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP), characterInstanceData.LEVEL, this);

		// This adds to the running total rather than replacing it, so gains from several level-ups
		// add up until ApplyChangesByAcountLevel consumes them.
		AccountLevelUp += User_Instance.GetAccountLevel() - prevAccountLevel;
	}

	/// <summary>
	/// Does nothing when no account levels are pending. Otherwise it grants the recovery items and
	/// resets the counter, so each gain is rewarded once.
	/// </summary>
	public virtual void ApplyChangesByAcountLevel()
	{
		if(AccountLevelUp == 0)
		{
			return;
		}

		// 일일회복 아이템 보상
		_RecoverDailyItemByLevelUp();

		AccountLevelUp = 0;
	}

	/// <summary>
	/// Sums each daily item's recovery amount over the levels that were passed. For example,
	/// account level 7 with AccountLevelUp 2 gives prevAccountLevel 5 and adds the amounts for
	/// levels 5 and 6. Amounts of zero or less are skipped, and an item whose total is 0 is not
	/// added.
	/// </summary>
	protected virtual void _RecoverDailyItemByLevelUp()
	{
		int prevAccountLevel = User_Instance.GetAccountLevel() - AccountLevelUp;

		var dailyRewardItemDic = GrowTable.GetDailyTypeDic(eDailyItemGrowFactorType.ACCOUNT_LEVEL);
		if (dailyRewardItemDic == null)
		{
			return;
		}
		foreach (var iter in dailyRewardItemDic)
		{
			int itemTemplate = iter.Key;
			int totalRecoverAmount = 0;
			DailyGrowTemplate dailyGrow = iter.Value;
			for (int iLevel = prevAccountLevel; iLevel < prevAccountLevel+AccountLevelUp; iLevel ++)
			{
				int holyshellAmount = dailyGrow.GetRecoveryAmount(iLevel);
				if (holyshellAmount <= 0)
					continue;

				totalRecoverAmount += holyshellAmount;
			}
			
			if (totalRecoverAmount == 0)
				continue;
			
			Item_Instance.AddItem(itemTemplate, totalRecoverAmount, null);
		}
	}


	public int AccountLevelUp = 0;

	/// <summary>
	/// Runs CheckUsedReceipt as a coroutine on this component. In this class that coroutine only
	/// yields once and never calls onComplete.
	/// </summary>
	public virtual UnityEngine.Coroutine ProcessCheckUsedReceipt(ReceiptValidationData rValData, string receipt, Action<bool, string, ReceiptValidationData> onComplete = null)
	{
		return StartCoroutine(CheckUsedReceipt(rValData, receipt, onComplete));
	}

	public virtual IEnumerator CheckUsedReceipt(ReceiptValidationData rValData, string receipt, Action<bool, string, ReceiptValidationData> onComplete = null)
	{
		yield return null;
	}

	/// <summary>
	/// Total points are the character's level plus bought skill points plus the initial points from
	/// its create data; for example 10 + 3 + 2 gives 15. Returns 0 when the character is not owned
	/// or has no create data.
	/// </summary>
	public int GetMaxSkillTreePoint(int treeIndex)
	{
		CharacterInstanceData charData = this.Character_Instance.GetCharacterData(treeIndex);
		if (charData == null)
		{
			return 0;
		}

		stCharacterCreateData stCharData;
		if (!BaseManager<CharacterCreateManager>.Instance.GetCreateData(charData.TreeIndex, out stCharData))
		{
			return 0;
		}

		return charData.LEVEL + this.Skill_Tree_Instance_Manager.BUY_SKILL_POINT + stCharData.INIT_SKILLPOINT;
	}

	/// <summary>
	/// Reads the used points from the skill tree data stored under the character's UUID. Returns 0
	/// when the character or that data is missing.
	/// </summary>
	public int GetUsedSkillTreePoint(int treeIndex)
	{
		CharacterInstanceData charData = this.Character_Instance.GetCharacterData(treeIndex);
		if (charData == null)
		{
			return 0;
		}
		SkillTreePointData _skillTreeData = Skill_Tree_Instance_Manager.GetSkillTreePointData(charData.UUID);
		if (_skillTreeData == null)
		{
			return 0;
		}
		return _skillTreeData.USE_SKILL_POINT;
	}
}
