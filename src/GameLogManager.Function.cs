/*
 * Holds the general log writers for connect, currency, item, enchant, hero skill and master
 * events, plus the reward parsing shared by the stage-style logs. Each writer finds the shard's
 * query builder from the account's DatabaseIndex and resets the shared value buffer. It then
 * appends its columns in a fixed order that must match the target table, closes the buffer and
 * queues the row. GetStageRewardItems and GetRewardInfo turn reward JSON into three index-aligned
 * arrays of names, counts and ranks, plus a gold total. The challenge, raid, story and world boss
 * end logs pass these on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public partial class GameLogManager
{
	#region Public 함수
	/// <summary>
	/// 게임로그 - 접속로그.
	/// </summary>
	public void AddConnectLog(VirtualDatabase database, eConnectLogType logType, string etc = "")
	{
		if(null == database)
		{
			return;
		}

		// Any exception raised while gathering or appending columns is swallowed, so a connect
		// event never fails the caller. A half-built buffer is cleared by the next
		// BeginAppendValueBuilder.
		try
		{
			GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.ConnectLog);
			if(builder == null)
			{
				return;
			}

			BeginAppendValueBuilder();
			AppendValueBuilder(DateTime.Now);
			AppendValueBuilder(GetLogType(eGameLogType.ConnectLog, (int)logType));
			AppendValueBuilder(database.AccountInfo.PlayerId);
			AppendValueBuilder(database.User_Instance.DeviceModel);
			AppendValueBuilder((int)database.User_Instance.DeviceType);
			AppendValueBuilder(database.AccountInfo.NickName);
			AppendValueBuilder(database.User_Instance.RepresentLevel);

			// A new account has no chosen character yet, so the name column is left empty. Level
			// and experience still come from lookups that return 0 when no character matches.
			if(logType == eConnectLogType.NewAccount)
			{
				AppendValueBuilder(string.Empty);
			}
			else
			{
				AppendValueBuilder(GetCharacterName(database.User_Instance.SelectTreeIndex));
			}

			AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));
			AppendValueBuilder(GetCharacterExp(database, database.User_Instance.SelectTreeIndex));
			AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH));
			AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY));
			AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST));
			AppendValueBuilder(etc);

			var value = EndAppendValueBuilder();
			builder.AddValue(value);
		}
		catch(Exception) {}
	}

	// 재화 변동 Internal용.
	void _AddGoodsLog(VirtualDatabase database
		, eGoodsLogType logType, eGoodsLogReason reason
		, int changeCrystal, int changeGold, int changeACrystal, int changeAP, int changeATicket, int changeGCoin
		, string etc = "")
	{
		// _AddGoodsLog takes one change argument per currency and logs each one beside that
		// currency's balance. AddGoodsLog puts its delta in one slot and zero in all the others.
		if (null == database)
		{
			return;
		}

		// Returns without a row when the account's shard was not set up at startup.
		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.GoodsLog);
		if (builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.GoodsLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		AppendValueBuilder(database.User_Instance.RepresentLevel);
		AppendValueBuilder(GetCharacterName(database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));
		// The reason enum goes through the object overload, so the column gets its ToString text
		// (the member name when defined). Other enums are cast to their numeric code instead.
		AppendValueBuilder(reason);
		AppendValueBuilder(changeCrystal);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH));
		AppendValueBuilder(changeGold);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY));
		AppendValueBuilder(changeACrystal);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL));
		AppendValueBuilder(changeAP);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST));
		AppendValueBuilder(changeATicket);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_TICKET));
		AppendValueBuilder(changeGCoin);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GOLD_DONGEUN_TICKET));
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
	}

	/// <summary>
	/// 게임로그 - 재화로그.
	/// </summary>
	public void AddGoodsLog(VirtualDatabase database, eGoodsLogReason reason, eItemSubTypeData itemSubType, int delta, string etc = "")
	{
		// A delta of zero counts as Consume. The delta keeps its sign, so spending 30 gold logs
		// Consume with changeGold -30.
		eGoodsLogType logType = (0 < delta) ? eGoodsLogType.Get : eGoodsLogType.Consume;

		// A sub-type outside these six cases writes no row.
		switch (itemSubType)
		{
			case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH:							_AddGoodsLog(database, logType, reason, delta, 0, 0, 0, 0, 0, etc); break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY:							_AddGoodsLog(database, logType, reason, 0, delta, 0, 0, 0, 0, etc); break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL:				_AddGoodsLog(database, logType, reason, 0, 0, delta, 0, 0, 0, etc); break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST:							_AddGoodsLog(database, logType, reason, 0, 0, 0, delta, 0, 0, etc); break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_TICKET:				_AddGoodsLog(database, logType, reason, 0, 0, 0, 0, delta, 0, etc); break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GOLD_DONGEUN_TICKET:			_AddGoodsLog(database, logType, reason, 0, 0, 0, 0, 0, delta, etc); break;
		}
	}

	/// <summary>
	/// 게임로그 - 아이템로그.
	/// </summary>
	public void AddItemLog(VirtualDatabase database, eItemLogType logType, eItemLogPropertyType propertyType, int changeProperty, eItemLogReasonCode reasonCode, string itemUuid, int itemAmount, string etc = "")
	{
		if (null == database)
		{
			return;
		}

		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.ItemLog);
		if (builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.ItemLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		AppendValueBuilder(database.User_Instance.RepresentLevel);
		AppendValueBuilder(GetCharacterName(database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));
		AppendValueBuilder((int)propertyType);
		AppendValueBuilder(changeProperty);

		// Only the four listed currencies fill the balance column; any other property type writes
		// 0 there.
		switch (propertyType)
		{
			case eItemLogPropertyType.Crystal:			AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH)); break;
			case eItemLogPropertyType.Gold:				AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY)); break;
			case eItemLogPropertyType.ArenaCrystal:		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL)); break;
			case eItemLogPropertyType.GuildCrystal:		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GUILD_CRYSTAL)); break;
			default:									AppendValueBuilder(0); break;
		}

		AppendValueBuilder((int)reasonCode);
		// The name is taken from the inventory only, so an item not found there logs an empty
		// name.
		AppendValueBuilder(GetItemName(database, itemUuid));
		AppendValueBuilder(itemUuid);
		AppendValueBuilder(itemAmount);
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
	}

	// Enchant Internal용.
	void AddEnchantLog(VirtualDatabase database, eEnchantLogType logType, string characterUuid, string targetItemUuid, string[] useItemsUuid, int[] useItemsCount, int useGlod, int beforeLevel, int beforeEnhance, int beforeGrade, string beforeOption, bool usePrevent = false, string etc = "")
	{
		if (null == database)
		{
			return;
		}

		// The target is looked up in the inventory first. Failing that, it is searched among the
		// parts equipped on the character named by characterUuid. If neither has it, the call logs
		// nothing.
		ItemInstanceInfo targetItem = database.Item_Instance.GetItem(targetItemUuid);
		if (targetItem == null ||
			targetItem.Template == null)
		{
			CharacterInstanceData instData = database.Character_Instance.GetCharacterData(characterUuid);
			if (instData == null)
			{
				return;
			}

			targetItem = instData.GetPartItem(targetItemUuid);
			if (targetItem == null)
			{
				return;
			}
		}

		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.EnchantLog);
		if (builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.EnchantLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		AppendValueBuilder(database.User_Instance.RepresentLevel);
		AppendValueBuilder(GetCharacterName(database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));
		// Uses the same inventory-then-equipped-parts fallback as the lookup above.
		AppendValueBuilder(GetItemName(database, targetItemUuid, characterUuid));
		AppendValueBuilder(useItemsUuid);
		AppendValueBuilder(useItemsCount);
		AppendValueBuilder(targetItem.Count);
		AppendValueBuilder(useGlod);
		// -1 means the caller has no before value, so the current value fills both the before and
		// after columns. For example, an enhance call passes level -1 and logs the item's level
		// twice.
		AppendValueBuilder((beforeLevel == -1) ? targetItem.ItemLevel : beforeLevel);
		AppendValueBuilder(targetItem.ItemLevel);
		AppendValueBuilder((beforeEnhance == -1) ? targetItem.ITEM_ENHANCE_LEVEL : beforeEnhance);
		AppendValueBuilder(targetItem.ITEM_ENHANCE_LEVEL);
		AppendValueBuilder((beforeGrade == -1) ? targetItem.Template.ItemRank : beforeGrade);
		AppendValueBuilder(targetItem.Template.ItemRank);
		// An empty before option likewise falls back to the current grow option text.
		AppendValueBuilder(string.IsNullOrEmpty(beforeOption) ? GetItemGrow(targetItem) : beforeOption);
		AppendValueBuilder(GetItemGrow(targetItem));
		// Booleans become 1 or 0 in the row.
		AppendValueBuilder(usePrevent);
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
	}

	/// <summary>
	/// 게임로그 - 강화로그 : 레밸업.
	/// </summary>
	public void AddEnchantLog_LevelUp(VirtualDatabase database, string characterUuid, string targetItemUuid, string[] useItemsUuid, int[] useItemsCount, int useGlod, int beforeLevel, string etc = "")
	{
		// Only the level is supplied as a before value. Enhance and rank pass -1 and the option
		// passes empty, so those columns show the current state twice.
		AddEnchantLog(database, eEnchantLogType.LevelUp, characterUuid, targetItemUuid, useItemsUuid, useItemsCount, useGlod, beforeLevel, -1, -1, string.Empty, false, etc);
	}

	/// <summary>
	/// 게임로그 - 강화로그 : 인챈트.
	/// </summary>
	public void AddEnchantLog_Enhance(VirtualDatabase database, string characterUuid, string targetItemUuid, string[] useItemsUuid, int useGlod, int beforeEnhance, bool usePrevent, string etc = "")
	{
		// The consumed-count column is a single 1 here, whatever the number of uuids passed.
		AddEnchantLog(database, eEnchantLogType.Enhance, characterUuid, targetItemUuid, useItemsUuid, new int[]{ 1 }, useGlod, -1, beforeEnhance, -1, string.Empty, usePrevent, etc);
	}

	/// <summary>
	/// 게임로그 - 강화로그 : 그레이드.
	/// </summary>
	public void AddEnchantLog_RankUp(VirtualDatabase database, string characterUuid, string targetItemUuid, string[] useItemsUuid, int[] useItemsCount, int useGlod, int beforeLevel, string beforeOption, string etc = "")
	{
		// Rank-up supplies level and option but passes -1 for the before rank, so both rank
		// columns hold the item's current rank.
		AddEnchantLog(database, eEnchantLogType.RankUp, characterUuid, targetItemUuid, useItemsUuid, useItemsCount, useGlod, beforeLevel, -1, -1, beforeOption, false, etc);
	}

	/// <summary>
	/// 게임로그 - 강화로그 : 옵션 변경.
	/// </summary>
	public void AddEnchantLog_OptionChange(VirtualDatabase database, string characterUuid, string targetItemUuid, string[] useItemsUuid, string beforeOption, string etc = "")
	{
		// No gold and a single count of 1 are logged; only the before option is supplied.
		AddEnchantLog(database, eEnchantLogType.OptionChange, characterUuid, targetItemUuid, useItemsUuid, new int[] { 1 }, 0, -1, -1, -1, beforeOption, false, etc);
	}

	// 강화로그 : 옵션 값 변경.
	public void AddEnchantLog_OptionValueChange(VirtualDatabase database, string characterUuid, string targetItemUuid, string useItemUuid, int useItemCount, string beforeOption, string etc = "")
	{
		// The single material is wrapped into one-element uuid and count arrays to fit the shared
		// column layout.
		AddEnchantLog(database, eEnchantLogType.OptionValueChange, characterUuid, targetItemUuid, new string[] { useItemUuid }, new int[] { useItemCount }, 0, -1, -1, -1, beforeOption, false, etc);
	}

	/// <summary>
	/// 게임로그 - 영웅 스킬 로그.
	/// </summary>
	public void AddHeroLog(VirtualDatabase database, eHeroLogType logType, string skillUuid, int beforeSkillLevel, long getExp = 0L, string etc = "")
	{
		if (null == database)
		{
			return;
		}

		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.HeroLog);
		if (builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.HeroLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		AppendValueBuilder(database.User_Instance.RepresentLevel);
		AppendValueBuilder(GetCharacterName(database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));
		// Skill name and level are resolved against the selected character, so a skill of another
		// character logs empty and 0.
		AppendValueBuilder(GetHeroSkillName(database, database.User_Instance.SelectTreeIndex, skillUuid));
		AppendValueBuilder(beforeSkillLevel);
		// Skill init logs 0 as the level after. Other types read the current level, which is 0
		// when the character or skill tree entry is missing.
		AppendValueBuilder((logType == eHeroLogType.SkillInit) ? 0 : GetHeroSkillLevel(database, database.User_Instance.SelectTreeIndex, skillUuid));
		// Maximum minus used points for the selected tree, taken at logging time.
		AppendValueBuilder(database.GetMaxSkillTreePoint(database.User_Instance.SelectTreeIndex) - database.GetUsedSkillTreePoint(database.User_Instance.SelectTreeIndex));		// 남은 스킬포인트.
		AppendValueBuilder(getExp);
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
	}

	/// <summary>
	/// 게임로그 - 마스터 로그.
	/// </summary>
	public void AddMasterLog(VirtualDatabase database, eMasterLogType logType, CharacterInstanceData masterData, eMasterLogReasonCode reasonCode, int beforeGrade, long getExp, int beforeLevel, int beforeSLevel
		, int useGold = 0, int useSoulStone = 0, ItemInstanceInfo soulStoneItem = null, string[] essenceName = null, int[] useEssence = null, int[] afterEssence = null, string[] potion = null, int[] usePotion = null, int[] afterPotion = null, long getPotionExp = 0
		, SkillInstanceData skillInstanceData = null, int skillLevelUp = 0, string etc = "")
	{
		if(null == database)
		{
			return;
		}

		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.MasterLog);
		if(builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.MasterLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		// Master rows describe masterData's tree rather than the selected character, and have no
		// representative level column.
		AppendValueBuilder(GetCharacterName(masterData.TreeIndex));
		AppendValueBuilder((int)reasonCode);
		AppendValueBuilder(beforeGrade);
		AppendValueBuilder(masterData.Rank);
		AppendValueBuilder(getExp);
		AppendValueBuilder(beforeLevel);
		AppendValueBuilder(masterData.LEVEL);
		AppendValueBuilder(beforeSLevel);
		AppendValueBuilder(masterData.AwakeningRank);
		AppendValueBuilder(useGold);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY));
		AppendValueBuilder(useSoulStone);
		// A null soul stone item logs 0 as the remaining count.
		AppendValueBuilder((soulStoneItem == null) ? 0 : soulStoneItem.Count);
		AppendValueBuilder(essenceName);
		AppendValueBuilder(useEssence);
		AppendValueBuilder(afterEssence);
		AppendValueBuilder(potion);
		AppendValueBuilder(usePotion);
		AppendValueBuilder(afterPotion);
		AppendValueBuilder(getPotionExp);
		AppendValueBuilder(masterData.EXP);
		// With no skill instance the uuid is empty, so GetSkillName returns an empty name and the
		// level column below gets 0.
		AppendValueBuilder(GetSkillName(database, masterData.TreeIndex, (skillInstanceData == null) ? string.Empty : skillInstanceData.UUID));
		AppendValueBuilder(skillLevelUp);
		AppendValueBuilder((skillInstanceData == null) ? 0 : skillInstanceData.SKILL_LEVEL);
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
	}

	/// <summary>
	/// 게임로그 - 스토리 로그.
	/// </summary>
	public void AddStageStart(VirtualDatabase database, StageBaseTemplateData stageTemplate, int useAP, string etc = "")
	{
	}

	// 스테이지 진입시, 스테이지 보상으로 얻을 아이템들 획득정보.
	void GetStageRewardItems(SimpleJSON.JSONObject stageRewardDic, SimpleJSON.JSONObject goblinKilledRewardDic, out string[] getItems, out int[] getItemsCount, out int[] getItemsRank, ref int getGold)
	{
		// The outputs stay null when the stage reward is null or empty, even if a goblin reward
		// was given. Otherwise they are arrays, possibly empty.
		getItems = null;
		getItemsCount = null;
		getItemsRank = null;

		if (null == stageRewardDic ||
			stageRewardDic.Count == 0)
		{
			return;
		}

		// The three lists are borrowed from RecycledObjectPool and go back when each using block
		// ends. That is why their contents are copied out with ToArray before returning.
		using (ContainerObject<List<string>> listOne = RecycledObjectPool.GetContainer<List<string>>())
		{
			using (ContainerObject<List<int>> listTwo = RecycledObjectPool.GetContainer<List<int>>())
			{
				using (ContainerObject<List<int>> listthree = RecycledObjectPool.GetContainer<List<int>>())
				{
					List<string> itemNameList = (List<string>)listOne;
					List<int> itemCountList = (List<int>)listTwo;
					List<int> itemRankList = (List<int>)listthree;

					GetRewardInfo(stageRewardDic, itemNameList, itemCountList, itemRankList, ref getGold);

					if (goblinKilledRewardDic != null)
					{
						// Goblin rewards are appended after the stage rewards into the same lists,
						// and their gold adds to the same running total.
						GetRewardInfo(goblinKilledRewardDic, itemNameList, itemCountList, itemRankList, ref getGold);
					}

					getItems = itemNameList.ToArray();
					getItemsCount = itemCountList.ToArray();
					getItemsRank = itemRankList.ToArray();
				}
			}
		}
	}

	/// <summary>
	/// Appends each reward in rewardDic to the three lists, which stay index-aligned because every
	/// accepted reward adds to all three at once. Gold rewards are added to getGold instead of
	/// being listed. Keys other than ITEM and ITEM_INFO are ignored.
	/// </summary>
	void GetRewardInfo(SimpleJSON.JSONObject rewardDic, List<string> itemNameList, List<int> itemCountList, List<int> itemRankList, ref int getGold)
	{
		if (null == rewardDic ||
			rewardDic.Count == 0 ||
			null == itemNameList ||
			null == itemCountList ||
			null == itemRankList)
		{
			return;
		}

		// 보상 타입에 따라.
		foreach (var pair in rewardDic)
		{
			// Each reward type maps to a JSON array; a value that is not an array, or is empty, is
			// skipped.
			SimpleJSON.JSONArray tempArray = pair.Value.AsArray;
			if (null == tempArray ||
				tempArray.Count == 0)
			{
				continue;
			}

			switch (pair.Key)
			{
				// 일반적인 아이템 보상.
				case "ITEM":
					{
						int arrayCount = tempArray.Count;
						for (int i = 0; i < arrayCount; ++i)
						{
							int templateId = 0;
							int rewardCount = 0;
							// Entries that fail to decode into a template id and count are
							// skipped.
							if (HavanaGlobal.DeserializePackageItemData(tempArray[i], out templateId, out rewardCount) == false)
							{
								continue;
							}

							BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(templateId);
							// Equipment is taken only from ITEM_INFO entries, so equip templates
							// under ITEM are skipped.
							if (itemTemplate == null ||
								itemTemplate.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP)
							{
								continue;
							}

							// Gold is summed rather than listed. For example, two ITEM entries of
							// 100 and 50 gold add 150 to getGold and nothing to the lists.
							if (itemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY)
							{
								getGold += rewardCount;
								continue;
							}

							string itemName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.NAME));
							// Rewards whose localized name is empty or whose count is 0 are
							// dropped.
							if (string.IsNullOrEmpty(itemName) ||
								rewardCount == 0)
							{
								continue;
							}

							itemNameList.Add(itemName);
							itemCountList.Add(rewardCount);
							itemRankList.Add(itemTemplate.ItemRank);
						}
					}
					break;
				// 강화된 아이템 보상.
				case "ITEM_INFO":
					{
						int arrayCount = tempArray.Count;
						for (int i = 0; i < arrayCount; ++i)
						{
							SimpleJSON.JSONObject itemInfoJson = tempArray[i].AsObject;
							// ITEM_INFO entries are full item instances. Only equipment is kept,
							// with the count taken from the instance.
							ItemInstanceInfo itemIns = ItemInstanceInfo.ParseToInstance(itemInfoJson);
							if (itemIns == null ||
								itemIns.Template == null ||
								itemIns.Template.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP)
							{
								continue;
							}

							string itemName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemIns.Template, eItemInfoDataType.NAME));
							int rewardCount = itemIns.Count;
							if (string.IsNullOrEmpty(itemName) ||
								rewardCount == 0)
							{
								continue;
							}

							itemNameList.Add(itemName);
							itemCountList.Add(rewardCount);
							itemRankList.Add(itemIns.Template.ItemRank);
						}
					}
					break;
			}
		}
	}

	/// <summary>
	/// 게임로그 - 스토리 로그.
	/// </summary>
	public void AddStageEnd(VirtualDatabase database, StageBaseTemplateData stageTemplate, long getHExp, bool result, int star, SimpleJSON.JSONObject stageRewardDic, SimpleJSON.JSONObject goblinKilledRewardDic = null, StageBaseTemplateData emergenceTemplate = null, string etc = "")
	{
		if (null == database ||
			stageTemplate == null)
		{
			return;
		}
	}
	#endregion
}
