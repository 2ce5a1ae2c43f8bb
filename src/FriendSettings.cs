/*
 * Holds the friend feature's numeric limits, read from one data template, and builds the
 * user-facing strings for friend results and gifts. Reads go through GetFriendSetting, which asks
 * ManagerManager to load the template until a load has succeeded. The callback _LoadTemplateData
 * copies one integer per eFriendSettingDataType from the template's first row into a shared
 * dictionary, sets the loaded flag, and then passes the same JSON to KakaoFriendSettings. The
 * message helpers look up keys in the StringTable manager and item names through ItemManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

using SimpleJSON;

public static class FriendSettings
{
	/// <summary>
	/// Used both as the data file name passed to the loader and as the key of the array read inside
	/// the loaded JSON.
	/// </summary>
	private const string templateFileName = "FRIEND_TEMPLATE";

	/// <summary>
	/// Item template id used by the gift-string overloads that take no id, and returned by
	/// REWARD_TID.
	/// </summary>
	public const int GIFT_DATA_ID = 203;

	/// <summary>
	/// TimeSpan.TicksPerSecond is 10,000,000, so each refresh interval here is one second.
	/// </summary>
	public const long RegistedFriend_RefreshTicks = TimeSpan.TicksPerSecond;
	public const long ReceivedRequest_RefreshTicks = TimeSpan.TicksPerSecond;
	public const long SentRequest_RefreshTicks = TimeSpan.TicksPerSecond;
	public const long RecommendedFriend_RefreshTicks = TimeSpan.TicksPerSecond;
	/// <summary>
	/// Five seconds, i.e. 50,000,000 ticks.
	/// </summary>
	public const long Search_Friend_CoolTime_Ticks = TimeSpan.TicksPerSecond * 5;

	public const int MaxLastLoginDay = 30;

	/// <summary>
	/// Filled only by _LoadTemplateData; after a successful load it holds a value for every member
	/// from 0 up to COUNT - 1.
	/// </summary>
	private static System.Collections.Generic.Dictionary<eFriendSettingDataType, int> m_Dic_enum_int = new System.Collections.Generic.Dictionary<eFriendSettingDataType, int>();
	
	/// <summary>
	/// Becomes true only once the template contained at least one row; until then every
	/// GetFriendSetting call requests the load again.
	/// </summary>
	private static bool IsEnableData = false;

	public static int FRIEND_LIST_LIMIT
	{
		get { return GetFriendSetting(eFriendSettingDataType.FRIEND_LIST_LIMIT); }
	}

	public static int DAILY_FRIEND_ADD_LIMIT
	{
		get { return GetFriendSetting(eFriendSettingDataType.DAILY_FRIEND_ADD_LIMIT); }
	}

	public static int DAILY_FRIEND_REQUEST_LIMIT
	{
		get { return GetFriendSetting(eFriendSettingDataType.DAILY_FRIEND_REQUEST_LIMIT); }
	}

	public static int DAILY_TICKET_SEND_LIMIT
	{
		get { return GetFriendSetting(eFriendSettingDataType.DAILY_TICKET_SEND_LIMIT); }
	}

	public static int FRIEND_RECEIVE_LIST_LIMIT
	{
		get { return GetFriendSetting(eFriendSettingDataType.FRIEND_RECEIVE_LIST_LIMIT); }
	}

	public static int FRIEND_RECEIVE_LIST_STORE_TIME
	{
		get { return GetFriendSetting(eFriendSettingDataType.FRIEND_RECEIVE_LIST_STORE_TIME); }
	}

	public static int RECOMMENDED_FRIEND_LIST_SEARCH_TIME_GAP
	{
		get { return GetFriendSetting(eFriendSettingDataType.RECOMMENDED_FRIEND_LIST_SEARCH_TIME_GAP); }
	}

	public static int RECOMMENDED_FRIEND_LIST_LIMIT
	{
		get { return GetFriendSetting(eFriendSettingDataType.RECOMMENDED_FRIEND_LIST_LIMIT); }
	}

	public static int FRIEND_FUNCTION_RESET_TIME
	{
		get { return GetFriendSetting(eFriendSettingDataType.FRIEND_FUNCTION_RESET_TIME); }
	}

	public static int REWARD_SEND_GIFT
	{
		get { return GetFriendSetting(eFriendSettingDataType.REWARD_SEND_GIFT); }
	}

	public static int TO_RECEIVE_GIFT
	{
		get { return GetFriendSetting(eFriendSettingDataType.TO_RECEIVE_GIFT); }
	}

	/// <summary>
	/// Returns the fixed GIFT_DATA_ID, not a value from the template.
	/// </summary>
	public static int REWARD_TID
	{
		get { return GIFT_DATA_ID; }
	}


	/// <summary>
	/// Triggers LoadTemplateData on demand, then reads the dictionary.
	/// </summary>
	public static int GetFriendSetting(eFriendSettingDataType eSettingType)
	{
		if (false == IsEnableData || null == m_Dic_enum_int)
			LoadTemplateData();

		if (true == m_Dic_enum_int.ContainsKey(eSettingType))
			return m_Dic_enum_int[eSettingType];

		// -1 means not available, for instance when the template had no row or the load had not
		// filled the dictionary when this ran. A check such as limit <= count then holds for any
		// non-negative count.
		return (-1);
	}

	public static void LoadTemplateData()
	{
		// Passes _LoadTemplateData as the callback; the dictionary changes only when that callback
		// runs.
		ManagerManager.LoadDataFile(eLoadDataPriority.NORMAL, templateFileName, (DataFileLoaderFunc)_LoadTemplateData);
	}

	private static void _LoadTemplateData(JSONNode jsonNode)
	{
		if (null == jsonNode)
			return;

		if (null == m_Dic_enum_int)
			m_Dic_enum_int = new System.Collections.Generic.Dictionary<eFriendSettingDataType, int>();

		var jsonObject = jsonNode as JSONObject;

		var dataArray = jsonObject[templateFileName] as JSONArray;

		// An empty or missing array leaves the previous values and IsEnableData untouched, but the
		// Kakao settings below are still loaded.
		if (dataArray != null && dataArray.Count >= 1)
		{
			var node = dataArray[0];
			for (int i = 0; i < (int)eFriendSettingDataType.COUNT; ++i)
			{
				// The field name is the enum member's name from ToString("F"), e.g.
				// FRIEND_LIST_LIMIT reads the row's FRIEND_LIST_LIMIT field. This relies on the
				// members being numbered 0 to COUNT - 1 without gaps, since an undefined value
				// formats as its digits.
				m_Dic_enum_int[(eFriendSettingDataType)i] = node[((eFriendSettingDataType)i).ToString("F")].AsInt;
			}

			IsEnableData = true;
		}

		// Kakao settings live in the same template file, so they are parsed from the same root
		// node on every load.
		KakaoFriendSettings.LoadTemplateData(jsonNode);
	}


	/// <summary>
	/// Each member name is used verbatim as a StringTable key, so renaming a member changes which
	/// string is shown.
	/// </summary>
	private enum eFriendPacketResultStringKeys
	{
		NONE,
		STRING_RESULT_FRIEND_UNKNOWN_TARGET,
		STRING_RESULT_FRIEND_NOT_EXISTS_SENDABLE,
		STRING_RESULT_FRIEND_ALREADY_SEND_GIFT,
		STRING_RESULT_FRIEND_NOT_EXISTS_RECEIVED_REQUEST,
		STRING_RESULT_FRIEND_NOT_EXISTS_SEND_REQUEST,
		STRING_RESULT_FRIEND_REGISTED_LIST_FULL,
		STRING_RESULT_FRIEND_REGIST_DAILY_LIMIT,
		STRING_RESULT_FRIEND_SEND_REQUEST_LIST_FULL,
		STRING_RESULT_FRIEND_SEND_REQUEST_DAILY_LIMIT,
		STRING_RESULT_FRIEND_TARGET_LIST_FULL,
		STRING_RESULT_FRIEND_SEND_GIFT_DAILY_LIMIT,
	}

	/// <summary>
	/// Maps each listed friend packet result to its key; any other result leaves NONE and returns
	/// null instead of a string.
	/// </summary>
	public static string FriendResultString(ePacketResult packetResult)
	{
		eFriendPacketResultStringKeys enumKey = eFriendPacketResultStringKeys.NONE;
		switch (packetResult)
		{
			case ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET:
				enumKey = eFriendPacketResultStringKeys.STRING_RESULT_FRIEND_UNKNOWN_TARGET;
				break;
			case ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_SENDABLE:
				enumKey = eFriendPacketResultStringKeys.STRING_RESULT_FRIEND_NOT_EXISTS_SENDABLE;
				break;
			case ePacketResult.PACKET_RESULT_FRIEND_ALREADY_SEND_GIFT:
				enumKey = eFriendPacketResultStringKeys.STRING_RESULT_FRIEND_ALREADY_SEND_GIFT;
				break;
			case ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_RECEIVED_REQUEST:
				enumKey = eFriendPacketResultStringKeys.STRING_RESULT_FRIEND_NOT_EXISTS_RECEIVED_REQUEST;
				break;
			case ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_SEND_REQUEST:
				enumKey = eFriendPacketResultStringKeys.STRING_RESULT_FRIEND_NOT_EXISTS_SEND_REQUEST;
				break;
			case ePacketResult.PACKET_RESULT_FRIEND_REGISTED_LIST_FULL:
				enumKey = eFriendPacketResultStringKeys.STRING_RESULT_FRIEND_REGISTED_LIST_FULL;
				break;
			case ePacketResult.PACKET_RESULT_FRIEND_REGIST_DAILY_LIMIT:
				enumKey = eFriendPacketResultStringKeys.STRING_RESULT_FRIEND_REGIST_DAILY_LIMIT;
				break;
			case ePacketResult.PACKET_RESULT_FRIEND_SEND_REQUEST_LIST_FULL:
				enumKey = eFriendPacketResultStringKeys.STRING_RESULT_FRIEND_SEND_REQUEST_LIST_FULL;
				break;
			case ePacketResult.PACKET_RESULT_FRIEND_SEND_REQUEST_DAILY_LIMIT:
				enumKey = eFriendPacketResultStringKeys.STRING_RESULT_FRIEND_SEND_REQUEST_DAILY_LIMIT;
				break;
			case ePacketResult.PACKET_RESULT_FRIEND_TARGET_LIST_FULL:
				enumKey = eFriendPacketResultStringKeys.STRING_RESULT_FRIEND_TARGET_LIST_FULL;
				break;
			case ePacketResult.PACKET_RESULT_FRIEND_SEND_GIFT_DAILY_LIMIT:
				enumKey = eFriendPacketResultStringKeys.STRING_RESULT_FRIEND_SEND_GIFT_DAILY_LIMIT;
				break;
		}
		if (eFriendPacketResultStringKeys.NONE == enumKey)
		{
			return null;
		}
		
		return BaseManager<StringTable>.Instance.GetString(enumKey.ToString());
	}


	public static string FriendGiftString(int rewardCount)
	{
		return FriendGiftString(GIFT_DATA_ID, rewardCount);
	}

	/// <summary>
	/// The item's NAME info is itself used as a StringTable key, giving the localized name. The
	/// format string receives {0} = item name and {1} = count.
	/// </summary>
	public static string FriendGiftString(int rewardTID, int rewardCount)
	{
		string rewardTypeName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(rewardTID, eItemInfoDataType.NAME));
		string formatString = BaseManager<StringTable>.Instance.GetString("STRING_RESULT_SEND_GIFT");

		return string.Format(formatString, rewardTypeName, rewardCount);
	}

	public static string FriendGiftAllString(int friendCount, int rewardCount)
	{
		return FriendGiftAllString(GIFT_DATA_ID, friendCount, rewardCount);
	}

	/// <summary>
	/// Argument order differs from FriendGiftString: {0} = friend count, {1} = item name, {2} =
	/// reward count; e.g. 3 friends and 30 fill "3", the name and "30".
	/// </summary>
	public static string FriendGiftAllString(int rewardTID, int friendCount, int rewardCount)
	{
		string rewardTypeName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(rewardTID, eItemInfoDataType.NAME));
		string formatString = BaseManager<StringTable>.Instance.GetString("STRING_RESULT_SEND_ALL_GIFT");

		return string.Format(formatString, friendCount, rewardTypeName, rewardCount);
	}

	public static string FriendGiftAll_Partial_String(int friendCount, int rewardCount)
	{
		return FriendGiftAll_Partial_String(GIFT_DATA_ID, friendCount, rewardCount);
	}

	public static string FriendGiftAll_Partial_String(int rewardTID, int friendCount, int rewardCount)
	{
		string rewardTypeName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(rewardTID, eItemInfoDataType.NAME));
		// Same arguments and order as FriendGiftAllString; only the StringTable key differs.
		string formatString = BaseManager<StringTable>.Instance.GetString("STRING_SEND_GIFT_DAILY_LIMIT_AND_REWARD");

		return string.Format(formatString, friendCount, rewardTypeName, rewardCount);
	}
}
