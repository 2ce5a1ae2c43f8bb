using System.Collections.Generic;

/// <summary>Reports to the attribution service (AppsFlyer) the purchases that PurchaseHelper completes.</summary>
public static class AppsFlyerInit
{
    /// <summary>Sends an "af_purchase" event with the store's product id, its currency and price.</summary>
    public static void TrackInAppPurchase(string currency, string productId, string price)
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("af_currency", currency);
        eventValues.Add("af_content_id", productId);
        eventValues.Add("af_revenue", price);
        AppsFlyer.trackRichEvent("af_purchase", eventValues);
    }
}
