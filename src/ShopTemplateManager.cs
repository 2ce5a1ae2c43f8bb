/*
 * Stores shop configuration loaded from JSON data files: shop item templates and special shop
 * activities, plus, outside server mode, package popups, popup info tables, main package tabs and
 * lobby promotion events. Init registers one loader per file, and most loaders walk a
 * group-then-template object into a dictionary keyed by template key. Lookup helpers resolve a
 * shop template ID, then derive its display name, icon, bonus text, post ID or package ID, falling
 * back to an empty string when the ID is unknown. Templates with an in-app purchase ID are also
 * registered with the purchase info set as they load.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;

public class ShopTemplateManager : BaseManager<ShopTemplateManager>
{
	/// <summary>
	/// Keyed by shop template ID across all groups; because Dictionary.Add throws on a duplicate
	/// key, template keys must be unique over the whole file.
	/// </summary>
	Dictionary<string,ShopTemplateData> m_dicShopTemplate = new Dictionary<string,ShopTemplateData>();
	Dictionary<string,PackagePopupTemplate> m_dicPackagePopupTemplate = new Dictionary<string, PackagePopupTemplate>();
	Dictionary<string,PackagePoupInfoTable> m_dicPackagePopupInfoTable = new Dictionary<string, PackagePoupInfoTable>();
	Dictionary<string,BaseShopSpecialActivity> m_dicSpecialShopActivity = new Dictionary<string, BaseShopSpecialActivity>();
	Dictionary<string,MainPackageTemplate> m_dicMainPackageTemplate = new Dictionary<string, MainPackageTemplate>();
	/// <summary>
	/// Maps load-order index 0, 1, 2, … to main package tab key, so tabs can be listed in the order
	/// they appear in the file.
	/// </summary>
	Dictionary<int,string> m_dicMainPackageName = new Dictionary<int, string>();
	public Dictionary<string,LobbyEventTemplate> m_dicLobbyEventHandler = new Dictionary<string, LobbyEventTemplate>();


	public Dictionary<string,PackagePopupTemplate> Dic_PackagePopupTemplate
	{
		get{ return m_dicPackagePopupTemplate; }
	}

	public Dictionary<string,PackagePoupInfoTable> Dic_PackagePopupInfoTable
	{
		get{ return m_dicPackagePopupInfoTable; }
	}

	public Dictionary<string,BaseShopSpecialActivity> Dic_SpecialShopActivity
	{
		get{ return m_dicSpecialShopActivity; }
	}

	public Dictionary<string,MainPackageTemplate> Dic_MainPackageTemplate
	{
		get{ return m_dicMainPackageTemplate; }
	}

	public Dictionary<int,string> Dic_MainPackageName
	{
		get{ return m_dicMainPackageName; }
	}

	public override void	Init()
	{
		LoadDataFile("SHOP_TEMPLATE_DATA", _LoadTemplateData, eLoadDataPriority.NORMAL);
		LoadDataFile("SHOP_SPECIAL_ACTIVITY_DATA", _LoadSpecialActivityData, eLoadDataPriority.NORMAL);

		// Popup, main package and promotion event tables are loaded only on the client; in server
		// mode those dictionaries stay empty, so their lookups return null or empty results.
		if(false == HavanaGlobal.SERVER_MODE)
		{
			LoadDataFile("PACKAGE_POPUP_TEMPLATE", _LoadPopupTemplateData, eLoadDataPriority.NORMAL);
			LoadDataFile("PACKAGE_POPUP_INFO_TABLE", _LoadPopupInfoTabel, eLoadDataPriority.NORMAL);
			LoadDataFile("SHOP_MAIN_PACKAGE_TEMPLATE", _LoadMainPackageTemplateData, eLoadDataPriority.NORMAL);
            // server
            if (BaseManager<PublisherManager>.Instance.IsSetWebServer("PROMOTION_EVENT_TEMPLATE"))
            {
                JSONNode webAssets = BaseManager<PublisherManager>.Instance.GetTemplateAsset("PROMOTION_EVENT_TEMPLATE");
                _LoadLobbyEventTemplateData(webAssets);
            }
            else
            {
                LoadDataFile("PROMOTION_EVENT_TEMPLATE", _LoadLobbyEventTemplateData, eLoadDataPriority.NORMAL);
            }
        }
	}

    void _LoadTemplateData(JSONNode root)
	{
		JSONObject rootObject = root as JSONObject;
		if (null == rootObject)
			return;

		foreach(var root_keyvalue in rootObject)
		{
			if (root_keyvalue.Value == null)
				continue;
			// Templates from every group are flattened into one dictionary keyed by child key.
			foreach(var child_keyvalue in root_keyvalue.Value as JSONObject)
			{
				if (child_keyvalue.Value == null)
					continue;
				
				ShopTemplateData shopTableInfo = new ShopTemplateData(child_keyvalue.Key, child_keyvalue.Value);
				m_dicShopTemplate.Add(child_keyvalue.Key, shopTableInfo);

				// Only templates with a non-empty purchase ID become in-app products;
				// IsNonInAppPurchaseItem uses the same test.
				if(false == string.IsNullOrEmpty(shopTableInfo.IN_APP_PURCHASE_ID))
				{
					InAppPurchaseInfoDataSet.AddNewProductID(shopTableInfo.IN_APP_PURCHASE_ID, shopTableInfo);
				}
			}
		}
	}

	void _LoadSpecialActivityData(JSONNode root)
	{
		JSONObject rootObject = root as JSONObject;
		if (null == rootObject)
			return;

        foreach (var mainKeyValue in rootObject)
        {
            if (mainKeyValue.Value == null)
                continue;

            string strMainKey = mainKeyValue.Key;
            // Top-level keys that are not names in the activity type enum are skipped, so unknown
            // sections in the file are ignored.
            if ( false == Enum.IsDefined(typeof(eSpecialShopActivityType), strMainKey))
                continue;

            eSpecialShopActivityType eType = (eSpecialShopActivityType)Enum.Parse(typeof(eSpecialShopActivityType), strMainKey);

			foreach( var templateKeyValue in mainKeyValue.Value as JSONObject)
			{
				if (templateKeyValue.Value == null)
					continue;
                // MakeTemplate receives the parsed type, and all types share one dictionary, so
                // activity keys must be unique across types.
                BaseShopSpecialActivity specialActivity = BaseShopSpecialActivity.MakeTemplate(templateKeyValue.Key, eType, templateKeyValue.Value);
                m_dicSpecialShopActivity.Add(templateKeyValue.Key, specialActivity);
			}
		}
	}

	void _LoadPopupTemplateData(JSONNode root)
	{
		JSONObject rootObject = root as JSONObject;
		if (null == rootObject)
			return;
		
		foreach(var keyValue in rootObject)
		{
			 JSONObject objPackage = keyValue.Value as JSONObject;
            if (null == objPackage)
                continue;
			
			foreach(var child_keyValue in objPackage)
			{
				PackagePopupTemplate popupTemplate = new PackagePopupTemplate(child_keyValue.Key, child_keyValue.Value);
				Dic_PackagePopupTemplate.Add(child_keyValue.Key, popupTemplate);
			}
		}
	}

	void _LoadPopupInfoTabel(JSONNode root)
	{
		JSONObject rootObject = root as JSONObject;
		if (null == rootObject)
			return;
		
		foreach(var keyValue in rootObject)
		{
			JSONObject objPackage = keyValue.Value as JSONObject;
			if (null == objPackage)
				continue;

			foreach(var child in objPackage)
			{
				PackagePoupInfoTable infoTable = new PackagePoupInfoTable (child.Key, child.Value);
				m_dicPackagePopupInfoTable.Add(child.Key, infoTable);
			}
		}
	}

	void _LoadMainPackageTemplateData(JSONNode root)
	{
		JSONObject rootObject = root as JSONObject;
		if (null == rootObject)
			return;
		
		// Only the template dictionary is cleared; the index-to-name map is not, and it only gains
		// indexes it does not already hold.
		m_dicMainPackageTemplate.Clear();

		// nIndex advances only when a tab is actually added, so skipped or repeated keys leave no
		// gap: keys A, A, B give 0→A and 1→B.
		int nIndex = 0;
		foreach(var keyValue in rootObject)
		{
			if(string.IsNullOrEmpty(keyValue.Key))
				continue;

			MainPackageTemplate packageTemplate = new MainPackageTemplate();
			packageTemplate.TapNameKey = keyValue.Key;

			JSONObject objPackage = keyValue.Value as JSONObject;
			// Each child under a tab key is one product added to that tab's template.
			foreach(var child in objPackage)
			{
				packageTemplate.AddProducts(child.Key, child.Value);
			}

			// 리스트에 먼저 들어온 순으로 패키지 설정하기 위해서 리스트 양쪽으로 넣었다
			if(false == m_dicMainPackageTemplate.ContainsKey(keyValue.Key))
			{
				m_dicMainPackageTemplate.Add(keyValue.Key, packageTemplate);
				if(false == m_dicMainPackageName.ContainsKey(nIndex))
				{
					m_dicMainPackageName.Add(nIndex, keyValue.Key);
				}
				nIndex++;
			}
		}
	}

	void _LoadLobbyEventTemplateData(JSONNode root)
	{
		JSONObject rootObject = root as JSONObject;
		if (null == rootObject)
			return;
		
		// Clearing first means a reload replaces the whole event set rather than mixing web and
		// file entries.
		m_dicLobbyEventHandler.Clear();
		foreach(var keyValue in rootObject)
		{
			JSONObject objPackage = keyValue.Value as JSONObject;
			if (null == objPackage)
				continue;
			
			foreach(var child in objPackage)
			{
				LobbyEventTemplate eventTemplate = new LobbyEventTemplate (child.Key, child.Value);
				m_dicLobbyEventHandler.Add(child.Key, eventTemplate);
			}
		}
	}

	public ShopTemplateData GetShopTemplateData(string strTemplateID)
	{
		ShopTemplateData data = null;
		if (false == string.IsNullOrEmpty(strTemplateID))
		{
			m_dicShopTemplate.TryGetValue(strTemplateID, out data);
		}
		return data;
	}



	/// <summary>
	/// Works on a copy, so the stored template is not changed. For an item-group template, it draws
	/// a random item from the group and rewrites the copy as a plain item-template entry with that
	/// item's ID. Any other template type comes back as an unchanged copy.
	/// </summary>
	public ShopTemplateData GetRandomItemShopTemplate(string strShopTemplateID, List<int> banItemTemplateId = null)
	{
		ShopTemplateData sourceData = GetShopTemplateData(strShopTemplateID);
		if (sourceData == null)
		{
			// 데이터에 존재하지 않음
			return sourceData;
		}

        ShopTemplateData returnData = new ShopTemplateData(sourceData.TEMPLATE_ID);
        returnData.CopyTemplateData(sourceData);

        if (sourceData.ITEM_TYPE == eShopTemplateType.E_ITEM_GROUP_ID)
		{
			BaseItemTemplate itemData = null;
			int nloopCount = 0;
			// Redraws while the drawn item is in the ban list; the counter is checked after each
			// banned draw, so the 11th banned draw returns null, as does a group that yields no
			// item.
			while (true)
			{
				nloopCount++;
				itemData = BaseManager<ItemManager>.Instance.GetGroupRandomItemTemplate(sourceData.DATA_ID);
				if(itemData == null)
					return null;

				if (null == banItemTemplateId || false == banItemTemplateId.Contains(itemData.ItemTemplateID))
					break; // 기존 ItemTemplateID 제외

				// 무한 루프 체크
				if (nloopCount > 10)
					return null;
			}

			returnData.ITEM_TYPE = eShopTemplateType.E_ITEM_TEMPLATE_ID;
			returnData.DATA_ID = itemData.ItemTemplateID.ToString();
		}
		return returnData;
	}

	public string GetItemName(string strTID)
	{
		ShopTemplateData shopTemplate = GetShopTemplateData (strTID);
		if (null == shopTemplate)
		{
			// 데이터에 존재하지 않음
			return string.Empty;
		}

		return GetItemName (shopTemplate);
	}

	/// <summary>
	/// Checks run in order: custom templates return their own ITEM_NAME, item groups have no single
	/// item and return empty, and everything else reads the name from the item table by DATA_ID.
	/// </summary>
	public string GetItemName(ShopTemplateData templateData)
	{
		if (null == templateData)
		{
			// 데이터에 존재하지 않음
			return string.Empty;
		}

		// 기획의 요청에 의해서 가끔 범용적으로 사용되는 프리팹을 사용하면서 변형시키고 싶을 때 범용 사용을 할 때 사용하기로 했다.
		if (templateData.SHOP_ITEM_INFO_TYPE == eShopItemInfoType.E_ITEM_INFO_CUSTOM)
		{
			return templateData.ITEM_NAME;
		}

		if (templateData.ITEM_TYPE == eShopTemplateType.E_ITEM_GROUP_ID)
		{
			return string.Empty;
		}

		return BaseManager<ItemManager>.Instance.GetItemInfo (templateData.DATA_ID, eItemInfoDataType.NAME);
	}

	public string GetBonusName(string strTID)
	{
		ShopTemplateData shopTemplate = GetShopTemplateData (strTID);
		if (null == shopTemplate)
		{
			// 데이터에 존재하지 않음
			return string.Empty;
		}
		
		return GetBonusName (shopTemplate);
	}

	/// <summary>
	/// Only custom templates carry bonus text, taken from TOOLTIP; every other template gives an
	/// empty string.
	/// </summary>
	public string GetBonusName(ShopTemplateData templateData)
	{
		if (null == templateData)
		{
			// 데이터에 존재하지 않음
			return string.Empty;
		}


		if (templateData.SHOP_ITEM_INFO_TYPE == eShopItemInfoType.E_ITEM_INFO_CUSTOM)
		{
			return templateData.TOOLTIP;
		}
		return string.Empty;
	}

	public string GetIconName(string strTID)
	{
		ShopTemplateData shopTemplate = GetShopTemplateData (strTID);
		if (null == shopTemplate)
		{
			// 데이터에 존재하지 않음
			return string.Empty;
		}

		return GetIconName (shopTemplate);
	}

	/// <summary>
	/// Resolved in the same order as GetItemName: custom ICON_NAME first, empty for item groups,
	/// otherwise the item table icon.
	/// </summary>
	public string GetIconName(ShopTemplateData templateData)
	{
		if (null == templateData)
		{
			// 데이터에 존재하지 않음
			return string.Empty;
		}
		// 기획의 요청에 의해서 가끔 범용적으로 사용되는 프리팹을 사용하면서 변형시키고 싶을 때 범용 사용을 할 때 사용하기로 했다.
		if (templateData.SHOP_ITEM_INFO_TYPE == eShopItemInfoType.E_ITEM_INFO_CUSTOM)
		{
			return templateData.ICON_NAME;
		}

		if (templateData.ITEM_TYPE == eShopTemplateType.E_ITEM_GROUP_ID)
		{
			return string.Empty;
		}

		return BaseManager<ItemManager>.Instance.GetItemInfo(templateData.DATA_ID, eItemInfoDataType.ICON);
	}

	public string GetPostTemplateID(string strTID)
	{
		ShopTemplateData shopTemplate = GetShopTemplateData (strTID);
		if (null == shopTemplate)
		{
			// 데이터에 존재하지 않음
			return string.Empty;
		}
		return GetPostTemplateID (shopTemplate);
	}

	public string GetPostTemplateID(ShopTemplateData templateData)
	{
		if (null == templateData)
		{
			// 데이터에 존재하지 않음
			return string.Empty;
		}
		return templateData.POST_TEMPLATE;
	}

	public string GetPackageTemplateID(string strTID)
	{
		ShopTemplateData shopTemplate = GetShopTemplateData (strTID);
		if (null == shopTemplate)
		{
			// 데이터에 존재하지 않음
			return string.Empty;
		}
		return GetPackageTemplateID (shopTemplate);
	}

	public string GetPackageTemplateID(ShopTemplateData templateData)
	{
		if (null == templateData)
		{
			// 데이터에 존재하지 않음
			return string.Empty;
		}
		return templateData.PACKAGE_POPUP_TEMPLATE;
	}

	/// <summary>
	/// An unknown ID counts as a non in-app item and returns true, whereas the overload given a
	/// null template returns false.
	/// </summary>
	public bool IsNonInAppPurchaseItem(string strTID)
	{
		ShopTemplateData shopTemplate = GetShopTemplateData (strTID);
		if (null == shopTemplate)
		{
			// 데이터에 존재하지 않음
			return true;
		}
		return IsNonInAppPurchaseItem (shopTemplate);
	}

	public bool IsNonInAppPurchaseItem(ShopTemplateData templateData)
	{
		if (null == templateData)
		{
			// 데이터에 존재하지 않음
			return false;
		}
		// IN_APP PRODUCT가 존재하지 않으면 인앱 비과금 상품으로 판단한다.
		return string.IsNullOrEmpty(templateData.IN_APP_PURCHASE_ID);
	}

	public PackagePopupTemplate GetPackagePopupTemplate(string strkey)
	{
		if (false == string.IsNullOrEmpty(strkey))
		{
			if(m_dicPackagePopupTemplate.ContainsKey(strkey))
			{
				return m_dicPackagePopupTemplate[strkey];
			}
		}
		return null;
	}

	public PackagePoupInfoTable GetPackagePopupInfoTable(string strkey)
	{
		if (false == string.IsNullOrEmpty(strkey))
		{
			if(m_dicPackagePopupInfoTable.ContainsKey(strkey))
			{
				return m_dicPackagePopupInfoTable[strkey];
			}
		}
		return null;
	}

	/// <summary>
	/// Unknown IDs and templates without a package popup key both count as non-package items.
	/// </summary>
	public bool IsNonPackageItem(string strTID)
	{
		ShopTemplateData shopTemplate = GetShopTemplateData (strTID);
		if (null == shopTemplate)
		{
			// 데이터에 존재하지 않음
			return true;
		}
		return string.IsNullOrEmpty(shopTemplate.PACKAGE_POPUP_TEMPLATE);
	}

	public MainPackageTemplate GetMainPackageTemplate(string strPackageKey)
	{
		if (false == string.IsNullOrEmpty(strPackageKey))
		{
			if(m_dicMainPackageTemplate.ContainsKey(strPackageKey))
			{
				return m_dicMainPackageTemplate[strPackageKey];
			}
		}
		return null;
	}

	/// <summary>
	/// An unknown package key yields a default-constructed struct instead of null, so callers
	/// always get a value back.
	/// </summary>
	public stMainPackageTemplateData GetMainPackageInfoData(string strPackageKey, string strTabKey)
	{
		stMainPackageTemplateData returnData = new stMainPackageTemplateData();
		MainPackageTemplate packageTempalte = GetMainPackageTemplate (strPackageKey);
		if (null == packageTempalte)
			return returnData;
		return packageTempalte.GetPackageTemplateData (strTabKey);
	}

	/// <summary>
	/// Filters by current local time: an event is kept only when StartTime ≤ now ≤ ExpiretTime,
	/// with both ends inclusive.
	/// </summary>
	public List<LobbyEventTemplate> GetAllLobbyEventTemplate()
	{
		List<LobbyEventTemplate> rList = new List<LobbyEventTemplate>();

		DateTime _time = DateTime.Now;
		foreach(var keyValue in m_dicLobbyEventHandler)
		{
			if (keyValue.Value == null)
				continue;

			if (_time < keyValue.Value.StartTime || _time > keyValue.Value.ExpiretTime)
				continue;
			
			rList.Add(keyValue.Value);
		}
		return rList;
	}

	/// <summary>
	/// Scans every special activity and keeps those matching both type and group ID; when none
	/// match, the result is an empty list, not null.
	/// </summary>
	public List<BaseShopSpecialActivity> GetSameGroupTemplate(eSpecialShopActivityType _type, int nGroup)
	{
		List<BaseShopSpecialActivity> _TempList = new List<BaseShopSpecialActivity> ();
		foreach(var keyValue in m_dicSpecialShopActivity)
		{
			if (keyValue.Value == null)
				continue;

			if (keyValue.Value.Type == _type && keyValue.Value.GroupID == nGroup)
			{
				_TempList.Add (keyValue.Value);
			}
		}
		return _TempList;
	}


}
