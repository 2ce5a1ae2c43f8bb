/*
 * Logs emergence raid discovery, entry and completion. The three public methods take episode,
 * stage, boss HP and discoverer from either the stage template or the EmergenceRaidInfo, and pass
 * zeros for what does not apply. The end path also turns the reward JSON into arrays and a gold
 * total. _AddRaidLog writes the one shared column layout and queues the row on the player's shard.
 */
using System;

public partial class GameLogManager
{
	#region Public 함수
	/// <summary>
	/// 게임로그 - 레이드 로그.
	/// </summary>
	void _AddRaidLog(VirtualDatabase database, eRaidLogType logType
		, int episodeId, int stageId, int maxBossHP, int currentBossHP, int useAP
		, long heroGetExp, int getGold, string[] getItemsName, int[] getItemsCount, int[] getItemsGrade, string discovererNickName, string etc = "")
	{
		if (null == database)
		{
			return;
		}

		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.RaidLog);
		if (builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.RaidLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		AppendValueBuilder(database.User_Instance.RepresentLevel);
		AppendValueBuilder(GetCharacterName(database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));			// character_level
		// The boss key from the raid manager is localized and used as a format pattern whose {0}
		// receives episodeId.
		string nameKeyString = BaseManager<EmergenceRaid_Manager>.Instance.GetBossLevelAndName(stageId);
		string nameString = string.Format(BaseManager<StringTable>.Instance.GetString(nameKeyString), episodeId);
		AppendValueBuilder(nameString);
		AppendValueBuilder(episodeId);
		AppendValueBuilder(maxBossHP);
		AppendValueBuilder(currentBossHP);
		AppendValueBuilder(useAP);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST));
		// The character level is written again here, next to the experience columns.
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(heroGetExp);
		// Experience at logging time, beside heroGetExp.
		AppendValueBuilder(GetCharacterExp(database, database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(getGold);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY));
		AppendValueBuilder(discovererNickName);
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
	}

	/// <summary>
	/// 게임로그 - 레이드 발견.
	/// </summary>
	public void AddRaidDiscover(VirtualDatabase database, StageBaseTemplateData stageTemplate, string etc = "")
	{
		if (null == database ||
			stageTemplate == null)
		{
			return;
		}

		// Discovery carries no HP, AP, experience or rewards. The discoverer is the player's own
		// VIEW_NICKNAME.
		_AddRaidLog(database, eRaidLogType.Discover, stageTemplate.EPISODE_ID, stageTemplate.STAGE_ID
			, 0, 0, 0, 0, 0, null, null, null, database.User_Instance.VIEW_NICKNAME, etc);
	}

	/// <summary>
	/// 게임로그 - 레이드 시작.
	/// </summary>
	public void AddRaidStart(VirtualDatabase database, EmergenceRaidInfo emergenceRaidInfo, int useAP, string etc = "")
	{
		if (null == database ||
			emergenceRaidInfo == null)
		{
			return;
		}

		// Entry records boss HP and the AP spent. The discoverer column gets the raid's
		// Discoverer_UUID.
		_AddRaidLog(database, eRaidLogType.RaidStart, emergenceRaidInfo.EpisodeID, emergenceRaidInfo.StageID
			, emergenceRaidInfo.MaxBossHP, emergenceRaidInfo.CurrentBossHP, useAP, 0, 0, null, null, null, emergenceRaidInfo.Discoverer_UUID, etc);
	}

	/// <summary>
	/// 게임로그 - 레이드 끝.
	/// </summary>
	public void AddRaidEnd(VirtualDatabase database, EmergenceRaidInfo emergenceRaidInfo, long getHExp, SimpleJSON.JSONObject stageRewardDic, string etc = "")
	{
		if (null == database ||
			emergenceRaidInfo == null)
		{
			return;
		}

		string[] getItemsName = null;
		int[] getItemsCount = null;
		int[] getItemsGrade = null;
		// Raid gold starts at 0, so only gold rewards from stageRewardDic are counted.
		int getGold = 0;
		GetStageRewardItems(stageRewardDic, null, out getItemsName, out getItemsCount, out getItemsGrade, ref getGold);

		// End passes 0 AP and the HP values held by emergenceRaidInfo at call time.
		_AddRaidLog(database, eRaidLogType.RaidEnd, emergenceRaidInfo.EpisodeID, emergenceRaidInfo.StageID
			, emergenceRaidInfo.MaxBossHP, emergenceRaidInfo.CurrentBossHP, 0, getHExp, getGold, getItemsName, getItemsCount, getItemsGrade, emergenceRaidInfo.Discoverer_UUID, etc);
	}
	#endregion
}
