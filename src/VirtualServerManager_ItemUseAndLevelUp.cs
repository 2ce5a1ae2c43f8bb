/*
 * Inventory handlers that spend items. Experience items raise a character's level, refinery turns
 * one item into another for an optional cost, resolution breaks items into package rewards for a
 * money fee, and item level-up feeds material items and stones into an inventory or equipped item.
 * Each handler clears the shared DicBody and reads its fields from m_DataSet. The first failed
 * check is answered with a specific result through m_TcpPublicHandler, and the handler returns
 * true either way. Checks come before any count changes. Items are then consumed, SERVER_MODE
 * writes item and game logs, and a success reply sends the changed item, mission and character
 * data.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Text;
using System.Diagnostics;

using UnityEngine;
using UnityEngine.UI;

using uLink;
using uLobby;
using uZone;

using MySql.Data;
using MySql.Data.MySqlClient;

using SimpleJSON;

using Debug = UnityEngine.Debug;

public partial class VirtualServerManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Applies experience items to one character. The item UUIDs and the counts are parallel arrays
	/// matched by index. A repeated UUID, a negative count, arrays of different lengths, or a count
	/// above the stack's Count rejects the whole request before anything is spent.
	/// </summary>
	private bool _InventoryExpItemUse(eTCP_MessageType messageType, JSONNode recvBody)
	{
		DicBody.Clear();

		JSONArray jsonItemUUIDList = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID_LIST) as JSONArray;
		JSONArray jsonItemCountList = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_COUNT_LIST) as JSONArray;
		string charUUID = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
		if (jsonItemUUIDList == null || jsonItemCountList == null || string.IsNullOrEmpty(charUUID))
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		CharacterInstanceData userCharData = DATA_BASE.Character_Instance.GetCharacterData(charUUID);
		if (userCharData == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		using (var dummy_1 = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
		{
			List<ItemInstanceInfo> itemList = (List<ItemInstanceInfo>)dummy_1;
			for (int i = 0; i < jsonItemUUIDList.Count; i++)
			{
				string itemUUID = (string)jsonItemUUIDList[i];
				ItemInstanceInfo itemInst = DATA_BASE.Item_Instance.GetItem(itemUUID);
				if (itemInst == null)
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}
				if (itemInst.Template == null)
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}

				// Rejecting a repeated UUID stops one stack from being checked against its full
				// Count once for each listing, which would let it be spent beyond what it holds.
				if (itemList.Exists(x => x.UUID == itemUUID))
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_EXP_ITEM_USE);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}

				itemList.Add(itemInst);
			}

			using (var dummy_2 = RecycledObjectPool.GetContainer<List<int>>())
			using (var dummy_3 = RecycledObjectPool.GetContainer<List<string>>())
			using (var dummy_4 = RecycledObjectPool.GetContainer<List<int>>())
			{
				// itemCountList wraps dummy_4 and remainItemCount wraps dummy_2; both are pooled
				// List<int> containers.
				List<int> itemCountList = (List<int>)dummy_4;
				List<string> itemNameList = (List<string>)dummy_3;
				List<int> remainItemCount = (List<int>)dummy_2;
				for (int i = 0; i < jsonItemCountList.Count; i++)
				{
					// A count of 0 passes and simply grants no experience for that item.
					int consumeCount = jsonItemCountList[i].AsInt;
					if (consumeCount < 0)
					{
						m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_ITEM_COUNT);
						m_TcpPublicHandler.Invoke(messageType, DicBody);
						return true;
					}
					itemCountList.Add(consumeCount);
				}

				if (itemList.Count != itemCountList.Count)
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_EXP_ITEM_USE);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}

				for (int i = 0; i < itemList.Count; i++)
				{
					if (itemList[i].Count < itemCountList[i])
					{
						m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
						m_TcpPublicHandler.Invoke(messageType, DicBody);
						return true;
					}
				}

				// 사용 결정됨
				int prevCharLevel = userCharData.LEVEL; // 레벨업 되기 전 레벨 보관
				bool isLevelUpOccurred = false;
				long totalGetExpForLog = 0;
				for (int i = 0; i < itemList.Count; i++)
				{
					// 경험치 상승
					long getExp = itemList[i].Template.Exp * itemCountList[i];
					totalGetExpForLog += getExp;

					// 로그 작성
					string itemName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemList[i].Template, eItemInfoDataType.NAME));
					if (!itemNameList.Contains(itemName))
						itemNameList.Add(itemName);

					_DecreaseItemCount(itemList[i].Template, itemCountList[i]);

					// The remaining count is read after the decrement, so the log records what the
					// player still holds.
					remainItemCount.Add(DATA_BASE.Item_Instance.GetItemCount(itemList[i].TemplateID));

					// Each item's level-up is applied from the level held just before that item,
					// while prevCharLevel keeps the level from before all items for the logs.
					int nPreLevel = userCharData.LEVEL;
					if (userCharData.AddExp(getExp, DATA_BASE.User_Instance.GetAccountLevel()))
					{
						isLevelUpOccurred = true;
						DATA_BASE.ApplyCharacterLevelUp(userCharData, nPreLevel);
						DATA_BASE.ApplyChangesByAcountLevel();
					}

					if (HavanaGlobal.SERVER_MODE)
					{
						WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, itemList[i].TemplateID, itemCountList[i], string.Empty);
					}
				}

				if (HavanaGlobal.SERVER_MODE)
				{
					string[] joinMaterialNamesForLog = itemNameList.ToArray();
					int[] joinMaterialCountsForLog = itemCountList.ToArray();
					int[] remainMaterialCountsForLog = remainItemCount.ToArray();
					ServerInterfaces.GameLogManager.AddMasterLog(
						DATA_BASE, eMasterLogType.GetEXP, userCharData, eMasterLogReasonCode.UseExpPotion, userCharData.Rank, totalGetExpForLog, prevCharLevel, userCharData.AwakeningRank, 0, 0,
						null, null, null, null,
						joinMaterialNamesForLog, joinMaterialCountsForLog, remainMaterialCountsForLog,
						totalGetExpForLog);

					// When any item caused a level-up, a second master log with the same figures
					// records it as LevelUp.
					if (isLevelUpOccurred)
					{
						ServerInterfaces.GameLogManager.AddMasterLog(
							DATA_BASE, eMasterLogType.LevelUp, userCharData, eMasterLogReasonCode.UseExpPotion, userCharData.Rank, totalGetExpForLog, prevCharLevel, userCharData.AwakeningRank, 0, 0,
							null, null, null, null,
							joinMaterialNamesForLog, joinMaterialCountsForLog, remainMaterialCountsForLog,
							totalGetExpForLog);
					}
				}
			}
		}

		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_BodyMaker.SetChangeItem(DicBody, true);
		m_BodyMaker.SetSelfUserInfo(DicBody, false);
		m_BodyMaker.SetChangeCharacter(DicBody, true);
		m_BodyMaker.SetChangeMission(DicBody, true);
		m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_EXP_ITEM_USE, DicBody);
		return true;
	}

	/// <summary>
	/// Refinery converts a source item into the EXTRACTION_ITEM_ID item. From the requested count,
	/// RefineryManager.GetExtractionItemCount works out addCount (items produced), subCount (source
	/// items consumed) and oneCost; a false result rejects the request. The cost in COST_ITEM_ID is
	/// checked only when the template HasCost. The product is added before anything is removed, so
	/// a failed addition has spent nothing.
	/// </summary>
	private bool _InventoryRefineryItem(eTCP_MessageType messageType, JSONNode recvBody)
	{
		DicBody.Clear();

		string selectedRefineryTableID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
		string itemUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID) as string;
		// The JSONNode is converted to int through SimpleJSON's implicit conversion.
		int extractionCount = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_COUNT) as JSONNode);

		RefineryTemplate refineryTemplate = BaseManager<RefineryManager>.Instance.GetRefineryTemplate(selectedRefineryTableID);
		if (refineryTemplate == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_DATA);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		ItemInstanceInfo sourceItem = m_DataBase.Item_Instance.GetItem(itemUUID);
		if (sourceItem == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		if (extractionCount <= 0)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_ITEM_COUNT);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		int addCount = 0;
		int oneCost = 0;
		int subCount = 0;
		bool IsSave = BaseManager<RefineryManager>.Instance.GetExtractionItemCount(refineryTemplate, sourceItem, extractionCount, out addCount, out subCount, out oneCost);
		if (IsSave == false)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ITEM_ADDITION_FAIL);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		int usedCost = 0;
		if (refineryTemplate.HasCost() == true)
		{
			// The cost scales with addCount, the number of items produced, not with the requested
			// extraction count.
			usedCost = BaseManager<RefineryManager>.Instance.GetCostCount(refineryTemplate, addCount);
			int exCost = m_DataBase.Item_Instance.GetItemCount(refineryTemplate.COST_ITEM_ID);
			if (exCost < usedCost)
			{
				m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST);
				m_TcpPublicHandler.Invoke(messageType, DicBody);
				return true;
			}
		}

		// The count covers every item of the source's template, not only the stack named by
		// itemUUID.
		int itemcount = m_DataBase.Item_Instance.GetItemCount(sourceItem.Template);
		if (itemcount < subCount)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		bool isSuccess = _IncreaseItemCount(refineryTemplate.EXTRACTION_ITEM_ID, addCount);
		if (isSuccess == false)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ITEM_ADDITION_FAIL);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		_DecreaseItemCount(sourceItem.Template, subCount);
		if (refineryTemplate.HasCost() == true)
			_DecreaseItemCount(refineryTemplate.COST_ITEM_ID, usedCost);

		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_BodyMaker.SetChangeItem(DicBody, true);
		m_BodyMaker.SetChangeMission(DicBody, true);
		m_TcpPublicHandler.Invoke(messageType, DicBody);

		return true;
	}

	/// <summary>
	/// Breaks down the listed items. A repeated UUID counts once toward fees and rewards. Fees are
	/// summed per currency: two items that each cost 100 of currency 7 give totalMoneyDic {7: 200}.
	/// All currencies are checked before any is charged, so a shortfall in one leaves everything
	/// untouched. After charging, items are removed, item-break missions are counted, and the
	/// rewards are granted through _GetItemPackageProcess.
	/// </summary>
	private bool _InventoryResolutionItem(eTCP_MessageType messageType, JSONNode recvBody)
	{
		// 초기화
		DicBody.Clear();

		JSONArray jsonItemUUIDList = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID_LIST) as JSONArray;
		if (jsonItemUUIDList == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_RESOLUTION_ITEM, DicBody);
			return true;
		}

		using (var dummy_1 = RecycledObjectPool.GetContainer<List<ItemPackageInstance>>())
		{
			List<ItemPackageInstance> resultList = (List<ItemPackageInstance>)dummy_1;
			using (var dummy_2 = RecycledObjectPool.GetContainer<Dictionary<int, int>>())
			{
				Dictionary<int, int> totalMoneyDic = (Dictionary<int, int>)dummy_2;
				for (int i = 0; i < jsonItemUUIDList.Count; i++)
				{
					string itemUUID = (string)jsonItemUUIDList[i];

					bool isRepeated = false;
					// The scan only looks at earlier entries, so the first occurrence of a UUID is
					// the one counted.
					for (int j = 0; j < i; j++)
					{
						if ((string)jsonItemUUIDList[j] == itemUUID)
							isRepeated = true;
					}
					if (isRepeated)
						continue;

					ItemInstanceInfo itemInst = DATA_BASE.Item_Instance.GetItem(itemUUID);
					if (itemInst != null)
					{
						BaseItemTemplate itemTemp = itemInst.Template;
						int money = 0;
						if (totalMoneyDic.ContainsKey(itemTemp.ResolutionPriceID))
							money = totalMoneyDic[itemTemp.ResolutionPriceID];
						else
							totalMoneyDic.Add(itemTemp.ResolutionPriceID, 0);

						money += itemTemp.ResolutionPriceCount;
						totalMoneyDic[itemTemp.ResolutionPriceID] = money;
						// The package request passes 0 in slot 0 and the leader character's
						// TYPE_CLASS in slot 1; this requires a leader at SelectTreeIndex.
						int[] parameter = new int[2] { 0, DATA_BASE.Character_Instance.GetCharacterData(DATA_BASE.User_Instance.SelectTreeIndex).CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS) };
						List<ItemPackageInstance> packageItem = BaseManager<ItemPackageManager>.Instance.GetPackageItem(itemTemp.ResolutionID, parameter, itemTemp.ResolutionCount, false, ePackageDataType.E_ITEM_PACKAGE_DATA_RESOLUTION);
						resultList.AddRange(packageItem);
					}
				}

				foreach (var item in totalMoneyDic)
				{
					// 돈이 충분치 않을 경우 연출을 아예 하지 않고 아이템도 지급하지 않음 
					int userTotalItemCount = DATA_BASE.Item_Instance.GetItemCount(item.Key);
					if (userTotalItemCount < item.Value)
					{
						m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
						m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_RESOLUTION_ITEM, DicBody);
						return true;
					}
				}

				foreach (var item in totalMoneyDic)
				{
					_DecreaseItemCount(item.Key, item.Value);
				}
			}
			// This loop walks the raw list. An unknown UUID gets no mission count, but RemoveItem
			// is still called for it.
			foreach (string itemUUID in jsonItemUUIDList)
			{
				ItemInstanceInfo itemInst = DATA_BASE.Item_Instance.GetItem(itemUUID);
				if (itemInst != null)
				{
					DATA_BASE.Mission_Instance.ApplyItemBreak(DATA_BASE.User_Instance.SelectTreeIndex, itemInst.TemplateID, (int)itemInst.Template.ItemType, (int)itemInst.Template.ItemSubType, itemInst.Template.ItemRank, itemInst.ITEM_ENHANCE_LEVEL, itemInst.ITEM_EX_ENHANCE_LEVEL, 1, DATA_BASE);
				}
				DATA_BASE.Item_Instance.RemoveItem(itemUUID);
			}
			_GetItemPackageProcess(resultList, true);

			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
			m_BodyMaker.SetChangeItem(DicBody, true);
			m_BodyMaker.SetChangeMission(DicBody, true);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_RESOLUTION_ITEM, DicBody);

			return true;
		}
	}

	/// <summary>
	/// Levels up an item with material items and stones. The target is looked up in the inventory
	/// first, then among the parts of the given character; isParts records the second case so that
	/// the character is flagged and its items are resent. Materials are whole items and count once
	/// each. Stones arrive as an object mapping a UUID to a count. Every check runs before anything
	/// is consumed.
	/// </summary>
	private bool _InventoryItemLevelUp(eTCP_MessageType messageType, JSONNode recvBody)
	{
		// 초기화
		DicBody.Clear();

		// JSON 데이터에서 추출
		// 메인이 되는 UUID
		string mainCharUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID) as string;
		string mainItemUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID) as string;
		// 경험치가 될 UUID Array
		JSONArray jsonMaterialID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.MATERIAL_ITEM_ARRAY) as JSONArray;
		// 강화석이 될 UUID Array
		JSONObject jsonMaterialStone = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.STONE_UUID_ARRAY) as JSONObject;

		if (jsonMaterialID == null || jsonMaterialStone == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_RESOLUTION_ITEM, DicBody);
			return true;
		}

		// 각각의 아이템을 가져온다.
		CharacterInstanceData charDataInst = DATA_BASE.Character_Instance.GetCharacterData(mainCharUUID);
		ItemInstanceInfo mainItemInst = DATA_BASE.Item_Instance.GetItem(mainItemUUID);
		bool isParts = false;
		if (mainItemInst == null)
		{
			if (charDataInst == null)
			{
				m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
				m_TcpPublicHandler.Invoke(messageType, DicBody);
				return true;
			}

			// The character is required only when the item is not in the inventory.
			mainItemInst = charDataInst.GetPartItem(mainItemUUID);
			isParts = true;
		}

		if (mainItemInst == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		// The level table is loaded on first use from the template's LevelUpTableID; an item with
		// no table is treated as already at max level.
		if (mainItemInst.LEVEL_DATA == null)
			mainItemInst.LEVEL_DATA = BaseManager<ItemManager>.Instance.GetItemLevelData(mainItemInst.Template.LevelUpTableID);

		// 맥스 레벨 체크
		if (mainItemInst.LEVEL_DATA == null || mainItemInst.LEVEL_DATA.IsMaxLevel(mainItemInst.ItemLevel) == true)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ITEM_LEVELUP_MAX);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}


		// 필요머니를 계산한다.
		int getExp = 0;
		int needMoney = 0;
		int balloonExp = 0;
		int materialLevel = 0;
		int stoneMoney = 0;

		using (var dummyLog = RecycledObjectPool.GetContainer<Dictionary<string, int>>())
		{
			Dictionary<string, int> materialNameLogDic = (Dictionary<string, int>)dummyLog;

			// 경험치에 사용할 아이템
			for (int i = 0; i < jsonMaterialID.Count; i++)
			{
				string materialItemUUID = jsonMaterialID[i];

				// Empty UUIDs and repeats of earlier entries add no experience and no cost.
				if (string.IsNullOrEmpty(materialItemUUID) == true)
					continue;

				bool isRepeated = false;
				for (int j = 0; j < i; j++)
				{
					if ((string)jsonMaterialID[j] == materialItemUUID)
						isRepeated = true;
				}
				if (isRepeated)
					continue;

				ItemInstanceInfo materialItemInst = DATA_BASE.Item_Instance.GetItem(materialItemUUID);
				if (materialItemInst == null)
					continue;

				string strItemName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(materialItemInst.TemplateID, eItemInfoDataType.NAME));
				// The first material seen with a given name records its stack Count, and each
				// further material with that name adds 1.
				if (materialNameLogDic.ContainsKey(strItemName) == false)
					materialNameLogDic.Add(strItemName, materialItemInst.Count);
				else
					materialNameLogDic[strItemName]++;

				materialLevel++;
				int itemExp = materialItemInst.GetMaterialExp();

				// 같은 계열이면 2배 적용
				int bonusExp = 1;
				// A material of the same ItemSubType as the target doubles its experience.
				if (materialItemInst.Template.ItemSubType == mainItemInst.Template.ItemSubType)
					bonusExp = 2;

				// Worked example: itemExp 100, ITEM_ENHANCE_LEVEL 2, ItemLevel 3 and the same
				// subtype give 2 × (100 + 100×0.05×2 + 100×0.5×2) = 2 × 210 = 420, truncated to
				// int.
				int regetExp = (int)(bonusExp * (itemExp + (itemExp * 0.05f * materialItemInst.ITEM_ENHANCE_LEVEL + itemExp * 0.5f * ((materialItemInst.ItemLevel - 1)))));
				balloonExp += materialItemInst.Template.LEVELUP_COST;
				getExp += regetExp;
			}

			// 강화석 
			int stoneCnt = 0;
			foreach (var item in jsonMaterialStone)
			{
				int itemCount = item.Value.AsInt;
				// A negative stone count rejects the request; a count of zero skips that stone.
				if (itemCount < 0)
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_ITEM_COUNT);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}
				if (itemCount == 0)
					continue;

				string itemUUID = item.Key;
				if (string.IsNullOrEmpty(itemUUID) == true)
					continue;

				ItemInstanceInfo materialItemInst = DATA_BASE.Item_Instance.GetItem(itemUUID);
				if (materialItemInst == null)
					continue;

				// The stone count is compared with the player's total for that template.
				if (DATA_BASE.Item_Instance.GetItemCount(materialItemInst.TemplateID) < itemCount)
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
					m_TcpPublicHandler.Invoke(messageType, DicBody);
					return true;
				}

				string strItemName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(materialItemInst.TemplateID, eItemInfoDataType.NAME));
				// A stone's name is recorded with its count only when the name is not already
				// present.
				if (materialNameLogDic.ContainsKey(strItemName) == false)
					materialNameLogDic.Add(strItemName, itemCount);

				stoneCnt += itemCount;
				stoneMoney += itemCount * materialItemInst.Template.LEVELUP_COST;
				getExp += materialItemInst.GetMaterialExp() * itemCount;
			}

			// 가격 조정 
			needMoney = stoneMoney + balloonExp;

			if (needMoney > DATA_BASE.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY))
			{
				// 필요한 머니가 없어서 실패
				m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
				m_TcpPublicHandler.Invoke(messageType, DicBody);
				return true;
			}

			// 경험치 처리
			int preItemLevel = mainItemInst.ItemLevel;
			// Experience is added and money deducted only after every check has passed.
			mainItemInst.AddItemExp(getExp);
			// The deduction passes S_EQUIPITEM with code 3, or code 4 when the target is a
			// costume.
			int consumeCode = 3;
			if (mainItemInst.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)
				consumeCode = 4; // Costume이라면 

			_DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, needMoney, SydeRex_Log_WriteCnRLog.eSubReason.S_EQUIPITEM, consumeCode);

			CharacterTemplateData charTemp = null;
			if (charDataInst == null)
			{
				CharacterInstanceData charinfodata = DATA_BASE.Character_Instance.GetCharacterData(DATA_BASE.User_Instance.SelectTreeIndex);
				charTemp = (charinfodata != null) ? (charinfodata.CharacterTemplate) : null;
			}
			else
			{
				charTemp = charDataInst.CharacterTemplate;
			}

			for (int i = 0; i < jsonMaterialID.Count; i++)
			{
				string materialItemUUID = jsonMaterialID[i];

				ItemInstanceInfo materialItemInst = DATA_BASE.Item_Instance.GetItem(materialItemUUID);
				if (materialItemInst == null)
					continue;

				// 강화 재료를 사용했으니 제거
				DATA_BASE.Item_Instance.CheckAndRemoveItem(materialItemInst);

				if (HavanaGlobal.SERVER_MODE)
				{
					WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, materialItemInst.TemplateID, 1, string.Empty);
				}

				consumeCode = 3;
				if ((DATA_BASE.AccountInfo != null) && !(string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken)))
				{
					if (materialItemInst.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)
						consumeCode = 5;
				}
			}

			foreach (var item in jsonMaterialStone)
			{
				int itemCount = item.Value.AsInt;
				if (itemCount == 0)
					continue;

				string itemUUID = item.Key;
				if (string.IsNullOrEmpty(itemUUID) == true)
					continue;

				ItemInstanceInfo materialItemInst = DATA_BASE.Item_Instance.GetItem(itemUUID);
				if (materialItemInst == null)
					continue;

				// Stones are consumed by count across their template, matching the total checked
				// earlier.
				_DecreaseItemCount(materialItemInst.TemplateID, itemCount);
				if (HavanaGlobal.SERVER_MODE)
				{
					WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, materialItemInst.TemplateID, itemCount, string.Empty);
				}
			}

			if (HavanaGlobal.SERVER_MODE)
			{
				// Keys and Values of a Dictionary enumerate in the same order, so index i pairs a
				// material name with its logged count.
				string[] materialNames = new string[materialNameLogDic.Count];
				int[] totalMaterialCount = new int[materialNameLogDic.Count];
				materialNameLogDic.Values.CopyTo(totalMaterialCount, 0);
				materialNameLogDic.Keys.CopyTo(materialNames, 0);
				ServerInterfaces.GameLogManager.AddEnchantLog_LevelUp(
					DATA_BASE,
					(charDataInst != null) ? charDataInst.UUID : string.Empty,
					mainItemInst.UUID,
					materialNames,
					totalMaterialCount,
					needMoney,
					preItemLevel);
			}

			if (isParts == true)
			{
				// The target was an equipped part, so the character is flagged as modified and its
				// item data is added to the reply.
				charDataInst.SetModifier(true);
				m_BodyMaker.SetChangeCharacterItem(DicBody);
			}

			DATA_BASE.Mission_Instance.ApplyItemLevelUp(DATA_BASE.User_Instance.SelectTreeIndex, mainItemInst.TemplateID, (int)(mainItemInst.Template.ItemType), (int)(mainItemInst.Template.ItemSubType),
				mainItemInst.Template.ItemRank, mainItemInst.ITEM_ENHANCE_LEVEL, mainItemInst.ITEM_EX_ENHANCE_LEVEL, 1, DATA_BASE);
		}

		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_BodyMaker.SetChangeItem(DicBody, true);
		m_BodyMaker.SetChangeMission(DicBody, true);
		m_TcpPublicHandler.Invoke(messageType, DicBody);

		return true;
	}
}
