/*
 * Logs one friend-related row. It holds the player's id, nickname and representative level, the
 * friend state as its numeric value, and the other player's nickname. An empty or null target
 * nickname skips the row, and no character columns are written.
 */
using System;

public partial class GameLogManager
{
	#region Public 함수
	/// <summary>
	/// 게임로그 - 소셜 로그.
	/// </summary>
	public void AddSocialLog(VirtualDatabase database, eSocialLogType logType, eSocialLogStateFriend stateFriend, string targetNickName, string etc = "")
	{
		if (null == database ||
			string.IsNullOrEmpty(targetNickName))
		{
			return;
		}

		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.SocialLog);
		if (builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.SocialLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		AppendValueBuilder(database.User_Instance.RepresentLevel);
		AppendValueBuilder((int)stateFriend);
		AppendValueBuilder(targetNickName);
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
	}
	#endregion
}
