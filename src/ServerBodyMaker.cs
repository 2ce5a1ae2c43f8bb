/*
 * Builds the server-to-client packet body as a JSON tree, where each Set method adds one section
 * keyed by the name of an ePacket_BodyType_Server member. The data comes from arguments or from
 * the instance managers of the VirtualDatabase held in Database, and from the ServerDataSet in
 * DataSet. The "many update" methods collect instances flagged as modified, then clear those flags
 * through the manager's Complete call or by resetting each flag, then let the manager's
 * ClientDeleteDataToArray wrap the list with its deletion data. Because the flags are cleared, a
 * second call on the same state sends nothing new. The IEnumerator methods are coroutines that
 * yield on serialization work and add their section only when they run to the end.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Holds no packet state of its own beyond the two references below. One body can be filled by
/// several Set calls in a row, and some methods append to a section an earlier call already
/// created.
/// </summary>
public class ServerBodyMaker
{
	/// <summary>
	/// Source of every instance manager read below. Most methods dereference it without a null
	/// check, so it must be assigned through Database before they run.
	/// </summary>
	VirtualDatabase m_DataBase = null;
	/// <summary>
	/// Read only by SetStageRevival, which pulls the revival result from it.
	/// </summary>
	ServerDataSet m_DataSet = null;

	//--------------------------------------------------------------------------------------------
	public ServerBodyMaker()
	{
	}

	public ServerDataSet DataSet
	{
		set { m_DataSet = value; }
		get { return m_DataSet; }
	}

	public VirtualDatabase Database
	{
		set { m_DataBase = value; }
		get { return m_DataBase; }
	}

	/// <summary>
	/// Drops both references. Afterwards any method that reaches m_DataBase throws, except
	/// SetSelfUserInfo, which checks Database for null and returns.
	/// </summary>
	public void ClearData()
	{
		Database = null;
		DataSet = null;
	}

	//--------------------------------------------------------------------------------------------
	public void SetAccountInfo(JSONNode body, AccountInfoData accountInfo)
	{
		if (null == body || accountInfo == null)
			return;

		// ToString("F") gives the enum member's name, so the section key is the member name as
		// written, and the client must look it up by that exact text.
		body.Add(ePacket_BodyType_Server.ACCOUNT_INFO.ToString("F"), accountInfo.ToDictionary());
	}
	
	public void SetGameServerInfo(JSONObject body, eGameMode uLinkServerMode, string uLinkServerServerIP, int uLinkServerServerPort)
	{
		// A null body, an empty IP or a port of zero or less writes nothing. For example, port 0
		// with a valid IP leaves the body unchanged.
		if (null == body 
			|| string.IsNullOrEmpty(uLinkServerServerIP) 
			|| 0 >= uLinkServerServerPort)
		{
			return;
		}
		
		JSONObject subObject = JSONDataStruct.MakeDictionary();
		// The mode goes out as its enum name rather than its integer value.
		subObject.Add("GAME_SERVER_MODE", uLinkServerMode.ToString("F"));
		subObject.Add("GAME_SERVER_IP", uLinkServerServerIP);
		subObject.Add("GAME_SERVER_PORT", uLinkServerServerPort);
		body.Add(ePacket_BodyType_Server.GAME_SERVER_INFO.ToString("F"), subObject);
	}
	
	public void SetChattingServerInfo(JSONNode body, int channelIndex, int maxChannelCount, int currentUserCount)
	{
		// Only body is checked, so the three counts are copied as they are, including zero or
		// negative values.
		if (null == body)
			return;

		JSONObject subObject = JSONDataStruct.MakeDictionary();
		subObject.Add("CHANNEL", channelIndex);
		subObject.Add("MAXCHANNELCOUNT", maxChannelCount);
		subObject.Add("CURUSERCOUNT", currentUserCount);
		body.Add(ePacket_BodyType_Server.CHAT_CHANNEL_CHANGE.ToString("F"), subObject);
	}

	public void SetChannelChatting(JSONNode body, string senderNickName, string content)
	{
		if (null == body)
			return;

		// Channel chat and guild chat build the same SENDER/CONTENT pair and differ only in the
		// section key. A null nickname or content is added as given.
		JSONObject subObject = JSONDataStruct.MakeDictionary();
		subObject.Add("SENDER", senderNickName);
		subObject.Add("CONTENT", content);
		body.Add(ePacket_BodyType_Server.CHAT_CHANNEL.ToString("F"), subObject);
	}
	
	public void SetGuildChatting(JSONNode body, string senderNickName, string content)
	{
		if (null == body)
			return;

		JSONObject subObject = JSONDataStruct.MakeDictionary();
		subObject.Add("SENDER", senderNickName);
		subObject.Add("CONTENT", content);
		body.Add(ePacket_BodyType_Server.CHAT_GUILD.ToString("F"), subObject);
	}

	public void SetResendPacketData(JSONNode body, GamePacketData sendedPacket)
	{
		// An empty packet is treated like a missing one, so nothing is queued for resending.
		if (null == body
			|| sendedPacket == null || sendedPacket.IsEmpty)
			return;

		JSONObject subObject = JSONDataStruct.MakeDictionary();
		// The casts make the sequence a long and the type an int, so the JSON holds numbers rather
		// than enum or unsigned values.
		subObject.Add("PACKET_SEQUENCE", (long)sendedPacket.SequenceNum);
		subObject.Add("MESSAGE_TYPE", (int)sendedPacket.MessageType);
		subObject.Add("MESSAGE_DATA", sendedPacket.MessageData);
		body.Add(ePacket_BodyType_Server.RESEND_PACKET.ToString("F"), subObject);
	}

	public void SetOperateData(JSONNode body)
	{
		if (null == body)
			return;

		// This writes the same Operate_Manager dictionary under the same key as
		// SetMarketReviewPopupUsed.
		JSONObject subObject = m_DataBase.Operate_Manager.ToDictionary();
		body.Add(ePacket_BodyType_Server.MARKET_REVIEW_UPDATE.ToString("F"), subObject);
	}

	public void SetEmergenceInstance(JSONNode body)
	{
		if (null == body)
			return;

		// The emergence raid, game event and billing setters each copy one manager's whole
		// dictionary with no modified-only filter.
		JSONObject subObject = m_DataBase.EmergenceRaid_Instance.ToDictionary();
		body.Add(ePacket_BodyType_Server.EMERGENCE_RAID_INSTANCE.ToString("F"), subObject);
	}

	public void SetGameEventInstance(JSONNode body)
	{
		if (null == body)
			return;

		JSONObject subObject = m_DataBase.GameEvent_Instance_Manager.ToDictionary();
		body.Add(ePacket_BodyType_Server.GAME_EVENTS_INSTANCE.ToString("F"), subObject);
	}

	public void SetBillingInstance(JSONNode body)
	{
		if (null == body)
			return;

		JSONObject subObject = m_DataBase.Billing_Instance_Manager.ToDictionary();
		body.Add(ePacket_BodyType_Server.BILLING_INSTANCE.ToString("F"), subObject);
	}

	//--------------------------------------------------------------------------------------------
	
	public void SetStageSelectInfo(JSONNode body, bool bGoblinSpawn ,StageInfoData stageInfo)
	{
		// Copies grade, episode and stage from stageInfo unchanged and adds the goblin spawn flag.
		// The integer overload below writes the same section without that flag.
		if (stageInfo == null)
			return;

		JSONObject param = JSONDataStruct.MakeDictionary();
		param.Add("GRADE", stageInfo.GRADE);
		param.Add("EPISODE", stageInfo.EPISODE);
		param.Add("STAGE", stageInfo.STAGE);
		param.Add("GOBLIN_SPAWN", bGoblinSpawn);

		body.Add(ePacket_BodyType_Server.STAGE_SELECT_INFO.ToString("F"), param);
	}
	
	public void SetStageSelectInfo(JSONNode body, int gradeID, int episodeID, int stageID)
	{
		// Every id must be at least 1. For example, grade 3, episode 0, stage 2 writes nothing.
		if (null == body
			|| 0 >= gradeID
			|| 0 >= episodeID
			|| 0 >= stageID)
		{
			return;
		}
		
		JSONObject param = JSONDataStruct.MakeDictionary();
		param.Add("GRADE", gradeID);
		param.Add("EPISODE", episodeID);
		param.Add("STAGE", stageID);
		
		body.Add(ePacket_BodyType_Server.STAGE_SELECT_INFO.ToString("F"), param);
	}

	public void SetWealthUpdate(JSONNode body)
	{
		// Wealth items are sent whether or not they were modified, and their modifier flags are
		// not touched here.
		JSONArray param = JSONDataStruct.MakeArray();

		IEnumerable<ItemInstanceInfo> itemArray = m_DataBase.Item_Instance.GetItemAll();

		// 재화 타입 아이템은 항상 보내줌
		foreach(ItemInstanceInfo item in itemArray)
		{
			if (item.Template.ItemType != eItemTypeData.E_ITEM_TYPE_WEALTH)
				continue;

			JSONObject itemInfo = item.ToDictionary();
			param.Add(itemInfo);
		}

		// The section appears only if at least one wealth item exists, so a user without any gets
		// no WEALTH_UPDATE key at all.
		if (param.Count > 0)
		{
			body.Add(ePacket_BodyType_Server.WEALTH_UPDATE.ToString("F"), param);
		}
	}

	public void SetItemUpdate(JSONNode body, string strUUID)
	{
		// An unknown UUID writes nothing.
		ItemInstanceInfo item = m_DataBase.Item_Instance.GetItem(strUUID);
		if (item == null)
			return;

		JSONObject itemInfo = item.ToDictionary();
		body.Add(ePacket_BodyType_Server.ITEM_UPDATE.ToString("F"), itemInfo);
	}

	public void SetStageGoldDungeonClearReward(JSONNode body, int nDamageReward, int nTimeReward)
	{
		// Both values go directly into the body, not into a sub-object. Removing an existing key
		// first means repeated calls leave exactly one value per key, the latest.
		if (body == null)
			return;

		if (JSONDataStruct.ContainsKey(body, "DAMAGE_REWARD"))
			body.Remove("DAMAGE_REWARD");

		body.Add("DAMAGE_REWARD", nDamageReward);

		if (JSONDataStruct.ContainsKey(body, "TIME_REWARD"))
			body.Remove("TIME_REWARD");

		body.Add("TIME_REWARD", nTimeReward);
	}

	public void SetStageMonsterReward(JSONNode body, StageBaseTemplateData baseTemplateData)
	{
		if (body == null || baseTemplateData == null)
			return;
	}

	public void SetStageMonsterRandomReward(JSONNode body, StageBaseTemplateData baseTemplateData)
	{
		if (body == null || baseTemplateData == null)
			return;
	}

	public void SetExploreReward(JSONNode body, List<ItemPackageInstance> listPackageInstance)
	{
		if (body == null || listPackageInstance == null)
			return;
	}

	public void SetStageReward(JSONNode body, JSONObject stageRewardDic)
	{
		// The reward dictionary is attached as is; a null or empty one leaves the section out. The
		// first-clear, goblin, lottery and mission reward setters below follow the same rule with
		// their own keys.
		if (null == body || null == stageRewardDic || stageRewardDic.Count == 0) 
			return;		

		body.Add(ePacket_BodyType_Server.S_REWARD.ToString("F"), stageRewardDic);
	}

	public void SetStageFirstReward(JSONNode body, JSONObject stageFirstRewardDic)
	{
		if (null == body || null == stageFirstRewardDic || stageFirstRewardDic.Count == 0)
			return;		
		
		body.Add(ePacket_BodyType_Server.S_F_REWARD.ToString("F"), stageFirstRewardDic);
	}

	public void SetStageGoblinReward(JSONNode body, JSONObject stageGoblinRewardDic)
	{
		if (body == null || stageGoblinRewardDic == null || stageGoblinRewardDic.Count == 0)
			return;

		body.Add(ePacket_BodyType_Server.S_G_REWARD.ToString("F"), stageGoblinRewardDic);
	}

	public void SetShopReward(JSONNode body, List<ItemPackageInstance> listPackageInstance)
	{
		if (body == null || listPackageInstance == null)
			return;
	}

	public void SetLotteryReward(JSONNode body, JSONObject lotteryRewardDic)
	{
		if (null == body || null == lotteryRewardDic || lotteryRewardDic.Count == 0)
			return;

		body.Add(ePacket_BodyType_Server.LOTTERY_REWARD.ToString("F"), lotteryRewardDic);
	}

	public void SetCreateNewItemList(JSONNode body, List<ItemInstanceInfo> listCreateNewItemList)
	{
		// A null or empty list writes nothing. Otherwise the array keeps the list's order, one
		// item dictionary per entry.
		if (body == null || listCreateNewItemList == null || listCreateNewItemList.Count == 0)
			return;

		JSONArray param = JSONDataStruct.MakeArray();

		for (int i = 0; i < listCreateNewItemList.Count; i++)
		{
			JSONObject itemInfo = listCreateNewItemList[i].ToDictionary();
			param.Add(itemInfo);
		}

		body.Add(ePacket_BodyType_Server.CREATE_NEW_ITEM_LIST.ToString("F"), param);
	}

	public void SetCreateNewItem(JSONNode body, ItemInstanceInfo _NewItem, string strCharacterUUID)
	{
		// Only the item is required; strCharacterUUID is copied as given, null included.
		if (body == null || _NewItem == null)
			return;

		JSONObject param = JSONDataStruct.MakeDictionary();

		JSONObject itemInfo = _NewItem.ToDictionary();
		param.Add("Item_Data", itemInfo);
		param.Add("Character_UUID", strCharacterUUID);

		body.Add(ePacket_BodyType_Server.CREATE_NEW_ITEM.ToString("F"), param);
	}

	public void SetMissionImmediatelyReciveReward(JSONNode body, JSONObject rewardDic)
	{
		if (null == body || null == rewardDic || rewardDic.Count == 0)
			return;

		body.Add(ePacket_BodyType_Server.MISSION_IMMEDIATELY_RECEIVE_REWARD.ToString("F"), rewardDic);
	}

	public void SetMissionSendPostBoxReceiveReward(JSONNode body, JSONObject rewardDic)
	{
		if (null == body || null == rewardDic || rewardDic.Count == 0)
			return;

		body.Add(ePacket_BodyType_Server.MISSION_SEND_POST_BOX_RECEIVE_REWARD.ToString("F"), rewardDic);
	}

	public void SetPostAllReciveReward(JSONNode body, List<PostBoxInstanceData> listPostBoxInstanceData)
	{
		// Posts are sorted into two arrays. A post carrying an item instance sends the full item
		// dictionary under ITEM_INFO. A post with only a template id sends a "tid|count" string
		// under ITEM; for example, TID 1001 with count 5 becomes "1001|5".
		if (null == body || null == listPostBoxInstanceData || listPostBoxInstanceData.Count == 0)
			return;

		JSONObject param = JSONDataStruct.MakeDictionary();

		JSONArray itemArray = JSONDataStruct.MakeArray();
		JSONArray itemInfoArray = JSONDataStruct.MakeArray();
		foreach (PostBoxInstanceData addItemPostboxInstance in listPostBoxInstanceData)
		{
			// Null posts are skipped. So are posts whose template cannot be found and posts whose
			// template PostType is not the normal type.
			if (addItemPostboxInstance == null)
				continue;

			BaseItemTemplate itemTemplate = null;
			if (addItemPostboxInstance.ITEM_INFO != null)
			{
				itemTemplate = addItemPostboxInstance.ITEM_INFO.Template;
				if (itemTemplate == null)
					continue;

				if (itemTemplate.PostType == (int)ePostBoxModeType.E_POSTBOX_NORMAL) // 즉시 지급형은 instance를 보낸다.
				{
					itemInfoArray.Add(addItemPostboxInstance.ITEM_INFO.ToDictionary());
				}
			}
			else
			{
				// Without an attached instance, the template is looked up globally by the post's
				// ITEM_TID.
				itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(addItemPostboxInstance.ITEM_TID);
				if (itemTemplate == null)
					continue;

				if (itemTemplate.PostType == (int)ePostBoxModeType.E_POSTBOX_NORMAL) // 즉시 지급형은 instance를 보낸다.
				{
					itemArray.Add(string.Format("{0}|{1}", addItemPostboxInstance.ITEM_TID, addItemPostboxInstance.ITEM_COUNT));
				}
			}
		}

		// 즉시 지급형만 보낸다.
		if (0 < itemInfoArray.Count)
			param.Add("ITEM_INFO", itemInfoArray);
		// Each array is added only if it has entries, but the section itself is always added, so
		// an all-skipped list still produces an empty object.
		if (0 < itemArray.Count)
			param.Add("ITEM", itemArray);

		body.Add(ePacket_BodyType_Server.POST_GROUP_RECIVE_REWARD.ToString("F"), param);
	}

	public void SetCheatCondition(JSONNode body, CheatCondition cheatCondition)
	{
		// Only cheatCondition is checked before body is used.
		if (cheatCondition == null)
			return;
		
		string subKey = ePacket_BodyType_Server.CHEAT_CONDITION.ToString("F");
		body.Add(subKey, cheatCondition.ToDictionary());
	}

	//--------------------------------------------------------------------------------------------
	JSONObject _GetPostBoxDic(PostBoxInstanceData postBoxInstanceData)
	{
		// A null post yields an empty dictionary rather than null, so callers can add the result
		// without a check.
		JSONObject param = JSONDataStruct.MakeDictionary();
		if (postBoxInstanceData == null)
			return param;
		
		param.Add("UUID", postBoxInstanceData.UUID);
		param.Add("TITLE_TYPE", (int)postBoxInstanceData.POSTBOX_TITLE_STRING_TYPE);
		param.Add("TEXT_TYPE", (int)postBoxInstanceData.POSTBOX_TEXT_STRING_TYPE);
		param.Add("TITLE", postBoxInstanceData.TITLE);
		param.Add("TEXT", postBoxInstanceData.TEXT);
		param.Add("ICON_NAME", postBoxInstanceData.ICON_NAME);
		param.Add("TID", postBoxInstanceData.ITEM_TID);
		param.Add("COUNT", postBoxInstanceData.ITEM_COUNT);
		// An END_TIME of -1 is passed through unchanged. Any other value becomes the ticks
		// remaining from now, clamped at 0. For example, END_TIME = now + 600,000,000 ticks sends
		// 600,000,000 (one minute), and an already passed end time sends 0. DateTime.Now is local
		// time, so END_TIME is compared in the same local tick base.
		if ( postBoxInstanceData.END_TIME == -1 )
		{
			param.Add("TIME", postBoxInstanceData.END_TIME);
		}
		else
		{
			param.Add("TIME", Math.Max(0, postBoxInstanceData.END_TIME - DateTime.Now.Ticks));
		}

		// 추가된 아이템이라면 Item 정보를 보낸다.
		ItemInstanceInfo itemInstanceInfo = postBoxInstanceData.ITEM_INFO;
		// ITEM_INFO is added only when the post already has a concrete item instance attached.
		if (itemInstanceInfo != null)
		{
			JSONObject itemInstanceInfoDic = itemInstanceInfo.ToDictionary();
			param.Add("ITEM_INFO", itemInstanceInfoDic);
		}
		
		return param;
	}

	//--------------------------------------------------------------------------------------------
	public static void UnpackGrowDic(ItemInstanceInfo targetItemInstanceInfo , JSONObject dicGrow)
	{
		// This is the inverse of PackGrowDic. Outer keys are grow type integers and inner keys are
		// status type integers, both as strings, and the values are floats. A non-numeric key
		// makes Convert.ToInt32 throw FormatException. Grow types not listed in dicGrow are not
		// touched.
		foreach(KeyValuePair<string, JSONNode> keyValuePair in dicGrow)
		{
			eItemGrowType itemGrowType = (eItemGrowType)Convert.ToInt32(keyValuePair.Key);
			GrowTemplateData growTemplateData = targetItemInstanceInfo.GetGrowTypeData(itemGrowType);

			// Each listed grow type has InitValue called before its received status values are set
			// with SetValue.
			growTemplateData.InitValue();

			JSONObject dicGrowValue = keyValuePair.Value.AsObject;
			foreach(KeyValuePair<string, JSONNode> keyPairValue in dicGrowValue)
			{
				eGrowStatusType growStatusType = (eGrowStatusType)Convert.ToInt32(keyPairValue.Key);

				float fValue = keyPairValue.Value.AsFloat;
				growTemplateData.SetValue(growStatusType, fValue);
			}
		}
	}

	public static JSONObject PackGrowDic(ItemInstanceInfo itemInstance)
	{
		JSONObject dicItemInfo = JSONDataStruct.MakeDictionary();
		GrowTemplateData growTemplate = itemInstance.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
		// This walks every integer from NORMAL to LEVEL inclusive. Values in that range that
		// return no grow data are skipped.
		for(int j = (int)eItemGrowType.E_ITEM_GROW_TYPE_NORMAL; j <= (int)eItemGrowType.E_ITEM_GROW_TYPE_LEVEL; ++j)
		{
			growTemplate = itemInstance.GetGrowTypeData((eItemGrowType)j);
			if(growTemplate != null)
			{
				JSONObject dicGrowValue = JSONDataStruct.MakeDictionary();
				// Each grow value becomes one entry keyed by its status type's integer text. For
				// example, a status type with value 3 and fValue 1.5 gives "3": 1.5 inside the
				// entry for that grow type.
				for(int l = 0; l < growTemplate.VALUES.Count; ++l)
				{
					stGrowValue grow = growTemplate.VALUES[l];
					dicGrowValue.Add(((int)grow.statusType).ToString(), grow.fValue);
				}

				// Grow types with no values are left out, so an item without any grow data packs
				// to an empty object.
				if(dicGrowValue.Count > 0)
				{
					dicItemInfo.Add(j.ToString(), dicGrowValue);
				}
			}
		}

		return dicItemInfo;
	}

	JSONObject _GetCharacterDestinyDic(DestinyInstanceData destinyInstance )
	{
		// A null instance yields an empty dictionary.
		JSONObject resultDic = JSONDataStruct.MakeDictionary();
		if (destinyInstance == null)
			return resultDic;
		
		resultDic.Add("TEMPLATE_ID",  destinyInstance.TEMPLATE_ID);
		resultDic.Add("PARENT_DATA_ID",  destinyInstance.PARENT_DATA_ID);		
		resultDic.Add("COMPLATE",  destinyInstance.COMPLETE);
	
		return resultDic;
	}

	JSONObject _GetCampDic(CampDataInfo campInfo)
	{
		// A null camp yields an empty dictionary, which SetChangeCampData and SetAllCampData still
		// add to their arrays.
		JSONObject resultDic = JSONDataStruct.MakeDictionary();

		if (campInfo != null)
		{
			resultDic.Add("CAMP_INDEX", (int)campInfo.CampIndex);
			List<string> listMainCharacter = campInfo.GetMainCharacter();
			resultDic.Add("ARRAY_MAIN", JSONDataStruct.ListToJSON(listMainCharacter));

			int [] subSlots = campInfo.GetSubSlots();
			// ARRAY_SUB is present only when the camp returns a sub-slot array.
			if (subSlots != null)
				resultDic.Add("ARRAY_SUB", JSONDataStruct.ArrayToJSON(subSlots));

			// Only the arena defence camp carries DEFENCE_TOWER, and only if it returns a tower
			// array.
			if(campInfo.CampIndex == eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM)
			{
				int[] arrayTower = campInfo.GetTowerSlots();
				if (arrayTower != null)
					resultDic.Add("DEFENCE_TOWER", JSONDataStruct.ArrayToJSON(arrayTower));
			}
		}

		return resultDic;
	}

	JSONObject _GetSkillTreePointData(string strUUID , SkillTreePointData pointData )
	{
		// With null point data the result is an empty object, which the point setters still add to
		// their arrays.
		JSONObject resultDic = JSONDataStruct.MakeDictionary();
		if (pointData != null)
		{
			resultDic.Add("OWNER_UUID",  strUUID);
			resultDic.Add("USE_SKILL_POINT",  pointData.USE_SKILL_POINT);		
		}
		
		return resultDic;
	}

	JSONObject _GetSkillTreeDic(string strUUID , SkillTreeInstance skillTreeInstance  )
	{
		// The instance's own dictionary is extended with OWNER_UUID, so skillTreeInstance must not
		// be null.
		JSONObject param = skillTreeInstance.ToDictionary();
		param.Add("OWNER_UUID",  strUUID);
		return param;
	}

	public JSONArray _GetPackageInstanceProcess(List<ItemPackageInstance> listPackageInstance)
	{
		// Each package becomes TYPE (as int), DATA_ID and COUNT. A null list throws when
		// enumerated.
		JSONArray arrayInstance = JSONDataStruct.MakeArray();
		
		foreach (ItemPackageInstance packageInstance in listPackageInstance)
		{
			JSONObject param = JSONDataStruct.MakeDictionary();
			param.Add("TYPE", (int)packageInstance.TYPE);
			param.Add("DATA_ID", packageInstance.DATA_ID); // 아이템 tid
			param.Add("COUNT", packageInstance.COUNT);
			
			arrayInstance.Add(param);
		}

		return arrayInstance;
	}

	public void SetPacketResult(JSONNode body, ePacketResult packetResult)
	{
		// The result code is sent as its integer value, and body is not checked for null.
		JSONObject param = JSONDataStruct.MakeDictionary();
		param.Add("PACKET_RESULT", (int)packetResult);
		
		body.Add(ePacket_BodyType_Server.RESULT.ToString("F"), param);
	}

	//-----------------------------------------

	public void SetLoginRewardData(JSONNode body, List<LogInReward_Instance> notModInstance, List<LogInReward_Instance> modInstance, HashSet<eLogInRewardType> expiretTypes)
	{
		// Up to three parts are built: NOT_UPDATED, UPDATED and EXPIRED. Each is added only when
		// its input is non-empty.
		JSONObject param = JSONDataStruct.MakeDictionary();
		if (notModInstance != null && notModInstance.Count > 0)
		{
			JSONArray arrayParam0 = JSONDataStruct.MakeArray();
			for (int i = 0; i < notModInstance.Count; ++i)
			{
				if (notModInstance[i] != null)
				{
					LogInReward_Instance data = notModInstance[i];
					if(data == null)
						continue;
					JSONNode param0 = data.ToDictionary();
					// Cycle-type rewards also carry their period info as a JSON string. If the
					// provider has no period for the key, the whole entry is dropped rather than
					// sent without it.
					if (data.TEMPLATE.EXPIRE_TYPE == eLoginExpireType.CYCLE)
					{
						LoginRewardInfo_Period periodInfo = LoginRewardInfoProvider_Server.GetPeriodInfo(data.PERIOD_KEY);
						if(periodInfo == null)
							continue;
						param0["PERIOD_REWARD_INFO"] = periodInfo.ToJsonString();
					}
					arrayParam0.Add(param0);
				}
			}
			param.Add("NOT_UPDATED", arrayParam0);
		}

		if (modInstance != null && modInstance.Count > 0)
		{
			JSONArray arrayParam1 = JSONDataStruct.MakeArray();
			for (int i = 0; i < modInstance.Count; ++i)
			{
				if (modInstance[i] != null)
				{
					LogInReward_Instance data = modInstance[i];
					if (data == null)
						continue;
					
					JSONNode param1 = data.ToDictionary();
					
					// Same rule as the not-updated list: a cycle reward without period info is
					// left out.
					if (data.TEMPLATE.EXPIRE_TYPE == eLoginExpireType.CYCLE)
					{
						LoginRewardInfo_Period periodInfo = LoginRewardInfoProvider_Server.GetPeriodInfo(data.PERIOD_KEY);
						if (periodInfo == null)
							continue;
						param1["PERIOD_REWARD_INFO"] = periodInfo.ToJsonString();
					}
					arrayParam1.Add(param1);
				}
			}
			param.Add("UPDATED", arrayParam1);
		}

		// Expired types are written as integers in the HashSet's enumeration order, which is not a
		// defined order.
		if (expiretTypes != null && expiretTypes.Count > 0)
		{
			JSONArray param2 = JSONDataStruct.MakeArray();

			foreach (eLogInRewardType type in expiretTypes)
			{
				param2.Add((int)type);
			}

			param.Add("EXPIRED", param2);

		}

		// If all three parts were empty, no LOGIN_REWARD_DATA key is written.
		if (param.Count > 0)
		{
			body.Add(ePacket_BodyType_Server.LOGIN_REWARD_DATA.ToString("F"), param);
		}
	}
	
	public void SetDuplicatedLogin(JSONNode body, string playerId)
	{
		// The player id is written as a plain string value, not wrapped in an object.
		body.Add(ePacket_BodyType_Server.DUPLICATED_LOGIN.ToString("F"), playerId);
	}

	public void SetSelfUserInfo(JSONNode body, bool bForceApply = false)
	{
		// Without bForceApply the user info is sent only when the user instance is flagged
		// modified.
		if (null == body || null == Database || (!bForceApply && !Database.User_Instance.IsModifier()) )
			return;

		body.Add(ePacket_BodyType_Server.SELF_USER_INFO.ToString("F"), Database.User_Instance.ToDictionary());
		// The flag is cleared after writing, so the next unforced call sends nothing until the
		// user changes again.
		Database.User_Instance.SetModifier(false);
	}

	public void SetChangeShop(JSONNode body)
	{
		JSONObject resultParam = JSONDataStruct.MakeDictionary();

		// Every shop page type gets an entry, even if its list has no modified instances. In that
		// case it still carries NEXT_INIT_TIME and an empty INSTANCE_LIST.
		Array array = Enum.GetValues(typeof(eShopPageType));
		// Iterating Enum.GetValues as int works because the enum's values unbox to int.
		foreach(int intValue in array)
		{
			eShopPageType eShopType = (eShopPageType)intValue;
			string shopTypeKey = eShopType.ToString("F");

			JSONObject addObj = JSONDataStruct.MakeDictionary();

			JSONArray instanceArray = JSONDataStruct.MakeArray();
			List<ShopInstanceData> manageShopList = m_DataBase.Shop_Instance.GetListShopInstanceData(shopTypeKey);

			long nextTimeKey = m_DataBase.Shop_Instance.GetNextInitTime(shopTypeKey);

			addObj.Add("NEXT_INIT_TIME", nextTimeKey);

			ShopInstanceData shopData = null;
			for(int i = 0; i < manageShopList.Count; i++)
			{
				shopData = manageShopList[i];

				if(shopData.IsModifier())
				{
					JSONObject param = shopData.ToDictionary();
					if(param != null)
					{
						instanceArray.Add(param);
					}
				}

				// The modifier is cleared for every instance in the page, sent or not.
				shopData.SetModifier(false);
			}

			addObj.Add("INSTANCE_LIST", instanceArray);

			resultParam.Add(shopTypeKey, addObj);
		}

		// The manager wraps the per-page object together with its deletion data before the body
		// receives it.
		JSONObject retObject = m_DataBase.Shop_Instance.ClientDeleteDataToArray(resultParam, true);
		body.Add(ePacket_BodyType_Server.SHOP_MANY_UPDATE.ToString("F"), retObject);
	}

	public bool SetChangeStage(JSONNode body)
	{
		JSONArray resultParam = JSONDataStruct.MakeArray();
		
		// The modified stages are read before CompleteModifierStage clears their state. Reversing
		// these two steps would send an empty list.
		List<StageInfoData> modifiedPacket = m_DataBase.Stage_Info.GetModifiedStage();
		foreach(StageInfoData data in modifiedPacket)
		{
			JSONObject param = data.ToDictionary();
			resultParam.Add(param);
		}
		
		m_DataBase.Stage_Info.CompleteModifierStage();

		JSONObject retObject = Database.Stage_Info.ClientDeleteDataToArray(resultParam, true);
		body.Add(ePacket_BodyType_Server.STAGE_MANY_UPDATE.ToString("F"), retObject);

		// Returns true only if at least one stage was written, though the section is always added.
		return (resultParam.Count > 0);
	}

	public void SetChangeSkill(JSONNode body, string strUUID)
	{
		// A character with no skill list writes nothing.
		List<SkillInstanceData> list = m_DataBase.Skill_Instance.GetSkillDataList(strUUID);
		if (list == null)
			return;
		
		bool bAdd = false;
		JSONArray arraySkill = JSONDataStruct.MakeArray();
		// If the body already has the skill section, new entries are appended to that array. This
		// lets SetChangeCharacter call this once per character and collect every character's
		// skills in one list.
		if (JSONDataStruct.ContainsKey(body, ePacket_BodyType_Server.CHARACTER_SKILL_MANY_UPDATE.ToString("F")))
		{
			arraySkill = body[ePacket_BodyType_Server.CHARACTER_SKILL_MANY_UPDATE.ToString("F")].AsArray;
		}
		else
		{
			arraySkill = JSONDataStruct.MakeArray();
			bAdd = true;
		}

		foreach(SkillInstanceData skill in list)
		{
			if(!skill.MODIFIER)
				continue;

			JSONObject param = skill.ToDictionary();

			arraySkill.Add(param);
			// Each skill's flag is cleared as soon as it is serialized, so the same skill is not
			// sent twice.
			skill.MODIFIER = false;
		}
		
		if (bAdd)
			body.Add(ePacket_BodyType_Server.CHARACTER_SKILL_MANY_UPDATE.ToString("F"), arraySkill);
	}

	public void SetSkillTreePoint(JSONObject body, string strUUID)
	{
		JSONArray param = JSONDataStruct.MakeArray();

		// An empty UUID means the account-wide BUY_SKILL_POINT. Any other value selects one
		// owner's points, and an unknown owner writes nothing. Either way the section is an array
		// with one element.
		if (strUUID == string.Empty)
		{
			JSONObject paramPoint = JSONDataStruct.MakeDictionary();									
			paramPoint.Add("BUY_SKILL_POINT", m_DataBase.Skill_Tree_Instance_Manager.BUY_SKILL_POINT);
			
			param.Add(paramPoint);	
		}
		else
		{
			SkillTreePointData pointData = m_DataBase.Skill_Tree_Instance_Manager.GetSkillTreePointData(strUUID);
			if (pointData == null)
				return;
		
			JSONObject paramPoint = _GetSkillTreePointData(strUUID, pointData );							
			param.Add(paramPoint);			
		}
			
		body.Add(ePacket_BodyType_Server.CHARACTER_SKILL_TREE_POINT_DATA.ToString("F"), param);	
	}
	
	public void SetSkillTreePointAll(JSONNode body)
	{
		// The array starts with the account-wide BUY_SKILL_POINT entry, followed by one entry per
		// owner in the dictionary's enumeration order.
		JSONArray param = JSONDataStruct.MakeArray();

		JSONObject paramOwn = JSONDataStruct.MakeDictionary();									
		paramOwn.Add("BUY_SKILL_POINT", m_DataBase.Skill_Tree_Instance_Manager.BUY_SKILL_POINT);
		param.Add(paramOwn);	

		foreach (KeyValuePair<string, SkillTreePointData> keyValue in m_DataBase.Skill_Tree_Instance_Manager.DIC_SKILL_TREE_POINT)
		{
			JSONObject paramPoint = _GetSkillTreePointData(keyValue.Key, keyValue.Value);				
			param.Add(paramPoint);			
		}
		
		body.Add(ePacket_BodyType_Server.CHARACTER_SKILL_TREE_POINT_DATA.ToString("F"), param);	
		
	}
	
	public void SetCharacterSkillTreeAll(JSONNode body)
	{
		JSONArray list = JSONDataStruct.MakeArray();
		
		// Every skill tree instance of every owner is sent, modified or not, and each one's
		// MODIFIER is cleared.
		foreach(KeyValuePair<string , List<SkillTreeInstance>> keyValue in m_DataBase.Skill_Tree_Instance_Manager.DIC_SKILL_TREE_INSTANCE)
		{			
			SkillTreeInstance skillInstance = null;
			for( int i = 0 ; i < keyValue.Value.Count ; ++i )
			{
				skillInstance = keyValue.Value[i];				
				JSONObject param = _GetSkillTreeDic(keyValue.Key, skillInstance);				
				list.Add(param);
				skillInstance.MODIFIER = false;	
			}		
		}

		JSONObject retObject = Database.Skill_Tree_Instance_Manager.ClientDeleteDataToArray(list, true);
		body.Add(ePacket_BodyType_Server.CHARACTER_SKILL_TREE_MANY_UPDATE.ToString("F"), retObject);
	}
	
	public void SetCharacterSkillTreeInit(JSONNode body)
	{
		JSONObject param = JSONDataStruct.MakeDictionary();
		JSONArray list = JSONDataStruct.MakeArray();

		// Only the manager's deletion data is written under DELETE_DATA; no updated instances go
		// out with it.
		list = m_DataBase.Skill_Tree_Instance_Manager.ClientDeleteDataToArray(true);
		param.Add(BaseInstanceManager.DELETE_DATA, list);

		body.Add(ePacket_BodyType_Server.CHARACTER_SKILL_TREE_MANY_UPDATE.ToString("F"), param);
	}

	public void SetChangeCharacterSkillTree(JSONNode body, string strUUID)
	{
		// An owner without skill tree data writes nothing.
		List<SkillTreeInstance> list = m_DataBase.Skill_Tree_Instance_Manager.GetSkillTreeDatas(strUUID);
		if (list == null)
			return;
		
		bool bAdd = false;
		JSONArray arraySkill = JSONDataStruct.MakeArray();
		if (JSONDataStruct.ContainsKey(body, ePacket_BodyType_Server.CHARACTER_SKILL_TREE_MANY_UPDATE.ToString("F")))
		{
			// The section is an object (UPDATE/DELETE): nodes go on in its UPDATE list, added if it has none.
			JSONNode section = body[ePacket_BodyType_Server.CHARACTER_SKILL_TREE_MANY_UPDATE.ToString("F")];
			if (JSONDataStruct.ContainsKey(section, BaseInstanceManager.UPDATE_DATA) == false)
				section.Add(BaseInstanceManager.UPDATE_DATA, arraySkill);
			arraySkill = section[BaseInstanceManager.UPDATE_DATA].AsArray;
		}

		else
		{
			arraySkill = JSONDataStruct.MakeArray();
			bAdd = true;
		}
				
		SkillTreeInstance skillInstance = null;
		// Only modified instances are appended, and each one's flag is cleared once it is
		// serialized.
		for( int i = 0 ; i < list.Count ; ++i )
		{
			skillInstance = list[i];
			if(!skillInstance.MODIFIER)
				continue;
			
			JSONObject param = _GetSkillTreeDic(strUUID, skillInstance);
			
			arraySkill.Add(param);
			skillInstance.MODIFIER = false;	
		}
		
		// Deletion data is wrapped in only when this call creates the section, so it appears once
		// per body even if several calls add to it.
		if (bAdd)
		{		
			JSONObject retObject = Database.Skill_Tree_Instance_Manager.ClientDeleteDataToArray(arraySkill, true);
			body.Add(ePacket_BodyType_Server.CHARACTER_SKILL_TREE_MANY_UPDATE.ToString("F"), retObject);
		}
	}

	public void SetChangeCharacter(JSONNode body, bool bModifierCheck = true)
	{
		JSONArray resultParam = JSONDataStruct.MakeArray();
		
		// With bModifierCheck false, the manager is asked for characters without the modified-only
		// filter.
		List<CharacterInstanceData> listCharacter = m_DataBase.Character_Instance.GetModifierCharacter(bModifierCheck);
		CharacterInstanceData charInstanceData = null;

		for (int i = 0; i < listCharacter.Count; i++)
		{
			charInstanceData = listCharacter[i];
			JSONObject param = charInstanceData.ToDictionaryToClient();
			resultParam.Add(param);
		}

		// Clearing runs after the characters have been serialized and before their deletion data
		// is collected.
		m_DataBase.Character_Instance.CompleteModifierCharacter();

		JSONObject retObject = m_DataBase.Character_Instance.ClientDeleteDataToArray(resultParam, true);
		body.Add(ePacket_BodyType_Server.CHARACTER_MANY_UPDATE.ToString("F"), retObject);

		// Skill changes are added only for the characters in this list. Each call appends into one
		// shared CHARACTER_SKILL_MANY_UPDATE array.
		for (int i = 0; i < listCharacter.Count; i++)
		{
			charInstanceData = listCharacter[i];
			SetChangeSkill(body, charInstanceData.UUID);
		}
	}

	public bool SetChangeCampData(JSONNode body)
	{
		if(body == null)
			return false;
		
		JSONArray resultParam = JSONDataStruct.MakeArray();

		List<CampDataInfo> list = m_DataBase.SwapDataInfo.GetModifierCamp();
		// Returns false and writes nothing when no camp is modified; true means the section was
		// added.
		if(list == null || list.Count == 0)
			return false;
		
		foreach(CampDataInfo data in list)
		{
			JSONObject param = _GetCampDic(data);
			resultParam.Add(param);
		}

		m_DataBase.SwapDataInfo.CompleteModifierCamp();

		body.Add(ePacket_BodyType_Server.CAMP_INFO_MANY_UPDATE.ToString("F"), resultParam);

		return true;
	}

	public void SetChangeCorpsMemberData(JSONNode body)
	{
		JSONObject param = JSONDataStruct.MakeDictionary();
		
		// Every modified corps member's main UUID goes into ARRAY_MAIN. A main UUID with a member
		// array also gets its own key in the same object.
		List<CorpsMemberData> list = m_DataBase.SwapDataInfo.GetModifierCorpsMember();

		JSONArray resultArr = JSONDataStruct.MakeArray();
		foreach(CorpsMemberData data in list)
		{
			string strMainUUID = data.MAIN_UUID;
			string[] arrayCorps = data.GetCorpsMembers();

			resultArr.Add(strMainUUID);
			if(arrayCorps != null)
			{
				JSONObject dicCorpsMembers = JSONDataStruct.MakeDictionary();
				// Empty slots are skipped but keep their index as the key. For example, members
				// ["a", "", "c"] become {"0": "a", "2": "c"}.
				for(int i = 0; i < arrayCorps.Length; ++i)
				{
					if(string.IsNullOrEmpty(arrayCorps[i]))
						continue;

					dicCorpsMembers.Add(i.ToString(), arrayCorps[i]);
				}

				param.Add(strMainUUID, dicCorpsMembers);
			}
		}

		// 배열 길이를 0으로 보내도 되는지 모르겠다. 일단 배열은 보낸다.
		param.Add("ARRAY_MAIN", resultArr);

		body.Add(ePacket_BodyType_Server.CORPS_MEMBER_DATA.ToString("F"), param);
	}

	public void SetEventList(JSONNode body)
	{
		JSONObject resultParam = JSONDataStruct.MakeDictionary();

		// All event instances are sent regardless of their modifier, grouped by the event type's
		// default name. Types with no instances are omitted.
		Dictionary<GameEventType, List<GameEventInstance>> GAME_EVENT_DIC = m_DataBase.GameEvent_Instance_Manager.GAME_EVENT_DIC;
		foreach(KeyValuePair<GameEventType, List<GameEventInstance>> keyValue in GAME_EVENT_DIC)
		{
			List<GameEventInstance> arrayList = keyValue.Value;
			if(arrayList == null || arrayList.Count == 0)
				continue;

			JSONArray resultArray = JSONDataStruct.MakeArray();

			foreach(GameEventInstance data in arrayList)
			{
				resultArray.Add(data.ToDictionary());
			}

			resultParam.Add(keyValue.Key.ToString(), resultArray);
		}

		// SetGameEventInstance and SetGameEvent write to this same key with different contents.
		body.Add(ePacket_BodyType_Server.GAME_EVENTS_INSTANCE.ToString("F"), resultParam);
	}

	public void SetChangeMission(JSONNode body, bool bModifierCheck = true)
	{
		JSONObject resultParam = JSONDataStruct.MakeDictionary();

		JSONArray arrayComplate = JSONDataStruct.MakeArray();
		JSONArray arrayGoogleAchieve = JSONDataStruct.MakeArray();

		// Custom data is applied before the modified list is read, so missions updated by it are
		// included.
		m_DataBase.Mission_Instance.ApplyCustomDataAll(m_DataBase);

		List<MissionInstanceData> modifyMission = m_DataBase.Mission_Instance.GetModifierMission(bModifierCheck);

		for(int i = 0; i < modifyMission.Count; ++i)
		{
			MissionInstanceData missionData = modifyMission[i];
			JSONObject missionParam = missionData.ToDictionary();

			// A mission counts as newly completed only when it is not yet marked complete and
			// currently meets its goal.
			if(missionData.COMPLETE == 0 && missionData.IsCurrentComplete())
				arrayComplate.Add(missionParam);

			// Missions of this info type that are already marked complete are also listed
			// separately, using the same dictionary object.
			if(missionData.INFO_TYPE == (int)eMissionInfoType.E_MISSION_INFO_TYPE_GOOGLE_FEATURED && missionData.COMPLETE == 1)
				arrayGoogleAchieve.Add(missionParam);

			string key = ((eMissionInfoType)missionData.INFO_TYPE).ToString("F");
			JSONArray arrayList = null;
			// Missions are grouped under their info type's enum name, and the array for a type is
			// created the first time it appears.
			if(!JSONDataStruct.ContainsKey(resultParam, key))
			{
				arrayList = JSONDataStruct.MakeArray();
				resultParam.Add(key, arrayList);
			}
			else
				arrayList = JSONDataStruct.GetDataObject(resultParam, key) as JSONArray;

			if(arrayList == null)
				continue;

			arrayList.Add(missionParam);
		}
		
		// Flags are cleared only after every modified mission has been serialized.
		m_DataBase.Mission_Instance.CompleteModifierMission();

		JSONObject managerParam = m_DataBase.Mission_Instance.ToDictionary();
		JSONArray resultArray = m_DataBase.Mission_Instance.ClientDeleteDataToArray(true);

		// The mission section also carries the manager's own dictionary and its deletion list,
		// next to the grouped arrays.
		resultParam.Add(BaseInstanceManager.MANAGER_DATA, managerParam);
		resultParam.Add(BaseInstanceManager.DELETE_DATA, resultArray);
		resultParam.Add("NEW_COMPLATAE", arrayComplate);
		resultParam.Add("NEW_GOOGLE_ACHIEVE", arrayGoogleAchieve);

		body.Add(ePacket_BodyType_Server.MISSION_MANY_UPDATE.ToString("F"), resultParam);
	
	}

	public void SetAllMission(JSONNode body)
	{
		// AllCheck runs against the whole database before anything is serialized, so the lists
		// reflect its result.
		m_DataBase.Mission_Instance.AllCheck(m_DataBase);

		JSONObject resultParam = JSONDataStruct.MakeDictionary();

		Array values = Enum.GetValues(typeof(eMissionInfoType));
		// Every info type with a non-null list gets an array, even an empty one. Modifier flags
		// and deletion data are not touched here.
		foreach(int missionTypeValue in values)
		{
			List<MissionInstanceData> listMission = m_DataBase.Mission_Instance.GetMissionList((eMissionInfoType)missionTypeValue);
			if(listMission == null)
				continue;

			JSONArray arrayList = JSONDataStruct.MakeArray();
			
			for(int i = 0; i < listMission.Count; ++i)
			{
				MissionInstanceData missionData = listMission[i];

				if(missionData == null)
					continue;

				JSONObject missionParam = missionData.ToDictionary();

				arrayList.Add(missionParam);
			}

			resultParam.Add(((eMissionInfoType)missionTypeValue).ToString("F"), arrayList);
		}

		// The period times and maximum clear counts are added next to the per-type arrays in the
		// same object.
		resultParam.Add("DAILY_TIME", m_DataBase.Mission_Instance.DAILY_DATE);
		resultParam.Add("WEEK_TIME", m_DataBase.Mission_Instance.WEEK_DATE);
		resultParam.Add("MONTH_TIME", m_DataBase.Mission_Instance.MONTH_DATE);
		resultParam.Add("DAILY_COMPLETE", m_DataBase.Mission_Instance.MAX_CLEAR_DAILY);
		resultParam.Add("WEEK_COMPLETE", m_DataBase.Mission_Instance.MAX_CLEAR_WEEK);
		resultParam.Add("MONTH_COMPLETE", m_DataBase.Mission_Instance.MAX_CLEAR_MONTH);

		body.Add(ePacket_BodyType_Server.MISSION_MANY_UPDATE.ToString("F"), resultParam);
	}

	public void SetAllShop(JSONNode body)
	{
		JSONObject resultParam = JSONDataStruct.MakeDictionary();

		// Same shape as SetChangeShop, but every instance is sent whether modified or not, and all
		// flags are cleared.
		Array array = Enum.GetValues(typeof(eShopPageType));
		foreach(int intValue in array)
		{
			eShopPageType eShopType = (eShopPageType)intValue;
			string shopTypeKey = eShopType.ToString("F");

			JSONObject addObj = JSONDataStruct.MakeDictionary();

			JSONArray instanceArray = JSONDataStruct.MakeArray();
			List<ShopInstanceData> manageShopList = m_DataBase.Shop_Instance.GetListShopInstanceData(shopTypeKey);

			long nextTimeKey = m_DataBase.Shop_Instance.GetNextInitTime(shopTypeKey);

			addObj.Add("NEXT_INIT_TIME", nextTimeKey);

			ShopInstanceData shopData = null;
			for(int i = 0; i < manageShopList.Count; i++)
			{
				shopData = manageShopList[i];

				JSONObject param = shopData.ToDictionary();
				if(param != null)
				{
					instanceArray.Add(param);
				}

				shopData.SetModifier(false);
			}

			addObj.Add("INSTANCE_LIST", instanceArray);

			resultParam.Add(shopTypeKey, addObj);
		}

		JSONObject retObject = m_DataBase.Shop_Instance.ClientDeleteDataToArray(resultParam, true);
		body.Add(ePacket_BodyType_Server.SHOP_MANY_UPDATE.ToString("F"), retObject);
	}

	public void SetSecretShopData(JSONNode body)
	{
		// The manager builds this dictionary itself; it is attached unchanged.
		JSONObject resultParam = m_DataBase.Shop_Instance.GetSecretShopDictionary();
		body.Add(ePacket_BodyType_Server.SECRET_SHOP_UPDATE.ToString("F"), resultParam);
	}

	public void SetAllCampData(JSONNode body)
	{
		JSONArray resultParam = JSONDataStruct.MakeArray();

		// Every camp is sent regardless of its modifier state, and the camp flags are then
		// cleared.
		List<CampDataInfo> list = m_DataBase.SwapDataInfo.LIST_CAMP_INFO;
		
		foreach(CampDataInfo data in list)
		{
			JSONObject param = _GetCampDic(data);
			resultParam.Add(param);
		}

		m_DataBase.SwapDataInfo.CompleteModifierCamp();

		body.Add(ePacket_BodyType_Server.CAMP_INFO_MANY_UPDATE.ToString("F"), resultParam);
	}

	public void SetAllCorpsData(JSONNode body)
	{
		// Flagging every corps entry as modified makes SetChangeCorpsMemberData send the full set
		// in the same shape as a partial update.
		foreach (KeyValuePair<string, CorpsMemberData> keyValue in m_DataBase.SwapDataInfo.DIC_CORPS_MEMBER)
		{
			keyValue.Value.MODIFIER = true;
		}

		SetChangeCorpsMemberData(body);
	}

	public void SetDeleteCharacterItem(JSONNode body)
	{
		JSONObject resultParam = JSONDataStruct.MakeDictionary();
		
		List<CharacterInstanceData> listCharacterData = Database.Character_Instance.CharacterData;
		CharacterInstanceData charData = null;
		for (int i = 0; i < listCharacterData.Count; i++)
		{
			charData = listCharacterData[i];

			if (charData == null)
				continue;

			JSONArray listDeleteItem = JSONDataStruct.MakeArray();
			// The deleted item entries are copied out before CompleteDeleteItem clears them.
			for (int j = 0; j < charData.ListDeleteItemInfo.Count; j++)
			{
				listDeleteItem.Add(charData.ListDeleteItemInfo[j]);
			}

			charData.CompleteDeleteItem();
			
			// Only characters with deletions get a key, but the section is always written,
			// possibly empty.
			if(listDeleteItem.Count > 0)
			{
				resultParam.Add(charData.UUID, listDeleteItem);
			}
		}

		body.Add(ePacket_BodyType_Server.CHARACTER_ITEM_MANY_DELETE.ToString("F"), resultParam);
	}

	public void SetChangeCharacterItem(JSONNode body)
	{
		JSONObject resultParam = JSONDataStruct.MakeDictionary();
		
		List<CharacterInstanceData> listCharacterData = Database.Character_Instance.CharacterData;
		foreach(CharacterInstanceData charData in listCharacterData)
		{
			if(charData == null)
				continue;

			JSONArray resultItemInstanceArray = JSONDataStruct.MakeArray();
			// Only modified items are sent, and each one's flag is cleared after it is serialized.
			// Characters with no changed items are left out.
			foreach(ItemInstanceInfo itemInstance in charData.ListItemInfo)
			{
				if(itemInstance.IsModifier())
				{
					JSONObject param = itemInstance.ToDictionary();
					resultItemInstanceArray.Add(param);

					itemInstance.SetModifier(false);
				}
			}

			if(resultItemInstanceArray.Count > 0)
			{
				resultParam.Add(charData.UUID, resultItemInstanceArray);
			}
		}

		body.Add(ePacket_BodyType_Server.CHARACTER_ITEM_MANY_UPDATE.ToString("F"), resultParam);
	}

	public bool SetChangeItem(JSONNode body, bool bModifierCheck = true)
	{
		JSONArray resultParam = JSONDataStruct.MakeArray();
		
		// bModifierCheck is passed to the manager, so false asks for items without the
		// modified-only filter.
		IEnumerable<ItemInstanceInfo> modifiedPacket = Database.Item_Instance.GetModifiedItems(bModifierCheck);
		foreach(ItemInstanceInfo data in modifiedPacket)
		{
			JSONObject param = data.ToDictionary();
			resultParam.Add(param);
		}

		
		m_DataBase.Item_Instance.CompleteModifiedItems();

		JSONObject retObject = Database.Item_Instance.ClientDeleteDataToArray(resultParam, true);
		body.Add(ePacket_BodyType_Server.ITEM_MANY_UPDATE.ToString("F"), retObject);

		// Returns true only if at least one item was written; the section is added either way.
		return (resultParam.Count > 0);
	}

	public void SetChangePostBox(JSONNode body, bool bModifierCheck = true)
	{
		// The date check runs first so that posts it changes are seen by the loop below.
		m_DataBase.PostBox_Instance.CheckAndUpdateDate();
		
		JSONArray resultParam = JSONDataStruct.MakeArray();
		
		List<PostBoxInstanceData> modifiedPostBox = m_DataBase.PostBox_Instance.GetAllPostBox();
		foreach(PostBoxInstanceData data in modifiedPostBox)
		{
			// With bModifierCheck false every post is sent; otherwise only modified ones.
			if(bModifierCheck && data.MODIFIER == false)
				continue;

			JSONObject param = _GetPostBoxDic(data);
			resultParam.Add(param);
		}
		
		// Post flags are cleared before the manager adds its deletion data.
		m_DataBase.PostBox_Instance.CompleteModifierPostBox();


		JSONObject retObject = m_DataBase.PostBox_Instance.ClientDeleteDataToArray(resultParam, true);
		body.Add(ePacket_BodyType_Server.POST_MANY_UPDATE.ToString("F"), retObject);
	}

	public void SetStageRevival(JSONNode body)
	{
		JSONObject param = JSONDataStruct.MakeDictionary();
		// The revival result is kept as a JSON bool; a missing value reads as false.
		bool bRevival = DataSet.GetPacketData(eDataSetPacketData.E_PACKET_DATA_REVIVAL) as JSONNode;
		// DataSet must be assigned before this call.
		param.Add("REVIVAL", bRevival);

		body.Add(ePacket_BodyType_Server.STAGE_REVIVAL_RESULT.ToString("F"), param);
	}

	/// <summary>
	/// 캐릭터 스킬 정보 전체 전송
	/// </summary>
	public void SetCharacterSkillAll(JSONNode body)
	{
		bool bAdd = false;
		JSONArray arraySkill = JSONDataStruct.MakeArray();
		// As in SetChangeSkill, entries are appended to an existing section if the body already
		// has one.
		if (JSONDataStruct.ContainsKey(body, ePacket_BodyType_Server.CHARACTER_SKILL_MANY_UPDATE.ToString("F")))
		{
			arraySkill = body[ePacket_BodyType_Server.CHARACTER_SKILL_MANY_UPDATE.ToString("F")].AsArray;
		}

		else
		{
			arraySkill = JSONDataStruct.MakeArray();
			bAdd = true;
		}

		Dictionary<string , List<SkillInstanceData>> list = m_DataBase.Skill_Instance.DIC_SKILL_DATA;
		foreach( KeyValuePair<string , List<SkillInstanceData>> keyValue in list )
		{		
			// Every skill of every character is sent, regardless of its MODIFIER.
			foreach( SkillInstanceData instance in keyValue.Value )
			{
				JSONObject param = instance.ToDictionary();
				arraySkill.Add(param);
			}				
		}
		
		// This clears the character manager's modified state; the skills' own MODIFIER flags are
		// left as they are.
		m_DataBase.Character_Instance.CompleteModifierCharacter();
		
		if (bAdd)
			body.Add(ePacket_BodyType_Server.CHARACTER_SKILL_MANY_UPDATE.ToString("F"), arraySkill);
	}
	
	public void SetStageAll(JSONNode body)
	{
		JSONArray resultParam = JSONDataStruct.MakeArray();
		
		// Every stage is sent, and the stage flags are then cleared.
		List<StageInfoData> allStages= m_DataBase.Stage_Info.GetAllStage();
		foreach(StageInfoData data in allStages)
		{
			JSONObject param = data.ToDictionary();
			resultParam.Add(param);
		}
		
		m_DataBase.Stage_Info.CompleteModifierStage();

		JSONObject retObject = Database.Stage_Info.ClientDeleteDataToArray(resultParam, true);
		body.Add(ePacket_BodyType_Server.STAGE_MANY_UPDATE.ToString("F"), retObject);
	}

	public void SetChangeExplore(Dictionary<string , object> body)
	{
	}
	
	public void SetExploreAll(JSONNode body)
	{
	}

	public void SetSubCharacterChange(Dictionary<string , object> body, string subUUID, int lobbyIndex)
	{
		if(body == null)
			return;
		
		// This variant works on a plain Dictionary body instead of a JSON node, and the nested
		// value is a Dictionary too.
		Dictionary<string , object> param = new Dictionary<string, object>();
		param.Add("SUB_CHARACTER_UUID", subUUID);
		param.Add("PREV_CHARACTEr_UUID", lobbyIndex);
		

		body.Add(ePacket_BodyType_Server.SUB_CHARACTER_UPDATE.ToString("F"), param);
	}
	public void SetEnhanceResultInfo(JSONNode body, bool bSuccess)
	{
		if(body == null)
			return;
		
		JSONObject param = JSONDataStruct.MakeDictionary();
		// Only the success flag is sent under this section.
		param.Add("ENHANCE_INFO", bSuccess);
		
		body.Add(ePacket_BodyType_Server.ITEM_ENHANCE_REQUEST.ToString("F"), param);
	}

	public void SetEnhanceResult(JSONNode body, string nTargetItemID, int nEnhanceLevel)
	{
		if(body == null)
			return;
		
		JSONObject param = JSONDataStruct.MakeDictionary();
		// The target id is a string despite its parameter name.
		param.Add("TARGET_ID", nTargetItemID);
		param.Add("ENHANCE_LEVEL", nEnhanceLevel);
		
		body.Add(ePacket_BodyType_Server.ITEM_ENHANCE_UPDATE.ToString("F"), param);
	}
	#region 아레나 관련
	
	public void SetArenaInstance(JSONNode body)
	{
		// Nothing is written when the manager or its arena data is missing, or when the arena data
		// reports empty.
		if (null == body 
			|| null == Database.Arena_Instance_Manager
			|| null == Database.Arena_Instance_Manager.ArenaData
			|| Database.Arena_Instance_Manager.ArenaData.IsEmpty)
		{
			return;
		}
		
		body.Add(ePacket_BodyType_Server.ARENA_SELF_INFO.ToString("F"), Database.Arena_Instance_Manager.ArenaData.ToDictionary());
	}

	public IEnumerator SetArenaEnemySimpleInfoList(JSONNode body, bool bAll)
	{
		if (null == body 
			|| null == Database.Arena_Instance_Manager)
		{
			yield break;
		}
		
		ArenaTeamInstance[] enemyArray = null;
		// bAll selects the full enemy list; otherwise only enemies flagged modified are sent.
		if ( bAll )
		{
			enemyArray = Database.Arena_Instance_Manager.GetArenaEnemyArray();
		}
		else
		{
			enemyArray = Database.Arena_Instance_Manager.GetModifiedArenaEnemyArray();
		}
		
		if (null == enemyArray)
		{
			yield break;
		}

		// Flags are cleared before serialization starts, so stopping the coroutine midway still
		// leaves them cleared while no section has been added.
		Database.Arena_Instance_Manager.CompleteModifiedArenaEnemy();

		JSONArray dataArray = JSONDataStruct.MakeArray();
		foreach ( ArenaTeamInstance enemyData in enemyArray )
		{
			if ( null == enemyData )
			{
				continue;
			}
			
			ArenaSimpleCustomYield dicKeyInfo = enemyData.ToDictionarySimpleCoroutine();
			// Yielding the custom yield lets the caller wait until the enemy's simple info is
			// built; GetResult is read only after that.
			yield return dicKeyInfo;
			JSONNode SimpleInfo = dicKeyInfo.GetResult();
			
			if ( null == SimpleInfo )
			{
				continue;
			}
			
			dataArray.Add(SimpleInfo);
		}

		// The section is added only after every enemy has been processed.
		body.Add(ePacket_BodyType_Server.ARENA_ENEMY_SIMPLE_LIST.ToString("F"), dataArray);
	}
	
	public void SetArenaEnemyListChangeRemainingTime(JSONNode body)
	{
		if (null == body 
			|| null == Database.Arena_Instance_Manager)
		{
			return;
		}

		// Time left is one hour minus the time since the enemy list was initialised. For example,
		// an init 20 minutes ago gives 40 minutes = 24,000,000,000 ticks. Past the hour the value
		// becomes negative, since it is not clamped.
		long remainingTime = TimeSpan.TicksPerHour - (DateTime.Now.Ticks - Database.Arena_Instance_Manager.EnemyListInitTime);
		body.Add(ePacket_BodyType_Server.ARENA_ENEMY_LIST_CHANGE_REMAINING_TIME.ToString("F"), remainingTime);
	}
		
	public void SetArenaEnemyDetail(JSONNode body, ArenaTeamInstance enemyTeamInstance)
	{
		if (null == body 
			|| null == Database.Arena_Instance_Manager)
		{
			return;
		}

		// A missing enemy or one whose arena info is empty writes nothing.
		if ( null == enemyTeamInstance || enemyTeamInstance.ArenaInfo.IsEmpty )
		{
			return;
		}
		body.Add(ePacket_BodyType_Server.ARENA_ENEMY_DETAIL.ToString("F"), enemyTeamInstance.ToDictionary());
	}

	public IEnumerator SetArenaHistoryList(JSONNode body)
	{
		if (null == body 
			|| null == Database.Arena_Instance_Manager
			|| null == Database.Arena_Instance_Manager.ArenaData)
		{
			yield break;
		}

		JSONArray dataArray = JSONDataStruct.MakeArray();
		foreach ( ArenaHistoryInstance historyInstance in Database.Arena_Instance_Manager.ListHistory )
		{
			JSONObject dicKeyInfo = JSONDataStruct.MakeDictionary();
			// Each history entry fills dicKeyInfo through its own coroutine, and the loop waits
			// for it before adding the entry.
			yield return historyInstance.ToDictionaryCoroutine(dicKeyInfo);
			if ( null == dicKeyInfo )
			{
				continue;
			}
			dataArray.Add(dicKeyInfo);
		}
		body.Add(ePacket_BodyType_Server.ARENA_HISTORY_LIST.ToString("F"), dataArray);
	}

	public IEnumerator SetArenaRankingList(JSONNode body)
	{
		if (null == body)
		{
			yield break;
		}
		
		if ( null == BaseManager<ArenaRanking>.Instance )
		{
			yield break;
		}
		
		// The high-ranker list comes from the global ArenaRanking manager, not from this database.
		ArenaTeamInstance[] rankArray = BaseManager<ArenaRanking>.Instance.GetHighRankerList();
		
		if ( null == rankArray )
		{
			yield break;
		}
		
		JSONArray dataArray = JSONDataStruct.MakeArray();
		foreach ( ArenaTeamInstance rankTeamInstance in rankArray )
		{
			// Empty entries are skipped, and so are rankers whose serialization returns null.
			if ( ( null == rankTeamInstance ) || rankTeamInstance.ArenaInfo.IsEmpty )
			{
				continue;
			}

			ArenaSimpleCustomYield dicKeyInfo = rankTeamInstance.ToDictionarySimpleCoroutine();
			yield return dicKeyInfo;
			JSONNode simpleInfo = dicKeyInfo.GetResult();
			
			if ( null == simpleInfo )
			{
				continue;
			}
			dataArray.Add(simpleInfo);
		}

		body.Add(ePacket_BodyType_Server.ARENA_RANKING_LIST.ToString("F"), dataArray);
	}

	/// <summary>
	/// This is a coroutine. It writes the arena self info and, when one enemy was refreshed, that
	/// enemy's simple info, which is added only after it has been serialized.
	/// </summary>
	public IEnumerator SetArenaInfo(JSONNode body)
	{
		// Self info is written before the checks below, and SetArenaInstance runs its own checks.
		SetArenaInstance(body);

		if (null == body
			|| null == Database.Arena_Instance_Manager)
		{
			yield break;
		}

		ArenaTeamInstance enemyTeamInstance = Database.Arena_Instance_Manager.ReceivedTeamSimpleInfo;
		if (null == enemyTeamInstance || enemyTeamInstance.ArenaInfo.IsEmpty)
		{
			yield break;
		}

		ArenaSimpleCustomYield dicKeyInfo = enemyTeamInstance.ToDictionarySimpleCoroutine();
		yield return dicKeyInfo;
		JSONNode simpleInfo = dicKeyInfo.GetResult();
		// The enemy section is added only if serialization produced a result.
		if (null != simpleInfo)
		{
			body.Add(ePacket_BodyType_Server.ARENA_ENEMY_SIMPLE.ToString("F"), simpleInfo);
		}
	}
	
	#endregion

	#region 월드 보스

	public void SetWorldBossSeasonInfo(JSONNode body)
	{
		if (null == body)
		{
			return;
		}

		JSONObject dataObject = JSONDataStruct.MakeDictionary();
		// All three values come from static WorldBossInstanceManager calls, not from this
		// database.
		dataObject.Add("STAGE_GRADE", WorldBossInstanceManager.GetSeasonStageGrade());
		dataObject.Add("REMAINING_TIME", WorldBossInstanceManager.GetSeasonRemainingTime());
		dataObject.Add("PREV_STAGE_GRADE", WorldBossInstanceManager.GetPrevSeasonStageGrade());
		body.Add(ePacket_BodyType_Server.WORLD_BOSS_SEASON_INFO.ToString("F"), dataObject);
	}
	
	public void SetWorldBossInstance(JSONNode body, int nSeasonGrade, int nEpisodeID)
	{
		// Nothing is written when the player has no data for this season grade and episode.
		if (null == body 
			|| null == Database.WorldBoss_Instance_Manager.ListWorldBossData 
			|| Database.WorldBoss_Instance_Manager.HasNoWorldBossData(nSeasonGrade, nEpisodeID) )
		{
			return;
		}

		JSONObject dataObject = JSONDataStruct.MakeDictionary();

		WorldBossInstance worldBossInstance = Database.WorldBoss_Instance_Manager.GetWorldBossInstance(nSeasonGrade, nEpisodeID);
		// The section is added even if no instance is found, in which case it holds an empty
		// object.
		if (worldBossInstance != null)
		{
			dataObject.Add("SELF_INFO", worldBossInstance.ToDictionary());
			dataObject.Add("SEASON_GRADE", nSeasonGrade);
			dataObject.Add("EPISODE_ID", nEpisodeID);
		}
		body.Add(ePacket_BodyType_Server.WORLD_BOSS_SELF_INFO.ToString("F"), dataObject);
	}

	public void SetWorldBossFriendRankingList(JSONNode body)
	{
		if (null == body)
		{
			return;
		}

		JSONArray dataArray = JSONDataStruct.MakeArray();
		// Friends' world boss entries are sent in list order, with null entries skipped.
		foreach ( WorldBossInstance friendWorldBoss in Database.WorldBoss_Instance_Manager.ListFriendWorldBossData )
		{
			if ( null == friendWorldBoss )
			{
				continue;
			}
			dataArray.Add(friendWorldBoss.ToDictionary());
		}

		body.Add(ePacket_BodyType_Server.WORLD_BOSS_FRIEND_RANKING_LIST.ToString("F"), dataArray);
	}

	/// <summary>
	/// This is a coroutine. It writes the high rankers of one world boss (season grade and
	/// episode) as WorldBossRanking holds them. On the server each ranker carries the represent
	/// info loaded for its nickname, so the list is sent only after those have been loaded.
	/// </summary>
	public IEnumerator SetWorldBossRankingList(JSONNode body, int nSeasonGrade, int nEpisodeID)
	{
		if (null == body)
		{
			yield break;
		}

		string worldBossKey = BaseManager<WorldBossManager>.Instance.GetWorldBossKey(nSeasonGrade, nEpisodeID);
		WorldBossInstance[] rankArray = BaseManager<WorldBossRanking>.Instance.GetHighRankerArray(worldBossKey);
		if (null == rankArray)
		{
			yield break;
		}

		// In server mode the ranker nicknames are collected and the coroutine waits until their
		// represent info has been loaded.
		if (HavanaGlobal.SERVER_MODE)
		{
			List<string> listNickName = new List<string>();
			foreach (WorldBossInstance rankInstance in rankArray)
			{
				if (null != rankInstance)
				{
					listNickName.Add(rankInstance.UserNickName);
				}
			}
			yield return ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(listNickName, null);
		}

		JSONArray dataArray = JSONDataStruct.MakeArray();
		foreach (WorldBossInstance rankInstance in rankArray)
		{
			if (null == rankInstance || rankInstance.IsEmpty)
			{
				continue;
			}

			// Outside server mode each ranker is serialized with a null represent instance.
			RepresentInstance representInfo = HavanaGlobal.SERVER_MODE ? ServerInterfaces.RepresentInfoManager.GetLoadedInstance(rankInstance.UserNickName) : null;
			dataArray.Add(rankInstance.ToDictionaryRepresent(representInfo));
		}

		body.Add(ePacket_BodyType_Server.WORLD_BOSS_RANKING_LIST.ToString("F"), dataArray);
	}
	public void SetWorldBossInfinityNewRecord(JSONNode body, bool bNewRecord)
	{
		if (null == body)
		{
			return;
		}

		body.Add(ePacket_BodyType_Server.WORLD_BOSS_INFINITY_NEW_RECORD.ToString("F"), bNewRecord);
	}

	public void SetWorldBossEndState(JSONObject body)
	{
		// The reset check runs before the state is serialized. When it starts a new season, the
		// world boss camp's stages are removed first, so the client sees the state after the
		// reset.
		eWorldBossCheckAndUpdateResult resetResult = m_DataBase.WorldBoss_Instance_Manager.CheckAndUpdateReset();
		if (eWorldBossCheckAndUpdateResult.INIT_SEASON == resetResult)
		{
			m_DataBase.Stage_Info.RemoveStagesCampIndexType(eCampIndexType.CAMP_INDEX_WORLD_BOSS_1);
		}
		
		JSONObject dataObject = m_DataBase.WorldBoss_Instance_Manager.MakeDictionary();
		body.Add(ePacket_BodyType_Server.WORLD_BOSS_END_STATE.ToString("F"), dataObject);
	}

	#endregion

	public void SetExistWorldBossRankingReward(JSONNode body, bool bExist)
	{
		if (null == body)
		{
			return;
		}
		
		// The flag is written as a bare bool value.
		body.Add(ePacket_BodyType_Server.WORLD_BOSS_SET_RANKING_REWARD.ToString("F"), bExist);
	}

	public void SetInventorySlotChange(JSONNode body)
	{
		if(body == null)
			return;

		JSONObject sendData = JSONDataStruct.MakeDictionary();
		Array values = Enum.GetValues(typeof(eItemRestrictCategory));
		// Every restrict category gets an entry keyed by its numeric value, since "D" formats the
		// enum as its integer. For example, a category with value 2 gets key "2".
		foreach(eItemRestrictCategory type in values)
		{
			int size = Database.Item_Instance.GetRestrictCount(type);
			sendData.Add(type.ToString("D"), size);
		}

		body.Add(ePacket_BodyType_Server.INVENTORY_SLOT_CHANGED.ToString("F"), sendData);
	}

	#region 친구 관련

	public void SetFriendInstanceList(JSONNode body, IList<GameFriendInstance> listFriendInstance)
	{
		if (null == body
			|| null == listFriendInstance)
		{
			return;
		}

		JSONArray dataArray = JSONDataStruct.MakeArray();
		// Null or empty friends are skipped. Each friend is sent with the represent info already
		// loaded for its nickname.
		foreach (GameFriendInstance friendInstance in listFriendInstance)
		{
			if (null == friendInstance
				|| friendInstance.IsEmpty)
			{
				continue;
			}

			dataArray.Add(friendInstance.ToDictionaryRepresent(ServerInterfaces.RepresentInfoManager.GetLoadedInstance(friendInstance.UserNickName)));
		}

		body.Add(ePacket_BodyType_Server.FRIEND_INSTANCE_LIST.ToString("F"), dataArray);
	}

	public void SetFriendInstance(JSONNode body, RepresentInstance representInstance)
	{
		if (null == body)
		{
			return;
		}
				
		// A fresh friend record is built from the represent info, so representInstance must not be
		// null.
		FriendInstanceData newInstance = new FriendInstanceData();
		newInstance.REPRESENT_INSTANCE = representInstance;
		newInstance.FRIEND_NICK_NAME = representInstance.NICKNAME;

		body.Add(ePacket_BodyType_Server.FRIEND_INSTANCE.ToString("F"), newInstance.ToDictionary());
	}
	
	public void SetFriendSendGiftAllReward(JSONNode body, int sendUserCount, int rewardCount)
	{
		// Nothing is written when no user received a gift, even if rewardCount is nonzero.
		if (null == body
			|| 0 == sendUserCount)
		{
			return;
		}

		JSONObject dataObject = JSONDataStruct.MakeDictionary();
		dataObject.Add("SEND_USER_COUNT", sendUserCount);
		dataObject.Add("REWARD_COUNT", rewardCount);

		body.Add(ePacket_BodyType_Server.FRIEND_SEND_GIFT_ALL_REWARD.ToString("F"), dataObject);
	}

	public void SetFriendSendGiftReward(JSONNode body, int rewardCount)
	{
		if (null == body)
		{
			return;
		}
		
		// The count is written as a bare value.
		body.Add(ePacket_BodyType_Server.FRIEND_SEND_GIFT_REWARD.ToString("F"), rewardCount);
	}
		
	public static void SetFriendData(JSONNode body, JSONObject dicFriendInfo, List<RepresentInstance> listRepresent)
	{
		if (body == null)
			return;

		JSONObject dicParam = JSONDataStruct.MakeDictionary();

		// REPRESENT is added only when the list has entries, and a null entry in it throws.
		if( listRepresent != null && listRepresent.Count > 0 )
		{
			JSONArray arrayRepresent = JSONDataStruct.MakeArray();
			for(int i = 0; i < listRepresent.Count; ++i)
			{
				RepresentInstance representInstance = listRepresent[i];
				arrayRepresent.Add( representInstance.ToDictionary() );
			}

			dicParam.Add("REPRESENT", arrayRepresent);
		}

		if(dicFriendInfo != null)
		{
			// Parsing the serialized text builds a separate node tree, so later changes to
			// dicFriendInfo do not show up in the body.
			JSONNode Param = (JSONNode)(JSON.Parse(dicFriendInfo.ToString()));
			dicParam.Add("FRIEND_INFO", Param);
		}

		body.Add(ePacket_BodyType_Server.FRIEND_MANY_UPDATE.ToString("F"), dicParam);
	}

	public void SetFriendRecommendedList(JSONNode body, List<RepresentInstance> listRepresent)
	{
		if (null == body
			|| null == listRepresent
			|| 0 == listRepresent.Count)
		{
			return;
		}

		JSONArray dataArray = JSONDataStruct.MakeArray();
		// Each recommended user is wrapped in a new friend record built from its represent info,
		// with the nickname copied from it.
		for (int i = 0; i < listRepresent.Count; ++i)
		{
			RepresentInstance representInstance = listRepresent[i];
			FriendInstanceData newInstance = new FriendInstanceData();
			newInstance.FRIEND_NICK_NAME = representInstance.NICKNAME;
			newInstance.REPRESENT_INSTANCE = representInstance;
			dataArray.Add(newInstance.ToDictionary());
		}

		body.Add(ePacket_BodyType_Server.FRIEND_RECOMMEND_LIST.ToString("F"), dataArray);
	}
	#endregion

	public void SetUiTutorialState(JSONNode body, byte[] arruitutorialstate)
	{
		if( body == null)
			return;

		// The tutorial state bytes are sent as a Base64 string; a null array makes
		// Convert.ToBase64String throw.
		string state = Convert.ToBase64String(arruitutorialstate);
		body.Add(ePacket_BodyType_Server.TUTORIAL_STATE.ToString("F"), state);
	}
	
	public void SetEmergenceRaidDiscovery(JSONNode body, StageBaseTemplateData stageTemplate)
	{
		if(null == body || stageTemplate == null)
		   return;
		
		// Only stage templates whose GRADE_ID is 500 produce a discovery section; any other grade
		// writes nothing.
		if(stageTemplate.GRADE_ID != 500)
		   return;

		JSONObject dataObject = JSONDataStruct.MakeDictionary();
		dataObject.Add("EPISODE", stageTemplate.EPISODE_ID);
		dataObject.Add("STAGE", stageTemplate.STAGE_ID);

		body.Add(ePacket_BodyType_Server.EMERGENCE_RAID_DISCOVERY.ToString("F"), dataObject);
	}
	
	public void SetEmergenceRaidResult(JSONNode body, EmergenceRaidInfo raidData)
	{
		if (body == null || raidData == null)
			return;
		
		body.Add(ePacket_BodyType_Server.EMERGENCE_RAID_RESULT.ToString("F"), raidData.ToDictionary());
	}
	
	public void SetEmergenceRaidManyUpdate(JSONNode body, JSONArray raidArray)
	{
		if (body == null)
			return;
		
		// raidArray is attached as given, so a null array passes through.
		body.Add(ePacket_BodyType_Server.EMERGENCE_RAID_MANY_UPDATE.ToString("F"), raidArray);
	}

	public void SetEmergenceRaidInfoUpdate(JSONNode body, JSONObject raid)
	{
		if ( null == body || null == raid )
		{
			return;
		}

		body.Add(ePacket_BodyType_Server.EMERGENCE_RAID_UPDATE.ToString("F"), raid);
	}

	public void SetEmergenceRaidRankingList(JSONNode body)
	{
	}
	
	public void SetEmergenceRaidID(JSONNode body, string emergenceID)
	{
		// An empty id writes nothing.
		if (body == null || string.IsNullOrEmpty(emergenceID))
			return;
		
		body.Add(ePacket_BodyType_Server.EMERGENCE_RAID_ID.ToString("F"), emergenceID);
	}

	public void SetGuildChattingInfo(JSONObject body, JSONObject guildInfo)
	{
		if ( null == body || null == guildInfo )
			return;

		body.Add(ePacket_BodyType_Server.CHATTING_GUILD_NAME.ToString("F"), guildInfo);
	}

	public void SetAnnounceCenterMsgInfo(JSONNode body, string strMessage)
	{
		if ( null == body || string.IsNullOrEmpty(strMessage) )
			return;

		// The message is wrapped in an object under the key C_M.
		JSONObject dataObject = JSONDataStruct.MakeDictionary();
		dataObject.Add("C_M", strMessage);
		body.Add(ePacket_BodyType_Server.ANNOUNCE_CENTER_MESSAGE.ToString("F"), dataObject);
	}

	public void SetAnnounceItemInfo(JSONNode body, string playerID, string nickName, ItemInstanceInfo item, eAnnounceType type)
	{
		if ( null == body || string.IsNullOrEmpty(nickName) || null == item)
			return;

		// The argument list order is nickname, item template id, then enhance level. playerID is
		// not checked and may be null.
		JSONArray argList = JSONDataStruct.MakeArray();
		JSONObject dataObject = JSONDataStruct.MakeDictionary();
		int intType = (int)type;
		argList.Add(nickName);
		argList.Add(item.TemplateID);
		argList.Add(item.ITEM_ENHANCE_LEVEL);

		dataObject.Add("PLAYERID", playerID);
		dataObject.Add("TYPE", intType);
		dataObject.Add("ARG_LIST", argList);
		body.Add(ePacket_BodyType_Server.ANNOUNCE_NEWS.ToString("F"), dataObject);
	}

	public void SetAccounceCharacterInfo(JSONNode body, string playerID, string nickName, CharacterInstanceData character, eAnnounceType type)
	{
		if ( null == body || string.IsNullOrEmpty(nickName) || null == character )
			return;
		
		JSONArray argList = JSONDataStruct.MakeArray();
		JSONObject dataObject = JSONDataStruct.MakeDictionary();
		int intType = (int)type;
		argList.Add(nickName);
		// The first two arguments are always the nickname and the tree index.
		argList.Add(character.TreeIndex);

		// Awakening announcements add the awakening rank and evolution announcements add the rank;
		// other types send only the first two arguments.
		switch (type)
		{
		case eAnnounceType.ANNOUNCE_TYPE_MASTER_AWAKENING:
			argList.Add(character.AwakeningRank);
			break;
		case eAnnounceType.ANNOUNCE_TYPE_MASTER_EVOLUTION:
			argList.Add(character.Rank);
			break;
		default:
			// 그 외의 타입은 Character Info가 필요 없으니까 
			break;
		}

		dataObject.Add("PLAYERID", playerID);
		dataObject.Add("TYPE", intType);
		dataObject.Add("ARG_LIST", argList);
		body.Add(ePacket_BodyType_Server.ANNOUNCE_NEWS.ToString("F"), dataObject);
	}

	public void SetHotTimeKey(JSONObject body)
	{
		if ( null == body ) return;

		// The key is always written: an empty string outside hot time, or the current hot time key
		// during it.
		if ( !BaseManager<HotTimeManager>.Instance.IsHotTime )
		{
			body.Add(ePacket_BodyType_Server.HOT_TIME_KEY.ToString("F"), string.Empty);
		}
		else
		{
			body.Add(ePacket_BodyType_Server.HOT_TIME_KEY.ToString("F"), BaseManager<HotTimeManager>.Instance.CurrentHotTimeKey);
		}
	}

	public void SetKakaoInvitation(JSONObject body, JSONObject middleBody)
	{
		if(null == body)
			return;

		// middleBody is attached as given, null included.
		body.Add(ePacket_BodyType_Server.KAKAO_INVITATION_UPDATE.ToString("F"), middleBody);
	}

	public void SetInAppPurchaseProductID(JSONNode body, string productID)
	{
		if(null == body)
			return;

		JSONObject param = JSONDataStruct.MakeDictionary();
		// The product id is wrapped in an object under PRODUCT.
		param.Add("PRODUCT", productID);

		body.Add(ePacket_BodyType_Server.IN_APP_PURCHASE_CONFIRMED.ToString("F"), param);
	}

	/// <summary>
	/// 마켓 리뷰 팝업 사용 여부를 클라이언트에게 전송한다.
	/// </summary>
	/// <param name="body"> 보낼 body </param>
	/// <param name="bUsed"> 마켓 리뷰 팝업의 Used 값 </param>
	public void SetMarketReviewPopupUsed(JSONNode body, string strUsedKey, bool bUsed)
	{
		if (null == body)
			return;

		// The full Operate_Manager dictionary is sent, the same content SetOperateData writes
		// under this key.
		JSONObject param = m_DataBase.Operate_Manager.ToDictionary();

		body.Add(ePacket_BodyType_Server.MARKET_REVIEW_UPDATE.ToString("F"), param);
	}

	/// <summary>
	/// 마켓 리뷰 방문기록을 클라이언트에게 전송한다.
	/// </summary>
	/// <param name="body"> 보낼 body </param>
	/// <param name="bVisit"> 마켓 리뷰 방문 여부 </param>
	public void SetMarketReviewPopupVisit(JSONNode body, bool bVisit = true)
	{
		if (null == body)
			return;
		
		// The visit flag is written as a bare bool.
		body.Add(ePacket_BodyType_Server.MARKET_REVIEW_SAVE.ToString("F"), bVisit);
	}

	public void SetEmergenceRaidInstance(JSONNode body)
	{
		if (null == body)
			return;
	}

	public void SetGameEvent(JSONNode body)
	{
		JSONObject resultParam = JSONDataStruct.MakeDictionary();

		Dictionary<GameEventType, List<GameEventInstance>> GAME_EVENT_DIC = m_DataBase.GameEvent_Instance_Manager.GAME_EVENT_DIC;
		foreach(KeyValuePair<GameEventType, List<GameEventInstance>> keyValue in GAME_EVENT_DIC)
		{
			List<GameEventInstance> list = keyValue.Value;
			if(list == null)
				continue;

			JSONArray resultArray = JSONDataStruct.MakeArray();

			// Only modified instances are sent, and each one's flag is cleared once it is
			// serialized.
			foreach(GameEventInstance instance in list)
			{
				if(instance == null)
					continue;

				if(!instance.GetModifier())
					continue;

				JSONObject param = instance.ToDictionary();
				resultArray.Add(param);

				instance.SetModifier(false);
			}
			
			// Event types with no modified instances get no key, but the section itself is always
			// added.
			if(resultArray.Count != 0)
				resultParam.Add(keyValue.Key.ToString(), resultArray);
		}

		body.Add(ePacket_BodyType_Server.GAME_EVENTS_INSTANCE.ToString("F"), resultParam);
	}

	/// <summary>
	/// 부스터 정보(옷장) 변경사항을 Packet body에 입력한다.
	/// </summary>
	/// <param name="body">Packetbody</param>
	/// <param name="bModifierCheck">modifier가 true인 아이템만 보낼 것인지 아닌지 체크</param>
	public void SetChangeBooster(JSONNode body, bool bModifierCheck = true)
	{
		//기간만료된 부스터 정리
		m_DataBase.Booster_Manager.CheckAndUpdate();
		
		// With bModifierCheck false every booster is sent; otherwise only modified ones.
		JSONArray resultParam = JSONDataStruct.MakeArray();
		
		List<BoosterInstanceData> itemArray = m_DataBase.Booster_Manager.GetBoosterItemAll();
		
		for (int i = 0; i < itemArray.Count; ++i)
		{
			BoosterInstanceData modifiedBooster = itemArray[i];
			
			if (bModifierCheck && modifiedBooster.IsModifier() == false)
				continue;
			
			JSONObject param = _GetBoosterDic(modifiedBooster);
			resultParam.Add(param);
		}
		
		// Both flag sets are cleared after the boosters have been serialized and before the
		// manager adds its deletion data.
		m_DataBase.Booster_Manager.CompleteModifiedItems();
		m_DataBase.Booster_Manager.CompleteDeletedBoosters();

		JSONObject retObject = m_DataBase.Booster_Manager.ClientDeleteDataToArray(resultParam, true);
		body.Add(ePacket_BodyType_Server.BOOSTER_MANY_UPDATE.ToString("F"), retObject);
	}

	public void SetRefreshShopInstance(JSONNode body)
	{
		// This only refreshes the shop instances in the database and writes nothing to body. A
		// later shop setter picks up the change.
		m_DataBase.Shop_Instance.RefreshShopInstance();
	}

	//--------------------------------------------------------------------------------------------
	JSONObject _GetBoosterDic(BoosterInstanceData boosterInstanceData)
	{
		// A null booster yields an empty dictionary.
		JSONObject param = JSONDataStruct.MakeDictionary();
		if (boosterInstanceData == null)
			return param;
		
		param.Add("UUID", boosterInstanceData.UUID);
		param.Add("BOOST_TYPE", boosterInstanceData.BoosterType);
		param.Add("TEMPLATE_ID", boosterInstanceData.BoosterTemplateID);
		param.Add("START_TIME", boosterInstanceData.StartTime);
		param.Add("ADD_TIME", boosterInstanceData.AddTime);
		
		return param;
	}
	
	public void SetWorldBossNormalModeStartHP(JSONNode body)
	{
		if(null == body)
			return;
		
		// This writes the world boss state under WORLD_BOSS_END_STATE without the reset check that
		// SetWorldBossEndState runs first.
		JSONObject resultParam = m_DataBase.WorldBoss_Instance_Manager.MakeDictionary();
		body.Add(ePacket_BodyType_Server.WORLD_BOSS_END_STATE.ToString("F"), resultParam);
	}
}
