/*
 * Writes one purchase row per call: the common player columns, then purchase time, the store as
 * its numeric value, order id, product and price. The row is queued on the player's shard for the
 * next batch insert. It returns without a row when the database is null or the shard has no query
 * builder.
 */
using UnityEngine;
using System;

public partial class GameLogManager
{
	#region Public 함수
	/// <summary>
	/// 게임로그 - 결재 로그.
	/// </summary>
	public void AddBillingLog(VirtualDatabase database
		, eBillingLogType logType, DateTime purchaseDate, eBillingLogStore store, string orderID, string product, string price
		, string etc = "")
	{
		if (null == database)
		{
			return;
		}

		GameLogQueryStringBuilder builder = GetQueryStringBuilder(database.AccountInfo.DatabaseIndex, eGameLogType.BillingLog);
		if (builder == null)
		{
			return;
		}

		BeginAppendValueBuilder();
		AppendValueBuilder(DateTime.Now);
		AppendValueBuilder(GetLogType(eGameLogType.BillingLog, (int)logType));
		AppendValueBuilder(database.AccountInfo.PlayerId);
		AppendValueBuilder(database.AccountInfo.NickName);
		AppendValueBuilder(database.User_Instance.RepresentLevel);
		AppendValueBuilder(GetCharacterName(database.User_Instance.SelectTreeIndex));
		AppendValueBuilder(GetCharacterLevel(database, database.User_Instance.SelectTreeIndex));
		// Formatted by the DateTime overload with four fractional-second digits, the same as the
		// row time.
		AppendValueBuilder(purchaseDate);
		AppendValueBuilder((int)store);
		AppendValueBuilder(orderID);
		AppendValueBuilder(product);
		AppendValueBuilder(price);
		AppendValueBuilder(etc);

		var value = EndAppendValueBuilder();
		builder.AddValue(value);
	}
	#endregion
}
