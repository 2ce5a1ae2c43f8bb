/*
 * Represents one friend-list entry: its type, nickname, gift-sending state and two timestamps,
 * plus a non-serialized represent block and request-acceptance flag. Each tracked setter writes
 * only on a real change and then calls SetModifier(true), which also raises the inherited
 * FreshData flag, so parsing or copying marks the instance modified only for fields that differ.
 * Instances are read from JSON by Parse or ParseRepresent and written back by ToDictionary or
 * ToDictionaryRepresent with the same keys. SendGift gates gift sending, first re-enabling it once
 * the daily reset hour has passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using SimpleJSON;

[System.Serializable]
public class GameFriendInstance : BaseData
{
	[SerializeField]
	private eGameFriendInstanceType m_type;
	[SerializeField]
	private string m_userNickName = string.Empty;
	[SerializeField]
	private bool m_isSendableGift;
	[SerializeField]
	private long m_lastSendGiftDayTicks;
	[SerializeField]
	private long m_requestDeleteTimeTicks;

	[NonSerialized]
	private bool m_bModifier;

	[NonSerialized]
	private RepresentInstance m_representInfo = new RepresentInstance();

	#region PROPERTY

	public GameFriendInstance()
	{
	}

	public eGameFriendInstanceType Type
	{
		get
		{
			return this.m_type;
		}

		set
		{
			if (value != this.m_type)
			{
				this.m_type = value;
				SetModifier(true);
			}
		}
	}

	public string UserNickName
	{
		get
		{
			return (this.m_userNickName);
		}

		set
		{
			if (value != this.m_userNickName)
			{
				this.m_userNickName = value;
				SetModifier(true);
			}
		}
	}

	public bool IsSendableGift
	{
		get
		{
			return (m_isSendableGift);
		}

		set
		{
			if (value != this.m_isSendableGift)
			{
				m_isSendableGift = value;
				SetModifier(true);
			}
		}
	}

	public long LastSendGiftDayTicks
	{
		get
		{
			return m_lastSendGiftDayTicks;
		}
		set
		{
			if (value != m_lastSendGiftDayTicks)
			{
				m_lastSendGiftDayTicks = value;
				SetModifier(true);
			}
		}
	}

	public long RequestDeleteTimeTicks
	{
		get
		{
			return m_requestDeleteTimeTicks;
		}
		set
		{
			if (value != m_requestDeleteTimeTicks)
			{
				m_requestDeleteTimeTicks = value;
				SetModifier(true);
			}
		}
	}

	/// <summary>
	/// Not tracked by SetModifier and not written by ToDictionary; only ToDictionaryRepresent and
	/// ParseRepresent carry it.
	/// </summary>
	public bool IsRequestReceptible
	{
		get;
		set;
	}

	/// <summary>
	/// Passing false clears only the local flag; FreshData, once raised here, is left as it is.
	/// </summary>
	public void SetModifier(bool bModifier)
	{
		m_bModifier = bModifier;

		if (true == bModifier)
			FreshData = true;
	}

	public bool IsModifier()
	{
		return (m_bModifier);
	}

	public bool IsEmpty
	{
		get 
		{
			return (eGameFriendInstanceType.NONE == Type);
		}
	}

	#endregion

	/// <summary>
	/// Closed when the friend list or the received-request list has reached its limit; e.g. with
	/// FRIEND_LIST_LIMIT 50, a friendCount of 50 sets false, while 49 sets true if the request
	/// count is also under its limit.
	/// </summary>
	public void RequestReceptible(int friendCount, int receivedRequestCount)
	{
		if (FriendSettings.FRIEND_LIST_LIMIT <= friendCount || FriendSettings.FRIEND_RECEIVE_LIST_LIMIT <= receivedRequestCount)
		{
			IsRequestReceptible = false;
		}
		else
		{
			IsRequestReceptible = true;
		}
	}

	#region BASE_FUNCTION

	public static GameFriendInstance ParseToInstance(string strData)
	{
		if (string.IsNullOrEmpty(strData))
			return null;

		GameFriendInstance instance = new GameFriendInstance();

		if (false == instance.Parse(strData))
			return null;

		return (instance);
	}

	public static GameFriendInstance ParseToInstance(JSONObject dicData)
	{
		if (null == dicData)
			return null;

		GameFriendInstance instance = new GameFriendInstance();

		if (false == instance.Parse(dicData))
			return null;

		return (instance);
	}

	public override bool Parse(JSONObject dicData)
	{
		if (null == dicData)
			return (false);

		int nType = JSONDataStruct.GetDataInt(dicData, "FRIEND_TYPE");
		// An unknown type rejects the whole record before any field is assigned, so a failed Parse
		// leaves this instance unchanged.
		if (false == Enum.IsDefined(typeof(eGameFriendInstanceType), nType))
			return false;

		this.UUID = JSONDataStruct.GetDataString(dicData, "UUID");

		this.Type = (eGameFriendInstanceType)nType;
		this.UserNickName = JSONDataStruct.GetDataString(dicData, "NICKNAME");
		this.IsSendableGift = JSONDataStruct.GetDataBool(dicData, "SEND_GIFT");
		this.LastSendGiftDayTicks = JSONDataStruct.GetDataLong(dicData, "LAST_SEND_GIFT_TIME");
		this.RequestDeleteTimeTicks = JSONDataStruct.GetDataLong(dicData, "REQUEST_DELETE_TIME");


		return (true);
	}

	public void Clear()
	{
		this.Type = eGameFriendInstanceType.NONE;
		this.UserNickName = string.Empty;
		this.IsSendableGift = false;
		this.LastSendGiftDayTicks = 0;
		this.RequestDeleteTimeTicks = 0;
	}

	/// <summary>
	/// 특정 인스턴스에 해당 클래스에 기록된 정보를 인스턴스에 대입한다
	/// </summary>
	/// <param name="Other">대입 할 인스턴스</param>
	/// <returns>성공여부</returns>
	public bool CopyTo(GameFriendInstance other, bool copyRepresent = true)
	{
		// other must not be null. Assigning through the properties marks other modified only for
		// values that differ.
		other.UUID = this.UUID;

		other.Type = this.Type;
		other.UserNickName = this.UserNickName;
		other.IsSendableGift = this.IsSendableGift;
		other.LastSendGiftDayTicks = this.LastSendGiftDayTicks;
		other.RequestDeleteTimeTicks = this.RequestDeleteTimeTicks;
		other.IsRequestReceptible = this.IsRequestReceptible;

		// Without copying the represent block the result is always true; otherwise it is whatever
		// RepresentInstance.CopyTo returns.
		if (copyRepresent)
		{
			return RepresentInfo.CopyTo(other.RepresentInfo);
		}
		return true;
	}

	public void CheckAndUpdateSendableGift()
	{
		if (IsSendableGift)
		{
			// Do Nothing
		}
		else
		{
			// 보낼 수 없는 상태라면 초기화 시간이 지났는지 확인, 초기화 됐다면 보낼 수 있도록 정보 갱신
			DateTime now = DateTime.Now;
			// Most recent reset point: today at the reset hour, or yesterday's if that hour has
			// not come yet. E.g. reset hour 4: at 02:00 the point is yesterday 04:00, at 05:00 it
			// is today 04:00; a gift last sent yesterday at 10:00 becomes sendable again only in
			// the second case.
			DateTime resetTime = now.Date.AddHours(FriendSettings.FRIEND_FUNCTION_RESET_TIME);
			if (now < resetTime)
				resetTime = resetTime.AddDays(-1);
			// Compared as local DateTime ticks, the same scale SendGift stores with
			// DateTime.Now.Ticks.
			if (resetTime.Ticks > LastSendGiftDayTicks)
			{
				IsSendableGift = true;
			}
		}
	}

	/// <summary>
	/// 보낼 수 있는 상태라면 보낼 수 없는 상태로 바꾸고 true를, 보낼 수 없는 상태라면 false를 반환
	/// </summary>
	/// <returns>친구에게 하트를 보낼 수 있는 상태라면 true, 없는 상태라면 false</returns>
	public bool SendGift()
	{
		// Runs the reset check first so a gift blocked since before the latest reset can be sent
		// now.
		CheckAndUpdateSendableGift();

		if (false == IsSendableGift)
			return false;
			
		IsSendableGift = false;
		LastSendGiftDayTicks = DateTime.Now.Ticks;

		return true;
	}

	/// <summary>
	/// FriendCount and ReceivedRequestCount are serialized only by ToStringFriendInfo, not by
	/// ToDictionary.
	/// </summary>
	public int FriendCount
	{
		get;
		set;
	}

	public int ReceivedRequestCount
	{
		get;
		set;
	}

	public override string ToString()
	{
		string strValue = string.Empty;

		var jsonObj = ToDictionary();
		strValue = jsonObj.ToString();
		// The temporary JSON object is disposed once rendered to text.
		jsonObj.Dispose();

		return (strValue);
	}

	public override JSONObject ToDictionary()
	{
		JSONObject dicData = JSONDataStruct.MakeDictionary();

		dicData["UUID"] = UUID;

		dicData["FRIEND_TYPE"] = (int)Type;
		dicData["NICKNAME"] = UserNickName;

		dicData["SEND_GIFT"] = IsSendableGift;
		dicData["LAST_SEND_GIFT_TIME"] = LastSendGiftDayTicks;
		dicData["REQUEST_DELETE_TIME"] = RequestDeleteTimeTicks;

		return dicData;
	}
	
	/// <summary>
	/// Uses the given representInfo, not this instance's RepresentInfo; a null argument omits
	/// REPRESENT_INFO.
	/// </summary>
	public SimpleJSON.JSONObject ToDictionaryRepresent(RepresentInstance representInfo)
	{
		SimpleJSON.JSONObject dicData = ToDictionary();

		dicData["REQUEST_RECEPTIBLE"] = IsRequestReceptible;

		if (representInfo != null)
		{
			dicData["REPRESENT_INFO"] = representInfo.ToDictionary();
		}
		
		return dicData;
	}

	public string ToStringFriendInfo()
	{
		string strValue = string.Empty;

		SimpleJSON.JSONObject dicData = JSONDataStruct.MakeDictionary();
		dicData["FRIEND_COUNT"] = FriendCount;
		dicData["RECEIVED_REQUEST_COUNT"] = ReceivedRequestCount;

		strValue = dicData.ToString();
		dicData.Dispose();

		return (strValue);
	}

	#endregion

	/// <summary>
	/// Gets the represent informations.
	/// </summary>
	/// <value>The represent informations.</value>
	public RepresentInstance RepresentInfo
	{
		get
		{
			if (m_representInfo == null)
			{
				m_representInfo = new RepresentInstance();
			}

			return (m_representInfo);
		}
	}

	public static GameFriendInstance ParseToInstanceRepresent(JSONObject dicData)
	{
		if (null == dicData)
			return null;

		GameFriendInstance instance = new GameFriendInstance();

		if (false == instance.ParseRepresent(dicData))
			return null;

		return (instance);
	}

	public bool ParseRepresent(JSONObject dicData)
	{
		if (false == Parse(dicData))
			return false;

		// Reads the two keys ToDictionaryRepresent adds on top of the plain Parse fields.
		IsRequestReceptible = JSONDataStruct.GetDataBool(dicData, "REQUEST_RECEPTIBLE");
		m_representInfo.Parse(JSONDataStruct.GetDataObject<JSONObject>(dicData, "REPRESENT_INFO"));

		return true;
	}
}
