/*
 * Logs world boss stage and infinity runs. The start and end methods choose the sub-type from the
 * stage's EPISODE_ID and skip any other episode. The end path turns reward JSON into arrays and a
 * gold total. _AddWBossLog writes the shared columns, reading waves and remaining boss HP from the
 * player's world boss state.
 */
using System;

public partial class GameLogManager
{
	#region Public 함수
	/// <summary>
	/// 게임로그 - 월드보스 로그.
	/// </summary>
	void _AddWBossLog(VirtualDatabase database, eWBossLogType logType
		, StageBaseTemplateData stageTemplate, int getGold, string[] getItemsName, int[] getItemsAmount, int[] itemsGrade, string etc = "")
	{
		if (null == database ||
			stageTemplate == null)
		{
			return;
		}

		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.WBossLog);
		if (builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.WBossLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		AppendValueBuilder(database.User_Instance.RepresentLevel);
		AppendValueBuilder(GetCharacterName(database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));
		BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS);
		// The column is the template's MaxCount minus the current count of the world boss wealth
		// item, e.g. 5 - 3 = 2. It is 0 when the template is missing.
		AppendValueBuilder((template == null) ? 0 : (template.MaxCount - GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS)));
		AppendValueBuilder(stageTemplate.STAGE_ID);
		// The boss name comes from the UI info's season 1 field, whatever the stage.
		AppendValueBuilder(BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_SEASON_1_BOSS_NAME);
		AppendValueBuilder(database.WorldBoss_Instance_Manager.WAVES);
		// Waves and remaining HP percent are read at call time, so the row holds whatever the
		// world boss state is when the log call happens.
		AppendValueBuilder(database.WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER);
		AppendValueBuilder(getGold);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY));
		AppendValueBuilder(getItemsName);
		AppendValueBuilder(getItemsAmount);
		AppendValueBuilder(itemsGrade);
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
	}

	/// <summary>
	/// 게임로그 - 월드보스 시작.
	/// </summary>
	public void AddWBossStart(VirtualDatabase database, StageBaseTemplateData stageTemplate, string etc = "")
	{
		if (null == database ||
			stageTemplate == null)
		{
			return;
		}

		eWBossLogType logType = eWBossLogType.None;
		// Episode 2 is logged as a stage run and episode 1 as infinity; any other episode returns
		// without a row.
		switch (stageTemplate.EPISODE_ID)
		{
			case 2: logType = eWBossLogType.StageStart; break;
			case 1: logType = eWBossLogType.InfinityStart; break;
			default: return;
		}

		// Start rows carry no gold or items.
		_AddWBossLog(database, logType, stageTemplate, 0, null, null, null, etc);
	}

	/// <summary>
	/// 게임로그 - 월드보스 끝.
	/// </summary>
	public void AddWBossEnd(VirtualDatabase database, StageBaseTemplateData stageTemplate, SimpleJSON.JSONObject stageRewardDic, string etc = "")
	{
		if (null == database ||
			stageTemplate == null)
		{
			return;
		}

		eWBossLogType logType = eWBossLogType.None;
		switch (stageTemplate.EPISODE_ID)
		{
			case 2: logType = eWBossLogType.StageEnd; break;
			case 1: logType = eWBossLogType.InfinityEnd; break;
			default: return;
		}

		string[] getItemsName = null;
		int[] getItemsCount = null;
		int[] getItemsGrade = null;
		// Only gold rewards from stageRewardDic count toward getGold; there is no goblin reward
		// here.
		int getGold = 0;
		GetStageRewardItems(stageRewardDic, null, out getItemsName, out getItemsCount, out getItemsGrade, ref getGold);

		_AddWBossLog(database, logType, stageTemplate, getGold, getItemsName, getItemsCount, getItemsGrade, etc);
	}
	#endregion
}
