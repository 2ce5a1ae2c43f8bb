/*
 * Loads the refinery shop data file and serves three parts of it: soul stone rank limits, popup
 * message keys, and the complex shop entries grouped by tab. Init only registers the load.
 * _LoadJsonToFile runs later with the parsed root and routes each top-level key to its loader.
 * Complex entries are collected into one list per tab, and each list is sorted by ComplexDataSort
 * before a page reads it through GetComplexDataList.
 */
using SimpleJSON;
using System.Collections.Generic;
using System;

public class RefineryShopDataManager : BaseManager<RefineryShopDataManager>
{
	private stRefineryShopSoulStoneData m_RefineryShopSoulStoneData = new stRefineryShopSoulStoneData();
	private stRefineryShopSettingData m_SettingData = default(stRefineryShopSettingData);
	private Dictionary<eRefineryComplexTabType, List<stRefineryShopComplexData>> m_dicComplexShopData = new Dictionary<eRefineryComplexTabType, List<stRefineryShopComplexData>>();

	public override void Init()
	{
		LoadDataFile("REFINERY_SHOP_DATA", _LoadJsonToFile, eLoadDataPriority.NORMAL);
	}

	private void _LoadJsonToFile(JSONNode root)
	{
		JSONObject rootObject = root as JSONObject;
		if (rootObject != null)
		{
			foreach (KeyValuePair<string, JSONNode> item in rootObject)
			{
				if (item.Value != null)
				{
					// Keys are compared with the enum member names (format "F"), so the data file
					// must use those exact names; unrecognised keys are skipped.
					if (item.Key == eRefineryShopType.REFINERY_SHOP_SOUL_STONE.ToString("F"))
					{
						_LoadRefineryShopSoulStoneData(item.Value);
						continue;
					}
					if (item.Key == eRefineryShopType.REFINERY_SHOP_COMPLEX.ToString("F"))
					{
						_LoadRefineryShopComplexData(item.Value);
						continue;
					}
					if (item.Key == eRefineryShopType.REFINERY_SETTING_DATA.ToString("F"))
					{
						_LoadSettingData(item.Value);
					}
				}
			}
		}
	}

	private void _LoadRefineryShopSoulStoneData(JSONNode nodeData)
	{
		if (nodeData != null)
		{
			m_RefineryShopSoulStoneData.nRefineryMinRank = JSONDataStruct.GetDataInt(nodeData, "REFINERY_MIN_RANK");
			m_RefineryShopSoulStoneData.nViewMinRank = JSONDataStruct.GetDataInt(nodeData, "VIEW_MIN_RANK");
			m_RefineryShopSoulStoneData.nJokerSoulStoneID = JSONDataStruct.GetDataInt(nodeData, "JOKER_SOUL_STONE_ID");
		}
	}

	private void _LoadRefineryShopComplexData(JSONNode nodeData)
	{
		if (nodeData != null)
		{
			// Only an array is read; any other node type leaves the tab lists unchanged.
			JSONArray itemArray = nodeData as JSONArray;
			if (itemArray != null)
			{
				foreach (JSONNode item in itemArray)
				{
					if (item != null)
					{
						stRefineryShopComplexData value = default(stRefineryShopComplexData);
						value.nBaseItemId = JSONDataStruct.GetDataInt(item, "BASE_ITEM_ID");
						// TAB_TYPE is cast straight to the enum, so a number with no matching
						// member still becomes its own dictionary key.
						value.eTabType = (eRefineryComplexTabType)JSONDataStruct.GetDataInt(item, "TAB_TYPE");
						value.strDisassembleRefineryKey = JSONDataStruct.GetDataString(item, "DISASSEMBLE_REFINERY_KEY");
						value.strCombinationRefineryKey = JSONDataStruct.GetDataString(item, "COMBINATION_REFINERY_KEY");
						value.nSortOrder = JSONDataStruct.GetDataInt(item, "SORT_ORDER");
						List<stRefineryShopComplexData> tabList = null;
						if (!m_dicComplexShopData.ContainsKey(value.eTabType))
						{
							tabList = new List<stRefineryShopComplexData>();
						}
						else
						{
							tabList = m_dicComplexShopData[value.eTabType];
						}
						tabList.Add(value);
						// For a new tab this stores the newly created list; for an existing tab it
						// writes back the same list.
						m_dicComplexShopData[value.eTabType] = tabList;
					}
				}
				// Sorting waits until every entry has been added, so each tab list is ordered once
				// over its full contents.
				using (Dictionary<eRefineryComplexTabType, List<stRefineryShopComplexData>>.Enumerator enumerator = m_dicComplexShopData.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<eRefineryComplexTabType, List<stRefineryShopComplexData>> current = enumerator.Current;
						if (current.Value != null)
						{
							current.Value.Sort(ComplexDataSort);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Orders entries by ascending SORT_ORDER, except that when the orders differ, an entry with
	/// item id 0 goes after the other one. Equal orders compare as 0 whatever the ids are. Example:
	/// orders 3 and 1 with both ids set give 1, so the order-1 entry comes first. An id-0 entry
	/// with order 1 against one with order 5 also gives 1, so it is placed after.
	/// </summary>
	private int ComplexDataSort(stRefineryShopComplexData data1, stRefineryShopComplexData data2)
	{
		int result;
		if (data1.nSortOrder == data2.nSortOrder)
		{
			result = 0;
		}
		else
		{
			if (data1.nBaseItemId == 0)
			{
				result = 1;
			}
			else
			{
				if (data2.nBaseItemId == 0)
				{
					result = -1;
				}
				else
				{
					if (data1.nSortOrder > data2.nSortOrder)
					{
						result = 1;
					}
					else
					{
						result = -1;
					}
				}
			}
		}
		return result;
	}

	private void _LoadSettingData(JSONNode nodeData)
	{
		if (nodeData != null)
		{
			m_SettingData.strRefineryTryPopupTitle = JSONDataStruct.GetDataString(nodeData, "REFINERY_TRY_POPUP_TITLE");
			m_SettingData.strRefineryTryPopupMessage = JSONDataStruct.GetDataString(nodeData, "REFINERY_TRY_POPUP_MESSAGE");
			m_SettingData.strNotEnoughMessage = JSONDataStruct.GetDataString(nodeData, "NOT_ENOUGH_MESSAGE");
			m_SettingData.strIncorrectItemMessage = JSONDataStruct.GetDataString(nodeData, "INCORRECT_ITEM_MESSAGE");
			m_SettingData.strNotReachedMasterMessage = JSONDataStruct.GetDataString(nodeData, "RANK_NOT_REACHED_MASTER_MESSAGE");
		}
	}

	public stRefineryShopSoulStoneData GetRefineryShopSoulStoneData()
	{
		return m_RefineryShopSoulStoneData;
	}

	public stRefineryShopSettingData GetSettingData()
	{
		return m_SettingData;
	}

	/// <summary>
	/// Returns the stored, already sorted list itself, or null for a tab with no entries; the
	/// complex page treats null as an empty tab.
	/// </summary>
	public List<stRefineryShopComplexData> GetComplexDataList(eRefineryComplexTabType tabType)
	{
		return m_dicComplexShopData.ContainsKey(tabType) ? m_dicComplexShopData[tabType] : null;
	}
}
