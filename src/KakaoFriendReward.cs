/*
 * Defines the invite-reward row read from data and the per-reward record kept for a user.
 * PublisherInviteRewardTemplate reads REQUIRE, ICON, AMOUNT and POST_ID from a node but not its
 * type, which its creator sets; KakaoReward round-trips type, index and obtained flag through
 * JSON.
 */
using UnityEngine;
using SimpleJSON;

public class PublisherInviteRewardTemplate
{
	public enum eInviteRewardType
	{
		ON_INVITE,
		ON_JOIN,
		ON_EACH_INVITE,
	}

	public eInviteRewardType RewardType;
	public int RequireNum;

	public string RewardIcon;
	public int RewardAmount;
	public string PostTemplateID;

	public PublisherInviteRewardTemplate(JSONNode dataNode)
	{
		// A null node leaves every field at its default.
		if (dataNode == null)
			return;

		RequireNum = JSONDataStruct.GetDataInt(dataNode, "REQUIRE");
		RewardIcon = JSONDataStruct.GetDataString(dataNode, "ICON");
		RewardAmount = JSONDataStruct.GetDataInt(dataNode, "AMOUNT");
		PostTemplateID = JSONDataStruct.GetDataString(dataNode, "POST_ID");
	}
}


public class KakaoReward
{
	public PublisherInviteRewardTemplate.eInviteRewardType m_eType;
	public int m_nIndex;
	public bool m_bObtain;

	public KakaoReward()
	{
	}

	public JSONObject ToDictionary()
	{
		JSONObject dicData = JSONDataStruct.MakeDictionary();

		dicData["REWARD_TYPE"] = (int)m_eType;
		dicData["REWARD_INDEX"] = m_nIndex;
		// Written as 1 or 0; Parse reads it back with GetDataBool.
		dicData["OBTAIN"] = m_bObtain == true ? 1 : 0;

		return dicData;
	}

	public override string ToString()
	{
		string strValue = string.Empty;

		var jsonObj = ToDictionary();
		strValue = jsonObj.ToString();
		jsonObj.Dispose();

		return strValue;
	}

	/// <summary>
	/// Returns an instance even when the text is not a JSON object; its fields then keep their
	/// defaults because Parse returns false without assigning.
	/// </summary>
	public static KakaoReward ParseToInstance(string jsonData)
	{
		var instance = new KakaoReward();
		JSONObject jsonRootObject = JSON.Parse(jsonData) as JSONObject;

		instance.Parse(jsonRootObject);

		if (jsonRootObject != null)
			jsonRootObject.Dispose();

		return instance;
	}

	public bool Parse(JSONObject dicData)
	{
		if (null == dicData)
			return false;

		m_eType = (PublisherInviteRewardTemplate.eInviteRewardType)JSONDataStruct.GetDataInt(dicData, "REWARD_TYPE");
		m_nIndex = JSONDataStruct.GetDataInt(dicData, "REWARD_INDEX");
		m_bObtain = JSONDataStruct.GetDataBool(dicData, "OBTAIN");

		return true;
	}
}
