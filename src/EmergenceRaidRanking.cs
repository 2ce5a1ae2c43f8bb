/*
 * Keeps raid instances keyed by UUID and turns a player's stored raid reward record into mailbox
 * posts. In client mode, Init points two static manager slots at the virtual ranking manager.
 * GetRaidReward runs as a coroutine that fetches the stored bucket for the nickname and parses a
 * JSON "List" of post template keys. It creates posts for each key, writes mail logs on a server,
 * then clears the stored reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class EmergenceRaidRanking : BaseManager<EmergenceRaidRanking>, IEmergenceRaidRanking
{
	/// <summary>
	/// Keyed by UUID; AddInstance overwrites any existing entry with the same key.
	/// </summary>
	Dictionary<string, EmergenceRaidInstance> m_dicEmergenceRaidInstance = new Dictionary<string, EmergenceRaidInstance>();
	List<String> m_listTempNickName = new List<string>();

	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	public override void Init()
	{
		if (HavanaGlobal.SERVER_MODE == false)
		{
			// The chained assignment sets both static fields to the same virtual manager instance.
			EmergenceRaidRankingInfo.EmergenceRaidRankingManager = RankingServerMessageProcess.EmergenceRaidRankingManager = BaseManager<VirtualEmergenceRaidRankingManager>.Instance;
		}
	}

	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	public void AddInstance(string emergenceUUID, EmergenceRaidInstance emergenceRaidInstance)
	{
		if (string.IsNullOrEmpty(emergenceUUID) || emergenceRaidInstance == null)
		{
			return;
		}

		// Indexer assignment replaces the entry rather than throwing when the UUID is already
		// present, so re-adding updates the instance.
		m_dicEmergenceRaidInstance[emergenceUUID] = emergenceRaidInstance;
	}

	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	public EmergenceRaidInstance GetInstance(string emergenceUUID)
	{
		if (string.IsNullOrEmpty(emergenceUUID))
		{
			return null;
		}

		EmergenceRaidInstance value = null;
		// TryGetValue leaves value null on a miss, so an unknown UUID returns null.
		m_dicEmergenceRaidInstance.TryGetValue(emergenceUUID, out value);

		return value;
	}


	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	public bool SendEmergenceRaidMessage(string requester, eFriendMessageType messageType, System.Action callbackMethod, params object[] args)
	{
		return true;
	}

	public bool SendRankingMessage(string requester, eRankingMessageType messageType, System.Action callbackMethod, params object[] args)
	{
		return true;
	}

	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	public void RecvRaidFinished(JSONObject dicMessage)
	{
	}

	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	public bool UpdateRepresentInfo(string requester, eRankingMessageType messageType)
	{
		if (string.IsNullOrEmpty(requester))
		{
			return false;
		}

		// The requester string is used as the dictionary key here, so it must match the UUID
		// passed to AddInstance.
		EmergenceRaidInstance emergenceRaidInstance = GetInstance(requester);
		if (emergenceRaidInstance == null)
		{
			return false;
		}

		// A true result means only that the coroutine was started, not that any update has
		// finished.
		StartCoroutine(_UpdateRepresentInfo(requester, messageType, emergenceRaidInstance));
		return true;
	}

	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	IEnumerator _UpdateRepresentInfo(string requester, eRankingMessageType messageType, EmergenceRaidInstance emergenceRaidInstance)
	{
		yield return null;
	}

	//--------------------------------------------------------------------------
	//--------------------------------------------------------------------------
	/// <summary>
	/// 이머전스 레이드 보상 처리
	/// </summary>
	public Coroutine GetRaidReward(string nickName, VirtualDatabase database)
	{
		// Returning null on bad input lets a caller that yields on the result continue after one
		// frame without waiting.
		if (string.IsNullOrEmpty(nickName) || null == database)
		{
			return null;
		}

		return StartCoroutine(_GetRaidReward(nickName, database));
	}

	IEnumerator _GetRaidReward(string nickName, VirtualDatabase database)
	{
		if (string.IsNullOrEmpty(nickName) || null == database)
		{
			yield break;
		}

		GameDBBucket bucket = BaseManager<GameDatabaseManager>.Instance.GetEmergenceRaidReward(nickName);
		if (bucket == null)
		{
			yield break;
		}

		yield return bucket;
		string strData = string.Empty;
		// Slot 0 holds the JSON text; if it is missing, the coroutine ends without clearing the
		// stored reward.
		if (false == bucket.TryGetValue(0, out strData))
		{
			yield break;
		}

		JSONObject dicData = JSON.Parse(strData) as JSONObject;
		if (null == dicData)
		{
			yield break;
		}

		// The expected shape is an object with a "List" array of template key strings, so
		// {"List":["keyA","keyB"]} yields two template lookups.
		JSONArray listValue = JSONDataStruct.GetDataObject<JSONArray>(dicData, "List");
		if (null != listValue && listValue.Count > 0)
		{
			for (int i = 0; i < listValue.Count; ++i)
			{
				// Empty entries and keys with no post template are skipped, but they stop neither
				// the loop nor the clear that follows it.
				string strValue = (string)listValue[i];
				if (string.IsNullOrEmpty(strValue))
				{
					continue;
				}

				PostTemplateData eventRankTemplateData = BaseManager<PostTemplateManager>.Instance.GetEmergencePostTemplate(strValue);
				if (eventRankTemplateData == null)
				{
					continue;
				}

				PostBoxInstanceData[] arrPostBoxInstanceData = null;
				// The template key alone picks the post reason, discoverer or contribution, so one
				// list can hold both kinds.
				if (BaseManager<EmergenceRaid_Manager>.Instance.IsDiscovererReward(eventRankTemplateData.TEMPLATE_KEY))
				{
					arrPostBoxInstanceData = database.PostBox_Instance.CreatePostBox(eventRankTemplateData, database, ePostReasonType.EmergenceRaidReward_Discoverer);
				}
				else
				{
					arrPostBoxInstanceData = database.PostBox_Instance.CreatePostBox(eventRankTemplateData, database, ePostReasonType.EmergenceRaidReward_Contribution);
				}

				// Mail logs are written only in server mode and only for created posts that are
				// not null.
				if (HavanaGlobal.SERVER_MODE && arrPostBoxInstanceData != null)
				{
					for (int j = 0; j < arrPostBoxInstanceData.Length; ++j)
					{
						PostBoxInstanceData listBoxInstanceData = arrPostBoxInstanceData[j];
						if (listBoxInstanceData == null)
						{
							continue;
						}

						ServerInterfaces.GameLogManager.AddMailLog(database, eMailLogType.PostCreate, listBoxInstanceData.TITLE, listBoxInstanceData.ITEM_TID, listBoxInstanceData.ITEM_COUNT, string.Empty, string.Empty);
					}
				}
			}

			// This runs only when the list had at least one entry, even if every entry was
			// skipped. A missing or empty list leaves the stored reward in place.
			BaseManager<GameDatabaseManager>.Instance.ClearEmergenceRaidReward(nickName);
		}

		if (dicData != null)
		{
			dicData.Dispose();
		}
	}
}
