/*
 * Logs one quest row per mission event: the common player columns, the mission data id and the
 * mission category derived from the instance's INFO_TYPE. Calls with a null database or mission
 * instance write nothing.
 */
using System;

public partial class GameLogManager
{
	#region Public 함수
	/// <summary>
	/// 게임로그 - 퀘스트 로그.
	/// </summary>
	public void AddQuestLog(VirtualDatabase database, eQuestLogType logType, MissionInstanceData instanceData, string etc = "")
	{
		if (null == database ||
			instanceData == null)
		{
			return;
		}

		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.QuestLog);
		if (builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.QuestLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		AppendValueBuilder(database.User_Instance.RepresentLevel);
		AppendValueBuilder(GetCharacterName(database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(instanceData.MISSION_DATA_ID);
		// INFO_TYPE is cast to eMissionInfoType and grouped by GetMissionType; unmapped types log
		// None.
		AppendValueBuilder((int)GetMissionType((eMissionInfoType)instanceData.INFO_TYPE));
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
	}
	#endregion
}
