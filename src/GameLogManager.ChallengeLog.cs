/*
 * Logs daily challenge dungeon runs. AddChallengeStart and AddChallengeEnd fill in the arguments
 * that differ between entry and finish. The end path first turns the server reward JSON into name,
 * count and rank arrays through GetStageRewardItems. _AddChallengeLog writes the shared column
 * layout for both. Start rows carry empty arrays, a false result and zero experience and gold.
 */
using System;

public partial class GameLogManager
{
	#region Public 함수
	/// <summary>
	/// 게임로그 - 도전 로그.
	/// </summary>
	void _AddChallengeLog(VirtualDatabase database, eChallengeLogType logType
		, long getHExp, StageBaseTemplateData stageTemplate, int useAP, bool result
		, int getGold, string[] getItemsName, int[] getItemsCount, int[] getItemsGrade, string etc = "")
	{
		if (null == database ||
			stageTemplate == null)
		{
			return;
		}

		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.ChallengeLog);
		if(builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.ChallengeLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		AppendValueBuilder(database.User_Instance.RepresentLevel);
		AppendValueBuilder(GetCharacterName(database.User_Instance.SelectTreeIndex));			// character_name
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));	// character_level
		AppendValueBuilder(getHExp);
		// Current experience is read at logging time and sits beside the gained amount.
		AppendValueBuilder(GetCharacterExp(database, database.User_Instance.SelectTreeIndex));
		// The same character level fills a second column that serves as the dungeon level.
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));	// dungeon_level
		// Goblin, attribute and both infinity stage types map to dungeon types; any other stage
		// type logs None.
		AppendValueBuilder((int)GetDungeonType(stageTemplate));
		AppendValueBuilder(useAP);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST));
		AppendValueBuilder(stageTemplate.GRADE_ID);
		AppendValueBuilder(stageTemplate.EPISODE_ID);
		AppendValueBuilder(stageTemplate.STAGE_ID);
		AppendValueBuilder(result);
		AppendValueBuilder(getGold);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY));
		AppendValueBuilder(getItemsName);
		AppendValueBuilder(getItemsCount);
		AppendValueBuilder(getItemsGrade);
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
	}

	/// <summary>
	/// 게임로그 - 도전 시작.
	/// </summary>
	public void AddChallengeStart(VirtualDatabase database, StageBaseTemplateData stageTemplate, int useAP, string etc = "")
	{
		if (null == database ||
			stageTemplate == null)
		{
			return;
		}

		_AddChallengeLog(database, eChallengeLogType.DungeonStart, 0, stageTemplate, useAP, false, 0, null, null, null, etc);
	}

	/// <summary>
	/// 게임로그 - 도전 끝.
	/// </summary>
	public void AddChallengeEnd(VirtualDatabase database, StageBaseTemplateData stageTemplate, long getHExp, bool result, SimpleJSON.JSONObject stageRewardDic, int goblinGold = 0, string etc = "")
	{
		if (null == database ||
			stageTemplate == null)
		{
			return;
		}

		string[] getItemsName = null;
		int[] getItemsCount = null;
		int[] getItemsGrade = null;
		// Gold starts from goblinGold, and GetStageRewardItems adds gold rewards on top. For
		// example, 500 goblin gold plus a 200-gold ITEM reward logs 700.
		int getGold = goblinGold;
		GetStageRewardItems(stageRewardDic, null, out getItemsName, out getItemsCount, out getItemsGrade, ref getGold);

		// End rows use the stage's own COST_COUNT as the AP spent rather than a caller value.
		_AddChallengeLog(database, eChallengeLogType.DungeonEnd, getHExp, stageTemplate, stageTemplate.COST_COUNT, result, getGold, getItemsName, getItemsCount, getItemsGrade, etc);
	}
	#endregion
}
