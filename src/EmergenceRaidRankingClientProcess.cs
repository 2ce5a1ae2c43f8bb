/*
 * Dispatches each top-level key of a ranking reply to a handler, chosen by parsing the key as an
 * eRankingMessageBody name. Keys that are empty, fail to parse or parse to None are skipped, so
 * unknown fields are ignored. A Result entry whose handler reports failure stops processing and
 * makes the method return false. The return values of the other handlers are not used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public static class EmergenceRaidRankingClientProcess
{
	//-------------------------------------------------------------------------
	/// <summary>
	/// 이머전스 레이드 랭킹 메시지 처리
	/// </summary>
	public static bool Process(eRankingMessageType messageType, JSONObject dicMessage, EmergenceRaidInstance emergenceRaidInstance)
	{
		if (null == dicMessage)
		{
			return false;
		}

		// Keys are handled in the dictionary's enumeration order, so a failing Result also drops
		// every key enumerated after it.
		foreach (KeyValuePair<string, JSONNode> pair in dicMessage)
		{
			if (string.IsNullOrEmpty(pair.Key) == true)
			{
				continue;
			}

			eRankingMessageBody targetType = eRankingMessageBody.None;
			try
			{
				// Enum.Parse throws for a name that is not a member; the catch turns that into a
				// skip instead of aborting the whole message.
				targetType = (eRankingMessageBody)Enum.Parse(typeof(eRankingMessageBody), pair.Key);
				if (targetType == eRankingMessageBody.None)
				{
					continue;
				}
			}
			catch (Exception)
			{
				continue;
			}

			switch (targetType)
			{
				case eRankingMessageBody.Result:
				{
					eRankingMessageResult checkResult = eRankingMessageResult.Already_Opened_EmergenceRaid;
					if (_Result(messageType, pair.Value, emergenceRaidInstance, out checkResult) == false)
					{
						// A false return paired with Success as the out value still returns false,
						// only without building the log text.
						if (checkResult != eRankingMessageResult.Success)
						{
							string strLog = messageType.ToString() + "'s Result : " + pair.Value.ToString();
							if (emergenceRaidInstance != null)
							{
								strLog += ", EmergenceRaidUUID : " + emergenceRaidInstance.UUID;
							}
						}
						return false;
					}
				}
				break;
				case eRankingMessageBody.EmergenceRaidInfoList:
				{
					// Each handler receives the value node under its key, together with the same
					// message type and instance.
					_EmergenceRaidInfoList(messageType, pair.Value, emergenceRaidInstance);
				}
				break;
				case eRankingMessageBody.EmergenceRaidInfo:
				{
					_EmergenceRaidInfo(messageType, pair.Value, emergenceRaidInstance);
				}
				break;
				case eRankingMessageBody.EmergenceRaidRankingInfo:
				{
					_EmergenceRaidRankingInfo(messageType, pair.Value, emergenceRaidInstance);
				}
				break;
			}
		}

		return true;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 결과 처리
	/// </summary>
	static bool _Result(eRankingMessageType messageType, JSONNode dataObj, EmergenceRaidInstance emergenceRaidInstance, out eRankingMessageResult result)
	{
		result = eRankingMessageResult.Already_Opened_EmergenceRaid;
		return true;
	}
	//-------------------------------------------------------------------------
	static bool _EmergenceRaidInfoList(eRankingMessageType messageType, JSONNode dataObj, EmergenceRaidInstance emergenceRaidInstance)
	{
		return true;
	}
	//-------------------------------------------------------------------------
	static bool _EmergenceRaidInfo(eRankingMessageType messageType, JSONNode dataObj, EmergenceRaidInstance emergenceRaidInstance)
	{
		return true;
	}
	//-------------------------------------------------------------------------
	static bool _EmergenceRaidRankingInfo(eRankingMessageType messageType, JSONNode dataObj, EmergenceRaidInstance emergenceRaidInstance)
	{
		return true;
	}
}
