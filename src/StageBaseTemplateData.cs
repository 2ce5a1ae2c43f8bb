/*
 * Holds one stage's template record for the client: identifiers, names, spawn and terrain
 * references, reward package IDs with counts and send types, costs, daily limits, and lists of
 * monster and item IDs to preview. Most values are plain get/set pairs filled in by whoever loads
 * the template. The list properties without setters hand out lists this object owns, which start
 * empty, so loaders add to them in place. DAILY_JOIN_MAX_COUNT adds a bonus on every read, and
 * IsCharacterBaseSavedStage asks the stage template manager each time it is read. IsEnoughSlotIn
 * combines the reward fields with the item package and item managers to test whether
 * inventory-bound rewards fit the player's free slots in each restrict category.
 */
using UnityEngine;
using System.Data.SqlClient;
using System.Collections.Generic;

/////////////////////////////////////////
//
//  클라 : 스테이지 - 기본 템플릿 데이터(base)
//
/////////////////////////////////////////
public class StageBaseTemplateData {
    /// <summary>
    /// These getter-only lists are created once with the object and never replaced, so a reference
    /// a caller keeps stays live and sees later additions; clearing one through its getter empties
    /// the template's own list.
    /// </summary>
    public List<int>    VIEW_BOSS_TID       { get { return m_listViewBossTID; } }
    public List<int>    VIEW_ELITE_TID      { get { return m_listViewEliteTID; } }
    public List<int>    VIEW_NORMAL_TID     { get { return m_listViewNormalTID; } }
    public List<int>    VIEW_BOSS_LV        { get { return m_listViewBossLv; } }
    public List<int>    VIEW_ELITE_LV       { get { return m_listViewEliteLv; } }
    public List<int>    VIEW_NORMAL_LV      { get { return m_listViewNormalLv; } }
    public List<int>    VIEW_IGNORE_ITEMSUBTYPE	{ get { return m_listViewIgnoreItemSubType; } }
    public List<int>    VIEW_ITEM_ID        { get { return m_listViewItemTID; } }
    /// <summary>
    /// Unlike the view lists, the open-condition list starts as null and can only be replaced whole
    /// through this setter, so readers must handle null for templates that never set one.
    /// </summary>
    public List<string> OPEN_CONDITION      { get { return m_arrListOpenCondition; } set { m_arrListOpenCondition = value; } }
    public List<int>    RANK_CONDITION      { get { return m_listRankCondition; } }
    public List<int>    STAGE_PROPERTY      { get { return m_listStageProperty; } }

    /// <summary>
    /// The goblin cost list is getter-only like the view lists: it is created empty and filled in
    /// place.
    /// </summary>
    public List<int>    GOBLIN_INIT_COST	{ get { return m_listGoblinInitCost; } }

    public float        EXPLORE_TIME        { get { return m_fExploreTime; } set { m_fExploreTime = value; } }
    public int          CAMP_SELECT_MODE    { get { return m_nCampSelectMode; } set { m_nCampSelectMode = value; } }
    public string       BOSS_EVENT          { get { return m_strBossEvent; } set { m_strBossEvent = value; } }
    public string       END_SPAWN_ID        { get { return m_strEndSpawn; } set { m_strEndSpawn = value; } }
    public int			GOBLIN_PERCENT		{ get { return m_nGoblinPercent; } set { m_nGoblinPercent = value; } }
	public int			GOBLIN_MAX			{ get { return m_nGoblinMax; }		set { m_nGoblinMax = value; } }

	public string		BOSS_STAGE_IMAGE	{ get { return m_strStageImage; } set { m_strStageImage = value; } }
    public int          RECOMMEND_DAMAGE    { get { return m_nRecommend_Damage; } set { m_nRecommend_Damage = value; } }
    public int          RECOMMEND_DEFENSE   { get { return m_nRecommend_Defense; } set { m_nRecommend_Defense = value; } }
    public string       STAGE_FAST_CLEAR_ID { get { return m_strStageFastClearID; } set { m_strStageFastClearID = value; } }
    public int          MAX_USER            { get { return m_nMaxUser; } set { m_nMaxUser = value; } }
    public string       STAGE_STORY         { get { return m_strStageStory; } set { m_strStageStory = value; } }

    /// <summary>
    /// IsEnoughSlotIn reads both send types: a reward is counted against free inventory slots only
    /// when its type equals E_STAGE_REWARD_SEND_TYPE_INVENTORY, and any other value leaves it out
    /// of the check.
    /// </summary>
    public eStageRewardSendType REWARD_SEND_TYPE { get { return m_RewardSendType; } set { m_RewardSendType = value; } }
    public eStageRewardSendType STAGE_FIRST_REWARD_SEND_TYPE { get { return m_FirstRewardSendType; } set { m_FirstRewardSendType = value; } }

    public int          WAVE_COUNT            { get { return m_nWaveCount; } set { m_nWaveCount = value; } }

    public string       STAGE_START_STORY   { get { return m_strStageStartStory; } set { m_strStageStartStory = value; } }
    public string       STAGE_END_CHAT      { get { return m_strStageEndChat; } set { m_strStageEndChat = value; } }
    public string       STAGE_TIP           { get { return m_strStageTip; } set { m_strStageTip = value; } }

    public string       STAGE_SETTING_ID    { get { return m_strStageSettingID; } set { m_strStageSettingID = value; } }
    public string		STAGE_DIFFICULTY_ID { get { return m_strDifficultyID; } set { m_strDifficultyID = value; } }
	public int          STAGE_FARMING		{ get { return m_StageFarming; } set { m_StageFarming = value; } }
	public float		EMERGENCE_RAID_PERCENT { get { return m_fEmergenceRaidPercent; } set { m_fEmergenceRaidPercent = value; } }

	public int          CORPS_COUNT         { get { return m_nCorpsCount; } set { m_nCorpsCount = value; } }

	public eCampIndexType CAMP_INDEX         { get { return m_CampIndex; } set { m_CampIndex = value; } }
    /// <summary>
    /// STAGE_TYPE stays STAGE_TYPE_NORMAL until a loader sets it, and both
    /// IsCharacterBaseSavedStage and GetLogString are derived from it.
    /// </summary>
    public eStageTemplateTypeData STAGE_TYPE { get { return m_Type; } set { m_Type = value; } }

    public int	        GRADE_ID            { get { return m_nGrade; }      set { m_nGrade = value; } }
    public int	        EPISODE_ID          { get { return m_nEpisodeID; }      set { m_nEpisodeID = value; } }
    public int	        STAGE_ID            { get { return m_nStageID; }          set { m_nStageID = value; } }

    /// <summary>
    /// IsEnoughSlotIn requests the first-clear reward package with a fixed count of 1.
    /// </summary>
    public string       STAGE_FIRST_REWARD_ID       { get { return m_nStageFirstRewardID; } set { m_nStageFirstRewardID = value; } }
    public int          STAGE_FIRST_REWARD_ID_COUNT { get { return m_nStageFirstRewardID_Count; } set { m_nStageFirstRewardID_Count = value; } }

    public int 	        STAGE_FIRST_REWARD_DIR      { get { return m_nStageFirstRewardDir; }	set { m_nStageFirstRewardDir = value; } }
    public string       STAGE_FIRST_REWARD_ICON_NAME    { get { return m_strStageRewardIconName; } set { m_strStageRewardIconName = value; } }
    public string       STAGE_FIRST_REWARD_TITLE        { get { return m_strStageRewardTitle; } set { m_strStageRewardTitle = value; } }
    public string       STAGE_FIRST_REWARD_DESC         { get { return m_strStageRewardDesc; } set { m_strStageRewardDesc = value; } }

    //보상 아이템 몬스터 ID
    public string       STAGE_REWARD_ID       { get { return m_nStageRewardID; }      set { m_nStageRewardID = value; } }
    /// <summary>
    /// IsEnoughSlotIn passes this count as the count argument when it requests the normal reward
    /// package.
    /// </summary>
    public int          STAGE_REWARD_ID_COUNT { get { return m_nStageRewardID_Count; }      set { m_nStageRewardID_Count = value; } }

    public string       MONSTER_REWARD_ID     { get { return m_nMonsterRewardID; }      set { m_nMonsterRewardID = value; } }
    public int          MONSTER_REWARD_ID_COUNT { get { return m_nMonsterRewardID_Count; }      set { m_nMonsterRewardID_Count = value; } }

    public string       GOBLIN_REWARD_ID          { get { return m_strGoblinRewardID; }          set { m_strGoblinRewardID = value; } }
    public int          GOBLIN_REWARD_ID_COUNT    { get { return m_nGoblinRewardID_Count; }      set { m_nGoblinRewardID_Count = value; } }
    public float        GOBLIN_STAY_TIME          { get { return m_fGoblinStayTime; }            set { m_fGoblinStayTime = value; } }
    
    public string       EPISODE_NAME        { get { return m_strEpisodeName; }      set { m_strEpisodeName = value; } }
    public string       STAGE_NAME          { get { return m_strStageName; }        set { m_strStageName = value; } }

    public string       SPAWN_ID            { get { return m_strSpawnID; }        set { m_strSpawnID = value; } }
    public string       SPAWN_BUNDLE_ID     { get { return m_strSpawnBundleID; }  set { m_strSpawnBundleID = value; } }
    public string       PATH_ID             { get { return m_strPathID; }         set { m_strPathID = value; } }
    public string       TERRAIN_NAME        { get { return m_strTerrainName; }    set { m_strTerrainName = value; } }
    public string       BGM_NAME            { get { return m_strBGMName; }        set { m_strBGMName = value; } }

    public int          MONSTER_RANDOM_REWARD_MIN_COUNT 			{ get { return m_nMonsterRandomMinCount; } set { m_nMonsterRandomMinCount = value; } }
    public int          MONSTER_RANDOM_REWARD_MAX_COUNT 			{ get { return m_nMonsterRandomMaxCount; } set { m_nMonsterRandomMaxCount = value; } }
    public string       MONSTER_RANDOM_REWARD_ID        			{ get { return m_nMonsterRandomRewardID; } set { m_nMonsterRandomRewardID = value; } }
    public int          MONSTER_RANDOM_REWARD_ID_COUNT  			{ get { return m_nMonsterRandomRewardID_Count; } set { m_nMonsterRandomRewardID_Count = value; } }

    public string       RANKING_ID          { get { return m_strRankingID; }    set { m_strRankingID = value; } }

    public int          COST_TYPE           { get { return m_costType; } set { m_costType = value; } }
    public int          COST_COUNT          { get { return m_nRequireCostCount; } set { m_nRequireCostCount = value; } }

	/// <summary>
	/// A read returns the stored base limit plus BENEFIT_JOIN_MAX_COUNT, but a write stores only
	/// the base. After setting 5 with a benefit of 2, the getter returns 7. Copying that value back
	/// through the setter would make the next read return 9, because the benefit is added a second
	/// time.
	/// </summary>
	public int DAILY_JOIN_MAX_COUNT
	{
		get
		{
			return m_nDailyJoinMaxCount + BENEFIT_JOIN_MAX_COUNT;
		}
		set
		{
			m_nDailyJoinMaxCount = value;
		}
	}
    public int          DAILY_INIT_MAX_COUNT { get { return m_nDailyInitMaxCount; } set { m_nDailyInitMaxCount = value; } }
	/// <summary>
	/// A change to the benefit shows up in DAILY_JOIN_MAX_COUNT at once, because that sum is
	/// computed on each read and not stored.
	/// </summary>
	public int			BENEFIT_JOIN_MAX_COUNT { get { return m_benefitJoinMaxCount; } set { m_benefitJoinMaxCount = value; } }

	private int m_nGrade;
	private int m_nEpisodeID;
	private int m_nStageID;
	private int m_nMaxUser;
	private int m_nCorpsCount;
	private eCampIndexType m_CampIndex;
	private int m_costType;
	private int m_nRequireCostCount;
	private int m_nDailyJoinMaxCount;
	private int m_nDailyInitMaxCount;
	private string m_nStageFirstRewardID;
	private int m_nStageFirstRewardID_Count;
	private string m_nStageRewardID;
	private int m_nStageRewardID_Count;
	private string m_strStageRewardIconName;
	private string m_strStageRewardTitle;
	private string m_strStageRewardDesc;
	private string m_nMonsterRewardID;
	private int m_nMonsterRewardID_Count;
	private string m_strGoblinRewardID;
	private int m_nGoblinRewardID_Count;
	private int m_nMonsterRandomMinCount;
	private int m_nMonsterRandomMaxCount;
	private string m_nMonsterRandomRewardID;
	private int m_nMonsterRandomRewardID_Count;
	private int m_nGoblinPercent;
	private int m_nGoblinMax;
	private string m_strStageImage;
	private string m_strStageFastClearID;
	private string m_strEpisodeName;
	private string m_strStageName;
	private string m_strTerrainName;
	private string m_strBGMName;
	private string m_strSpawnBundleID;
	private string m_strSpawnID;
	private string m_strPathID;
	private string m_strRankingID;
	private int m_nRecommend_Damage;
	private int m_nRecommend_Defense;
	private string m_strStageStory;
	private int m_benefitJoinMaxCount;
	/// <summary>
	/// A template that never sets a type counts as a normal stage.
	/// </summary>
	private eStageTemplateTypeData m_Type = eStageTemplateTypeData.STAGE_TYPE_NORMAL;
	/// <summary>
	/// 60 is the goblin stay time whenever GOBLIN_STAY_TIME is never assigned.
	/// </summary>
	private float m_fGoblinStayTime = 60f;

	// 인게임으로 보이는 부분(몹만)
	private List<int>    m_listViewBossTID = new List<int>();
    private List<int>    m_listViewEliteTID = new List<int>();
    private List<int>    m_listViewNormalTID = new List<int>();
    private List<int>    m_listViewBossLv = new List<int>();
    private List<int>    m_listViewEliteLv = new List<int>();
    private List<int>    m_listViewNormalLv = new List<int>();
    private List<int>    m_listViewIgnoreItemSubType = new List<int>();
	private List<int>	m_listViewItemTID = new List<int>();

    //스테이지로 보이는 부분
    private List<int>	m_listRankCondition = new List<int>();
    private List<int>	m_listStageProperty = new List<int>();
    private List<int>    m_listGoblinInitCost = new List<int>();

    //파밍 시작 스테이지 조건
    private List<string> m_arrListOpenCondition = null;

    //파밍 시작 시간
    private float m_fExploreTime = 0f;

    //파밍 아군 1,2,3 캠프 선택 모드
    private int m_nCampSelectMode = 0;

    private string m_strBossEvent = null;
    private string m_strEndSpawn = null;

    /// <summary>
    /// Both send types hold the enum's zero value until they are set.
    /// </summary>
    private eStageRewardSendType m_RewardSendType;
    private eStageRewardSendType m_FirstRewardSendType;

    /// <summary>
    /// Computed on every read by asking StageTemplateManager about the current STAGE_TYPE, so it
    /// follows later type changes without any cached flag.
    /// </summary>
    public bool IsCharacterBaseSavedStage {
        get { return BaseManager<StageTemplateManager>.Instance.GetShareType(STAGE_TYPE); }
    }

    /// <summary>The stage's type as the publisher's stage log names it.</summary>
    public string GetLogString()
    {
        // Enum ToString yields the member name, so renaming an eStageTemplateTypeData member
        // changes the logged text, and a value with no named member prints as its number.
        return STAGE_TYPE.ToString();
    }

    private int m_nWaveCount;
    private int m_nStageFirstRewardDir;

	private string m_strStageStartStory;
    private string m_strStageEndChat;
    private string m_strStageTip;

    private string m_strStageSettingID;
    private string m_strDifficultyID;

    //경험치 획득 비율
    private int m_StageFarming;

	//보스 영웅 등장 확율
	private float m_fEmergenceRaidPercent = 0;

	/// <summary>
	/// The choice reward lists are replaced whole through their setters. The ID list starts null
	/// while the count list starts empty, so code reading both must not assume they are non-null or
	/// of equal length until a loader assigns them.
	/// </summary>
	public List<string> CHOICE_REWARD_ID
    {
        get { return m_listChoiceRewardID; }
        set { m_listChoiceRewardID = value; }
    }
    public List<int> CHOICE_REWARD_COUNT
    {
        get { return m_listChoiceRewardCount; }
        set { m_listChoiceRewardCount = value; }
    }

    private List<string> m_listChoiceRewardID;
    private List<int> m_listChoiceRewardCount = new List<int>();


    /// <summary>
    ///  몬스터 미리 로딩
    /// </summary>
    public void LoadingSpawnID()
    {
            // Only a non-empty spawn ID is passed to DataLoader, so a stage without spawn data
            // skips the preload without any error.
            if (string.IsNullOrEmpty(SPAWN_ID) == false) {
                DataLoader.LoadGameObjectInstantiate(SPAWN_ID);
            }
    }

    /// <summary>
    ///  지형 로딩
    /// </summary>
    public void LoadingPathID()
    {
    }


	/// <summary>
	/// Tells whether itemInstance has enough free slots for this stage's inventory-bound rewards.
	/// It tallies package item entries per restrict category, then compares each tally with
	/// GetRemainSlot for that category. arrClass is passed through unchanged to the package
	/// lookups. If neither reward goes to the inventory, nothing is tallied and the method returns
	/// true.
	/// </summary>
	public bool IsEnoughSlotIn(ItemInstance itemInstance, int[] arrClass)
	{
		// 카테고리별 보상의 수
		using (ContainerObject<Dictionary<eItemRestrictCategory, int>> container = RecycledObjectPool.GetContainer<Dictionary<eItemRestrictCategory, int>>())
		{
			// The dictionary comes from RecycledObjectPool, and Dispose runs when the using block
			// ends, including through the early return below. No reference to it should outlive
			// this method.
			Dictionary<eItemRestrictCategory, int> dicCategoryRewardCount = container;

			//-----------------------------------------------------------------------

			// 유니크 보상 뽑기
			if (STAGE_FIRST_REWARD_SEND_TYPE == eStageRewardSendType.E_STAGE_REWARD_SEND_TYPE_INVENTORY)
			{
				// The first-clear reward is requested with a count of 1 and the
				// E_ITEM_PACKAGE_DATA_ITEM data type; its other arguments match the normal reward
				// request below.
				List<ItemPackageInstance> listItemPackageInstance = BaseManager<ItemPackageManager>.Instance.GetPackageItem(STAGE_FIRST_REWARD_ID, arrClass, 1, false, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);

				foreach (ItemPackageInstance itemPackageInstance in listItemPackageInstance)
				{
					// Only entries of type E_ITEM_PACKAGE_ITEM are tallied; other package entry
					// types are skipped.
					if (itemPackageInstance.TYPE != eItemPackageType.E_ITEM_PACKAGE_ITEM)
						continue;

					BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(itemPackageInstance.DATA_ID_INT);

					int nCount = 0;
					// TryGetValue leaves nCount at 0 for a category seen for the first time, so
					// each item entry adds exactly one to its category's tally: three entries in
					// one category give a tally of 3.
					dicCategoryRewardCount.TryGetValue(itemTemplate.RestrictCategory, out nCount);
					dicCategoryRewardCount[itemTemplate.RestrictCategory] = nCount + 1;
				}
			}
			// 일반 보상 뽑기
			if (REWARD_SEND_TYPE == eStageRewardSendType.E_STAGE_REWARD_SEND_TYPE_INVENTORY)
			{
				// The normal reward uses STAGE_REWARD_ID_COUNT as its count. Its tallies go into
				// the same dictionary as the first-clear tallies, so both rewards must fit
				// together.
				List<ItemPackageInstance> listItemPackageInstance = BaseManager<ItemPackageManager>.Instance.GetPackageItem(STAGE_REWARD_ID, arrClass, STAGE_REWARD_ID_COUNT, false, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);

				foreach (ItemPackageInstance itemPackageInstance in listItemPackageInstance)
				{
					if (itemPackageInstance.TYPE != eItemPackageType.E_ITEM_PACKAGE_ITEM)
						continue;

					BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(itemPackageInstance.DATA_ID_INT);

					int nCount = 0;
					dicCategoryRewardCount.TryGetValue(itemTemplate.RestrictCategory, out nCount);
					dicCategoryRewardCount[itemTemplate.RestrictCategory] = nCount + 1;
				}
			}


			//-----------------------------------------------------------------------

			//여유 슬롯 체크
			foreach (var eachment in dicCategoryRewardCount)
			{
				// Fails as soon as any category needs more slots than remain; for example, 2
				// entries in one category against 1 free slot returns false. A category with no
				// tallied rewards is never checked.
				if (itemInstance.GetRemainSlot(eachment.Key) < eachment.Value)
					return false;
			}

		}//using


		// Reached only when every tallied category fits, or when nothing was tallied.
		return true;
	}

}//public class StageBaseTemplateData {
