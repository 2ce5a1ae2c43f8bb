/*
 * Simulates server-side handling of inventory, secret shop, arena refresh and in-app purchase
 * packets inside the client. Every handler follows the same pattern. It clears the shared DicBody
 * response dictionary, validates the request against template managers and the DATA_BASE player
 * data, and on any failure sets an error result and sends it through m_TcpPublicHandler. Only when
 * every check passes does it change items or stage state, set the change flags for the response
 * and send success. The purchase callbacks are chained: the used-receipt check either rejects the
 * purchase or starts validation, and validation completion grants items, logs billing and saves.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using SimpleJSON;


// 서버를 가상으로 만든다.
public partial class VirtualServerManager : MonoBehaviour
{
	// 소탕권 사용
	private bool _InventoryBuyFastClearTicket(eTCP_MessageType messageType, JSONNode recvBody)
	{
		// DicBody is shared by every handler, so it is cleared first to keep keys from an earlier
		// response out of this one; handlers return true even on failure, because failure travels
		// as the packet result code.
		DicBody.Clear();

		StageBaseTemplateData	templateData		= m_DataSet.m_BaseTemplateData;
		// The grow-table ID arrives in the client packet's TEMP_STRING_1 slot; the "as string"
		// cast gives null for any other type, which GetBuyGrow then has to reject.
		string					strBuyGrowID		= m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
	
		if (templateData == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_STAGE);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		FastClearTemplateData fastClearTemplate	= BaseManager<StageTemplateManager>.Instance.GetFastClearTemplateData(templateData);
		if (fastClearTemplate == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_RESET_TICKET_INFO);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		int initMaxCount	= fastClearTemplate.INIT_MAX_COUNT;
		int timeMaxCount	= fastClearTemplate.USE_MAX_COUNT;
		// A zero in either limit marks an unconfigured fast-clear template, so the request is
		// refused before any cost is looked up.
		if (timeMaxCount == 0 || initMaxCount == 0)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_RESET_TICKET_INFO);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		BuyGrowTable buyGrowTable		= BaseManager<BuyGrowTableManager>.Instance.GetBuyGrow(strBuyGrowID);
		if (buyGrowTable == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_BUY_GROW_DATA_ERROR);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		StageInfoData stageInfoData		= DATA_BASE.Stage_Info.GetStageInfo(templateData, DATA_BASE.User_Instance.SelectTreeIndex);
		if (stageInfoData == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_RESET_TICKET_INFO);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		// FAST_CLEAR_INIT_COUNT counts purchases already made; a negative stored value is clamped
		// to 0 so it is usable as an index into the grow table's cost rows.
		int buyCount		= stageInfoData.FAST_CLEAR_INIT_COUNT;
		if (buyCount < 0) buyCount = 0;

		// Purchases are capped at INIT_MAX_COUNT: with a limit of 3, stored counts 0, 1 and 2 may
		// buy and count 3 is refused.
		if (fastClearTemplate.INIT_MAX_COUNT <= buyCount)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_RESET_TICKET_INFO);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		// Cost escalates with the purchase count: the first purchase reads row 0 of the grow
		// table, the second reads row 1, and each row gives both the currency TID and the amount.
		int buyItemTID		= buyGrowTable.GetWealthTID(buyCount);
		int buyItemCount	= buyGrowTable.GetWealthCount(buyCount);
		int currItemCount	= DATA_BASE.Item_Instance.GetItemCount(buyItemTID);

		if (currItemCount < buyItemCount)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		// The currency is removed only after every check has passed, so a refused request leaves
		// the inventory unchanged.
		_DecreaseItemCount(buyItemTID, buyItemCount, SydeRex_Log_WriteCnRLog.eSubReason.S_CONTENTS, SydeRex_Log_WriteCnRLog.GetS_CONTENTS_SubReason(templateData), true);

		// Raising the purchase count moves the next purchase to the next cost row.
		stageInfoData.FAST_CLEAR_INIT_COUNT++;
		stageInfoData.FAST_CLEAR_USE_COUNT = 0;								// 횟수 초기화
		
		// The change flags make the response carry the updated items, missions and stage info that
		// this purchase touched.
		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_BodyMaker.SetChangeItem(DicBody, true);
		m_BodyMaker.SetChangeMission(DicBody, true);
		m_BodyMaker.SetChangeStage(DicBody);
		m_TcpPublicHandler.Invoke(messageType, DicBody);
		return true;
	}

	// 보상상자 선택 보상
	private bool _InventorySelectrewardItem(eTCP_MessageType messageType, JSONNode recvBody)
	{
		DicBody.Clear();

		StageBaseTemplateData tempStage					= m_DataSet.m_BaseTemplateData;
		// Item TID and count come from the TEMP_INTEGER_1 and TEMP_INTEGER_2 JSON nodes and are
		// converted with SimpleJSON's int conversion.
		int selectItemTID								= (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);
		int selectItemCount								= (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_2) as JSONNode);
		// The free flag is optional; when it is absent or not a JSON bool, bFree stays false and
		// the box is charged.
		JSONBool selctItemFree							= m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_BOOL_1) as JSONBool;
		bool bFree = false;
		if (selctItemFree != null)
		{
			bFree										= (bool)selctItemFree;
		}

		if (tempStage == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_STAGE);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		if (false == BaseManager<StageTemplateManager>.Instance.IsSame_ChoiceRewardCountSetting(tempStage))
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM_PACKAGE);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		bool IsValidselect = false;
		// A selection is accepted when any one of the stage's choice-reward packages contains
		// exactly that item and count; the loop stops at the first match.
		for (int i = 0; i < tempStage.CHOICE_REWARD_ID.Count; i++)
		{
			IsValidselect = IsVaildSelectedItem(tempStage.CHOICE_REWARD_ID[i], selectItemTID, selectItemCount);
			if (IsValidselect == true)
				break;
		}

		if (IsValidselect == false)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM_PACKAGE);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		// 프리 상자가 아니면 돈 깍기 있는 상자이면		cash 절감
		if (bFree == false)
		{
			// The price of a paid box comes from game settings, both the currency item ID and the
			// amount, converted to integers.
			int currCost_ID		= HavanaGlobal.GetInteger(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.CHOICE_REWARD_COST_ID));
			int currCost_COUNT	= HavanaGlobal.GetInteger(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.CHOICE_REWARD_COST_COUNT));

			int currCachCount	= DATA_BASE.Item_Instance.GetItemCount(currCost_ID);

			// 만약 금액이 적을 경우 break
			if (currCachCount < currCost_COUNT)
			{
				m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_CASH);
				m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_SELECT_STAGE_REWARD, DicBody);
				return true;
			}

			// The cost is taken before the reward is granted.
			_DecreaseItemCount(currCost_ID, currCost_COUNT, SydeRex_Log_WriteCnRLog.eSubReason.None, 0, true);
		}

		// The chosen reward goes straight into the inventory rather than through the post box.
		DATA_BASE.Item_Instance.AddItem(selectItemTID, selectItemCount);

		// 보상을 얻었으면
		StageInfoData stageInfoData = m_DataBase.Stage_Info.GetStageInfo(tempStage, m_DataBase.User_Instance.SelectTreeIndex);
		if (stageInfoData == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_STAGE);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}
		// CHOICE_REWARD_BUY_COUNT records how many choice rewards were taken for this stage on the
		// currently selected tree.
		stageInfoData.CHOICE_REWARD_BUY_COUNT++;

		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_BodyMaker.SetChangeStage(DicBody);
		m_BodyMaker.SetChangeItem(DicBody, true);
		m_TcpPublicHandler.Invoke(messageType, DicBody);

		return true;
	}

	// 아이템 정보가 유효한 아이템 정보인지 확인
	private bool IsVaildSelectedItem(string _strPackageID, int _nItemTID, int _nItemCount)
	{
		// Package contents are filtered by the character class array, and only item-type entries
		// are requested.
		int[] classArrayValue = GetCharacterClassArray();
		List<ItemPackageInstance> itemList = BaseManager<ItemPackageManager>.Instance.GetAllItemAtPackage(_strPackageID, classArrayValue, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
		foreach (ItemPackageInstance send in itemList)
		{
			int currItemTID = send.DATA_ID_INT;
			BaseItemTemplate currTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(currItemTID);
			// Both the template ID and the count must match: if a package offers 5 of item 100, a
			// request for 3 of item 100 returns false.
			if (_nItemTID == currTemplate.ItemTemplateID)
			{
				if (send.COUNT == _nItemCount)
					return true;
			}
		}

		return false;
	}

	// 로그 쓰기
	void WriteItemLog(eItemLogType logType, eItemLogReasonCode reasonCode, int nTemplateTID, int nCount = 1, string strItemUUID = "")
	{
		// The item instance is found by template ID first and by UUID only as a fallback; when
		// neither is found, the log gets an empty UUID and a count of 0, and the count is always
		// taken by template ID.
		ItemInstanceInfo ii = DATA_BASE.Item_Instance.GetItem(nTemplateTID);
		string itemUUID = string.Empty;
		int templateCnt = 0;
		if (ii != null)
		{
			itemUUID = ii.UUID;
			templateCnt = DATA_BASE.Item_Instance.GetItemCount(nTemplateTID);
		}
		else
		{
			if (!string.IsNullOrEmpty(strItemUUID))
			{
				ii = DATA_BASE.Item_Instance.GetItem(strItemUUID);
				if (ii != null)
				{
					itemUUID = ii.UUID;
					templateCnt = DATA_BASE.Item_Instance.GetItemCount(nTemplateTID);
				}
			}
		}

		// Any log type other than Add is written as Remove.
		if (logType == eItemLogType.Add)
		{
			ServerInterfaces.GameLogManager.AddItemLog(DATA_BASE, eItemLogType.Add, GetItemLogPropertyType(nTemplateTID), nCount, reasonCode, itemUUID, templateCnt);
		}
		else
		{
			ServerInterfaces.GameLogManager.AddItemLog(DATA_BASE, eItemLogType.Remove, GetItemLogPropertyType(nTemplateTID), nCount, reasonCode, itemUUID, templateCnt);
		}
	}

	private eItemLogPropertyType GetItemLogPropertyType(int nTemplateTID)
	{
		// A template ID with no template is logged as Unknown; otherwise its sub type decides the
		// property type.
		BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(nTemplateTID);
		if (template == null)
			return eItemLogPropertyType.Unknown;

		return _GetItemLogPropertyType(template.ItemSubType);
	}

	private eItemLogPropertyType _GetItemLogPropertyType(eItemSubTypeData subType)
	{
		// The four currency sub types map to their own log types, every equipment, rune and
		// costume slot maps to Equip, soul stones map to SoulStone, and everything else maps to
		// Etc.
		switch (subType)
		{
			// 재화
			case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY:
				return eItemLogPropertyType.Gold;

			case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH:
				return eItemLogPropertyType.Crystal;

			case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL:
				return eItemLogPropertyType.ArenaCrystal;

			case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GUILD_CRYSTAL:
				return eItemLogPropertyType.GuildCrystal;

			// 장비
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_FLAG:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_ACCESSORY_4:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_ACCESSORY_5:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_R:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_G:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_B:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_L:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_D:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME:
				return eItemLogPropertyType.Equip;

			case eItemSubTypeData.E_ITEM_SUB_TYPE_SOUL_STONE:
				return eItemLogPropertyType.SoulStone;

			default:
				return eItemLogPropertyType.Etc;
		}
	}

	private eItemLogReasonCode GetItemReason(SydeRex_Log_WriteCnRLog.eAddReason reason, int nSubreason)
	{
		// Only play, quest and gacha add reasons have a specific log reason; every other reason
		// becomes UnKnown.
		switch(reason)
		{
			case SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY:
				return eItemLogReasonCode.StageReward;

			case SydeRex_Log_WriteCnRLog.eAddReason.A_QUEST:
				return eItemLogReasonCode.MissionReward;

			case SydeRex_Log_WriteCnRLog.eAddReason.A_GACHA:
				return eItemLogReasonCode.Gacha;

			default:
				return eItemLogReasonCode.UnKnown;
		}
	}

	#region 비밀 상점 부분 (SecretShop)

	// 비밀상점 입장 처리
	private bool _SecretShopEnter(eTCP_MessageType messageType, JSONNode recvBody)
	{
		DicBody.Clear();

		// The entry ticket item and its cost both come from the secret shop settings.
		int ticketID = BaseManager<ShopDataManager>.Instance.SecretShopSettings.TicketID;
		int ticketCost = BaseManager<ShopDataManager>.Instance.SecretShopSettings.TicketCost;

		if (DATA_BASE.Item_Instance.GetItemCount(ticketID) < ticketCost)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		// A new shop is generated for the character classes before the ticket is spent; both steps
		// run only after the affordability check.
		DATA_BASE.Shop_Instance.MakeNewSecretShop(GetCharacterClassArray());
		_DecreaseItemCount(ticketID, ticketCost, SydeRex_Log_WriteCnRLog.eSubReason.S_SHOP, 8, true);
		// The item log is written only in server mode.
		if (HavanaGlobal.SERVER_MODE == true)
			WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, ticketID, ticketCost);

		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_BodyMaker.SetChangeItem(DicBody, true);
		m_BodyMaker.SetChangeMission(DicBody, true);
		m_BodyMaker.SetSecretShopData(DicBody);
		m_TcpPublicHandler.Invoke(messageType, DicBody);

		return true;
	}

	// 비밀상점 리셋 처리
	private bool _SecretShopReset(eTCP_MessageType messageType, JSONNode recvBody)
	{
		DicBody.Clear();

		int ticketID = BaseManager<ShopDataManager>.Instance.SecretShopSettings.ResetCostID;
		int ticketCount = BaseManager<ShopDataManager>.Instance.SecretShopSettings.ResetCostCount;

		// The cost check runs before the reset-availability check, so a player short of currency
		// gets NOT_ENOUGH_CASH even when a reset would not be allowed anyway.
		if (DATA_BASE.Item_Instance.GetItemCount(ticketID) < ticketCount)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_CASH);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		if (DATA_BASE.Shop_Instance.IsAbleResetSecretShop() == false)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SECRET_SHOP_CANNOT_RESET);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		DATA_BASE.Shop_Instance.MakeNewSecretShop(GetCharacterClassArray());
		_DecreaseItemCount(ticketID, ticketCount, SydeRex_Log_WriteCnRLog.eSubReason.S_SHOP, 9, true);

		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_BodyMaker.SetChangeItem(DicBody, true);
		m_BodyMaker.SetChangeMission(DicBody, true);
		m_BodyMaker.SetSecretShopData(DicBody);
		m_TcpPublicHandler.Invoke(messageType, DicBody);

		return true;
	}

	// 비밀 상점의 구매 처리
	bool _SecretShopBuy(eTCP_MessageType messageType, JSONNode recvBody)
	{
		DicBody.Clear();

		int ticketID = BaseManager<ShopDataManager>.Instance.SecretShopSettings.PurchaseCostID;
		// A negative cost from the shop instance means nothing is currently buyable, which is
		// reported as unavailable.
		int costCount = DATA_BASE.Shop_Instance.GetCostSecretShop();

		if (costCount < 0)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SECRET_SHOP_UNAVAILABLE);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		if (DATA_BASE.Item_Instance.GetItemCount(ticketID) < costCount)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_CASH);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		// The item is taken from the shop before payment, and payment is deducted only when a
		// package was actually returned.
		ItemPackageInstance shopItems = DATA_BASE.Shop_Instance.BuySecretShop(); // 실제 구매해서 Addreward 할 item 을 가지고 온다.
		if (shopItems == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SECRET_SHOP_UNAVAILABLE);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		_DecreaseItemCount(ticketID, costCount, SydeRex_Log_WriteCnRLog.eSubReason.S_SHOP, 10, true);

		// 받은 아이템을 보상 우편이나 인벤토리로 보낸다.
		using (var Pooledobject = RecycledObjectPool.GetContainer<List<ItemPackageInstance>>())
		{
			// The pooled list returns to the pool when the using block ends; it exists because the
			// package process takes a list, and here it holds the single bought package.
			List<ItemPackageInstance> packageItemList = (List<ItemPackageInstance>)Pooledobject;

			packageItemList.Add(shopItems);
			string title = BaseManager<StringTable>.Instance.GetString(BaseManager<ShopDataManager>.Instance.SecretShopSettings.PostTitleKey);
			string content = BaseManager<StringTable>.Instance.GetString(BaseManager<ShopDataManager>.Instance.SecretShopSettings.PostContentKey);
			string icon = BaseManager<ShopDataManager>.Instance.SecretShopSettings.PostIconName;

			JSONObject resultData = null;
			// RECEIVE_TYPE selects the grant path: the second argument is true for direct delivery
			// to the inventory and false for delivery to the post box; any other receive type
			// grants nothing.
			if (shopItems.RECEIVE_TYPE == eItemReceiveType.E_ITEM_RECEIVE_TYPE_DIRECT)    	// 바로 받아서 지급되는 보상
				resultData = _GetItemPackageProcess(packageItemList, true, false, title, content, icon, SydeRex_Log_WriteCnRLog.eAddReason.A_BUY_WEALTH, 5, ePostReasonType.SecretShop);
			else if (shopItems.RECEIVE_TYPE == eItemReceiveType.E_ITEM_RECEIVE_TYPE_POSTBOX)    // 메일함으로 가서 수령할 보상
				resultData = _GetItemPackageProcess(packageItemList, false, false, title, content, icon, SydeRex_Log_WriteCnRLog.eAddReason.A_BUY_WEALTH, 5, ePostReasonType.SecretShop);
		}

		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_BodyMaker.SetChangeItem(DicBody, true);
		m_BodyMaker.SetChangeMission(DicBody, true);
		m_BodyMaker.SetSecretShopData(DicBody);
		// The post box flag is always set, because the reward may have gone to mail.
		m_BodyMaker.SetChangePostBox(DicBody, true);
		m_TcpPublicHandler.Invoke(messageType, DicBody);

		// The recent-buy state is cleared only after the response, including SetSecretShopData,
		// has been built and sent.
		DATA_BASE.Shop_Instance.ResetSecretShopRecentBuy();

		return true;
	}

	#endregion

	/// <summary>
	/// Runs as a coroutine because converting the received arena team to a dictionary is itself
	/// yielded. When the team is null or its arena info is empty, the response carries only the
	/// success result. It always answers as ARENA_ENEMY_REFRESH, then resets the packet sequence,
	/// records the current message type and saves.
	/// </summary>
	private IEnumerator _InventoryArenaEmenySccess(eTCP_MessageType messageType, JSONNode recvBody)
	{
		DicBody.Clear();
		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

		ArenaTeamInstance team = DATA_BASE.Arena_Instance_Manager.ReceivedTeamSimpleInfo;
		
		if (team != null && (team.ArenaInfo.IsEmpty == false))
		{
			// This reads ReceivedTeamSimpleInfo again rather than the local team, so the field
			// must stay set until after the yield; it is cleared only afterwards.
			ArenaSimpleCustomYield enemyYield = DATA_BASE.Arena_Instance_Manager.ReceivedTeamSimpleInfo.ToDictionarySimpleCoroutine();
			yield return enemyYield;

			DicBody.Add(ePacket_BodyType_Server.ARENA_ENEMY_SIMPLE.ToString(), enemyYield.GetResult());
		}

		DATA_BASE.Arena_Instance_Manager.ReceivedTeamSimpleInfo = null;
		m_TcpPublicHandler.Invoke(eTCP_MessageType.ARENA_ENEMY_REFRESH, DicBody);
		m_CurrProcessPacketSequence = 0;
		m_DataBase.CurrentProcessMessageType = eTCP_MessageType.ARENA_ENEMY_REFRESH;

		DATA_BASE.Save();
		
	}

	// 스킬 강화
	public struct stSkillTreeUpgradeData
	{
		public int		nSkillDataID;
		public bool		bFirst;
	};

	/// <summary>
	/// An already used receipt disposes its validation data and is rejected; otherwise rValData is
	/// handed to the validation coroutine together with the receipt and is not disposed here.
	/// </summary>
	private void _OnChechUsedReceipt(bool isUsed, string receipt, ReceiptValidationData rValData)
	{
		if (isUsed == true)
		{
			TraceLog(string.Format("INAPP_F_01_alreadyprovided"));

			rValData.Dispose();

			DicBody.Clear();
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_IN_APP_PURCHASE_ALREADY_PROVIDED);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.IN_APP_PURCHASE_COMPLETE, DicBody);
		}
		else
		{
			TraceLog(string.Format("INAPP_AfterCheckUsedReceipt"));

			StartCoroutine(_ValidateRequest(rValData, receipt));
		}
	}

	/// <summary>
	/// Each failure path sends a result under IN_APP_PURCHASE_COMPLETE and disposes rValData when
	/// it exists; the success path grants the product, logs billing, saves and disposes rValData
	/// last.
	/// </summary>
	private void _OnValidateComplete(bool isSuccessed, string productId, long purchaseTime, ReceiptValidationData rValData)
	{
		if (isSuccessed == false)
		{
			TraceLog("INAPP_F_100_validationfailed");

			DicBody.Clear();
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_IN_APP_PURCHASE_FAILED);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.IN_APP_PURCHASE_COMPLETE, DicBody);

			if (rValData != null)
				rValData.Dispose();

			return;
		}

		if (rValData == null)
		{
			TraceLog("INAPP_F_101_rvaldatanull");

			DicBody.Clear();
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_IN_APP_PURCHASE_FAILED);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.IN_APP_PURCHASE_COMPLETE, DicBody);
			return;
		}

		// The product ID is converted using the market type, so the shop lookup below uses the
		// converted ID and not the raw store ID.
		string		strUnitecPurchaseID			= InAppPurchaseInfoDataSet.GetUnitedPurchaseID(rValData.MarketType, productId);

		DicBody.Clear();

		ShopInstanceData		shopInstance			= _GetShopDataFromInAppPurchaseProductId(strUnitecPurchaseID);
		if (shopInstance == null)
		{
			TraceLog("INAPP_F_102_nullshopinstance");

			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_IN_APP_PURCHASE_FAILED);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.IN_APP_PURCHASE_COMPLETE, DicBody);
			if (rValData != null)
				rValData.Dispose();

			return;
		}

		// A failed grant sends its own error code to the client and is stored with the receipt, so
		// the saved receipt shows why the purchase was not provided.
		ePacketResult		provideItemError		= _provideShopItem(shopInstance, true, ePostReasonType.PackageShop);
		if (provideItemError != ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			TraceLog("INAPP_F_103_provideresultfailed_" + provideItemError.ToString());

			m_BodyMaker.SetPacketResult(DicBody, provideItemError);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.IN_APP_PURCHASE_COMPLETE, DicBody);
			DATA_BASE.SavePaymentReceiptData(rValData, provideItemError);

			if (rValData != null)
				rValData.Dispose();

			return;
		}

		// 로그 기록
		if (rValData != null)
		{
			SydeRex_Log_WritePurchaseLog.eMarketType googleStoreKGType = SydeRex_Log_WritePurchaseLog.eMarketType.None;
			// Only App Store and Google Play receipts are logged; any other market type leaves the
			// value at None and skips all billing logging and recording.
			switch (rValData.MarketType)
			{
				case InAppPurchaseInfoDataSet.eProductMarketType.AppleAppStore:
					googleStoreKGType = SydeRex_Log_WritePurchaseLog.eMarketType.appStore;
					break;

				case InAppPurchaseInfoDataSet.eProductMarketType.GooglePlay:
					googleStoreKGType = SydeRex_Log_WritePurchaseLog.eMarketType.googlePlay;
					break;
			}

			if (googleStoreKGType != SydeRex_Log_WritePurchaseLog.eMarketType.None)
			{
				long purchaseTime_Ticks = purchaseTime;
				string purchaseToken = string.Empty;

				// The token is read from purchaseToken when present, otherwise from receiptData,
				// and otherwise stays empty.
				if (rValData.PayloadData.ContainsKey("purchaseToken") == true)
				{
					purchaseToken = (string)rValData.PayloadData["purchaseToken"];
				}
				else if (rValData.PayloadData.ContainsKey("receiptData") == true)
				{
					purchaseToken = (string)rValData.PayloadData["receiptData"];
				}

				// Currency, price, country and OS come from client-sent purchase data; when that
				// data is missing, the defaults above are logged with a price of 0.
				JSONObject SetPurchaseData = m_DataSet.GetPacketData(eTCP_MessageType.IN_APP_PURCHASE_COMPLETE, ePacket_BodyType_Client.SET_PURCHASE_DATA) as JSONObject;
				string inappCurrency = string.Empty;
				double inappPrice = 0;
				string countryCode = "None";
				string osName = "Unknown";
				if (SetPurchaseData != null)
				{
					inappCurrency = JSONDataStruct.GetDataString(SetPurchaseData, "CURRENCY");
					inappPrice = JSONDataStruct.GetDataDouble(SetPurchaseData, "PRICE");
					countryCode = JSONDataStruct.GetDataString(SetPurchaseData, "COUNTRY_NAME");
					osName = JSONDataStruct.GetDataString(SetPurchaseData, "OS_NAME");
				}

				if (DATA_BASE.AccountInfo != null && string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken) == false && DATA_BASE.User_Instance != null)
				{
				}

				if (HavanaGlobal.SERVER_MODE == true)
				{
					// The log store defaults to AOS and switches to IOS only for App Store
					// receipts.
					eBillingLogStore logStore = eBillingLogStore.AOS;
					if (googleStoreKGType == SydeRex_Log_WritePurchaseLog.eMarketType.appStore)
						logStore = eBillingLogStore.IOS;

					DateTime dtNow = DateTime.Now;

					ServerInterfaces.GameLogManager.AddBillingLog(DATA_BASE, eBillingLogType.Purchase, dtNow, logStore, rValData.UniqueKey, productId, inappPrice.ToString(), string.Empty);

					PaymentResultData paymentResultData = new PaymentResultData();

					paymentResultData.SetPaymentResult(purchaseToken,
														logStore.ToString(),
														dtNow,
														DATA_BASE.PLAYER_ID,
														shopInstance.PAGE_TYPE.ToString(),
														shopInstance.ITEM_COUNT,
														string.Empty,
														string.Empty);

					DATA_BASE.SavePaymentResult(paymentResultData);
				}

				// The first top-up bonus is checked before this purchase is added to the billing
				// manager, so a total of 0 means no earlier purchase has been recorded; a
				// zero-price purchase never triggers it, and the bonus is granted only while its
				// BUY_COUNT is 0.
				if (DATA_BASE.Billing_Instance_Manager.GetPurchaseTotalCost() == 0 && inappPrice != 0)
				{
					ShopInstanceData firstTopup = DATA_BASE.Shop_Instance.GetFirstTopupTemplateID();
					if (firstTopup != null && firstTopup.BUY_COUNT == 0)
					{
						_provideShopItem(firstTopup, true, ePostReasonType.PackageShop);
					}
				}

				// The price is cast to long, which truncates it: a price of 4.99 is recorded as 4.
				BillingInstance billingInstance = new BillingInstance(
														DATA_BASE.USER_UUID,
														DateTime.Now.Ticks,
														rValData.MarketType,
														productId,
														(long)inappPrice,
														inappCurrency);
				DATA_BASE.Billing_Instance_Manager.AddBillInstance(billingInstance);
			}

		}

		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_IN_APP_PURCHASE_SUCCESSED);
		m_BodyMaker.SetChangePostBox(DicBody, true);
		m_BodyMaker.SetChangeItem(DicBody, true);
		m_BodyMaker.SetChangeShop(DicBody);
		m_BodyMaker.SetChangeMission(DicBody, true);
		m_BodyMaker.SetBillingInstance(DicBody);

		m_TcpPublicHandler.Invoke(eTCP_MessageType.IN_APP_PURCHASE_COMPLETE, DicBody);
		// The receipt is saved with the success code before the full save, and rValData is
		// disposed only after both.
		DATA_BASE.SavePaymentReceiptData(rValData, ePacketResult.PACKET_RESULT_IN_APP_PURCHASE_SUCCESSED);

		DATA_BASE.Save();

		if (rValData != null)
			rValData.Dispose();
	}

	ShopInstanceData _GetShopDataFromInAppPurchaseProductId(string productId)
	{
		// The product ID is resolved to a shop template and then to the player's shop instance for
		// that template; an unknown product returns null.
		ShopTemplateData sTemp = InAppPurchaseInfoDataSet.GetShopTemplate(productId);
		if (sTemp == null)
		{
			return null;
		}

		ShopInstanceData buyItem = DATA_BASE.Shop_Instance.GetBuyShopItemByTemplateID(sTemp.TEMPLATE_ID);

		return buyItem;
	}
}
