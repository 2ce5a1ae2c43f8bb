/*
 * Each method writes one kind of game log entry. The first argument is always the player's
 * VirtualDatabase, and the last is an optional etc text that defaults to an empty string. Stage,
 * raid and world boss play are each logged as a start and an end pair, and the end entry takes the
 * rewards as SimpleJSON objects.
 */
using System;
using SimpleJSON;

/// <summary>
/// The game log as the game's handlers write it (ServerInterfaces.GameLogManager).
/// </summary>
public interface IGameLogManager
{
	void AddConnectLog(VirtualDatabase database, eConnectLogType logType, string etc = "");
	/// <summary>
	/// delta is the change in goods, for the item sub type given and for the given reason.
	/// </summary>
	void AddGoodsLog(VirtualDatabase database, eGoodsLogReason reason, eItemSubTypeData itemSubType, int delta, string etc = "");
	void AddItemLog(VirtualDatabase database, eItemLogType logType, eItemLogPropertyType propertyType, int changeProperty, eItemLogReasonCode reasonCode, string itemUuid, int itemAmount, string etc = "");
	/// <summary>
	/// The items used are given as uuid and count arrays, together with the gold spent and the
	/// level before the change.
	/// </summary>
	void AddEnchantLog_LevelUp(VirtualDatabase database, string characterUuid, string targetItemUuid, string[] useItemsUuid, int[] useItemsCount, int useGlod, int beforeLevel, string etc = "");
	/// <summary>
	/// Enhance logs have no count array. They record the enhance value before the change and
	/// whether prevent was used.
	/// </summary>
	void AddEnchantLog_Enhance(VirtualDatabase database, string characterUuid, string targetItemUuid, string[] useItemsUuid, int useGlod, int beforeEnhance, bool usePrevent, string etc = "");
	/// <summary>
	/// Rank-up also records the option text from before the change, next to the level before it.
	/// </summary>
	void AddEnchantLog_RankUp(VirtualDatabase database, string characterUuid, string targetItemUuid, string[] useItemsUuid, int[] useItemsCount, int useGlod, int beforeLevel, string beforeOption, string etc = "");
	void AddEnchantLog_OptionChange(VirtualDatabase database, string characterUuid, string targetItemUuid, string[] useItemsUuid, string beforeOption, string etc = "");
	void AddEnchantLog_OptionValueChange(VirtualDatabase database, string characterUuid, string targetItemUuid, string useItemUuid, int useItemCount, string beforeOption, string etc = "");
	/// <summary>
	/// getExp defaults to 0 for entries that give no experience.
	/// </summary>
	void AddHeroLog(VirtualDatabase database, eHeroLogType logType, string skillUuid, int beforeSkillLevel, long getExp = 0L, string etc = "");
	/// <summary>
	/// Only the master data, the reason and the grade, experience and level values before the
	/// change are required. Gold, soul stone, essence, potion and skill details are optional, with
	/// arrays defaulting to null and numbers to 0.
	/// </summary>
	void AddMasterLog(VirtualDatabase database, eMasterLogType logType, CharacterInstanceData masterData, eMasterLogReasonCode reasonCode, int beforeGrade, long getExp, int beforeLevel, int beforeSLevel
		, int useGold = 0, int useSoulStone = 0, ItemInstanceInfo soulStoneItem = null, string[] essenceName = null, int[] useEssence = null, int[] afterEssence = null, string[] potion = null, int[] usePotion = null, int[] afterPotion = null, long getPotionExp = 0
		, SkillInstanceData skillInstanceData = null, int skillLevelUp = 0, string etc = "");
	void AddMailLog(VirtualDatabase database, eMailLogType logType, string mailSubject, int itemTemplateId, int itemAmount, string itemUuid = "", string etc = "");
	void AddQuestLog(VirtualDatabase database, eQuestLogType logType, MissionInstanceData instanceData, string etc = "");
	void AddSocialLog(VirtualDatabase database, eSocialLogType logType, eSocialLogStateFriend stateFriend, string targetNickName, string etc = "");
	/// <summary>
	/// The price is passed as a string, and the purchase date as a DateTime.
	/// </summary>
	void AddBillingLog(VirtualDatabase database, eBillingLogType logType, DateTime purchaseDate, eBillingLogStore store, string orderID, string product, string price, string etc = "");
	void AddStoryStart(VirtualDatabase database, StageBaseTemplateData stageTemplate, int useAP, string etc = "");
	/// <summary>
	/// A story end takes the stage reward object, and can also take a goblin kill reward object and
	/// an emergence stage template, both defaulting to null.
	/// </summary>
	void AddStoryEnd(VirtualDatabase database, StageBaseTemplateData stageTemplate, long getHExp, bool result, int star, SimpleJSON.JSONObject stageRewardDic, SimpleJSON.JSONObject goblinKilledRewardDic = null, StageBaseTemplateData emergenceTemplate = null, string etc = "");
	void AddChallengeStart(VirtualDatabase database, StageBaseTemplateData stageTemplate, int useAP, string etc = "");
	/// <summary>
	/// A challenge end takes goblin gold as a plain int that defaults to 0, not a reward object.
	/// </summary>
	void AddChallengeEnd(VirtualDatabase database, StageBaseTemplateData stageTemplate, long getHExp, bool result, SimpleJSON.JSONObject stageRewardDic, int goblinGold = 0, string etc = "");
	void AddArenaStart(VirtualDatabase database, StageBaseTemplateData arenaStageTemplate, string etc = "");
	/// <summary>
	/// An arena end records the arena crystals gained instead of a reward object.
	/// </summary>
	void AddArenaEnd(VirtualDatabase database, StageBaseTemplateData arenaStageTemplate, int getACrystal, string etc = "");
	/// <summary>
	/// Raid entries take the EmergenceRaidInfo in place of a stage template.
	/// </summary>
	void AddRaidStart(VirtualDatabase database, EmergenceRaidInfo emergenceRaidInfo, int useAP, string etc = "");
	void AddRaidEnd(VirtualDatabase database, EmergenceRaidInfo emergenceRaidInfo, long getHExp, JSONObject stageRewardDic, string etc = "");
	void AddWBossStart(VirtualDatabase database, StageBaseTemplateData stageTemplate, string etc = "");
	void AddWBossEnd(VirtualDatabase database, StageBaseTemplateData stageTemplate, JSONObject stageRewardDic, string etc = "");
}
