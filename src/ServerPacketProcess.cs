/*
 * Routes each top-level key of a received JSON packet body to a handler that checks, extracts and
 * stores that key's value. The constructor fills a table from ePacket_BodyType_Client values to
 * handlers. ProcessBody walks the body, turns each recognised key name into the enum and calls the
 * registered handler with the message type, the key and the key's raw JSON value. Most handlers
 * check the value's JSON shape, pull out one field or pass the node through, and queue it in the
 * ServerDataSet through AddPacketData. A few instead write straight into the VirtualDatabase or
 * the account info. DataSet, and Database where a handler uses it, must be assigned before
 * ProcessBody runs; ClearData releases both along with the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class ServerPacketProcess
{
	/// <summary>
	/// Shared handler signature. messageType and bodyType are passed on to AddPacketData as the
	/// storage key, and objectData is the raw JSON value of one body key, whose node type each
	/// handler checks for itself.
	/// </summary>
	private delegate void ServerPacketDelegate(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData);

	//--------------------------------------------------------------------------------------
	// Members
	//--------------------------------------------------------------------------------------
	private ServerDataSet m_DataSet = null;

	/// <summary>
	/// Null until the Database property is set. Only the handlers that change game state directly
	/// (admin items, corps members, camps and world boss) read it, and they dereference it without
	/// a null check.
	/// </summary>
	private VirtualDatabase m_DataBase = null;
	
	/// <summary>
	/// Maps each body key to its handler. Some keys are registered with null, so they are
	/// recognised but ProcessBody skips them. Keys missing from the table are skipped the same way.
	/// </summary>
	private Dictionary<ePacket_BodyType_Client, ServerPacketDelegate> m_dicDelegate 
		= new Dictionary<ePacket_BodyType_Client, ServerPacketDelegate>();


    //--------------------------------------------------------------------------------------
    // function
    //--------------------------------------------------------------------------------------
    public ServerPacketProcess()
	{
		// Registration order has no effect on dispatch, because ProcessBody looks each handler up
		// by key.
		m_dicDelegate[ePacket_BodyType_Client.STAGE_SELECT_INFO] = _StageSelectInfo;
		m_dicDelegate[ePacket_BodyType_Client.STAGE_START_INFO] = _StageStartInfo;
		m_dicDelegate[ePacket_BodyType_Client.STAGE_END_INFO] = _StageEndInfo;
		m_dicDelegate[ePacket_BodyType_Client.STAGE_GOBLIN_END_INFO] = _StageGoblinEndInfo;
		m_dicDelegate[ePacket_BodyType_Client.STAGE_REVIVAL] = _StageRevival;
		m_dicDelegate[ePacket_BodyType_Client.CHARACTER_UUID] = _CharacterUUID;
		m_dicDelegate[ePacket_BodyType_Client.CHARACTER_TREE_INDEX] = _CharacterTreeIndex;
		m_dicDelegate[ePacket_BodyType_Client.CHARACTER_DESTINY_TEMPLATE_ID] = _CharacterDestinyTemplateId;
		m_dicDelegate[ePacket_BodyType_Client.ITEM_UUID] = _ItemUUID;
		m_dicDelegate[ePacket_BodyType_Client.SELECTED_MAINCHARACTER_UUID] = _SelectedMaincharacterTreeUUID;
		m_dicDelegate[ePacket_BodyType_Client.CHANGE_FRIENDSHIP_VALUE] = _setFriendshipValue;
		m_dicDelegate[ePacket_BodyType_Client.SUB_CHARACTER_FRIENDSHIP] = _Friendship;
		m_dicDelegate[ePacket_BodyType_Client.STONE_UUID] = _StoneUUID;
		m_dicDelegate[ePacket_BodyType_Client.STONE_UUID_ARRAY] = _StoneUUIDArray;
		m_dicDelegate[ePacket_BodyType_Client.TICKET_UUID] = _TicketUUID;
		m_dicDelegate[ePacket_BodyType_Client.REFINERY_ID] = _RefineryID;
		m_dicDelegate[ePacket_BodyType_Client.ITEM_UUID_LIST] = _ItemUUIDList;
		m_dicDelegate[ePacket_BodyType_Client.ITEM_COUNT] = _ItemCount;
		m_dicDelegate[ePacket_BodyType_Client.ITEM_COUNT_LIST] = _ItemCountList;
		
		m_dicDelegate[ePacket_BodyType_Client.POST_BOX_GROUP] = _PostBoxGroup;
		m_dicDelegate[ePacket_BodyType_Client.POST_BOX_UUID] = _PostBoxUUID;
		
		m_dicDelegate[ePacket_BodyType_Client.MISSION_INFO] = _MissionInfo;
		m_dicDelegate[ePacket_BodyType_Client.MISSION_INFO_LIST] = _MissionInfoList;
		
		m_dicDelegate[ePacket_BodyType_Client.EXPLORE_INFO] = _ExploreInfo;
		m_dicDelegate[ePacket_BodyType_Client.BUY_SMITH_ITEM] = _BuySmithItem;
		m_dicDelegate[ePacket_BodyType_Client.BUY_RESET_TICKET] = _BuyResetTicket;
		m_dicDelegate[ePacket_BodyType_Client.SKILL_TAG] = _SkillTag;
		m_dicDelegate[ePacket_BodyType_Client.SKILL_DATA_ID] = _SkillDataID;
		m_dicDelegate[ePacket_BodyType_Client.LIST_SKILL_DATA_ID] = _ListSkillDataID;
		m_dicDelegate[ePacket_BodyType_Client.MATERIAL_ITEM_ARRAY] = _MaterialItem_Array;
		m_dicDelegate[ePacket_BodyType_Client.MATERIAL_ITEM] = _MaterialItem;
		// Registered as null, so the key is recognised and its value is ignored here.
		m_dicDelegate[ePacket_BodyType_Client.MONSTER_KILL_COUNT] = null;
		m_dicDelegate[ePacket_BodyType_Client.STAGE_END_MONSTER_REWARD] = null;
		m_dicDelegate[ePacket_BodyType_Client.SUB_CHARACTER_INFO] = _SubCharacterInfo;
		m_dicDelegate[ePacket_BodyType_Client.CORPS_MEMBER_DATA] = _CorpsMemberData;
		m_dicDelegate[ePacket_BodyType_Client.ADMIN_ITEM_TEMPLATEID_ARRAY] = _AdminItemTemplateID_Array;
		m_dicDelegate[ePacket_BodyType_Client.ADMIN_ADD_EXP] = _AdminAddExp;
		m_dicDelegate[ePacket_BodyType_Client.CAMP_INFO] = _CampInfo;
		m_dicDelegate[ePacket_BodyType_Client.PLAYER_IDENTIFIER] = _LoginID;
		
		// The room, plunder and ranking keys below are likewise mapped to null, so ProcessBody
		// drops their values.
		m_dicDelegate[ePacket_BodyType_Client.ROOM_NEW_USER] = null;
		m_dicDelegate[ePacket_BodyType_Client.ROOM_MANY_SYNC] = null;
		m_dicDelegate[ePacket_BodyType_Client.ROOM_MONSTERS_SYNC] = null;
		m_dicDelegate[ePacket_BodyType_Client.ROOM_TRIGGER_SYNC] = null;
		m_dicDelegate[ePacket_BodyType_Client.ROOM_HP_SYNC] = null;
		m_dicDelegate[ePacket_BodyType_Client.PLUNDER_INFO] = null;

		m_dicDelegate[ePacket_BodyType_Client.DRINK_ITEM_COUNT] = _DrinkAmount;
		m_dicDelegate[ePacket_BodyType_Client.DRINK_ITEM_ID] = _DrinkID;
		
		m_dicDelegate[ePacket_BodyType_Client.RANKING_GET_LIST_DATA] = null;
		m_dicDelegate[ePacket_BodyType_Client.RANKING_GET_OFFSET_DATA] = null;
		m_dicDelegate[ePacket_BodyType_Client.TEMP_STRING_1] = _TempString_1;
		// Both temporary integer keys share one handler. bodyType still tells them apart in the
		// stored data.
		m_dicDelegate[ePacket_BodyType_Client.TEMP_INTEGER_1] = _TempInteger;
		m_dicDelegate[ePacket_BodyType_Client.TEMP_INTEGER_2] = _TempInteger;
		m_dicDelegate[ePacket_BodyType_Client.TEMP_FLOAT_1] = _TempFloat;
		m_dicDelegate[ePacket_BodyType_Client.TEMP_BOOL_1] = _TempBool;

		m_dicDelegate[ePacket_BodyType_Client.ADMIN_CHEATCODE] = _CheatCode;

		m_dicDelegate[ePacket_BodyType_Client.ARENA_ENEMY_LIST_USE_COST] = _ArenaEnemyListUseCost;
		m_dicDelegate[ePacket_BodyType_Client.ARENA_BATTLE_TARGET] = _ArenaBattleTarget;
		m_dicDelegate[ePacket_BodyType_Client.ARENA_BATTLE_RESULT] = _ArenaBattleResult;
		
		m_dicDelegate[ePacket_BodyType_Client.WORLD_BOSS_INFINITY_SCORE] = _WorldBossInfinityScore;
		m_dicDelegate[ePacket_BodyType_Client.WORLD_BOSS_END_STATE] = _WorldBossEndState;
		
		m_dicDelegate[ePacket_BodyType_Client.CHARACTER_TREE_INDEX_LIST] = _CharacterTreeIndexList;

		m_dicDelegate[ePacket_BodyType_Client.TEMP_INTEGER_LIST] = _TempIntegerList;

		m_dicDelegate[ePacket_BodyType_Client.TROOP_ENHANCE_DATA] = _EnhanceGroupData;
		m_dicDelegate[ePacket_BodyType_Client.TROOP_EX_ENHANCE_DATA] = _Ex_EnhanceGroupData;
        m_dicDelegate[ePacket_BodyType_Client.TUTORIAL_MAKE_ITEM_KEY] = _TutorialMakeItemKey;

        m_dicDelegate[ePacket_BodyType_Client.SET_PURCHASE_DATA] = _PurchaseDataSet;

    }

	public VirtualDatabase Database {
		get { return m_DataBase; }
		set { m_DataBase = value; }
	}

	public ServerDataSet DataSet
	{
		get { return m_DataSet; }
		set { m_DataSet = value; }
	}

	/// <summary>
	/// Drops the references to both stores and discards the handler table. ProcessBody uses
	/// m_dicDelegate without a null check, so it can only dispatch before this is called.
	/// </summary>
	public void ClearData()
	{
		Database = null;
		DataSet = null;
		
		if (m_dicDelegate != null)
		{
			m_dicDelegate.Clear();
			m_dicDelegate = null;
		}
	}

	public void ProcessBody(eTCP_MessageType messageType, JSONObject recvBody)
	{
		// body가 없는 경우 예외처리
		if (recvBody == null)
		{
			return;
		}

		// Each top-level key is handled on its own. A handler that returns early affects only its
		// own key.
		foreach(var item in recvBody)
		{
			// Enum.IsDefined with a string argument matches enum names exactly and
			// case-sensitively. Unknown, misspelled, differently cased or numeric keys are skipped
			// here, so they never reach Enum.Parse, which could throw on them.
			if (!Enum.IsDefined(typeof(ePacket_BodyType_Client), item.Key))
			{
				continue;
			}

			// The ignoreCase flag changes nothing here, because the name has already matched
			// exactly.
			ePacket_BodyType_Client bodyType = (ePacket_BodyType_Client)Enum.Parse(typeof(ePacket_BodyType_Client), item.Key, true);

			// A key registered with a null handler passes ContainsKey but is skipped by the null
			// test.
			if (m_dicDelegate.ContainsKey(bodyType) && m_dicDelegate[bodyType] != null)
			{
				m_dicDelegate[bodyType](messageType, bodyType, item.Value);
			}
		}
	}

	// 캐릭터 TREE INDEX
	private void _CharacterTreeIndex(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		// The as cast yields null for anything that is not a JSONNode, and the guard below turns
		// that into "store nothing".
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}

		// The CHAR_TREE_INDEX node is stored as it is, not converted to a number, so readers
		// receive a JSONNode.
		JSONNode data = jsonData.GetDataObject("CHAR_TREE_INDEX");
		DataSet.AddPacketData(messageType, bodyType, data);
	}

	// 캐릭터 UUID
	private void _CharacterUUID(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}

		string uuid = jsonData.GetDataString("CHAR_UUID");
		DataSet.AddPacketData(messageType, bodyType, uuid);
	}

	// 캐릭터 Destiny Template ID
	private void _CharacterDestinyTemplateId(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}

		string strData = jsonData.GetDataString("DESTINY_TID");
		DataSet.AddPacketData(messageType, bodyType, strData);
	}

	// 우편함 Group Type
	private void _PostBoxGroup(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}

		// Without a GROUP field nothing is stored, so readers of this body type must allow for the
		// entry being absent.
		if (jsonData.ContainsKey("GROUP"))
		{
			JSONNode group = jsonData.GetDataObject("GROUP");
			DataSet.AddPacketData(messageType, bodyType, group);
		}
	}

	// 미션 정보
	private void _MissionInfo(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;
		
		if(jsonData == null)
		{
			return;
		}

		// UUID takes precedence. If both fields are present only the UUID string is stored, and if
		// neither is present nothing is stored.
		if (jsonData.ContainsKey("UUID"))
		{
			string Uuid = jsonData.GetDataString("UUID");
			DataSet.AddPacketData(messageType, bodyType, Uuid);
		}
		else if (jsonData.ContainsKey("INFO_TYPE"))
		{
			JSONNode group = jsonData.GetDataObject("INFO_TYPE");
			DataSet.AddPacketData(messageType, bodyType, group);
		}
	}

	// 미션 정보 리스트
	private void _MissionInfoList(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONArray jsonDataList = objectData as JSONArray;

		if(jsonDataList == null)
		{
			return;
		}

		// The list is stored even when it is empty or every element failed, so an empty array
		// still produces an entry.
		List<eMissionInfoType> missionInfoTypeList = new List<eMissionInfoType>();

		for (int i = 0; i < jsonDataList.Count; i++)
		{
			eMissionInfoType missionInfoType;

			try
			{
				//cast succeeded
				missionInfoType = (eMissionInfoType)jsonDataList[i].AsInt;
				missionInfoTypeList.Add(missionInfoType);
			}
			catch (Exception)
			{
			}


		}	
					
		DataSet.AddPacketData(messageType, bodyType, missionInfoTypeList);
	}

	// 우편함 UUID
	private void _PostBoxUUID(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}

		if (jsonData.ContainsKey("UUID"))
		{
			string uuid = jsonData.GetDataString("UUID");
			DataSet.AddPacketData(messageType, bodyType, uuid);
		}
	}
	
	// 아이템 UUID
	private void _ItemUUID(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}
		
		string strData = jsonData.GetDataString("ITEM_UUID");
		DataSet.AddPacketData(messageType, bodyType, strData);
	}
	
	// 티켓 UUID
	private void _TicketUUID(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}
		
		string strData = jsonData.GetDataString("TICKET_UUID");
		DataSet.AddPacketData(messageType, bodyType, strData);
	}

	// 아이템 UUID 리스트 (임시용)
	private void _ItemUUIDList(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONArray jsonDataList = objectData as JSONArray;

		if(jsonDataList == null)
		{
			return;
		}
		
        // The array is stored whole, without reading its elements.
        DataSet.AddPacketData(messageType, bodyType, jsonDataList);
	}

	// 아이템 Count
	private void _ItemCount(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		// Forwards the raw value with no type or null check, so any value is stored, including
		// null.
		DataSet.AddPacketData(messageType, bodyType, objectData);
	}

	// 아이템 Count List
	private void _ItemCountList(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONArray jsonDataList = objectData as JSONArray;

		if(jsonDataList == null)
		{
			return;
		}

		DataSet.AddPacketData(messageType, bodyType, jsonDataList);
	}

	// 강화석 UUID
	private void _StoneUUID(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}
		
		// Reads ITEM_UUID, the same field that _ItemUUID and _MaterialItem read, but stores it
		// under this handler's body type.
		string strData = jsonData.GetDataString("ITEM_UUID");
		DataSet.AddPacketData(messageType, bodyType, strData);
	}
	
	// 강화석 UUID Array
	private void _StoneUUIDArray(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}
		
		// Any JSONNode passes the check, not only arrays, and the whole node is stored.
		DataSet.AddPacketData(messageType, bodyType, jsonData);
	}

	// 정제 가마 ID
	private void _RefineryID(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;
		if (jsonData == null)
		{
			return;
		}

		// The refinery ID is stored as an int, not as a node.
		int refineryId = jsonData.GetDataInt("REFINERY_ID");
		DataSet.AddPacketData(messageType, bodyType, refineryId);
	}

	
	// SKILL TAG
	private void _SkillTag(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if(jsonData == null)
		{
			return;
		}
		
		DataSet.AddPacketData(messageType, bodyType, jsonData);
	}
	
	// SKILL ID
	private void _SkillDataID(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if(jsonData == null)
		{
			return;
		}
		
		JSONNode list = jsonData.GetDataObject("SKILL_DATA_ID");
		DataSet.AddPacketData(messageType, bodyType, list);
	}
	
	// LIST SKILL ID
	private void _ListSkillDataID(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if(jsonData == null)
		{
			return;
		}
		
		// The inner value must be a JSONArray. An object or scalar under LIST_SKILL_DATA_ID stores
		// nothing.
		JSONArray skillIDList = jsonData.GetDataObject("LIST_SKILL_DATA_ID") as JSONArray;
		if (skillIDList == null)
		{
			return;
		}
		DataSet.AddPacketData(messageType, bodyType, skillIDList);
	}

	// DRINK ID
	private void _DrinkID(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if(jsonData == null)
		{
			return;
		}
		
		// Stores the DRINK_ITEM_ID sub-node, not the whole body value.
		JSONNode list = jsonData.GetDataObject("DRINK_ITEM_ID");
		DataSet.AddPacketData(messageType, bodyType, list);
	}
	
	// DRINK COUNT
	private void _DrinkAmount(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if(jsonData == null)
		{
			return;
		}
		
		// Stores the DRINK_ITEM_COUNT sub-node, mirroring _DrinkID.
		JSONNode list = jsonData.GetDataObject("DRINK_ITEM_COUNT");
		DataSet.AddPacketData(messageType, bodyType, list);
	}
	
	// 탐험 리스트
	private void _ListExplore(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if(jsonData == null)
		{
			return;
		}

		DataSet.AddPacketData(messageType, bodyType, jsonData);
	}

	// 탐험 정보
	private void _ExploreInfo(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if(jsonData == null)
		{
			return;
		}

		DataSet.AddPacketData(messageType, bodyType, jsonData);
	}

	// 탐험 드랍 아이템 구매
	private void _BuySmithItem(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if(jsonData == null)
		{
			return;
		}

		DataSet.AddPacketData(messageType, bodyType, jsonData);
	}

	// 탐험 갱신권 구매
	private void _BuyResetTicket(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if(jsonData == null)
		{
			return;
		}

		DataSet.AddPacketData(messageType, bodyType, jsonData);
	}

	// 테스트용 Temp Integer
	private void _TempInteger(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		// Any exception thrown while storing is swallowed. A failure therefore drops this value
		// silently, and ProcessBody moves on to the next key.
		try
		{
			DataSet.AddPacketData(messageType, bodyType, objectData);
		}
		catch (Exception)
		{
		}
	}
	
	private void _TempFloat(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		try
		{
			// Same swallow-and-continue handling as _TempInteger.
			DataSet.AddPacketData(messageType, bodyType, objectData);
		}
		catch (Exception)
		{
		}
	}
	
	private void _TempBool(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		try
		{
			// Same swallow-and-continue handling as _TempInteger.
			DataSet.AddPacketData(messageType, bodyType, objectData);
		}
		catch (Exception)
		{
		}
	}

	// Temp String
	private void _TempString_1(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		string strData = string.Empty;

		JSONNode jsonData = objectData as JSONNode;
		if (jsonData != null)
		{
			// SimpleJSON's implicit conversion turns the node into its string value. A value that
			// is not a JSONNode leaves strData empty, and an entry is stored in either case.
			strData = jsonData;
		}

		DataSet.AddPacketData(messageType, bodyType, strData);
	}

	// ADMIN ITEM ARRAY
	private void _AdminItemTemplateID_Array(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONObject templateIDArray = objectData as JSONObject;
		if (templateIDArray == null)
		{
			return;
		}

		// Each key is an item template ID and its value is the count to add. For example, key
		// "1001" with value 3 adds three items of template 1001. An unknown template or a failed
		// AddItem skips that entry without stopping the loop.
		foreach (KeyValuePair<string, JSONNode> item in templateIDArray)
		{
			BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(HavanaGlobal.GetInteger(item.Key));
			if (template == null)
			{
				continue;
			}

			int count = item.Value.AsInt;
			if (!m_DataBase.Item_Instance.AddItem(template, count, null))
			{
				continue;
			}

			// Mission item-collection progress is credited only after AddItem succeeds, using the
			// same count. Nothing from this packet is stored in DataSet.
			m_DataBase.Mission_Instance.ApplyItemCollection(0, template.ItemTemplateID, (int)template.ItemType, (int)template.ItemSubType, template.ItemRank, 0, 0, count, m_DataBase);
		}
	}

    private void _TutorialMakeItemKey(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
    {
		DataSet.AddPacketData(messageType, bodyType, objectData);
	}

	private void _AdminAddExp(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;
		if (jsonData == null)
		{
			return;
		}

		// The value is stored as an int, and only when ADD_EXP is present.
		if (jsonData.ContainsKey("ADD_EXP"))
		{
			int expValue = jsonData.GetDataInt("ADD_EXP");
			DataSet.AddPacketData(messageType, bodyType, expValue);
		}
	}

	private void _MaterialItem_Array(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONArray data = objectData as JSONArray;
		if(data == null)
		{
			return;
		}

		DataSet.AddPacketData(messageType, bodyType, data);
	}

	private void _MaterialItem(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}

		string uuid = jsonData.GetDataString("ITEM_UUID");
		DataSet.AddPacketData(messageType, bodyType, uuid);
	}

	private void _LoginID(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;
		if(jsonData == null)
		{
			return;
		}

		// The login fields are written straight into DataSet.AccountInfo rather than queued
		// through AddPacketData, so they take effect as soon as this handler runs.
		string playerId = jsonData.GetDataString("PLAYERID");
		string accessToken = jsonData.GetDataString("ZAT");
		string nickName = jsonData.GetDataString("NICKNAME");
		int index = jsonData.GetDataInt("DATABASE_INDEX");
		bool bReloadDB = jsonData.GetDataBool("RELOAD_DB");


		DataSet.AccountInfo.PlayerId = playerId;
		DataSet.AccountInfo.AccessToken = accessToken;
		DataSet.AccountInfo.NickName = nickName;
		DataSet.AccountInfo.DatabaseIndex = index;
		DataSet.AccountInfo.ReloadDB = bReloadDB;
	}

	private void _CorpsMemberData(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}

		// ARRAY_MAIN lists UUIDs. Each UUID is also a key in the same object, and its value maps
		// numeric keys to member strings.
		if(jsonData.ContainsKey("ARRAY_MAIN"))
		{
			JSONArray data = jsonData.GetDataObject("ARRAY_MAIN") as JSONArray;

			for (int cnt = 0; cnt < data.Count; cnt++)
			{
				string itemUuid = (string)data[cnt];

				// A listed UUID with no entry of its own is skipped, so its existing members are
				// left untouched.
				if( false == jsonData.ContainsKey(itemUuid))
				{
					continue;
				}

				CorpsMemberData corpsMemberData = m_DataBase.SwapDataInfo.GetCorpsMemeberData(itemUuid);

				JSONObject corpsMember = jsonData.GetDataObject(itemUuid) as JSONObject;

				// Members are cleared before the server's set is added, so the result replaces the
				// old set rather than merging with it. A UUID whose entry is not an object ends up
				// with no members.
				corpsMemberData.ClearCorpsMember();
				if(corpsMember != null)
				{
					foreach (KeyValuePair<string, JSONNode> item in corpsMember)
					{
						// Each key goes through Convert.ToInt32, which throws FormatException
						// unless the key is a decimal integer. For example, key "2" with value
						// "abc" calls AddCorpsMember("abc", 2).
						corpsMemberData.AddCorpsMember((string)item.Value, Convert.ToInt32(item.Key));
					}
				}
				// MODIFIER is set to false after each UUID is reloaded from the packet.
				corpsMemberData.MODIFIER = false;
			}
		}
	}
	
	// SUB_CHARACTER_INFO
	private void _SubCharacterInfo(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if(jsonData == null)
		{
			return;
		}
		
		DataSet.AddPacketData(messageType, bodyType, jsonData);
	}

	private void _StageRevival(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		// Unlike the other JSON handlers this one has no null guard. A value that is not a
		// JSONNode is therefore stored as null.
		DataSet.AddPacketData(messageType, bodyType, jsonData);
	}

	private void _StageStartInfo(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}
	}

	private void _StageGoblinEndInfo(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}

		DataSet.AddPacketData(messageType, bodyType, jsonData);
	}

	private void _StageEndInfo(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}
		
		DataSet.AddPacketData(messageType, bodyType, jsonData);
	}

	private void _StageSelectInfo(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}

		// The GRADE field becomes the first argument of GetStage.
		int stateValue = jsonData.GetDataInt("GRADE");
		int episodeValue = jsonData.GetDataInt("EPISODE");
		int stageValue = jsonData.GetDataInt("STAGE");
		int campIndex = jsonData.GetDataInt("CAMP_INDEX");
		
		// The selected stage template and camp are kept on m_DataSet. _WorldBossEndState later
		// reads m_BaseTemplateData.CAMP_INDEX, so a stage must have been selected, either here or
		// in _WorldBossInfinityScore, before an end state arrives.
		m_DataSet.m_BaseTemplateData = BaseManager<StageTemplateManager>.Instance.GetStage(stateValue, episodeValue, stageValue);
		// The integer is cast to eCampIndexType without a range check.
		m_DataSet.m_selectedCamp = (eCampIndexType)campIndex;

		DataSet.AddPacketData(messageType, bodyType, jsonData);
	}

	private void _CampInfo(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}
		eCampIndexType campIndex = (eCampIndexType)jsonData.GetDataInt("CAMP_INDEX");
		JSONArray mainCharacterList = jsonData.GetDataObject("ARRAY_MAIN") as JSONArray;

		// GetCamp is called with true as its second argument. Only a null result stops the update.
		// Nothing from this packet is stored in DataSet.
		CampDataInfo campInfo = Database.SwapDataInfo.GetCamp((eCampIndexType)campIndex, true);

		if (campInfo == null)
		{
			return;
		}

		string tempString = string.Empty;
		// Main character UUIDs that the character store does not recognise are skipped. Each
		// recognised one is passed to ChangeMainCharacter in list order.
		for (int i = 0; i < mainCharacterList.Count; i++)
		{
			tempString = (string)mainCharacterList[i];
			if (Database.Character_Instance.IsCharacterData(tempString))
			{
				campInfo.ChangeMainCharacter(tempString);
			}
		}

		JSONArray subCharacterList = jsonData.GetDataObject("ARRAY_SUB") as JSONArray;

		// The array position becomes the slot index. For example, ARRAY_SUB [12, 0, 7] sets slot 0
		// to 12, slot 1 to 0 and slot 2 to 7.
		for (int i = 0; i < subCharacterList.Count; i++)
		{
			int type = 0;
			type = (int)subCharacterList[i];

			campInfo.SetSubSlot(type, i);
		}

		// Only the arena defence camp also carries DEFENCE_TOWER, which fills tower slots by
		// position in the same way. The arena manager then applies the new defence team.
		if (campIndex == eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM)
		{
			JSONArray defenceTowerList = jsonData.GetDataObject("DEFENCE_TOWER") as JSONArray;
			for (int i = 0; i < defenceTowerList.Count; i++)
			{
				int type = 0;
				type = (int)defenceTowerList[i];

				campInfo.SetTowerSlot(type, i);
			}

			Database.Arena_Instance_Manager.ApplyDefenceTeam();
		}
	}

	// 현재 선택한 캐릭터 정보
	private void _SelectedMaincharacterTreeUUID(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}

		string strData = jsonData.GetDataString("SELECTED_MAINCHARACTER_UUID");
		DataSet.AddPacketData(messageType, bodyType, strData);
	}

	// 캐릭터 친밀도
	private void _setFriendshipValue(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if (jsonData == null)
		{
			return;
		}

		// The change is stored as a float, not as a node.
		float change_friendship_value = jsonData.GetDataFloat("CHANGE_FRIENDSHIP_VALUE");
		DataSet.AddPacketData(messageType, bodyType, change_friendship_value);
	}

	// 서브 캐릭터 친밀도
	private void _Friendship(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{

	}

	private void _CheatCode(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		// Only an array value is accepted; an object or scalar stores nothing.
		JSONArray jsonData = objectData as JSONArray;

		if (null == jsonData )
		{
			return;
		}

		DataSet.AddPacketData(messageType, bodyType, jsonData);
	}

	// 아레나 상대 리스트를 요청.( 코스트 차감 )
	private void _ArenaEnemyListUseCost(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		// Only null is rejected. A raw value of any JSON type is stored.
		if (objectData == null )
		{
			return;
		}

		DataSet.AddPacketData(messageType, bodyType, objectData);
	}

	private void _ArenaBattleTarget(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		if ( null == objectData )
		{
			return;
		}

		// Same null-only check as the enemy list handler.
		DataSet.AddPacketData( messageType, bodyType, objectData );
	}

	private void _ArenaBattleResult(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if ( null == objectData )
		{
			return;
		}

		DataSet.AddPacketData(messageType, bodyType, objectData);
	}

	private void _WorldBossInfinityScore(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if ( null == jsonData )
		{
			return;
		}

		int stage_grade = jsonData.GetDataInt("STAGE_GRADE");
		int wave = jsonData.GetDataInt("WAVE");
		float damageRatio = jsonData.GetDataFloat("DAMAGE_RATIO");
		int episode_id = jsonData.GetDataInt("EPISODE_ID");

		// The stage is looked up with stage number 1 for the given grade and episode. The result
		// replaces the m_BaseTemplateData that _StageSelectInfo also sets.
		m_DataSet.m_BaseTemplateData = BaseManager<StageTemplateManager>.Instance.GetStage(stage_grade, episode_id, 1);
		
		// The bool returned by ApplyInfinityModeData is stored, wrapped in a JSONBool, under this
		// handler's body type.
		bool newRecord = m_DataBase.WorldBoss_Instance_Manager.ApplyInfinityModeData(stage_grade, episode_id, wave, damageRatio);

		DataSet.AddPacketData(messageType, bodyType, new SimpleJSON.JSONBool(newRecord));
		// The wave is also stored as a JSONLong under TEMP_INTEGER_1, which is a different body
		// type from the one being handled.
		DataSet.AddPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_1, new SimpleJSON.JSONLong(wave));
	}
	
	
	private void _WorldBossEndState(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode jsonData = objectData as JSONNode;

		if ( null == jsonData )
		{
			return;
		}

		int wave = jsonData.GetDataInt("WAVE");
		float remainBossHp = jsonData.GetDataFloat("REMAIN_BOSS_HP_PER");
		JSONObject remainSubCharacterHp = jsonData.GetDataObject("DIC_REMAIN_SUBCHARACTER_HP_PER") as JSONObject;

		if (null == remainSubCharacterHp)
		{
			return;
		}

		// The camp is taken from the stage template set earlier by _StageSelectInfo or
		// _WorldBossInfinityScore.
		CampDataInfo campInfo = m_DataBase.SwapDataInfo.GetCamp(m_DataSet.m_BaseTemplateData.CAMP_INDEX, true);
		if (null == campInfo)
		{
			return;
		}

		int unitCount = 0;
		int lastRemoveUnitCount = 0;

		// Counts the occupied sub slots, meaning the non-zero entries.
		foreach (int unitinfo in campInfo.GetSubSlots())
		{
			if (unitinfo != 0)
			{
				unitCount++;
			}
		}

		// Counts HP entries whose key is a unit placed in one of the camp's sub slots. Entries for
		// units outside the camp are not counted.
		foreach (KeyValuePair<string, JSONNode> hpInfo in remainSubCharacterHp)
		{
			int subUnitRemove = HavanaGlobal.GetInteger(hpInfo.Key);

			if (campInfo.GetSubSlotIndex(subUnitRemove) != -1)
			{
				lastRemoveUnitCount++;
			}
		}


		// If the counts differ, true is stored and the method returns before any world boss state
		// changes. For example, occupied slots 5 and 9 with an HP entry only for 5 give 2 against
		// 1.
		if (unitCount != lastRemoveUnitCount)
		{
			var dataInfo = new JSONBool(true);

			DataSet.AddPacketData(messageType, bodyType, dataInfo);
			return;
		}

		// When the counts match, false is stored and the results below are applied.
		var dataInfo2 = new JSONBool(false);

		DataSet.AddPacketData(messageType, bodyType, dataInfo2);


		eWorldBossCheckAndUpdateResult checkResult = m_DataBase.WorldBoss_Instance_Manager.CheckWorldBossResetResult();

		// NONE writes each sub character's HP ratio. INIT_SEASON removes the world boss stage
		// records instead of writing HP. Any other result writes neither.
		switch (checkResult)
		{
		case eWorldBossCheckAndUpdateResult.NONE:
			foreach (KeyValuePair<string, JSONNode> hpInfo in remainSubCharacterHp)
			{
				int subUnit = HavanaGlobal.GetInteger(hpInfo.Key);
				float hp = hpInfo.Value.AsFloat;

				m_DataBase.WorldBoss_Instance_Manager.SetWorldBossSubCharacterHPRatio(subUnit, hp);
			}
			break;
		case eWorldBossCheckAndUpdateResult.INIT_SEASON:
			m_DataBase.Stage_Info.RemoveStagesCampIndexType( eCampIndexType.CAMP_INDEX_WORLD_BOSS_1 );
			break;
		}

		// The wave and remaining boss HP are written on every path that got past the count check,
		// whatever the reset result was.
		m_DataBase.WorldBoss_Instance_Manager.WAVES = wave;
		m_DataBase.WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER = remainBossHp;
	}

	// 여러개의 캐릭터 트리 인덱스 반환
	private void _CharacterTreeIndexList(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONArray data = objectData as JSONArray;

		if (data == null)
		{
			return;
		}

		// Only array values are stored.
		DataSet.AddPacketData(messageType, bodyType, data);
	}

	private void _TempIntegerList(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONArray data = objectData as JSONArray;

		if (data == null)
		{
			return;
		}

		// Only array values are stored, as in _CharacterTreeIndexList.
		DataSet.AddPacketData(messageType, bodyType, data);
	}

	private void _EnhanceGroupData(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode data = objectData as JSONNode;

		if (data == null)
		{
			return;
		}

		// Any JSONNode, whether object, array or scalar, is stored whole.
		DataSet.AddPacketData(messageType, bodyType, data);
	}

	private void _Ex_EnhanceGroupData(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode data = objectData as JSONNode;

		if (data == null)
		{
			return;
		}

		// Same pass-through as _EnhanceGroupData, under its own body type.
		DataSet.AddPacketData(messageType, bodyType, data);
	}
	
	private void _PurchaseDataSet(eTCP_MessageType messageType, ePacket_BodyType_Client bodyType, object objectData)
	{
		JSONNode data = objectData as JSONNode;

		if (data == null)
		{
			return;
		}

		// Any JSONNode is stored whole; a value that is not a JSONNode stores nothing.
		DataSet.AddPacketData(messageType, bodyType, data);
	}
}
