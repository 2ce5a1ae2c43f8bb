using SimpleJSON;

/// <summary>
/// 가상 서버 매니저: handlers registered in InitHandler that no other piece holds (arena enemy
/// list change, shop list reset and refresh, dungeon entry top-ups).
/// </summary>
public partial class VirtualServerManager : UnityEngine.MonoBehaviour
{
    //==============================================================================================
    // 아레나. 전투 상대 목록 변경 (처음이면 아레나 데이터부터 만든다)
    //==============================================================================================
    bool _ArenaChangeEnemyList(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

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
        if (bUseCost == true && arenaSetting.ENEMY_LIST_RESET_ITEM_COUNT > 0
            && DATA_BASE.Item_Instance.GetItemCount(arenaSetting.ENEMY_LIST_RESET_ITEM) < arenaSetting.ENEMY_LIST_RESET_ITEM_COUNT)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // A player without arena data gets it made first; _CreateArenaDataComplete then asks for
        // the new list (or reports that nothing was made).
        if (DATA_BASE.Arena_Instance_Manager.ArenaData.IsEmpty)
        {
            System.Action CreateComplete = _CreateArenaDataComplete;
            if (DATA_BASE.Arena_Instance_Manager.CreateArenaData(DATA_BASE.User_Instance.NICKNAME, DATA_BASE.RepresentInfo_Instance.GuildName, CreateComplete) == false)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ARENA_CREATE_FAILED);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
            return false;
        }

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

        if (shopData.RESET_COST_COUNT > 0 && DATA_BASE.Item_Instance.GetItemCount(shopData.RESET_COST_ID) < shopData.RESET_COST_COUNT)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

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
        StageInfoData stageInfoData = (templateData == null) ? null : DATA_BASE.Stage_Info.GetStageInfo(templateData, DATA_BASE.User_Instance.SelectTreeIndex);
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
        if (buyCount < 0) buyCount = 0;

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

    private void _SendEntryTicketBought(eTCP_MessageType messageType)
    {
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeMission(DicBody, true);
        m_BodyMaker.SetChangeStage(DicBody);
        m_TcpPublicHandler.Invoke(messageType, DicBody);
    }
}
