/*
 * Logs one mail row per call. It holds the common player columns, the mail subject, the item name
 * from itemTemplateId, and the item uuid and amount. The uuid column is empty when the caller
 * leaves it out.
 */
using System;

public partial class GameLogManager
{
	#region Public 함수
	/// <summary>
	/// 게임로그 - 우편 로그.
	/// </summary>
	public void AddMailLog(VirtualDatabase database, eMailLogType logType, string mailSubject, int itemTemplateId, int itemAmount, string itemUuid = "", string etc = "")
	{
		if (null == database)
		{
			return;
		}

		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.MailLog);
		if (builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.MailLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		AppendValueBuilder(database.User_Instance.RepresentLevel);
		AppendValueBuilder(GetCharacterName(database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(mailSubject);
		// The name is looked up by template id through the item and string tables, so it does not
		// depend on the item being in the inventory.
		AppendValueBuilder(BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplateId, eItemInfoDataType.NAME)));
		AppendValueBuilder(itemUuid);
		AppendValueBuilder(itemAmount);
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
	}
	#endregion
}
