using System;
using System.Collections;

/// <summary>
/// Receipt checks against the stores. The stores are a billing service this build has no access
/// to, so every receipt is refused: onComplete hears false, no order id and no purchase time.
/// </summary>
public static class ValidatorUtils
{
	public static IEnumerator ValidateGoogleReceipt(ReceiptValidationData rValData, string receipt, Action<bool, string, long, ReceiptValidationData> onComplete)
	{
		return Refuse(rValData, null, "INAPP_F_google_unavailable", onComplete);
	}

	public static IEnumerator ValidateAppleAppStore(ReceiptValidationData rValData, Action<string> tracelogFunc, Action<bool, string, long, ReceiptValidationData> onComplete)
	{
		return Refuse(rValData, tracelogFunc, "INAPP_F_apple_unavailable", onComplete);
	}

	static IEnumerator Refuse(ReceiptValidationData rValData, Action<string> tracelogFunc, string trace, Action<bool, string, long, ReceiptValidationData> onComplete)
	{
		if (tracelogFunc != null)
		{
			tracelogFunc(trace);
		}

		if (onComplete != null)
		{
			onComplete(false, null, 0, rValData);
		}
		else if (rValData != null)
		{
			rValData.Dispose();
		}

		yield break;
	}
}
