/*
 * Loads the GACHA_SHOP_DATA file into gacha shop entries grouped by gacha type, plus one shared
 * settings block, and answers lookups over them. Init registers _LoadGachaShopData as the loader.
 * The loader clears the groups, sends the GACHA_SHOP_SETTING key to LoadSetiingData, and passes
 * every other top-level key to LoadGachaShopData as a gacha type. Callers then fetch a single
 * entry by id across all groups, or a type's entries sorted by UI_POSITION_INDEX.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class GachaShopManager : BaseManager<GachaShopManager>
{
	/// <summary>
	/// The outer key is the gacha type, taken from a top-level JSON key. The inner key is the entry
	/// id.
	/// </summary>
	Dictionary<string, Dictionary<string, GachaShopData>> m_dicGachaData = new Dictionary<string, Dictionary<string, GachaShopData>>();
	stGachaShopSetting m_GachaShopSetting = new stGachaShopSetting();

	public stGachaShopSetting GachaShopSetting
	{
		get { return m_GachaShopSetting; }
	}

	public override void Init()
	{
		LoadDataFile("GACHA_SHOP_DATA", new DataFileLoaderFunc(_LoadGachaShopData), eLoadDataPriority.NORMAL);
	}

	public GachaShopData LastBuyGachaShopID
	{
		get;
		set;
	}

	void _LoadGachaShopData(JSONNode root)
	{
		// Clearing first means a reload replaces every group instead of merging into it. The
		// settings object is not reset here; it is only overwritten field by field.
		m_dicGachaData.Clear();

		JSONObject GachaShopRoot = root as JSONObject;
		if (GachaShopRoot == null)
			return;

		foreach (KeyValuePair<string, JSONNode> kvPair in GachaShopRoot)
		{
			if (kvPair.Key == "GACHA_SHOP_SETTING")
			{
				LoadSetiingData(kvPair.Value);
				continue;
			}

			LoadGachaShopData(kvPair.Key, kvPair.Value);
		}
	}

	public void LoadGachaShopData(string strGachaType, JSONNode nodeData)
	{
		if (nodeData == null || string.IsNullOrEmpty(strGachaType))
			return;

		Dictionary<string, GachaShopData> dicData = null;

		//null일경우는 없지만 혹시 모름 방어코드.
		if (!m_dicGachaData.ContainsKey(strGachaType))
			dicData = new Dictionary<string, GachaShopData>();
		else
			dicData = m_dicGachaData[strGachaType];

		// Each child of the type's object becomes one GachaShopData, keyed by its JSON key.
		foreach (KeyValuePair<string, JSONNode> Node in nodeData as JSONObject)
		{
			var key = Node.Key;
			//중복 키 방어
			if (dicData.ContainsKey(key))
				continue;

			GachaShopData Data = new GachaShopData(Node.Key, Node.Value);
			dicData.Add(key, Data);
		}

		// The group is registered under its type only after all of its entries are built.
		m_dicGachaData.Add(strGachaType, dicData);
	}
	public void LoadSetiingData(JSONNode nodeData)
	{
		// The settings come as an array, but only element 0 is read and any further elements are
		// ignored.
		JSONArray objectList = nodeData as JSONArray;
		if (objectList == null)
			return;
		if (objectList.Count > 0 && objectList[0] != null)
		{
			m_GachaShopSetting.m_strPopupTitle = JSONDataStruct.GetDataString(objectList[0], "POPUP_TITLE");
			m_GachaShopSetting.m_strPopupTooltip_1 = JSONDataStruct.GetDataString(objectList[0], "POPUP_TOOLTIP_1");
			m_GachaShopSetting.m_strPopupTooltip_2 = JSONDataStruct.GetDataString(objectList[0], "POPUP_TOOLTIP_2");
			m_GachaShopSetting.m_strSummonTooltip_1 = JSONDataStruct.GetDataString(objectList[0], "SUMMON_TOOLTIP_1");
			m_GachaShopSetting.m_strSummonTooltip_2 = JSONDataStruct.GetDataString(objectList[0], "SUMMON_TOOLTIP_2");
			m_GachaShopSetting.m_strSummonTooltip_3 = JSONDataStruct.GetDataString(objectList[0], "SUMMON_TOOLTIP_3");
			m_GachaShopSetting.m_strSummonTooltip_4 = JSONDataStruct.GetDataString(objectList[0], "SUMMON_TOOLTIP_4");
			m_GachaShopSetting.m_strMileageMissionId = JSONDataStruct.GetDataString(objectList[0], "MILEAGE_MISSION_ID");

			m_GachaShopSetting.m_strSoloOpen = JSONDataStruct.GetDataString(objectList[0], "GACHA_BUTTON_TOOLTIP_1");
			m_GachaShopSetting.m_strAllOpen = JSONDataStruct.GetDataString(objectList[0], "GACHA_BUTTON_TOOLTIP_2");
			m_GachaShopSetting.m_strOK = JSONDataStruct.GetDataString(objectList[0], "GACHA_BUTTON_TOOLTIP_3");
			m_GachaShopSetting.m_strProbabiltyTableOptionKey = JSONDataStruct.GetDataString(objectList[0], "PROBABILTY_TABLE_OPTION_KEY");

			m_GachaShopSetting.m_strSummonHero = JSONDataStruct.GetDataString(objectList[0], "GACHA_BUTTON_TITLE_HERO");
			m_GachaShopSetting.m_strSummonEquip = JSONDataStruct.GetDataString(objectList[0], "GACHA_BUTTON_TITLE_EQUIP");


			// 아이템 변환 Id 설정.
			if( m_GachaShopSetting.m_listViewCostItemID == null )
			{
				m_GachaShopSetting.m_listViewCostItemID = new List<int>(); ;
			}

			// The list is created once if it is null, then filled by reference from
			// VIEW_COST_ID_LIST.
			JSONDataStruct.GetDataArrayInt(objectList[0], "VIEW_COST_ID_LIST", 
				ref m_GachaShopSetting.m_listViewCostItemID );
		}
	}

	public GachaShopData GetGachaData(string strId)
	{
		GachaShopData gachaData = null;

		// Groups are searched in dictionary enumeration order, and the first group holding strId
		// wins. An id present in two types therefore resolves to whichever group comes first. The
		// result is null when no group has the id.
		foreach (KeyValuePair<string, Dictionary<string,GachaShopData>> kvPair in m_dicGachaData)
		{
			if (kvPair.Value == null)
				continue;

			if (kvPair.Value.ContainsKey(strId))
			{
				gachaData = kvPair.Value[strId];
				break;
			}
		}
		return gachaData;
	}

	public void GetGachaDataList(string strGachaType, ref List<GachaShopData> listData, bool bSortByPosionIndex = true)
	{
		// The caller's list is reused when one is given and is always cleared, so an unknown type
		// yields an empty list rather than null.
		if(listData == null)
			listData = new List<GachaShopData>();
		listData.Clear();

		if (!m_dicGachaData.ContainsKey(strGachaType))
			return;

		Dictionary<string, GachaShopData> dicGachaData = m_dicGachaData[strGachaType];

		foreach (KeyValuePair<string, GachaShopData> kvPair in dicGachaData)
		{
			if (kvPair.Value == null)
				continue;
			listData.Add(kvPair.Value);
		}

		// Pass false to keep dictionary enumeration order instead.
		if (bSortByPosionIndex)
			listData.Sort(SortComparer);
	}

	/// <summary>
	/// Orders by UI_POSITION_INDEX ascending. Equal indexes compare as equal, so their
	/// relative order is not fixed.
	/// </summary>
	private int SortComparer(GachaShopData data1, GachaShopData data2)
	{
		if (data1 == data2)
			return 0;

		if (data1.UI_POSITION_INDEX > data2.UI_POSITION_INDEX)
			return 1;

		if (data1.UI_POSITION_INDEX < data2.UI_POSITION_INDEX)
			return -1;

		return 0;
	}

	public string GetMilageMissionId()
	{
		return m_GachaShopSetting.m_strMileageMissionId;
	}

}
