/*
 * Virtual-server handlers for arena enemy lists, shop resets, entry top-ups, gacha draws, daily
 * dungeon reset tickets, stage ends and revivals, together with the helpers they share. Each
 * handler clears DicBody, reads its client fields from m_DataSet and answers the first failed
 * check with a result code. Costs are taken with _DecreaseItemCount only after every check has
 * passed. _BuyEntryTicket and _GetEndStageInfo send their own refusal and tell the caller to stop
 * by returning false or null. _SendEntryTicketBought and _SetStageEndChanges add the shared
 * success sections. The stage-end handlers read the template held in m_DataSet and the stage
 * record made at game start.
 */
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// 가상 서버 매니저: handlers registered in InitHandler that no other piece holds (arena enemy
/// list change, shop list reset and refresh, dungeon entry top-ups, gacha buy, daily dungeon
/// reset ticket, stage end, gold goblin stage end, revival).
/// </summary>
public partial class VirtualServerManager : UnityEngine.MonoBehaviour
{
    //==============================================================================================
    // 아레나. 전투 상대 목록 변경 (처음이면 아레나 데이터부터 만든다)
    //==============================================================================================
    bool _ArenaChangeEnemyList(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        // Unlike the world boss check in _GameStart, this stop request refuses in every mode, not
        // only in server mode.
        if (BaseManager<ArenaRanking>.Instance.StopRequest == true)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ARENA_RESET_TIME);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        if (DATA_BASE.Arena_Instance_Manager.CancelResultReceiveTimeLimit(true) == true)
        {
            WriteRoundLog_End(BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate()
                , SydeRex_Log_WriteRoundLog.eResultTp.GiveUp);
        }

        // The cost is taken when the new list arrives (_ArenaChangeEnemyListCompleteCoroutine), so
        // only whether it can be paid is checked here.
        bool bUseCost = (bool)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ARENA_ENEMY_LIST_USE_COST) as JSONBool);
        stArenaSettingData arenaSetting = BaseManager<ArenaTemplateManager>.Instance.ArenaSettingData;
        // Example: with a reset cost of 2 items and 1 held, a paid change is refused. A free
        // change (bUseCost false) or a cost count of 0 skips the check.
        if (bUseCost == true && arenaSetting.ENEMY_LIST_RESET_ITEM_COUNT > 0
            && DATA_BASE.Item_Instance.GetItemCount(arenaSetting.ENEMY_LIST_RESET_ITEM) < arenaSetting.ENEMY_LIST_RESET_ITEM_COUNT)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // A player without arena data gets it made first, with his defence tower and default defence
        // team; _CreateArenaDataComplete then asks for the new list (or reports that nothing was made).
        if (DATA_BASE.Arena_Instance_Manager.ArenaData.IsEmpty)
        {
            System.Action CreateComplete = () =>
            {
                DATA_BASE.Arena_Instance_Manager.CreateArenaDefenceTower();
                DATA_BASE.Arena_Instance_Manager.CreateDefenceTeam();
                _CreateArenaDataComplete();
            };
            if (DATA_BASE.Arena_Instance_Manager.CreateArenaData(DATA_BASE.User_Instance.NICKNAME, DATA_BASE.RepresentInfo_Instance.GuildName, CreateComplete) == false)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ARENA_CREATE_FAILED);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
            // false marks the paths that send no reply here. The answer is left to
            // _CreateArenaDataComplete, which is reached through CreateComplete after the arena
            // data is made.
            return false;
        }

        // A player who already has arena data goes straight to the completion step.
        _CreateArenaDataComplete();
        return false;
    }

    //==============================================================================================
    // 상점. 목록 초기화 (초기화 비용과 초기화 아이템 1개를 쓴다)
    //==============================================================================================
    bool _InventoryResetShopItemList(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        string strPageType = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        stShopData shopData;
        if (string.IsNullOrEmpty(strPageType) || BaseManager<ShopDataManager>.Instance.GetShopData(strPageType, out shopData) == false)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SHOP_PAGETYPE_NAME);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // The reset items held are the resets left (ShopInstance.GetResetCount), so a page with a
        // reset item and none held cannot be reset.
        if (shopData.RESET_ITEM_ID != 0 && DATA_BASE.Item_Instance.GetItemCount(shopData.RESET_ITEM_ID) <= 0)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_SHOP_RESET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // Example: a reset costing 50 with 40 held is refused before the shop is touched.
        if (shopData.RESET_COST_COUNT > 0 && DATA_BASE.Item_Instance.GetItemCount(shopData.RESET_COST_ID) < shopData.RESET_COST_COUNT)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // The shop is reset before anything is spent, so a failed reset costs nothing. Both
        // charges below follow a successful reset.
        if (DATA_BASE.Shop_Instance.ResetShopItem(strPageType) == false)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_SHOP_RESET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        int subReason = SydeRex_Log_WriteCnRLog.GetS_SHOP_SubReason(shopData);
        if (shopData.RESET_COST_COUNT > 0)
        {
            _DecreaseItemCount(shopData.RESET_COST_ID, shopData.RESET_COST_COUNT, SydeRex_Log_WriteCnRLog.eSubReason.S_SHOP, subReason);
        }
        if (shopData.RESET_ITEM_ID != 0)
        {
            // One reset item is used per reset, whatever the page's cost.
            _DecreaseItemCount(shopData.RESET_ITEM_ID, 1, SydeRex_Log_WriteCnRLog.eSubReason.S_SHOP, subReason);
        }

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeShop(DicBody);
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeMission(DicBody, true);
        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    //==============================================================================================
    // 상점. 초기화 시간이 된 목록을 새로 만든다
    //==============================================================================================
    bool _InventoryRefreshShopItemList(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        // Pages whose reset time has come are rebuilt, the others refreshed; what changed goes out
        // through SetChangeShop.
        DATA_BASE.Shop_Instance.AllCheck();

        // This refresh never refuses, so the reply is always success.
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeShop(DicBody);
        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    //==============================================================================================
    // 무한 던전. 입장 횟수 구매 (그 스테이지의 오늘 입장 횟수를 되돌린다)
    //==============================================================================================
    bool _InventoryBuyInfiniteTicket(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        StageBaseTemplateData templateData = m_DataSet.m_BaseTemplateData;
        // The stage must already have a record, which game start makes on first entry.
        // DAILY_INIT_COUNT counts the top-ups already bought and picks the price step.
        StageInfoData stageInfoData = (templateData == null) ? null : DATA_BASE.Stage_Info.GetStageInfo(templateData, DATA_BASE.User_Instance.SelectTreeIndex);
        if (stageInfoData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_STAGE);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        if (_BuyEntryTicket(messageType, templateData, stageInfoData.DAILY_INIT_COUNT) == false)
        {
            return true;
        }

        // The counter advances and the used entries return to 0 only after payment. Example: with
        // DAILY_INIT_MAX_COUNT 2 and DAILY_INIT_COUNT 1, the second top-up is sold and the count
        // becomes 2, so the next one is refused.
        stageInfoData.DAILY_INIT_COUNT++;
        stageInfoData.DAILY_JOIN_COUNT = 0;

        _SendEntryTicketBought(messageType);
        return true;
    }

    //==============================================================================================
    // 주간 보스. 입장 횟수 구매 (그 등급의 이번 주 입장 횟수를 되돌린다)
    //==============================================================================================
    bool _InventoryBuyWeeklyBossTicket(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        StageBaseTemplateData templateData = m_DataSet.m_BaseTemplateData;
        // The top-up is recorded on this stage's record, fetched through AddStageInfo here where
        // the infinite ticket uses GetStageInfo.
        StageInfoData stageInfoData = (templateData == null) ? null : DATA_BASE.Stage_Info.AddStageInfo(templateData, DATA_BASE.User_Instance.SelectTreeIndex);
        if (stageInfoData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_STAGE);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // Weekly boss entries are counted over every stage of the grade (GetTotalWeeklyBossJoinCount),
        // and so are the top-ups.
        if (_BuyEntryTicket(messageType, templateData, DATA_BASE.Stage_Info.GetTotalWeeklyBossInitCount(templateData.GRADE_ID)) == false)
        {
            return true;
        }

        // The bought count goes on this stage's record, while the join counts of the whole grade
        // are cleared. The next price step comes from the grade's summed init count.
        stageInfoData.DAILY_INIT_COUNT++;
        DATA_BASE.Stage_Info.InitWeeklyBossJoinCount(templateData.GRADE_ID);

        _SendEntryTicketBought(messageType);
        return true;
    }

    /// <summary>
    /// Pays the buyCount-th top-up of the stage by the grow table the client named (TEMP_STRING_1).
    /// On a refusal the reply is sent here and false comes back.
    /// </summary>
    private bool _BuyEntryTicket(eTCP_MessageType messageType, StageBaseTemplateData templateData, int buyCount)
    {
        // A negative count is priced as the first top-up.
        if (buyCount < 0) buyCount = 0;

        // Example: DAILY_INIT_MAX_COUNT 3 allows buyCount 0, 1 and 2; at 3 the limit is reached.
        if (templateData.DAILY_INIT_MAX_COUNT <= buyCount)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_RECOVERY_LIMIT_EXCEED);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return false;
        }

        string strBuyGrowID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        BuyGrowTable buyGrowTable = BaseManager<BuyGrowTableManager>.Instance.GetBuyGrow(strBuyGrowID);
        if (buyGrowTable == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_BUY_GROW_DATA_ERROR);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return false;
        }

        // Both the item and the amount are looked up by buyCount, so each further top-up can cost
        // a different item or amount.
        int buyItemTID = buyGrowTable.GetWealthTID(buyCount);
        int buyItemCount = buyGrowTable.GetWealthCount(buyCount);
        if (DATA_BASE.Item_Instance.GetItemCount(buyItemTID) < buyItemCount)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return false;
        }

        _DecreaseItemCount(buyItemTID, buyItemCount, SydeRex_Log_WriteCnRLog.eSubReason.S_CONTENTS, SydeRex_Log_WriteCnRLog.GetS_CONTENTS_SubReason(templateData), true);
        return true;
    }

    /// <summary>
    /// Shared success reply for both entry top-ups. It marks items, missions and stages as changed.
    /// </summary>
    private void _SendEntryTicketBought(eTCP_MessageType messageType)
    {
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeMission(DicBody, true);
        m_BodyMaker.SetChangeStage(DicBody);
        m_TcpPublicHandler.Invoke(messageType, DicBody);
    }

    //==============================================================================================
    // 상점. 뽑기 (TEMP_STRING_1: 뽑기 상점 키, TEMP_BOOL_1: 모자란 재화를 크리스탈로 채움)
    //==============================================================================================
    bool _InventoryBuyShopUsebleItem(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        string strGachaDataID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        // The JSON node converts to bool. The flag matters only when a cost is short and the draw
        // is not free.
        bool bAutoMaterialBuy = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_BOOL_1) as JSONNode;

        GachaShopData gachaData = string.IsNullOrEmpty(strGachaDataID) ? null : BaseManager<GachaShopManager>.Instance.GetGachaData(strGachaDataID);
        GachaShopTemplate gachaShopTemplate = (gachaData == null) ? null : gachaData.GetGachaShopTemplate();
        if (gachaShopTemplate == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SHOP_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // A completed draw-count mission (the screens' TOOLTIP_2) makes this draw use the first
        // item of the mission's package, and the mission starts over.
        UsableItemTemplate itemTemplateData = null;
        // The mission is kept only when it is complete. Otherwise missionInstanceData is set to
        // null, so the ClearMission step after payment skips it.
        MissionInstanceData missionInstanceData = string.IsNullOrEmpty(gachaShopTemplate.MISSION_ID) ? null : DATA_BASE.Mission_Instance.GetMissionByDataId(gachaShopTemplate.MISSION_ID);
        if (missionInstanceData != null && missionInstanceData.MISSION_DATA != null && missionInstanceData.IsCurrentComplete())
        {
            List<ItemPackageInstance> missionPackageList = BaseManager<ItemPackageManager>.Instance.GetPackageItem(missionInstanceData.GetCurrentPackage(), GetCharacterClassArray(), missionInstanceData.GetCurrentPackageCount());
            if (missionPackageList != null && missionPackageList.Count > 0)
            {
                itemTemplateData = BaseManager<ItemManager>.Instance.GetItemTemplate(HavanaGlobal.GetInteger(missionPackageList[0].DATA_ID)) as UsableItemTemplate;
            }
        }
        else
        {
            missionInstanceData = null;
        }

        // The shop's own ITEM_ID is drawn when no mission is complete, or when the mission
        // package's first item is not a usable item.
        if (itemTemplateData == null)
        {
            itemTemplateData = BaseManager<ItemManager>.Instance.GetItemTemplate(gachaShopTemplate.ITEM_ID) as UsableItemTemplate;
        }
        if (itemTemplateData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // Slots are checked before anything is spent, so a full inventory refuses the draw at no
        // cost.
        if (gachaData.CheckEnoughSlot(DATA_BASE.Item_Instance, DATA_BASE.User_Instance.SelectTreeIndex) == false)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        List<LotteryTemplate> lotteryTemplateList = new List<LotteryTemplate>();
        // All lottery templates are resolved before payment, so an unknown id refuses the draw
        // with nothing spent.
        for (int i = 0; i < itemTemplateData.LOTTERY_ID.Count; ++i)
        {
            LotteryTemplate lotteryTemplate = BaseManager<LotteryTemplateManager>.Instance.GetLotteryTemplate(itemTemplateData.LOTTERY_ID[i]);
            if (lotteryTemplate == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
            lotteryTemplateList.Add(lotteryTemplate);
        }

        // A held bonus item is a free draw (the screens skip the cost check then) and is spent
        // instead of the costs. Otherwise every cost must be held, or, with auto buy, the shortfall
        // is paid in crystals at the item's conversion rate, as the screens count it.
        int nBonusItemID = gachaData.HasBonusDailyTemplate() ? gachaData.GetBonusItemID() : 0;
        bool bFreeBuy = nBonusItemID != 0 && DATA_BASE.Item_Instance.GetItemCount(nBonusItemID) > 0;
        int nTotalReqCrystal = 0;
        BaseItemTemplate cashItemTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
        if (bFreeBuy == false)
        {
            for (int i = 0; i < gachaShopTemplate.LIST_COST_ID.Count; ++i)
            {
                // Cost ids and counts are paired by position. A count list shorter than the id
                // list is refused as unknown data, which also keeps the paying loop below within
                // both lists.
                if (gachaShopTemplate.LIST_COST_COUNT.Count <= i)
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_DATA);
                    m_TcpPublicHandler.Invoke(messageType, DicBody);
                    return true;
                }

                // Example: a cost of 100 of one item with 70 held leaves a shortfall of 30. With
                // auto buy, GetConversionRatioCrystal prices those 30 in crystals, and the sum
                // over all costs must be held in cash.
                int nShortCount = gachaShopTemplate.LIST_COST_COUNT[i] - DATA_BASE.Item_Instance.GetItemCount(gachaShopTemplate.LIST_COST_ID[i]);
                if (nShortCount <= 0)
                    continue;

                if (bAutoMaterialBuy == false)
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
                    m_TcpPublicHandler.Invoke(messageType, DicBody);
                    return true;
                }
                nTotalReqCrystal += BaseManager<ItemManager>.Instance.GetConversionRatioCrystal(gachaShopTemplate.LIST_COST_ID[i], nShortCount, eRoundingType.OFF);
            }

            // A missing cash template refuses any draw that needs crystals.
            if (nTotalReqCrystal > 0 && (cashItemTemplate == null || DATA_BASE.Item_Instance.GetItemCount(cashItemTemplate.ItemTemplateID) < nTotalReqCrystal))
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_CASH);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
        }

        int subReason = SydeRex_Log_WriteCnRLog.GetS_GACHA_SubReason(gachaData);
        int nTreeIndex = DATA_BASE.User_Instance.SelectTreeIndex;
        if (bFreeBuy)
        {
            _DecreaseItemCount(nBonusItemID, 1, SydeRex_Log_WriteCnRLog.eSubReason.S_GACHA, subReason);
        }
        else
        {
            for (int i = 0; i < gachaShopTemplate.LIST_COST_ID.Count; ++i)
            {
                // Each cost takes what is held, up to its count, and the crystals cover the rest.
                // In the example above, 70 of the item are taken and the 30 short are paid in
                // crystals.
                int nPayCount = System.Math.Min(gachaShopTemplate.LIST_COST_COUNT[i], DATA_BASE.Item_Instance.GetItemCount(gachaShopTemplate.LIST_COST_ID[i]));
                if (nPayCount > 0)
                {
                    _DecreaseItemCount(gachaShopTemplate.LIST_COST_ID[i], nPayCount, SydeRex_Log_WriteCnRLog.eSubReason.S_GACHA, subReason);
                }
                // Gacha mileage is credited with each cost item's full count, including the part
                // paid in crystals. A free draw credits none.
                DATA_BASE.Mission_Instance.ApplyGachaMileage(nTreeIndex, gachaShopTemplate.LIST_COST_ID[i], gachaShopTemplate.LIST_COST_COUNT[i], DATA_BASE);
            }

            if (nTotalReqCrystal > 0)
            {
                _DecreaseItemCount(cashItemTemplate, nTotalReqCrystal, SydeRex_Log_WriteCnRLog.eSubReason.S_GACHA, subReason);
            }
        }

        int[] arrCharacterClass = GetCharacterClassArray();
        List<ItemPackageInstance> addItemList = new List<ItemPackageInstance>();
        // Each lottery template adds its package's items. A null package list adds nothing.
        for (int i = 0; i < lotteryTemplateList.Count; ++i)
        {
            List<ItemPackageInstance> packageItemList = BaseManager<ItemPackageManager>.Instance.GetPackageItem(lotteryTemplateList[i].PACKAGE_ID, arrCharacterClass, lotteryTemplateList[i].PACKAGE_COUNT);
            if (packageItemList != null)
            {
                addItemList.AddRange(packageItemList);
            }
        }

        // The completed mission starts over only after the draw has been paid for.
        if (missionInstanceData != null)
        {
            missionInstanceData.ClearMission();
        }
        DATA_BASE.Mission_Instance.ApplyGachaTry(nTreeIndex, (int)gachaShopTemplate.GACHA_TYPE, 1, DATA_BASE);

        JSONObject lotteryReward = _SetLotteryReward(addItemList, SydeRex_Log_WriteItemLog.eAddReason.A_BUY_ITEM,
            SydeRex_Log_WriteItemLog.GetA_BUY_ITEM_SubReason(gachaShopTemplate.GACHA_TYPE), SydeRex_Log_WriteCnRLog.eAddReason.A_GACHA, subReason);

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetLotteryReward(DicBody, lotteryReward);
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeCharacter(DicBody, true);
        m_BodyMaker.SetChangeMission(DicBody, true);
        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    //==============================================================================================
    // 일일 던전. 횟수 리셋권 구매 (BUY_RESET_TICKET: TICKET_ID 는 일일 던전 등급, RESET_ITEM_ID 는
    // 남은 리셋 횟수인 리셋권, WEALTH_ID/WEALTH_COUNT 는 비용)
    //==============================================================================================
    bool _InventoryResetTicket(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        JSONNode ticketInfo = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.BUY_RESET_TICKET) as JSONNode;
        int nGrade = JSONDataStruct.GetDataInt(ticketInfo, "TICKET_ID");
        int nResetItemID = JSONDataStruct.GetDataInt(ticketInfo, "RESET_ITEM_ID");
        int nWealthID = JSONDataStruct.GetDataInt(ticketInfo, "WEALTH_ID");
        int nWealthCount = JSONDataStruct.GetDataInt(ticketInfo, "WEALTH_COUNT");
        // A grade or reset item id of 0, or a negative cost, refuses the ticket. A cost of 0 is
        // allowed and means no charge.
        if (ticketInfo == null || nGrade == 0 || nResetItemID == 0 || nWealthCount < 0)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_RESET_TICKET_INFO);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // The daily dungeon screen refuses with its recovery limit message when no reset ticket
        // is held, and with its cash shortage message when the cost is not held.
        if (DATA_BASE.Item_Instance.GetItemCount(nResetItemID) <= 0)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_RECOVERY_LIMIT_EXCEED);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // Example: a cost of 300 with 250 held is refused. Because the reset-ticket check comes
        // first, a player missing both sees the recovery-limit code.
        if (nWealthCount > 0 && DATA_BASE.Item_Instance.GetItemCount(nWealthID) < nWealthCount)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // The cost is taken before the reset ticket, and both only after the checks above.
        if (nWealthCount > 0)
        {
            _DecreaseItemCount(nWealthID, nWealthCount, SydeRex_Log_WriteCnRLog.eSubReason.S_CONTENTS);
        }
        _DecreaseItemCount(nResetItemID, 1, SydeRex_Log_WriteCnRLog.eSubReason.S_CONTENTS);

        // The ticket gives the grade's stages their daily entries back, as the daily reset does.
        DATA_BASE.Stage_Info.DailyInitStage(nGrade);

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeMission(DicBody, true);
        m_BodyMaker.SetChangeStage(DicBody);
        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    //==============================================================================================
    // 스테이지 종료 (STAGE_END_INFO; 집중 토벌 일반 모드는 WORLD_BOSS_END_STATE 도 온다)
    //==============================================================================================
    bool _GameEnd(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        StageBaseTemplateData templateData = m_DataSet.m_BaseTemplateData;
        JSONNode endInfo = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.STAGE_END_INFO) as JSONNode;
        // ServerPacketProcess._WorldBossEndState stores true when the HP sent does not match the
        // camp's sub characters.
        bool bInvalidSubCharacter = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.WORLD_BOSS_END_STATE) as JSONNode;
        // _GetEndStageInfo has already sent the refusal when it returns null, so the handler only
        // needs to stop.
        StageInfoData stageInfo = _GetEndStageInfo(messageType, templateData, endInfo);
        if (stageInfo == null)
        {
            return true;
        }

        // World boss ends are refused during the ranking's reset time in server mode, and also
        // when the sub characters did not match.
        if (templateData.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS)
        {
            if (HavanaGlobal.SERVER_MODE && BaseManager<WorldBossRanking>.Instance.StopRequest)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_WORLDBOSS_RESET_TIME);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }

            if (bInvalidSubCharacter)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_SUBCHARACTER);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
        }

        bool bClear = JSONDataStruct.GetDataBool(endInfo, "CLEAR");
        // Missions are credited before the clear branch, for cleared and failed runs alike.
        _ApplyStageEndMissions(templateData, endInfo);

        long exp = 0;
        int nStarCount = 0;
        JSONObject stageReward = null;
        JSONObject firstReward = null;
        JSONObject goblinReward = null;
        StageBaseTemplateData emergenceTemplate = null;
        if (bClear)
        {
            // Whether this is the first clear is read before _SetStageClear runs. The first-clear
            // reward therefore follows the clear count as it stood when the stage ended.
            bool bFirstClear = stageInfo.CLEAR_COUNT == 0;
            nStarCount = _SetStageClear(stageInfo, templateData, JSONDataStruct.GetDataFloat(endInfo, "ELAPSED_TIME"), JSONDataStruct.GetDataInt(endInfo, "DIE_COUNT"));

            // The pooled hot-time list is filled once and used for both the EXP and the stage
            // reward. It is handed back at the end of the block.
            using (ContainerObject<List<stHotTimeEffectInfo>> containerObject = RecycledObjectPool.GetContainer<List<stHotTimeEffectInfo>>())
            {
                List<stHotTimeEffectInfo> listHotTimeEffect = containerObject;
                BaseManager<HotTimeManager>.Instance.IsHotTimeStage(templateData, ref listHotTimeEffect);
                exp = _SetStageEXPReward(templateData, listHotTimeEffect);
                stageReward = _SetStageReward(templateData, templateData.REWARD_SEND_TYPE, listHotTimeEffect, JSONDataStruct.GetDataInt(endInfo, "FIXED_TUTORIAL_STAGE_REWARD"));
            }

            if (bFirstClear)
            {
                firstReward = _SetStageFirstReward(templateData, templateData.STAGE_FIRST_REWARD_SEND_TYPE, BaseManager<StringTable>.Instance.GetString(templateData.STAGE_FIRST_REWARD_TITLE),
                    BaseManager<StringTable>.Instance.GetString(templateData.STAGE_FIRST_REWARD_DESC), templateData.STAGE_FIRST_REWARD_ICON_NAME,
                    SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY, SydeRex_Log_WriteCnRLog.GetA_PLAY_SubReason(templateData));
            }

            if (JSONDataStruct.GetDataBool(endInfo, "KILLED_GOBLIN"))
            {
                goblinReward = _SetStageGoblinReward(templateData, templateData.REWARD_SEND_TYPE);
            }

            // A cleared stage may open an emergence raid. When it does, the discovery is put in
            // the reply and passed to the story log.
            emergenceTemplate = _CheckAndOpenEmergenceRaid(templateData);
            if (emergenceTemplate != null)
            {
                m_BodyMaker.SetEmergenceRaidDiscovery(DicBody, emergenceTemplate);
            }
        }
        else
        {
            // The stage-failed missions count this (MissionInstanceData reads FAIL_COUNT).
            stageInfo.FAIL_COUNT++;
        }

        // The round log and the guild shrine points are written for cleared and failed runs alike.
        // A failure logs an EXP of 0.
        WriteRoundLog_End(templateData, bClear ? SydeRex_Log_WriteRoundLog.eResultTp.Success : SydeRex_Log_WriteRoundLog.eResultTp.Failed, exp);
        _SendGuildShrinePointObtained(DATA_BASE, templateData, bClear);

        if (HavanaGlobal.SERVER_MODE)
        {
            // STAGE_TYPE_GOBLIN has no case here, unlike in _GameStart. Types without a case are
            // not logged.
            switch (templateData.STAGE_TYPE)
            {
                case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
                    ServerInterfaces.GameLogManager.AddStoryEnd(DATA_BASE, templateData, exp, bClear, nStarCount, stageReward, goblinReward, emergenceTemplate);
                    break;
                case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:
                case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
                case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
                    ServerInterfaces.GameLogManager.AddChallengeEnd(DATA_BASE, templateData, exp, bClear, stageReward);
                    break;
                case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
                    ServerInterfaces.GameLogManager.AddWBossEnd(DATA_BASE, templateData, stageReward);
                    break;
            }
        }

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        if (templateData.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS)
        {
            m_BodyMaker.SetWorldBossEndState(DicBody);
        }
        m_BodyMaker.SetStageReward(DicBody, stageReward);
        m_BodyMaker.SetStageFirstReward(DicBody, firstReward);
        m_BodyMaker.SetStageGoblinReward(DicBody, goblinReward);
        _SetStageEndChanges();
        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    //==============================================================================================
    // 황금 고블린 던전 종료 (STAGE_GOBLIN_END_INFO)
    //==============================================================================================
    bool _GoblinGameEnd(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        StageBaseTemplateData templateData = m_DataSet.m_BaseTemplateData;
        JSONNode endInfo = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.STAGE_GOBLIN_END_INFO) as JSONNode;
        StageInfoData stageInfo = _GetEndStageInfo(messageType, templateData, endInfo);
        if (stageInfo == null)
        {
            return true;
        }

        // The setting row supplies the two gold factors and the time limit used below.
        StageSettingData settingData = BaseManager<StageSettingManager>.Instance.GetSettingData(templateData.STAGE_SETTING_ID);
        if (settingData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_STAGE_SETTING);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        bool bClear = JSONDataStruct.GetDataBool(endInfo, "CLEAR");
        float fElapsedTime = JSONDataStruct.GetDataFloat(endInfo, "ELAPSED_TIME");
        _ApplyStageEndMissions(templateData, endInfo);

        // Damage gold is the HP the goblin lost times DAMAGE_GOLD_FACTOR, the sum that
        // GoldDungeonManager counts up during play. Time gold is paid for the seconds of TIME_LIMIT
        // left when the goblin fell, times TIME_GOLD_FACTOR.
        float fStartHP = JSONDataStruct.GetDataFloat(endInfo, "START_GOBLIN_HP");
        // Example: a start HP of 1000 and an end HP of 400 lose 600, and with DAMAGE_GOLD_FACTOR
        // 0.5 that is 300 gold. An end HP above the start counts as 0 lost, and a negative end HP
        // counts as no more than the start.
        float fLostHP = UnityEngine.Mathf.Clamp(fStartHP - JSONDataStruct.GetDataFloat(endInfo, "END_GOBLIN_HP"), 0f, fStartHP);
        int nDamageReward = (int)(fLostHP * settingData.DAMAGE_GOLD_FACTOR);
        int nTimeReward = 0;
        // Time gold is paid only for a clear inside the limit. Example: TIME_LIMIT 60, 45 seconds
        // elapsed and TIME_GOLD_FACTOR 10 give 150. Both gold amounts are truncated to int.
        if (bClear && settingData.TIME_LIMIT > fElapsedTime)
        {
            nTimeReward = (int)((settingData.TIME_LIMIT - fElapsedTime) * settingData.TIME_GOLD_FACTOR);
        }

        int subReason = SydeRex_Log_WriteCnRLog.GetA_PLAY_SubReason(templateData);
        // Gold is given as one sum of both parts, whether or not the goblin was cleared. Damage
        // gold alone can make it positive on a failure.
        if (nDamageReward + nTimeReward > 0)
        {
            _IncreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, nDamageReward + nTimeReward, SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY, subReason);
        }

        long exp = 0;
        // EXP is given here for cleared and failed runs alike.
        using (ContainerObject<List<stHotTimeEffectInfo>> containerObject = RecycledObjectPool.GetContainer<List<stHotTimeEffectInfo>>())
        {
            List<stHotTimeEffectInfo> listHotTimeEffect = containerObject;
            BaseManager<HotTimeManager>.Instance.IsHotTimeStage(templateData, ref listHotTimeEffect);
            exp = _SetStageEXPReward(templateData, listHotTimeEffect);
        }

        JSONObject clearGoldReward = null;
        if (bClear)
        {
            // Only a clear records the clear and adds the clear reward. The star count
            // _SetStageClear returns is not used here.
            _SetStageClear(stageInfo, templateData, fElapsedTime, JSONDataStruct.GetDataInt(endInfo, "DIE_COUNT"));
            clearGoldReward = _SetGoldDungeonReward(templateData, templateData.REWARD_SEND_TYPE);
        }

        WriteRoundLog_End(templateData, bClear ? SydeRex_Log_WriteRoundLog.eResultTp.Success : SydeRex_Log_WriteRoundLog.eResultTp.Failed, exp);
        _SendGuildShrinePointObtained(DATA_BASE, templateData, bClear);
        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GameLogManager.AddChallengeEnd(DATA_BASE, templateData, exp, bClear, clearGoldReward, nDamageReward + nTimeReward);
        }

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        // The reply carries the two gold parts separately, while the log above gets their sum.
        m_BodyMaker.SetStageGoldDungeonClearReward(DicBody, nDamageReward, nTimeReward);
        m_BodyMaker.SetStageReward(DicBody, clearGoldReward);
        _SetStageEndChanges();
        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    /// <summary>
    /// The stage record of the stage being ended (GAME_START made it). On a refusal the reply is
    /// sent here and null comes back.
    /// </summary>
    private StageInfoData _GetEndStageInfo(eTCP_MessageType messageType, StageBaseTemplateData templateData, JSONNode endInfo)
    {
        // The first missing piece decides the code: no template, then no end info, then no stage
        // record.
        ePacketResult result = ePacketResult.PACKET_RESULT_SUCCESSED;
        StageInfoData stageInfo = null;
        if (templateData == null)
        {
            result = ePacketResult.PACKET_RESULT_UNKNOWN_STAGE;
        }
        else if (endInfo == null)
        {
            result = ePacketResult.PACKET_RESULT_UNKNOWN_STAGE_END_INFO;
        }
        else
        {
            stageInfo = DATA_BASE.Stage_Info.GetStageInfo(templateData, DATA_BASE.User_Instance.SelectTreeIndex);
            if (stageInfo == null)
            {
                result = ePacketResult.PACKET_RESULT_UNKNOWN_STAGE;
            }
        }

        // A reply is sent only when the record is null. A caller that gets a record must therefore
        // send its own reply.
        if (stageInfo == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, result);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
        }
        return stageInfo;
    }

    /// <summary>
    /// Missions of a played stage, cleared or not: monsters killed (MONSTER_KILL holds a kill count
    /// per monster group), the main character's havana skill uses, and a failure.
    /// </summary>
    private void _ApplyStageEndMissions(StageBaseTemplateData templateData, JSONNode endInfo)
    {
        int nTreeIndex = DATA_BASE.User_Instance.SelectTreeIndex;
        JSONObject monsterKill = JSONDataStruct.GetDataObject<JSONObject>(endInfo, "MONSTER_KILL");
        if (monsterKill != null)
        {
            // Each key of MONSTER_KILL is a monster group and its value is the kill count, read
            // with AsInt. Example: a group key paired with 5 credits 5 kills for that group in
            // this stage.
            foreach (KeyValuePair<string, JSONNode> kill in monsterKill)
            {
                DATA_BASE.Mission_Instance.ApplyMonsterKill(nTreeIndex, templateData.GRADE_ID, templateData.EPISODE_ID, templateData.STAGE_ID, kill.Key, kill.Value.AsInt, DATA_BASE);
            }
        }

        int nHavanaUseCount = JSONDataStruct.GetDataInt(endInfo, "HAVANA_USE_COUNT");
        // The main character is the one at the selected tree index. With no such character, or no
        // havana uses, nothing is credited.
        CharacterInstanceData mainCharacter = DATA_BASE.Character_Instance.GetCharacterData(nTreeIndex);
        if (nHavanaUseCount > 0 && mainCharacter != null)
        {
            DATA_BASE.Mission_Instance.ApplyCharacterHavanaUse(nTreeIndex, mainCharacter.CharacterTemplate.TEMPLATE_INDEX,
                mainCharacter.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP), nHavanaUseCount, DATA_BASE);
        }

        // A run is credited as a failure whenever CLEAR reads false, independently of the end
        // handler's own reading.
        if (JSONDataStruct.GetDataBool(endInfo, "CLEAR") == false)
        {
            DATA_BASE.Mission_Instance.ApplyStageFailed(nTreeIndex, templateData.GRADE_ID, templateData.EPISODE_ID, templateData.STAGE_ID, (int)templateData.STAGE_TYPE, 1, DATA_BASE);
        }
    }

    /// <summary>
    /// Shared change sections of both stage-end replies. Each end handler calls it after its reward
    /// sections and before sending.
    /// </summary>
    private void _SetStageEndChanges()
    {
        m_BodyMaker.SetChangeItem(DicBody);
        m_BodyMaker.SetChangeCharacter(DicBody);
        m_BodyMaker.SetSelfUserInfo(DicBody, false);
        m_BodyMaker.SetChangePostBox(DicBody);
        m_BodyMaker.SetChangeMission(DicBody);
        m_BodyMaker.SetChangeStage(DicBody);
        m_BodyMaker.SetHotTimeKey(DicBody);
    }

    //==============================================================================================
    // 이어달리기 부활 (STAGE_REVIVAL: STAGE_TYPE, COUNT 는 몇 번째 부활인지)
    //==============================================================================================
    bool _GameRevival(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        JSONNode revivalInfo = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.STAGE_REVIVAL) as JSONNode;
        // The STAGE_TYPE int is cast to the stage type enum to find the revival table. A missing
        // revival packet or table refuses the revival.
        StageRevivalData revivalData = (revivalInfo == null) ? null
            : BaseManager<StageTemplateManager>.Instance.GetRevivalData((eStageTemplateTypeData)JSONDataStruct.GetDataInt(revivalInfo, "STAGE_TYPE"));
        if (revivalData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_REVIVAL_DATA);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // COUNT says which revival this is. The table checks it and prices each revival by it, so
        // later revivals can cost a different item or amount.
        int nRevivalCount = JSONDataStruct.GetDataInt(revivalInfo, "COUNT");
        if (revivalData.IsValidRevival(nRevivalCount) == false)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_REVIVAL);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        int nCostItemID = revivalData.GetRevivalCostItemID(nRevivalCount);
        int nCostItemCount = revivalData.GetRevivalCostItemCount(nRevivalCount);
        if (nCostItemCount > 0 && DATA_BASE.Item_Instance.GetItemCount(nCostItemID) < nCostItemCount)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // A cost of 0 revives for free, with nothing taken.
        if (nCostItemCount > 0)
        {
            _DecreaseItemCount(nCostItemID, nCostItemCount, SydeRex_Log_WriteCnRLog.eSubReason.S_PLAY, SydeRex_Log_WriteCnRLog.GetS_PLAY_SubReason(m_DataSet.m_BaseTemplateData));
        }

        // SetStageRevival reads the result back from the packet data (E_PACKET_DATA_REVIVAL).
        m_DataSet.AddPacketData(messageType, ePacket_BodyType_Client.STAGE_REVIVAL, new JSONBool(true));

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetStageRevival(DicBody);
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }
}
