/*
 * Builds the game's shop configuration from JSON and models each shop slot a player holds.
 * ShopDataManager.Init hands LoadJsonToFile to LoadDataFile as the handler for the SHOP_DATA file.
 * LoadJsonToFile sends each recognised section to its loader, which fills the page, view-list,
 * event and secret-shop tables. Badge templates load from a separate asset, and only when not in
 * server mode. Lookups then read these tables, and GetNextInitTime works out reset times from each
 * page's sorted hour list. ShopInstanceData is a per-slot record that round-trips through JSON
 * under the same key names in ToDictionary and Parse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SimpleJSON;


/// <summary>
/// One shop page's settings, as filled by LoadShopData or LoadShopViewList; callers read the public
/// fields directly.
/// </summary>
public class stShopData
{
	public eShopPageType	SHOP_PAGE_TYPE;
	/// <summary>
	/// Hours of the day at which the page resets. The loaders sort it ascending, which
	/// GetNextInitTime depends on when it picks the first hour later than the current one.
	/// </summary>
	public List<int>		LIST_INIT_HOUR;
	public List<string>		LIST_STATIC_PACKAGE_ID;
	public List<string>		LIST_DYNAMIC_PACKAGE_ID;
	
	public int				SLOT_COUNT;

	public int				RESET_COST_ID;
	public int				RESET_COST_COUNT;
	public int				RESET_ITEM_ID;
	public string			RESET_TIME_TOOLTIP;
	public string			RESET_POPUP_TOOLTIP;

	public int				IS_HIDE;
	public int				SHOP_TYPE;
	public int				SHOP_VIEW_TYPE;

	/// <summary>
	/// With these defaults a page that has no START_DATE or END_DATE is always inside its window,
	/// so IsValidTime returns true. View-list entries never set the dates, so they always keep
	/// these defaults.
	/// </summary>
	public DateTime SHOP_START_DATE = DateTime.MinValue;
	public DateTime SHOP_END_DATE = DateTime.MaxValue;

	/// <summary>
	/// Returns the reset item template's MaxCount, or -1 when no reset item is set (id 0) or
	/// ItemManager has no template for that id.
	/// </summary>
	public int GetMaxResetCount()
	{
		if (RESET_ITEM_ID == 0)
			return -1;

		BaseItemTemplate templateData = BaseManager<ItemManager>.Instance.GetItemTemplate(RESET_ITEM_ID);
		if (templateData == null)
			return -1;

		return templateData.MaxCount;
	}

	public bool IsHideShopData()
	{
		return IS_HIDE == 1 || IS_HIDE == 4;//1.숨김 4.검수용 숨김
	}

	/// <summary>
	/// Valid when start &lt;= now &lt;= end, both ends inclusive, compared against local
	/// DateTime.Now in ticks.
	/// </summary>
	public bool IsValidTime()
	{
		if (SHOP_START_DATE.Ticks > DateTime.Now.Ticks)
			return false;
		if(DateTime.Now.Ticks > SHOP_END_DATE.Ticks)
			return false;

		return true;
	}
}

/// <summary>
/// One shop event banner; LoadShopEvent fills it and keys it by Key, which is parsed from the JSON
/// property name.
/// </summary>
public class ShopEventData
{
	public int Key;
	public string IMAGE_NAME;
	public string SHOP_CONNECT;
}


/// <summary>
/// Settings for the random secret shop, filled once from the first element of SECRET_SHOP_SETTINGS.
/// Slot i's package, draw weight and purchase cost are read through the index-based getters below.
/// </summary>
public class SecretShopSettingData
{
	private int m_TicketID;
	private int m_TicketCost;

	private List<string> m_SlotPackageID;
	private List<int> m_SlotRateWeight;

	private int m_PurchaseCostID;
	private List<int> m_PurchaseGrowCost;

	private int m_ResetCostID;
	private int m_ResetCostCount;

	private string m_PostTitleKey;
	private string m_PostContentKey;
	private string m_PostIconName;

	public int TicketID { get { return m_TicketID; } }
	public int TicketCost { get { return m_TicketCost; } }

	public int PurchaseCostID { get { return m_PurchaseCostID; } }
	public int ResetCostID { get { return m_ResetCostID; } }
	public int ResetCostCount { get { return m_ResetCostCount; } }

	public string PostTitleKey { get { return m_PostTitleKey; } }
	public string PostContentKey { get { return m_PostContentKey; } }
	public string PostIconName { get { return m_PostIconName; } }

	/// <summary>
	/// A null node leaves every field as it was, including the lists, which stay null until a first
	/// successful call.
	/// </summary>
	public void SetData(JSONObject classNode)
	{
		if (classNode == null)
			return;

		m_TicketID = JSONDataStruct.GetDataInt(classNode, "TICKET_ID");
		m_TicketCost = JSONDataStruct.GetDataInt(classNode, "TICKET_COST");

		m_SlotPackageID = JSONDataStruct.GetDataArrayString(classNode, "SLOT_PACKAGE_ID");

        m_PurchaseCostID = JSONDataStruct.GetDataInt(classNode, "PURCHASE_COST_ID");
        // m_PurchaseGrowCost first serves as a buffer for the SLOT_RATE_WEIGHT values. The loop
        // copies those into m_SlotRateWeight, and only then is the same list refilled from
        // PURCHASE_COST_GROW. Reordering these steps would mix the two arrays.
        m_PurchaseGrowCost = new List<int>();
        JSONDataStruct.GetDataArrayInt(classNode, "SLOT_RATE_WEIGHT", ref m_PurchaseGrowCost, false);

        m_SlotRateWeight = new List<int>();
        for (int i = 0; i< m_PurchaseGrowCost.Count; i++)
        {
            m_SlotRateWeight.Add(m_PurchaseGrowCost[i]);
        } 

        JSONDataStruct.GetDataArrayInt(classNode, "PURCHASE_COST_GROW", ref m_PurchaseGrowCost, true);

		m_ResetCostID = JSONDataStruct.GetDataInt(classNode, "RESET_COST_ID");
		m_ResetCostCount = JSONDataStruct.GetDataInt(classNode, "RESET_COST_COUNT");

		m_PostTitleKey = JSONDataStruct.GetDataString(classNode, "POST_TITLE");
		m_PostContentKey = JSONDataStruct.GetDataString(classNode, "POST_DESC");
		m_PostIconName = JSONDataStruct.GetDataString(classNode, "POST_ICON");
	}

	/// <summary>
	/// A count of 0 covers both "never loaded" and "loaded with an empty array".
	/// </summary>
	public int GetSlotCount()
	{
		if (m_SlotPackageID == null)
			return 0;

		return m_SlotPackageID.Count;
	}

	/// <summary>
	/// Returns null when the lists are unloaded or slotNum is past the end, so callers must handle
	/// null package ids.
	/// </summary>
	public string GetSlotPackage(int slotNum)
	{
		if (m_SlotPackageID == null)
			return null;

		if (m_SlotPackageID.Count <= slotNum)
			return null;

		return m_SlotPackageID[slotNum];
	}

	/// <summary>
	/// Out-of-range slots weigh 0, so during weighted selection they add nothing to the total.
	/// </summary>
	public int GetSlotWeight(int slotNum)
	{
		if (m_SlotRateWeight == null)
			return 0;

		if (m_SlotRateWeight.Count <= slotNum)
			return 0;

		return m_SlotRateWeight[slotNum];
	}

	/// <summary>
	/// Purchase cost for the attempt numbered tryingNum. Indexes past the end reuse the last entry:
	/// with costs [10, 20, 30], tryingNum 1 gives 20 and tryingNum 5 gives 30.
	/// </summary>
	public int GetCost(int tryingNum)
	{
		if (m_PurchaseGrowCost == null)
			return 0;

		if (m_PurchaseGrowCost.Count <= tryingNum)
			return m_PurchaseGrowCost[m_PurchaseGrowCost.Count - 1];

		return m_PurchaseGrowCost[tryingNum];
	}
}

/// <summary>
/// Singleton holding every shop table. Init triggers loading, and all getters read the dictionaries
/// that the loaders fill.
/// </summary>
public class ShopDataManager : BaseManager<ShopDataManager>
{
	//--------------
	//상점랜덤뽑기 추가 (Common형)
	private SecretShopSettingData m_SecretShopSetting = null;
	//--------------

	private Dictionary<eShopPageType, stShopData> m_dicShopData = new Dictionary<eShopPageType, stShopData>();

	private Dictionary<int,ShopEventData> 	m_dicShopEventData = new Dictionary<int,ShopEventData>();//key  = package id

	//eViewListType 확장을 위해서 Str 형태로 변경 ( 기존 eShopPageType의 데이터 )
	private Dictionary<string, stShopData> m_dicShopViewList = new Dictionary<string, stShopData>();		//key  = BATTLE_NEW_MARKET, BATTLE_COIN_MARKET, ARENA_NEW_MARKET, ARENA_COIN_MARKET...

	/// <summary>
	/// 상점에서 처리하고자하는 Sale 뱃지타입 Template
	/// </summary>
	private Dictionary<eShopBadgeType, Dictionary<string, ShopBadgeTemplate>> m_DicShopBadgeType = new Dictionary<eShopBadgeType, Dictionary<string, ShopBadgeTemplate>>();

	public Dictionary<eShopPageType, stShopData> DicShopData { get { return m_dicShopData; } }
	public Dictionary<int, ShopEventData> DicShopEventData { get { return m_dicShopEventData; } }
	public Dictionary<string, stShopData> DicShopViewList { get { return m_dicShopViewList; } }

	/// <summary>
	/// Created on first access, so this never returns null. Before SECRET_SHOP_SETTINGS is loaded
	/// it returns an empty object whose getters yield 0 or null.
	/// </summary>
	public SecretShopSettingData SecretShopSettings
	{
		get
		{
			if (m_SecretShopSetting == null)
				m_SecretShopSetting = new SecretShopSettingData();
			return m_SecretShopSetting;
		}
	}

	public override void Init()
	{
		// LoadJsonToFile runs as the callback for SHOP_DATA.
		LoadDataFile( "SHOP_DATA", LoadJsonToFile, eLoadDataPriority.NORMAL );

        if(HavanaGlobal.SERVER_MODE == false)
        {
		    JSONNode root = BaseManager<PublisherManager>.Instance.GetTemplateAsset("BADGE_TEMPLATE");
		    LoadBadgeTemplate(root);
        }
	}

	/// <summary>
	/// 상점에서 처리하고자하는 Sale 뱃지 템플릿 로드
	/// </summary>
	/// <param name="root"></param>
	void LoadBadgeTemplate(JSONNode root)
	{
		JSONObject dic = root as JSONObject;
		if (dic == null)
			return;

		foreach (KeyValuePair<string, JSONNode> pair in dic)
		{
			eShopDataKey key;
			try
			{
				key = (eShopDataKey)System.Enum.Parse(typeof(eShopDataKey), pair.Key);
			}
			catch (System.Exception)
			{
				continue;
			}

			switch (key)
			{
				case eShopDataKey.SHOP_SALE_BADGE_TEMPLATE:
					{
						if (m_DicShopBadgeType == null)
							m_DicShopBadgeType = new Dictionary<eShopBadgeType, Dictionary<string, ShopBadgeTemplate>>();

						JSONArray classNode = pair.Value as JSONArray;
						if (classNode != null && classNode.Count > 0 )
						{
							int i = 0;
							for (i = 0; i < classNode.Count; i++)
							{
								JSONObject node = classNode[i] as JSONObject;

								ShopBadgeTemplate shopBadgeTemplate = new ShopBadgeTemplate();
								shopBadgeTemplate.SetData(node);

								//Type에 따라 BadgeType를 구분한다.
								if (shopBadgeTemplate.Type != eShopBadgeType.NONE)
								{
									if (!m_DicShopBadgeType.ContainsKey(shopBadgeTemplate.Type))
										m_DicShopBadgeType[shopBadgeTemplate.Type] = new Dictionary<string, ShopBadgeTemplate>(); ;

									if (m_DicShopBadgeType[shopBadgeTemplate.Type] == null)
										m_DicShopBadgeType[shopBadgeTemplate.Type] = new Dictionary<string, ShopBadgeTemplate>();

									Dictionary<string, ShopBadgeTemplate> dicShopBadgeTemplate = m_DicShopBadgeType[shopBadgeTemplate.Type];
									dicShopBadgeTemplate[shopBadgeTemplate.Key] = shopBadgeTemplate;
								}
							}
						}
					}
					break;

			}
		}
	}


	/// <summary>
	/// Dispatches each top-level section by its name. Names that don't match eShopDataKey are
	/// skipped, and matching names that have no case here are ignored.
	/// </summary>
	void LoadJsonToFile( JSONNode root )
	{
		JSONObject dic = root as JSONObject;
		if (dic == null)
			return;

		foreach (KeyValuePair<string, JSONNode> pair in dic)
		{
			eShopDataKey key;
			try
			{
				key = (eShopDataKey)System.Enum.Parse(typeof(eShopDataKey), pair.Key);
			}
			catch (System.Exception)
			{
				continue;
			}

			switch (key)
			{
				case eShopDataKey.SHOP_DATA:
					LoadShopData(pair.Value as JSONObject);
					break;
				case eShopDataKey.SHOP_EVENT:
					LoadShopEvent(pair.Value as JSONObject);
					break;

				//상점랜덤뽑기 추가 (Common형)
				case eShopDataKey.SECRET_SHOP_SETTINGS:
					{
						JSONArray classNode = pair.Value as JSONArray;
						if (classNode != null && classNode.Count > 0)
						{
							// Only the first array element is used; any further elements are
							// ignored.
							JSONObject node = classNode[0] as JSONObject;
							if (node != null) 
							{
								SecretShopSettings.SetData(node);
							}
						}	
					}
					break;

				//eViewListType 확장을 위한 추가 내용
				case eShopDataKey.SHOP_VIEW_LIST:
					LoadShopViewList(pair.Value as JSONObject);
					break;
			}
		}
	}

    /// <summary>
    /// Returns null when the type has no group or the key isn't in it. TryGetValue leaves the out
    /// value null on a miss.
    /// </summary>
    public ShopBadgeTemplate GetShopBadgeTemplate(eShopBadgeType bType, string badgeKey)
    {
        if (m_DicShopBadgeType == null)
            return null;

        if (!m_DicShopBadgeType.ContainsKey(bType))
            return null;

        Dictionary<string, ShopBadgeTemplate> dicShopBadgeTemplate = m_DicShopBadgeType[bType];
        if (dicShopBadgeTemplate == null)
            return null;

        ShopBadgeTemplate shopBadgeTemplate = null;
        dicShopBadgeTemplate.TryGetValue(badgeKey, out shopBadgeTemplate);
        return shopBadgeTemplate;
    }

    /// <summary>
    /// Each property name must be an eShopPageType name, matched ignoring case. Dictionary.Add
    /// requires each page type to appear once, and a repeat throws ArgumentException.
    /// </summary>
    void LoadShopData(JSONObject classNode)
	{
		foreach (KeyValuePair<string, JSONNode> pair in classNode)
		{
			if (pair.Value == null)
				continue;

			eShopPageType ePageType = (eShopPageType)Enum.Parse(typeof(eShopPageType), pair.Key, true);
			
			stShopData shopData = new stShopData();
			shopData.SHOP_PAGE_TYPE = ePageType;

			shopData.SLOT_COUNT = JSONDataStruct.GetDataInt( pair.Value, eShopDataProperty.SLOT_COUNT );

			shopData.RESET_COST_ID = JSONDataStruct.GetDataInt( pair.Value, eShopDataProperty.RESET_COST_ID );
			shopData.RESET_COST_COUNT = JSONDataStruct.GetDataInt( pair.Value, eShopDataProperty.RESET_COST_COUNT );
			shopData.RESET_ITEM_ID = JSONDataStruct.GetDataInt( pair.Value, eShopDataProperty.RESET_ITEM_ID );
			shopData.RESET_TIME_TOOLTIP = JSONDataStruct.GetDataString( pair.Value, eShopDataProperty.RESET_TIME_TOOLTIP );
			shopData.RESET_POPUP_TOOLTIP = JSONDataStruct.GetDataString( pair.Value, eShopDataProperty.RESET_POPUP_TOOLTIP );

			shopData.IS_HIDE = JSONDataStruct.GetDataInt(pair.Value, eShopDataProperty.IS_HIDE);
			shopData.SHOP_TYPE = JSONDataStruct.GetDataInt(pair.Value, eShopDataProperty.SHOP_TYPE);
			shopData.SHOP_VIEW_TYPE = JSONDataStruct.GetDataInt(pair.Value, eShopDataProperty.SHOP_VIEW_TYPE);
			

			// DateTime.Parse uses the current culture. An empty or absent value keeps the
			// MinValue/MaxValue default.
			string strStartDate = JSONDataStruct.GetDataString(pair.Value, eShopDataProperty.START_DATE);
			if (string.IsNullOrEmpty(strStartDate) == false)
			{
				shopData.SHOP_START_DATE = DateTime.Parse(strStartDate);
			}

			string strEndDate = JSONDataStruct.GetDataString(pair.Value, eShopDataProperty.END_DATE);
			if(string.IsNullOrEmpty(strEndDate) == false)
			{
				shopData.SHOP_END_DATE = DateTime.Parse(strEndDate);
			}

			shopData.LIST_INIT_HOUR = new List<int>();
			// Hours arrive as strings, are converted one by one and then sorted ascending, so
			// "18","0","6" becomes [0, 6, 18].
			List<string> dicInitHour = JSONDataStruct.GetDataArrayString(pair.Value, eShopDataProperty.INIT_HOUR.ToString("F"));
			for (int i = 0; i < dicInitHour.Count; ++i)
			{
				shopData.LIST_INIT_HOUR.Add(HavanaGlobal.GetInteger(dicInitHour[i]));
			}
			shopData.LIST_INIT_HOUR.Sort(new Comparison<int>(SortComparer));

			shopData.LIST_STATIC_PACKAGE_ID = new List<string>();
			shopData.LIST_DYNAMIC_PACKAGE_ID = new List<string>();
			
			//고장대비용 (이런상황은 없을테지만)
			string strPackageID;
			//리스트로 관리 할경우 StaticPackage 는 길이에 상관없이 하나의 문자열로 연결될경우 Import를 할수 없다.
			{
				strPackageID = JSONDataStruct.GetDataString(pair.Value, eShopDataProperty.STATIC_PACKAGE_ID.ToString("F"));
				// Newlines are stripped before the comma split. For example "A,\r\nB" becomes
				// "A,B" before it reaches SplitString. The strip runs for "\r\n" first, so a lone
				// "\n" is removed afterwards.
				strPackageID = strPackageID.Replace("\r\n", "");
				strPackageID = strPackageID.Replace("\n", "");
				shopData.LIST_STATIC_PACKAGE_ID = HavanaGlobal.SplitString(strPackageID, ',');
			}
			{
				strPackageID = JSONDataStruct.GetDataString(pair.Value, eShopDataProperty.DYNAMIC_PACKAGE_ID.ToString("F"));
				strPackageID = strPackageID.Replace("\r\n", "");
				strPackageID = strPackageID.Replace("\n", "");
				shopData.LIST_DYNAMIC_PACKAGE_ID = HavanaGlobal.SplitString(strPackageID, ',');
			}

			m_dicShopData.Add(ePageType, shopData);
		}
	}

	/// <summary>
	/// Same fields as LoadShopData, but keyed by the raw property name string. The first entry for
	/// a name wins and later duplicates are skipped. SHOP_PAGE_TYPE and the dates are not set, so
	/// they keep their defaults.
	/// </summary>
	void LoadShopViewList(JSONObject classNode)
	{
		foreach (KeyValuePair<string, JSONNode> pair in classNode)
		{
			if (pair.Value == null)
				continue;

			if (m_dicShopViewList.ContainsKey(pair.Key) == false)
			{

				stShopData shopData = new stShopData();

				shopData.SLOT_COUNT = JSONDataStruct.GetDataInt(pair.Value, eShopDataProperty.SLOT_COUNT);

				shopData.RESET_COST_ID = JSONDataStruct.GetDataInt(pair.Value, eShopDataProperty.RESET_COST_ID);
				shopData.RESET_COST_COUNT = JSONDataStruct.GetDataInt(pair.Value, eShopDataProperty.RESET_COST_COUNT);
				shopData.RESET_ITEM_ID = JSONDataStruct.GetDataInt(pair.Value, eShopDataProperty.RESET_ITEM_ID);
				shopData.RESET_TIME_TOOLTIP = JSONDataStruct.GetDataString(pair.Value, eShopDataProperty.RESET_TIME_TOOLTIP);
				shopData.RESET_POPUP_TOOLTIP = JSONDataStruct.GetDataString(pair.Value, eShopDataProperty.RESET_POPUP_TOOLTIP);

				shopData.IS_HIDE = JSONDataStruct.GetDataInt(pair.Value, eShopDataProperty.IS_HIDE);
				shopData.SHOP_TYPE = JSONDataStruct.GetDataInt(pair.Value, eShopDataProperty.SHOP_TYPE);
				shopData.SHOP_VIEW_TYPE = JSONDataStruct.GetDataInt(pair.Value, eShopDataProperty.SHOP_VIEW_TYPE);

				shopData.LIST_INIT_HOUR = new List<int>();
				List<string> dicInitHour = JSONDataStruct.GetDataArrayString(pair.Value, eShopDataProperty.INIT_HOUR.ToString("F"));
				for (int i = 0; i < dicInitHour.Count; ++i)
				{
					shopData.LIST_INIT_HOUR.Add(HavanaGlobal.GetInteger(dicInitHour[i]));
				}
				shopData.LIST_INIT_HOUR.Sort(new Comparison<int>(SortComparer));

				shopData.LIST_STATIC_PACKAGE_ID = new List<string>();
				shopData.LIST_DYNAMIC_PACKAGE_ID = new List<string>();

				//고장대비용 (이런상황은 없을테지만)
				string strPackageID;
				//리스트로 관리 할경우 StaticPackage 는 길이에 상관없이 하나의 문자열로 연결될경우 Import를 할수 없다.
				{
					strPackageID = JSONDataStruct.GetDataString(pair.Value, eShopDataProperty.STATIC_PACKAGE_ID.ToString("F"));
					strPackageID = strPackageID.Replace("\r\n", "");
					strPackageID = strPackageID.Replace("\n", "");
					shopData.LIST_STATIC_PACKAGE_ID = HavanaGlobal.SplitString(strPackageID, ',');
				}
				{
					strPackageID = JSONDataStruct.GetDataString(pair.Value, eShopDataProperty.DYNAMIC_PACKAGE_ID.ToString("F"));
					strPackageID = strPackageID.Replace("\r\n", "");
					strPackageID = strPackageID.Replace("\n", "");
					shopData.LIST_DYNAMIC_PACKAGE_ID = HavanaGlobal.SplitString(strPackageID, ',');
				}

				m_dicShopViewList.Add(pair.Key, shopData);
			}
		}
	}

	/// <summary>
	/// Property names must be integers for int.Parse. Dictionary.Add throws if two names parse to
	/// the same number, for example "7" and "07".
	/// </summary>
	void LoadShopEvent(JSONObject classNode)
	{
		foreach (KeyValuePair<string, JSONNode> pair in classNode)
		{
			if (pair.Value == null)
				continue;

			ShopEventData eventData = new ShopEventData();
			eventData.Key = int.Parse(pair.Key);
			eventData.IMAGE_NAME = JSONDataStruct.GetDataString(pair.Value, eShopEventDataProperty.IMAGE_NAME);
			eventData.SHOP_CONNECT = JSONDataStruct.GetDataString(pair.Value, eShopEventDataProperty.SHOP_CONNECT);
			m_dicShopEventData.Add(eventData.Key, eventData);
		}
	}

	/// <summary>
	/// Returns false with shopData null when the page was not loaded.
	/// </summary>
	public bool GetShopData(eShopPageType ePageType, out stShopData shopData)
	{
		return m_dicShopData.TryGetValue(ePageType, out shopData);
	}

	/// <summary>
	/// ViewListType 기준으로 GetShopData 
	/// </summary>
	/// <param name="_viewlist"></param>
	/// <param name="ShopData"></param>
	/// <returns></returns>
	public bool GetShopData_InViewlist(string _viewlist, out stShopData ShopData)
	{
		return m_dicShopViewList.TryGetValue(_viewlist, out ShopData);
	}

	/// <summary>
	/// Compares each loaded page's enum name exactly, so case matters here, unlike
	/// IsShopData(string). On a miss it returns false with a new empty stShopData rather than null.
	/// </summary>
	public bool GetShopData(string strPageType, out stShopData shopData)
	{
		foreach (var shopdata in m_dicShopData)
		{
			if (shopdata.Key.ToString("F") == strPageType)
			{
				shopData = shopdata.Value;
				return true;
			}
		}

		shopData = new stShopData();
		return false;
	}

	public bool IsShopData( eShopPageType ePageType )
	{
		return m_dicShopData.ContainsKey( ePageType );
	}

	/// <summary>
	/// Matching ignores case. A name that isn't an eShopPageType returns false instead of throwing.
	/// </summary>
	public bool IsShopData(string strKey)
	{
		try
		{
			eShopPageType ePageType = (eShopPageType)Enum.Parse(typeof(eShopPageType), strKey, true);
			return m_dicShopData.ContainsKey(ePageType);
		}
		catch
		{
			return false;
		}
    }
    
    /// <summary>
    /// Finds the first page whose static list, then dynamic list, contains templateID. Pages are
    /// searched in Dictionary enumeration order, which the .NET Dictionary does not guarantee. On a
    /// miss it returns false with a new empty stShopData.
    /// </summary>
    public bool GetShopDataByTID(string templateID, out stShopData shopData)
    {
        shopData = new stShopData();
        foreach (var data in m_dicShopData)
        {
            for (int i = 0; i < data.Value.LIST_STATIC_PACKAGE_ID.Count; ++i)
            {
                if (data.Value.LIST_STATIC_PACKAGE_ID[i] == templateID)
                {
                    shopData = data.Value;
                    return true;
                }
            }

            for (int i = 0; i < data.Value.LIST_DYNAMIC_PACKAGE_ID.Count; ++i)
            {
                if (data.Value.LIST_DYNAMIC_PACKAGE_ID[i] == templateID)
                {
                    shopData = data.Value;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the next reset hour after PrevInitTime's hour, or -1 for an unknown page, no hours,
    /// or any exception. With hours [0, 6, 12, 18], hour 13 gives 18. Hour 20 finds nothing larger,
    /// falls back to 0, and then returns 24 because 20 &gt; 0. With hours [6] and hour 6 it returns
    /// 6, since the wrap test is a strict &gt;.
    /// </summary>
    public int GetNextInitTime(string strKey, DateTime PrevInitTime)
    {
        int nNextHour = -1;
        try
        {
            stShopData shopData;
            eShopPageType pageType = (eShopPageType)Enum.Parse( typeof( eShopPageType ), strKey, true );
            if ( !m_dicShopData.TryGetValue( pageType, out shopData ) )
                return nNextHour;

            if ( shopData.LIST_INIT_HOUR == null || shopData.LIST_INIT_HOUR.Count == 0 )
                return nNextHour;

            for ( int i = 0; i < shopData.LIST_INIT_HOUR.Count; ++i )
            {
                // Holds the first, smallest hour as the fallback in case no later hour is found.
                if ( nNextHour < 0 )
                    nNextHour = shopData.LIST_INIT_HOUR[0];
				
                if( PrevInitTime.Hour < shopData.LIST_INIT_HOUR[i] )
                {
                    nNextHour = shopData.LIST_INIT_HOUR[i];
                    break;
                }
            }

            if ( PrevInitTime.Hour > nNextHour )
                nNextHour = 24;

            return nNextHour;
        }
        catch
        {
            return -1;
        }
    }

    /// <summary>
    /// Takes a page name, matched ignoring case, and returns -1 when it doesn't parse.
    /// </summary>
    public long GetNextInitTime(string strKey)
	{ 
        try
        {
            eShopPageType pageType = ( eShopPageType ) Enum.Parse( typeof( eShopPageType ), strKey, true );
            return GetNextInitTime( pageType );
        }
        catch
        {
            return -1;
        }
	}

    /// <summary>
    /// Returns the local-time ticks of the next reset, or -1 for an unknown page or no hours. At
    /// 05:10 with hours [0, 6, 12, 18] it picks today 06:00. At 18:30 nothing is above 18, so the
    /// fallback 0 gives today 00:00, and because 18 &gt;= 0 one day is added, giving tomorrow
    /// 00:00.
    /// </summary>
    public long GetNextInitTime(eShopPageType pageType)
    {
        int nNextHour = -1;
        stShopData shopData;
        // Today's local midnight, the base to which the chosen hour is added.
        DateTime NowTime = new DateTime( DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day );

        if (!m_dicShopData.TryGetValue(pageType, out shopData))
            return nNextHour;

        if (shopData.LIST_INIT_HOUR == null || shopData.LIST_INIT_HOUR.Count == 0)
            return nNextHour;

        int _nowHour = DateTime.Now.Hour;

        for (int i = 0; i < shopData.LIST_INIT_HOUR.Count; ++i)
        {
            if (nNextHour < 0)
                nNextHour = shopData.LIST_INIT_HOUR[0];

            if (_nowHour < shopData.LIST_INIT_HOUR[i])
            {
                nNextHour = shopData.LIST_INIT_HOUR[i];
                break;
            }
        }

		DateTime Dt = NowTime.AddHours(nNextHour);

		// >= also pushes the reset to tomorrow when the chosen hour is the current hour, because
		// the loop takes only hours strictly greater than now.
		if(_nowHour >= nNextHour)
			Dt = Dt.AddDays( 1.0 );

		return Dt.Ticks;
	}

    /// <summary>
    /// Ascending order, which the init-hour lists need so the first larger hour found is also the
    /// nearest.
    /// </summary>
    private int SortComparer(int data1, int data2)
    {
        return data1.CompareTo(data2);
    }

	/// <summary>
	/// 상점 View리스트로 ePageType으로 Enum변환
	/// </summary>
	/// <param name="_viewlistType"></param>
	/// <returns></returns>
	public eShopPageType ConvertViewlistToShopPage(eShopViewListType _viewlistType)
	{
		try
		{
			return (eShopPageType)Enum.Parse(typeof(eShopPageType), _viewlistType.ToString("F"));
		}
		catch(System.Exception)
		{
			return eShopPageType.SHOP_COMMON;
		}	
	}

	/// <summary>
	/// Converts by enum name, and a page with no matching view list type maps to NONE.
	/// </summary>
	public eShopViewListType ConvertShopPageToViewlist(eShopPageType _pageType)
	{
		try
		{
			return (eShopViewListType)Enum.Parse(typeof(eShopViewListType), _pageType.ToString("F"));
		}
		catch (System.Exception)
		{
			return eShopViewListType.NONE;
		}
	}

	/// <summary>
	/// Case-sensitive; null or unknown text gives NONE. Enum.Parse also accepts a numeric string
	/// and returns that value even if it isn't a named member.
	/// </summary>
	public eShopViewListType ConvertStringToViewlist(string _strviewlistType)
	{
		try
		{
			return (eShopViewListType)Enum.Parse(typeof(eShopViewListType), _strviewlistType);
		}
		catch (System.Exception)
		{
			return eShopViewListType.NONE;
		}
	}
}

/// <summary>
/// A player's record of one shop slot: what it sells, what it costs, its page and slot, and buy
/// counters. It is serialised by Unity and to JSON.
/// </summary>
[Serializable]
public class ShopInstanceData : BaseData
{
	[SerializeField]private	int		m_nItemID;
	[SerializeField]private	int		m_nItemCount;
	[SerializeField]private	int		m_nCostID;
	[SerializeField]private	int		m_nCostCount;
	[SerializeField]private eShopPageType m_ePageType;

	[SerializeField]
	private string m_strTemplateID = string.Empty;
	public string TEMPLATE_ID { get { return m_strTemplateID; } set { m_strTemplateID = value; } }

	[SerializeField]
	private long m_lLastBuyTime;
	public long LAST_BUY_TIME { get { return m_lLastBuyTime; } set { m_lLastBuyTime = value; } }

	[SerializeField]
	private int m_nDailyBuyCount;
	public int DAILY_BUY_COUNT { get { return m_nDailyBuyCount; } set { m_nDailyBuyCount = value; } }

	[SerializeField]
	private int m_nTotalBuyCount;
	public int BUY_COUNT { get { return m_nTotalBuyCount; } set { m_nTotalBuyCount = value; } }

	/// <summary>
	/// Modified flag. It is NonSerialized and absent from ToDictionary, so it resets to false
	/// whenever the object is rebuilt.
	/// </summary>
	[NonSerialized]
	private bool			m_bModifier = false;

	[SerializeField]
	private int m_SlotIndex = -1;
	[SerializeField]
	private string m_strStatic_PackageID = string.Empty;

	public ShopInstanceData() { }
	/// <summary>
	/// A null template leaves every field at its initialiser and the modified flag false.
	/// </summary>
	public ShopInstanceData(ShopTemplateData templateData, eShopPageType pageType, int slotIndex, string strStaticPackageID)
	{
		if (templateData == null)
			return;

		SetData(templateData, pageType, slotIndex, strStaticPackageID);
	}

	public bool IsModifier() { return m_bModifier; }
	/// <summary>
	/// Setting true also raises FreshData. Setting false leaves FreshData unchanged.
	/// </summary>
	public void SetModifier( bool bModifier )
	{
		m_bModifier = bModifier;
		if( bModifier == true )
			FreshData = true;
	}

	public int ITEM_ID { get { return m_nItemID; } set { m_nItemID = value; } }
	public int ITEM_COUNT { get { return m_nItemCount; } set { m_nItemCount = value; } }
	public int COST_ID { get { return m_nCostID; } set { m_nCostID = value; } }
	public int COST_COUNT { get { return m_nCostCount; } set { m_nCostCount = value; } }
	public eShopPageType PAGE_TYPE { get { return m_ePageType; } set { m_ePageType = value; } }

	public int SLOT_INDEX { get { return m_SlotIndex; } set { m_SlotIndex = value; } }
	public string STATIC_PACKAGE_ID { get { return m_strStatic_PackageID; } set { m_strStatic_PackageID = value; } }

	/// <summary>
	/// ClearData runs first, so reassigning a slot also zeroes LAST_BUY_TIME and both buy counters
	/// and marks the record modified. templateData must not be null here, because the constructor
	/// checks it but this method does not.
	/// </summary>
	public void SetData(ShopTemplateData templateData, eShopPageType pageType, int slotIndex, string strStaticPackageID)
	{
		ClearData();

		TEMPLATE_ID = templateData.TEMPLATE_ID;
		// DATA_ID is converted with HavanaGlobal.GetInteger before it is stored as the item id.
		ITEM_ID = HavanaGlobal.GetInteger(templateData.DATA_ID);
		ITEM_COUNT = templateData.ITEM_COUNT;
		COST_ID = templateData.COST_ID;
		COST_COUNT = templateData.COST_COUNT;
		PAGE_TYPE = pageType;

		SLOT_INDEX = slotIndex;
		STATIC_PACKAGE_ID = strStaticPackageID;
	}

	public override void ClearData()
	{
		m_strTemplateID = string.Empty;

		m_nItemID		= 0;
		m_nItemCount	= 0;
		m_nCostID		= 0; 
		m_nCostCount	= 0; 
		m_lLastBuyTime	= 0;

		m_nDailyBuyCount = 0;
		m_nTotalBuyCount = 0;

		m_ePageType = eShopPageType.SHOP_COMMON;

		m_SlotIndex = -1;
		m_strStatic_PackageID = string.Empty;

		SetModifier( true );
	}


	/// <summary>
	/// Builds the JSON object, serialises it to text and disposes of the object before returning
	/// the text.
	/// </summary>
	public override string ToString()
	{
		JSONObject writeData = ToDictionary();
		string retaval = writeData.ToString();
		writeData.Dispose();
		return retaval;
	}
	public override JSONObject ToDictionary()
	{
		JSONObject writeData = JSONDataStruct.MakeDictionary();
		writeData["UUID"] = UUID;
		writeData["TEMPLATE_ID"] = TEMPLATE_ID;
		writeData["LAST_BUY_TIME"] = LAST_BUY_TIME;
		writeData["DAILY_BUY_COUNT"] = DAILY_BUY_COUNT;
		writeData["BUY_COUNT"] = BUY_COUNT;
		writeData["ITEM_ID"] = ITEM_ID;
		writeData["ITEM_COUNT"] = ITEM_COUNT;
		writeData["COST_ID"] = COST_ID;
		writeData["COST_COUNT"] = COST_COUNT;
		// The page type is written as its integer value, and Parse casts it back, so the numbering
		// of eShopPageType must stay stable for saved data to reload.
		writeData["PAGE_TYPE"] = (int)PAGE_TYPE;
		writeData["SLOT_INDEX"] = SLOT_INDEX;
		writeData["STATIC_PACKAGE_ID"] = STATIC_PACKAGE_ID;
		return writeData;
	}

	/// <summary>
	/// Always returns an instance, even when parsing fails, in which case the fields keep their
	/// initial values.
	/// </summary>
	public static ShopInstanceData ParseToInstance(string strData)
	{
		ShopInstanceData instanceData = new ShopInstanceData();
		instanceData.Parse(strData);
		return instanceData;
	}
	public static ShopInstanceData ParseToInstance(JSONObject dicData)
	{
		ShopInstanceData instanceData = new ShopInstanceData();
		instanceData.Parse(dicData);
		return instanceData;
	}

	public override bool Parse(string jsonData)
	{
		// Text that doesn't parse to a JSON object becomes null and the overload below returns
		// false.
		JSONObject jsonObj = JSON.Parse( jsonData ) as JSONObject;
		return Parse(jsonObj);
	}

	/// <summary>
	/// Overwrites the fields from the keys written by ToDictionary. It does not call ClearData or
	/// touch the modified flag.
	/// </summary>
	public override bool Parse(JSONObject dicData)
	{
		if (dicData == null)
			return false;

		UUID			= JSONDataStruct.GetDataString(dicData, "UUID");
		TEMPLATE_ID		= JSONDataStruct.GetDataString(dicData, "TEMPLATE_ID");
		LAST_BUY_TIME	= JSONDataStruct.GetDataLong(dicData, "LAST_BUY_TIME");
		DAILY_BUY_COUNT = JSONDataStruct.GetDataInt(dicData, "DAILY_BUY_COUNT");
		BUY_COUNT		= JSONDataStruct.GetDataInt(dicData, "BUY_COUNT");
		ITEM_ID			= JSONDataStruct.GetDataInt(dicData, "ITEM_ID");
		ITEM_COUNT		= JSONDataStruct.GetDataInt(dicData, "ITEM_COUNT");
		COST_ID			= JSONDataStruct.GetDataInt(dicData, "COST_ID");
		COST_COUNT		= JSONDataStruct.GetDataInt(dicData, "COST_COUNT");
		PAGE_TYPE		= (eShopPageType)JSONDataStruct.GetDataInt(dicData, "PAGE_TYPE");
		SLOT_INDEX		= JSONDataStruct.GetDataInt(dicData, "SLOT_INDEX");
		STATIC_PACKAGE_ID = JSONDataStruct.GetDataString(dicData, "STATIC_PACKAGE_ID");
		return true;
	}

}	//public class ShopInstanceData : BaseData
