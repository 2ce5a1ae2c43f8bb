/*
 * Logs story stage entry, completion and revival. The public methods accept only STAGE_TYPE_NORMAL
 * stages, so other stage types produce no story rows. Each fills the arguments of _AddStoryLog
 * that apply to its event, with zeros and nulls for the rest. The end path merges stage and goblin
 * rewards into name, count and rank arrays and a gold total. An optional emergence template adds a
 * raid boss name and episode.
 */
using System;
using System.Text;
using UnityEngine;

public partial class GameLogManager
{
	#region Public 함수

	/// <summary>
	/// 게임로그 - 스토리 로그.
	/// </summary>
	void _AddStoryLog(VirtualDatabase database, eStoryLogType logType, StageBaseTemplateData stageTemplate
		, long getHExp, int useAP, bool result, int star, int getGold, string[] getItem, int[] getItemCount, int[] itemGrade, int resurrection, int useCrystal
		, StageBaseTemplateData emergenceTemplate = null, string etc = "")
	{
		if (null == database ||
			stageTemplate == null)
		{
			return;
		}

		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.StoryLog);
		if(builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.StoryLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		AppendValueBuilder(database.User_Instance.RepresentLevel);
		AppendValueBuilder(GetCharacterName(database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));			// stage_level
		AppendValueBuilder(getHExp);
		AppendValueBuilder(GetCharacterExp(database, database.User_Instance.SelectTreeIndex));
		// The level is written again after the experience columns.
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(useAP);
		// The cost balance follows the stage's COST_TYPE: the template id is resolved to its
		// wealth sub-type, and a missing template counts sub-type 0.
		BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(stageTemplate.COST_TYPE);
		AppendValueBuilder(GetItemCount(database, (itemTemplate == null) ? 0 : itemTemplate.ItemSubType));
		AppendValueBuilder(stageTemplate.GRADE_ID);
		AppendValueBuilder(stageTemplate.EPISODE_ID);
		AppendValueBuilder(stageTemplate.STAGE_ID);
		AppendValueBuilder(result);
		AppendValueBuilder(star);
		AppendValueBuilder(getGold);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY));
		AppendValueBuilder(getItem);
		AppendValueBuilder(getItemCount);
		AppendValueBuilder(itemGrade);
		AppendValueBuilder(resurrection);
		AppendValueBuilder(useCrystal);
		// The crystal balance is written on every story row, not only on revivals.
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH));

		// Without an emergence template, the boss name is empty and the episode below is 0. With
		// one, the localized boss key is a format pattern whose {0} receives the emergence
		// episode.
		if(emergenceTemplate == null)
		{
			AppendValueBuilder(string.Empty);
		}
		else
		{
			string nameKeyString = BaseManager<EmergenceRaid_Manager>.Instance.GetBossLevelAndName(emergenceTemplate.STAGE_ID);
			string nameString = string.Format(BaseManager<StringTable>.Instance.GetString(nameKeyString), emergenceTemplate.EPISODE_ID);
			AppendValueBuilder(nameString);
		}

		if(emergenceTemplate == null)
		{
			AppendValueBuilder(0);
		}
		else
		{
			AppendValueBuilder(emergenceTemplate.EPISODE_ID);
		}
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
	}

	/// <summary>
	/// 게임로그 - 스토리 시작.
	/// </summary>
	public void AddStoryStart(VirtualDatabase database, StageBaseTemplateData stageTemplate, int useAP, string etc = "")
	{
		if (null == database ||
			stageTemplate == null ||
			stageTemplate.STAGE_TYPE != eStageTemplateTypeData.STAGE_TYPE_NORMAL)
		{
			return;
		}

		// Entry logs the AP spent, a false result and no rewards.
		_AddStoryLog(database, eStoryLogType.StoryStart, stageTemplate
			, 0, useAP, false, 0, 0, null, null, null, 0, 0
			, null, etc);
	}

	/// <summary>
	/// 게임로그 - 스토리 끝.
	/// </summary>
	public void AddStoryEnd(VirtualDatabase database, StageBaseTemplateData stageTemplate, long getHExp, bool result, int star, SimpleJSON.JSONObject stageRewardDic, SimpleJSON.JSONObject goblinKilledRewardDic = null, StageBaseTemplateData emergenceTemplate = null, string etc = "")
	{
		if (null == database ||
			stageTemplate == null ||
			stageTemplate.STAGE_TYPE != eStageTemplateTypeData.STAGE_TYPE_NORMAL)
		{
			return;
		}

		string[] getItems = null;
		int[] getItemsCount = null;
		int[] getItemsRank = null;
		// Gold starts at 0 and sums gold rewards from both reward objects. Goblin rewards are
		// ignored when stageRewardDic is null or empty, because GetStageRewardItems returns early.
		int getGold = 0;
		GetStageRewardItems(stageRewardDic, goblinKilledRewardDic, out getItems, out getItemsCount, out getItemsRank, ref getGold);

		// End passes 0 AP, so AP spent appears only on the start row.
		_AddStoryLog(database, eStoryLogType.StoryEnd, stageTemplate
			, getHExp, 0, result, star, getGold, getItems, getItemsCount, getItemsRank, 0, 0
			, emergenceTemplate, etc);
	}

	/// <summary>
	/// 게임로그 - 스토리 부활.
	/// </summary>
	public void AddStoryRevival(VirtualDatabase database, StageBaseTemplateData stageTemplate, int resurrection, int useCrystal, string etc = "")
	{
		if (null == database ||
			stageTemplate == null ||
			stageTemplate.STAGE_TYPE != eStageTemplateTypeData.STAGE_TYPE_NORMAL)
		{
			return;
		}

		// Revival rows carry only the resurrection value and crystals spent; the result is false
		// and there are no rewards.
		_AddStoryLog(database, eStoryLogType.Revival, stageTemplate
			, 0, 0, false, 0, 0, null, null, null, resurrection, useCrystal
			, null, etc);
	}
	#endregion
}
