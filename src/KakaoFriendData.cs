/*
 * Holds one invite record for a Kakao friend: the friend id, when the invite was sent, whether the
 * friend joined the game, and an invite count. Fields map one-to-one to the JSON keys FRIEND_ID,
 * INVITE_TIME, REGISTER_GAME and INVITE_COUNT in both directions.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class KakaoFriendData : BaseData
{
	public string m_kakaoID;
	public DateTime m_inviteTime;
	public bool m_registerGame;
	public int m_inviteCount;


	public KakaoFriendData()
	{
	}

	/// <summary>
	/// Parses the text, fills the fields through Parse(JSONObject), and disposes the parsed root
	/// afterwards.
	/// </summary>
	public override bool Parse(string jsonData)
	{
		JSONObject jsonRootObject = JSON.Parse(jsonData) as JSONObject;
		bool bResult = Parse(jsonRootObject);
		if (jsonRootObject != null)
			jsonRootObject.Dispose();

		return bResult;
	}

	public override bool Parse(JSONObject dicData)
	{
		m_kakaoID = JSONDataStruct.GetDataString(dicData, "FRIEND_ID");
		m_inviteTime = DateTime.FromBinary(JSONDataStruct.GetDataLong(dicData, "INVITE_TIME"));
		m_registerGame = JSONDataStruct.GetDataBool(dicData, "REGISTER_GAME");
		m_inviteCount = JSONDataStruct.GetDataInt(dicData, "INVITE_COUNT");

		// Always reports success; no field is checked.
		return true;
	}

	public override string ToString()
	{
		string strValue = string.Empty;

		var jsonObj = ToDictionary();
		strValue = jsonObj.ToString();
		jsonObj.Dispose();

		return strValue;
	}

	public override JSONObject ToDictionary()
	{
		var obj = JSONDataStruct.MakeDictionary();
		obj["FRIEND_ID"] = m_kakaoID;
		// ToBinary packs the ticks together with the DateTime Kind into one long, which
		// DateTime.FromBinary in the parse methods restores.
		obj["INVITE_TIME"] = m_inviteTime.ToBinary();
		obj["REGISTER_GAME"] = m_registerGame;
		obj["INVITE_COUNT"] = m_inviteCount;

		return obj;
	}

	public static KakaoFriendData ParseToInstance(JSONObject jsonData)
	{
		if (jsonData == null)
			return null;

		var instance = new KakaoFriendData();

		instance.m_kakaoID = JSONDataStruct.GetDataString(jsonData, "FRIEND_ID");
		instance.m_inviteTime = DateTime.FromBinary(JSONDataStruct.GetDataLong(jsonData, "INVITE_TIME"));
		instance.m_registerGame = JSONDataStruct.GetDataBool(jsonData, "REGISTER_GAME");
		instance.m_inviteCount = JSONDataStruct.GetDataInt(jsonData, "INVITE_COUNT");

		return instance;
	}

	/// <summary>
	/// Only a null string returns null; any other text yields an instance, with the parsed root
	/// disposed once the fields are read.
	/// </summary>
	public static KakaoFriendData ParseToInstance(string jsonData)
	{
		if (jsonData == null)
			return null;

		JSONObject jsonRootObject = JSON.Parse(jsonData) as JSONObject;
		KakaoFriendData instance = new KakaoFriendData();
		instance.m_kakaoID = JSONDataStruct.GetDataString(jsonRootObject, "FRIEND_ID");
		instance.m_inviteTime = DateTime.FromBinary(JSONDataStruct.GetDataLong(jsonRootObject, "INVITE_TIME"));
		instance.m_registerGame = JSONDataStruct.GetDataBool(jsonRootObject, "REGISTER_GAME");
		instance.m_inviteCount = JSONDataStruct.GetDataInt(jsonRootObject, "INVITE_COUNT");

		if (jsonRootObject != null)
			jsonRootObject.Dispose();

		return instance;
	}
}
