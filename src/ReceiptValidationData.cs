using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// What the game server needs to validate one store purchase: the store it came from, the key
/// that tells it apart from every other purchase (a receipt already saved under that key was
/// used), and the store's own fields (Google Play: productId and purchaseToken; App Store:
/// receiptData). UnityReceipt.GetValidationData hands one out from RecycledObjectPool; whoever
/// holds it last disposes it, which gives it back to the pool.
/// </summary>
public class ReceiptValidationData : IDisposable
{
	private Dictionary<string, object> m_dicPayloadData = new Dictionary<string, object>();

	public InAppPurchaseInfoDataSet.eProductMarketType MarketType { get; set; }
	public string UniqueKey { get; set; }
	public Dictionary<string, object> PayloadData { get { return m_dicPayloadData; } }

	public JSONObject ToDictionary()
	{
		JSONObject dicData = JSONDataStruct.MakeDictionary();
		dicData.Add("MARKET_TYPE", (int)MarketType);
		dicData.Add("UNIQUE_KEY", UniqueKey);

		JSONObject dicPayload = JSONDataStruct.MakeDictionary();
		foreach (KeyValuePair<string, object> pair in m_dicPayloadData)
		{
			dicPayload.Add(pair.Key, Convert.ToString(pair.Value));
		}
		dicData.Add("PAYLOAD", dicPayload);

		return dicData;
	}

	public void Clear()
	{
		MarketType = InAppPurchaseInfoDataSet.eProductMarketType.None;
		UniqueKey = string.Empty;
		m_dicPayloadData.Clear();
	}

	public void Dispose()
	{
		Clear();
		RecycledObjectPool.ReleaseData(this);
	}
}
