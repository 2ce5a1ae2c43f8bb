/*
 * Builds the request that writes a purchase log. The constructor attaches a
 * KGResponse_Log_WriteBase to receive the reply, the Set methods add the player id header and the
 * body fields, and GetResponse returns that typed response.
 */
using System.Collections.Generic;
using UnityEngine;
public class SydeRex_Log_WritePurchaseLog : SydeRexBase {
    public enum eMarketType {
        None,
        KakaoGameShop = 1,
        googlePlay = 2,
        appStore = 3,
    }

    public enum eOSType {
        ios, //0
        android, //1
    }

    public SydeRex_Log_WritePurchaseLog() : base(true, false)
        {
            m_response = new KGResponse_Log_WriteBase();
        }
    
    protected override string GetAPIName()
        {
            return "log/writePurchaseLog";
        }
    
    /// <summary>
    /// Rejects a null or empty id without touching PlayerId and returns false.
    /// </summary>
    public bool SetHeaderData(string playerId) {
        if( string.IsNullOrEmpty(playerId) ) { return false; }
        
        PlayerId = playerId;
        
        return true;
    }
    
    public bool SetBodyGameData(int playerLv) {
        // Levels of 1 or below are left out of the body; the method returns true either way.
        if( 1 < playerLv ) { AddBody("playerLv", playerLv); }

        return true;
    }

    public KGResponse_Log_WriteBase GetResponse() {
        // Returns null if m_response holds some other type.
        return m_response as KGResponse_Log_WriteBase;
    }
    
    public bool SetBodyPurchaseData(string currency, double price, string os, string country, eMarketType market, string marketOrderId, string marketProductId, long marketPurchaseTime, Dictionary<string, object> marketPurchaseData, long purchasePt, long purchaseCount, string purchaseToken) {
        if( false == string.IsNullOrEmpty(currency) )        { AddBody("currency", currency); }
        if( false == string.IsNullOrEmpty(os) )              { AddBody("os", os); }

        if( false == string.IsNullOrEmpty(country) )         { AddBody("country", country); }
        // ToString("F") never yields an empty string, so market is always sent: None gives "None",
        // and an unnamed value such as 7 gives "7".
        if( false == string.IsNullOrEmpty(market.ToString("F")) )       { AddBody("market", market.ToString("F")); }
        if( false == string.IsNullOrEmpty(marketOrderId) )   { AddBody("marketOrderId", marketOrderId); }
        if( false == string.IsNullOrEmpty(marketProductId) ) { AddBody("marketProductId", marketProductId); }
        
        // The remaining fields are added without any check, including zero numbers and a null
        // marketPurchaseData.
        AddBody("price", price);
        AddBody("marketPurchaseTime", marketPurchaseTime);
        AddBody("marketPurchaseData", marketPurchaseData);
        
        AddBody("purchasePt", purchasePt);
        AddBody("purchaseCount", purchaseCount);
        
        AddBody("purchaseToken", purchaseToken);        

        return true;
    }
}
