/*
 * Holds purchase-related data types and a static registry of shop products. PurchaseLogData stores
 * one purchase's currency, price, country and OS name, and converts them to and from a JSON
 * dictionary using fixed keys. InAppPurchaseInfoDataSet keeps static dictionaries: shop templates
 * by product ID, and per-store product IDs loaded by PrepareMarketDataSet. PrepareMarketDataSet
 * also builds reverse maps from each store's ID back to the JSON key it was listed under.
 * GetUnitedPurchaseID reads those reverse maps, so it returns empty until PrepareMarketDataSet has
 * run.
 */
using System.Collections.Generic;
using SimpleJSON;


public class PublisherMessageInfo
{
    public ePublisherType       PublisherType;
    public object               SrcMessage;
    public string               Title;
    public string               Body;
    public long                 ExpireTime;

    public List<Dictionary<string, object>> ListItemDic;


    public string               PublisherMessageBoxID;
    public string               PublisherMessageID;
    public long                 ReadTime;
    public ePublisherMessageSenderType SenderType;

  
    public ePublisherMessageState MessageState;

    public Dictionary<string, object> MetaData;

    public PublisherMessageInfo()
    {
    }
}
public class PurchaseLogData {
    double          dPrice;
    string          strCurrency     =   string.Empty;
    string          strCountryName  =   string.Empty;
    string          strOsName       =   string.Empty;


    #region GETTER
    public string Currency    { get { return strCurrency; } }
    public string CountryName { get { return strCountryName; } }
    public double Price       { get { return dPrice; } }
    public string OsName      { get { return strOsName; } }

    #endregion
    public PurchaseLogData() {

    }


    public void SetData(string currency, double price, string countryName, string osName)
    {
        strCurrency     =   currency;
        dPrice          =   price;
        strCountryName  =   countryName;
        strOsName       =   osName;
    }


    /// <summary>
    /// Writes the same four keys that Parse reads, so passing this node to Parse restores the same
    /// values.
    /// </summary>
    public JSONNode ToJsonNode()
    {
        JSONNode root = JSONDataStruct.MakeDictionary();
        root["CURRENCY"]    = strCurrency;
        root["DPRICE"]      = dPrice;
        root["COUNTRY"]     = strCountryName;
        root["OS"]          = strOsName;
        return root;
    }

    /// <summary>
    /// Returns false only for a null node; otherwise it overwrites all four fields from the node
    /// and returns true.
    /// </summary>
    public bool Parse(JSONNode jNode)
    {
        if (jNode == null) return false;
        strCurrency     = JSONDataStruct.GetDataString(jNode, "CURRENCY");
        dPrice          = JSONDataStruct.GetDataDouble(jNode, "DPRICE");
        strCountryName  = JSONDataStruct.GetDataString(jNode, "COUNTRY");
        strOsName       = JSONDataStruct.GetDataString(jNode, "OS");
        return true;
    }



}


public static class InAppPurchaseInfoDataSet
{
    public enum eProductMarketType
    {
        None = 0,
        GooglePlay,
        AppleAppStore,
        MAX,
    };



    public class MarketProductId
    {
        public string aOSproduct;
        public string iOSproduct;

        /// <summary>
        /// Keys other than "GooglePlay" and "AppleAppStore" are ignored, and a null object leaves
        /// both IDs null. If a key repeats during iteration, the later value wins.
        /// </summary>
        public MarketProductId(JSONObject jObj)
        {
            if (jObj == null) return;
            foreach (var iterPair in jObj)
            {
                switch (iterPair.Key)
                {
                    case "GooglePlay":
                        // Turning the node value into a string relies on SimpleJSON's implicit
                        // conversion.
                        aOSproduct = iterPair.Value;
                        break;
                    case "AppleAppStore":
                        iOSproduct = iterPair.Value;
                        break;
                }
            }
        }
    }

    private static Dictionary<string, ShopTemplateData>  m_ProductShopTemplateData;
    public static Dictionary<string, ShopTemplateData>  ProductShopTemplateData
    {
        // Created on first access, so callers never receive null.
        get
        {
            if (m_ProductShopTemplateData == null)
                m_ProductShopTemplateData = new Dictionary<string, ShopTemplateData>();
            return m_ProductShopTemplateData;
        }
    }

    public static void AddNewProductID(string productID, ShopTemplateData templateData)
    {
        // Uses indexer assignment, so adding an existing product ID replaces its earlier template
        // instead of throwing.
        ProductShopTemplateData[productID] = templateData;
    }

    /// <summary>
    /// Returns null for an unknown product ID.
    /// </summary>
    public static ShopTemplateData GetShopTemplate(string productID)
    {
        if (ProductShopTemplateData.ContainsKey(productID))
            return ProductShopTemplateData[productID];
        return null;
    }

    private static Dictionary<string, MarketProductId>   m_Product_MarketID;
    public static Dictionary<string, MarketProductId>   ProductMarketID
    {
        get
        {
            if (m_Product_MarketID == null)
                m_Product_MarketID = new Dictionary<string, MarketProductId>();
            return m_Product_MarketID;
        }
    }
    /// <summary>
    /// For each store, maps that store's product ID to the key used in the JSON passed to
    /// PrepareMarketDataSet.
    /// </summary>
    private static Dictionary<eProductMarketType, Dictionary<string, string>>   m_Product_UnitedID;

    /// <summary>
    /// Safe to call more than once: results merge into the existing dictionaries, and repeated keys
    /// are overwritten. A root that is not a JSON object still leaves both store maps created but
    /// empty.
    /// </summary>
    public static void PrepareMarketDataSet(JSONNode root)
    {
        if (m_Product_MarketID == null)
            m_Product_MarketID = new Dictionary<string, MarketProductId>();

        if (m_Product_UnitedID == null)
            m_Product_UnitedID = new Dictionary<eProductMarketType, Dictionary<string, string>>();

        if (m_Product_UnitedID.ContainsKey(eProductMarketType.GooglePlay) == false)
            m_Product_UnitedID[eProductMarketType.GooglePlay] = new Dictionary<string, string>();
        if (m_Product_UnitedID.ContainsKey(eProductMarketType.AppleAppStore) == false)
            m_Product_UnitedID[eProductMarketType.AppleAppStore] = new Dictionary<string, string>();
        var aosIDDictionary = m_Product_UnitedID[eProductMarketType.GooglePlay];
        var iosIDDictionary = m_Product_UnitedID[eProductMarketType.AppleAppStore];
        JSONObject jObj = root as JSONObject;
        if (jObj == null) return;
        foreach (var iterPair in jObj)
        {
            // A value that is not an object becomes null, which produces a MarketProductId whose
            // two IDs are both null.
            JSONObject jsonMarketObj = iterPair.Value as JSONObject;
            MarketProductId marketInfo = new MarketProductId(jsonMarketObj);
            // An empty key is not stored here, but the reverse maps below can still record it. For
            // example, an entry "gem" with GooglePlay set to "g1" stores ProductMarketID["gem"]
            // and maps "g1" to "gem" for GooglePlay.
            if (string.IsNullOrEmpty(iterPair.Key) == false)
            {
                m_Product_MarketID[iterPair.Key] = marketInfo;
            }
            if ( string.IsNullOrEmpty(marketInfo.aOSproduct) == false )
            {
                aosIDDictionary[marketInfo.aOSproduct] = iterPair.Key;
            }
            if ( string.IsNullOrEmpty(marketInfo.iOSproduct) == false )
            {
                iosIDDictionary[marketInfo.iOSproduct] = iterPair.Key;
            }



        }
    }

    /// <summary>
    /// Returns empty in three cases: the maps were never built, the market has no map (None or
    /// MAX), or the store ID is unknown.
    /// </summary>
    public static string GetUnitedPurchaseID( eProductMarketType market , string productID )
    {
        if (m_Product_UnitedID == null) return string.Empty;
        Dictionary<string, string> subDict;
        m_Product_UnitedID.TryGetValue(market, out subDict);
        if (subDict == null) return string.Empty;

        if (subDict.ContainsKey(productID) == false) return string.Empty;
        return subDict[productID];
    }

}
