/*
 * Records arena entry and result rows for the game log. AddArenaStart and AddArenaEnd check their
 * arguments and pass fixed ticket or crystal amounts to _AddArenaLog. _AddArenaLog reads
 * everything else from the player's arena state and appends the columns in table order to the
 * shared value buffer. It then queues the row on the shard's query builder. Nothing reaches MySQL
 * here; queued rows are written later by the periodic batch.
 */
using System;

public partial class GameLogManager
{
	#region Public 함수
	// Arena 로그 Internal용.
	void _AddArenaLog(VirtualDatabase database, eArenaLogType logType
		, int useATicket, int getACrystal, string etc = "")
	{
		// Every arena row needs the opponent record from BattleTarget, so a player without loaded
		// arena data or a chosen target produces no row at all.
		if (null == database ||
			database.Arena_Instance_Manager == null ||
			database.Arena_Instance_Manager.ArenaData == null ||
			database.Arena_Instance_Manager.BattleTarget == null ||
			database.Arena_Instance_Manager.BattleTarget.ArenaInfo == null)
		{
			return;
		}

		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.ArenaLog);
		if (builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.ArenaLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		AppendValueBuilder(database.User_Instance.RepresentLevel);
		AppendValueBuilder(GetCharacterName(database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(useATicket);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_TICKET));
		// Start rows leave the result empty. End rows read the latest battle and write "win" only
		// for SUCCESS and "lose" for every other result.
		AppendValueBuilder((logType == eArenaLogType.ArenaStart) ? string.Empty : ((database.Arena_Instance_Manager.RecentBattleHistory.SelfData.BattleResult == eArenaBattleResult.SUCCESS) ? "win" : "lose"));	// arena_result
		AppendValueBuilder(database.Arena_Instance_Manager.ArenaData.WinCount);
		AppendValueBuilder(database.Arena_Instance_Manager.ArenaData.LoseCount);
		// The score change is 0 on start rows and comes from the latest battle on end rows.
		AppendValueBuilder((logType == eArenaLogType.ArenaStart) ? 0 : database.Arena_Instance_Manager.RecentBattleHistory.ChangedArenaScore);
		AppendValueBuilder(database.Arena_Instance_Manager.ArenaData.ArenaScore);		// my_score
		AppendValueBuilder(getACrystal);
		AppendValueBuilder(GetItemCount(database, eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL));
		// At start the opponent is the pending target; at the end it is the enemy recorded in the
		// latest battle.
		AppendValueBuilder((logType == eArenaLogType.ArenaStart) ? database.Arena_Instance_Manager.BattleTarget.ArenaInfo.UserNickName/*arena_opponent*/ : database.Arena_Instance_Manager.RecentBattleHistory.EnemyData.ArenaInfo.UserNickName/*arena_opponent*/);
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
    }

	/// <summary>
	/// 게임로그 - 아레나 시작.
	/// </summary>
	public void AddArenaStart(VirtualDatabase database, StageBaseTemplateData arenaStageTemplate, string etc = "")
	{
		if (null == database ||
			arenaStageTemplate == null)
		{
			return;
		}

		// Start records the stage's COST_COUNT as tickets used and no crystals gained.
		_AddArenaLog(database, eArenaLogType.ArenaStart, arenaStageTemplate.COST_COUNT, 0, etc);
	}

	/// <summary>
	/// 게임로그 - 아레나 끝.
	/// </summary>
	public void AddArenaEnd(VirtualDatabase database, StageBaseTemplateData arenaStageTemplate, int getACrystal, string etc = "")
	{
		if (null == database ||
			arenaStageTemplate == null)
		{
			return;
		}

		// End reports zero tickets used and passes only the crystals earned.
		_AddArenaLog(database, eArenaLogType.ArenaEnd, 0, getACrystal, etc);
	}
	#endregion
}
