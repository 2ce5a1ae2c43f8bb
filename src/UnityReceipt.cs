using System;
using SimpleJSON;

/// <summary>
/// A receipt as the store plug-in gives it for a product:
/// {"Store":"GooglePlay"|"AppleAppStore","TransactionID":"...","Payload":"..."}. Google Play's
/// payload is itself JSON, {"json":"&lt;purchase data&gt;","signature":"..."}, whose purchase data
/// holds productId and purchaseToken; the App Store's payload is the receipt data itself. Taken
/// from RecycledObjectPool and given back by Dispose.
/// </summary>
public class UnityReceipt : IDisposable
{
	private InAppPurchaseInfoDataSet.eProductMarketType m_marketType;
	private string m_transactionID = string.Empty;
	private string m_payload = string.Empty;
	private string m_productId = string.Empty;
	private string m_purchaseToken = string.Empty;

	/// <summary>
	/// False for anything that is not a receipt of a known store with a transaction and a payload
	/// (and, for Google Play, a product and a purchase token).
	/// </summary>
	public bool Parse(string receiptString)
	{
		Clear();

		if (string.IsNullOrEmpty(receiptString))
			return false;

		JSONObject dicReceipt = JSON.Parse(receiptString) as JSONObject;
		if (dicReceipt == null)
			return false;

		string store = JSONDataStruct.GetDataString(dicReceipt, "Store");
		if (store == InAppPurchaseInfoDataSet.eProductMarketType.GooglePlay.ToString())
			m_marketType = InAppPurchaseInfoDataSet.eProductMarketType.GooglePlay;
		else if (store == InAppPurchaseInfoDataSet.eProductMarketType.AppleAppStore.ToString())
			m_marketType = InAppPurchaseInfoDataSet.eProductMarketType.AppleAppStore;
		else
			return false;

		m_transactionID = JSONDataStruct.GetDataString(dicReceipt, "TransactionID");
		m_payload = JSONDataStruct.GetDataString(dicReceipt, "Payload");
		if (string.IsNullOrEmpty(m_transactionID) || string.IsNullOrEmpty(m_payload))
			return false;

		if (m_marketType == InAppPurchaseInfoDataSet.eProductMarketType.GooglePlay)
		{
			JSONObject dicPayload = JSON.Parse(m_payload) as JSONObject;
			JSONObject dicPurchase = dicPayload == null ? null : JSON.Parse(JSONDataStruct.GetDataString(dicPayload, "json")) as JSONObject;
			if (dicPurchase == null)
				return false;

			m_productId = JSONDataStruct.GetDataString(dicPurchase, "productId");
			m_purchaseToken = JSONDataStruct.GetDataString(dicPurchase, "purchaseToken");
			if (string.IsNullOrEmpty(m_productId) || string.IsNullOrEmpty(m_purchaseToken))
				return false;
		}

		return true;
	}

	/// <summary>The parsed receipt as validation data, taken from the pool; the caller disposes it.</summary>
	public ReceiptValidationData GetValidationData()
	{
		ReceiptValidationData validationData = RecycledObjectPool.GetData<ReceiptValidationData>();
		validationData.Clear();
		validationData.MarketType = m_marketType;
		validationData.UniqueKey = m_transactionID;

		if (m_marketType == InAppPurchaseInfoDataSet.eProductMarketType.GooglePlay)
		{
			validationData.PayloadData["productId"] = m_productId;
			validationData.PayloadData["purchaseToken"] = m_purchaseToken;
		}
		else
		{
			validationData.PayloadData["receiptData"] = m_payload;
		}

		return validationData;
	}

	public void Clear()
	{
		m_marketType = InAppPurchaseInfoDataSet.eProductMarketType.None;
		m_transactionID = string.Empty;
		m_payload = string.Empty;
		m_productId = string.Empty;
		m_purchaseToken = string.Empty;
	}

	public void Dispose()
	{
		Clear();
		RecycledObjectPool.ReleaseData(this);
	}
}
