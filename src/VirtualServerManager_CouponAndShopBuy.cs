/*
 * Simulates server-side handling for coupon use, game quit, online-time event rewards, roulette
 * ticket exchange, shop purchases, in-app purchase receipts and roulette gacha buys. The handlers
 * that reply clear the shared DicBody, read request values through m_DataSet, fill DicBody through
 * m_BodyMaker with a packet result, and send it through m_TcpPublicHandler. Shop purchases pass
 * through _InventoryBuyShopItem, which checks limits, guild slots and currency, then hands
 * granting and charging to _provideShopItem. Coupon checks run in a coroutine, and the reply is
 * sent later from the completion method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
/// <summary>
/// =============================
/// 서버 시뮬레이션을 위한 매니저 - #Assets#Scripts#Management#VirtualServerManager.cs
/// =============================
/// </summary>
public partial class VirtualServerManager : MonoBehaviour
{
    /// <summary>
    /// Starts a coupon use by reading the code from TEMP_STRING_1. An empty or missing code replies
    /// at once with the invalid-code result. Otherwise the check runs as a coroutine and the
    /// completion method sends the reply later. Both cases return true, so the caller treats the
    /// request as handled before the coupon outcome is known.
    /// </summary>
    bool _KakaoConponUse(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();
        // The as-cast yields null when the stored value is not a string, and the next check treats
        // that the same as an empty code.
        string couponCode = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        if(String.IsNullOrEmpty(couponCode))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_COUPON_INVALID_CODE);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
        // The lambda passes only the status code, so the completion method has no access to the
        // original message type.
        StartCoroutine(_CheckAndProcessCoupon(couponCode, responeCode => _KakaoConponComplete(responeCode)));
        return true;
    }

    /// <summary>
    /// Sends no reply. It resets the application through the publisher manager and then
    /// re-initializes the common saved data, in that order.
    /// </summary>
    bool _GameQuit(eTCP_MessageType messageType, JSONNode recvBody)
    {
        BaseManager<PublisherManager>.Instance.ResetApplication();

        BaseManager<PublisherManager>.Instance.InitCommonSavedData();

        return true;
    }
    
    #region 요청으로 부터 설정 및 보상 관련 처리들 

    //설명 #3172(서버셋 17차) 쿠폰 네트워크 연결 전환 처리 - 쿠폰 네트워크로부터 코드 코드리스폰스 - 비즈니스센터 진행
    bool _KakaoConponComplete(KGRespones_Coupon_Use.CouponResponeStausCode responeCode = KGRespones_Coupon_Use.CouponResponeStausCode.None)
    {
        // Translates the coupon service status into a packet result and replies. The message type
        // is fixed in code because the coroutine callback carries only the status. The default
        // argument None maps to the invalid-code result, the same as InvalidCoupon.
        DicBody.Clear();
        var resultCode = ePacketResult.PACKET_RESULT_SUCCESSED;
        //설명 #3246(서버셋 17차) 소스리뷰 처리 및 코드값 변경 - 가비아국으로 넘겨야될 코드들은 수정합니다. 
        switch (responeCode)
        {
            case KGRespones_Coupon_Use.CouponResponeStausCode.None:
            case KGRespones_Coupon_Use.CouponResponeStausCode.InvalidCoupon:
                resultCode = ePacketResult.PACKET_RESULT_COUPON_INVALID_CODE;
                break;
            case KGRespones_Coupon_Use.CouponResponeStausCode.UsedCoupon:
                resultCode = ePacketResult.PACKET_RESULT_COUPON_USED;
                break;
            case KGRespones_Coupon_Use.CouponResponeStausCode.SoldOutCoupon:
                resultCode = ePacketResult.PACKET_RESULT_COUPON_SOLD_OUT;
                break;
            case KGRespones_Coupon_Use.CouponResponeStausCode.ExpiredCoupon:
                resultCode = ePacketResult.PACKET_RESULT_COUPON_EXPIRED;
                break;
            case KGRespones_Coupon_Use.CouponResponeStausCode.UseCountLimitCoupon:
                resultCode = ePacketResult.PACKET_RESULT_COUPON_USE_COUNT_LIMIT;
                break;
            case KGRespones_Coupon_Use.CouponResponeStausCode.OtherPlayerCoupon:
                resultCode = ePacketResult.PACKET_RESULT_COUPON_OTHER_PLAYER_USE;
                break;
            case KGRespones_Coupon_Use.CouponResponeStausCode.InProcessedCoupon:
                resultCode = ePacketResult.PACKET_RESULT_COUPON_IN_PROCESSED;
                break;
            case KGRespones_Coupon_Use.CouponResponeStausCode.ExceededInputCount:
                resultCode = ePacketResult.PACKET_RESULT_COUPON_EXCEEDED_INPUT_COUNT;
                break;
            case KGRespones_Coupon_Use.CouponResponeStausCode.InternalServerError:
                resultCode = ePacketResult.PACKET_RESULT_COUPON_INTERNAL_SERVER_ERROR;
                break;
            case KGRespones_Coupon_Use.CouponResponeStausCode.ServiceUnavailable:
                resultCode = ePacketResult.PACKET_RESULT_COUPON_UNABLILABLE;
                break;
            case KGRespones_Coupon_Use.CouponResponeStausCode.Success:
                resultCode = ePacketResult.PACKET_RESULT_SUCCESSED;
                break;
        }
        
        m_BodyMaker.SetPacketResult(DicBody, resultCode);
        m_TcpPublicHandler.Invoke(eTCP_MessageType.KAKAO_CONPON_USE, DicBody);
        return true;
    }

    /// <summary>
    /// Grants a one-time online-time event reward by post. The event instance must exist, must not
    /// have had its reward taken, and must have a nonzero DO_TIME. Its template and post template
    /// must also exist. Any failed check replies with INVALID_PACKET and changes nothing.
    /// </summary>
    bool _GetGameEventOnLineRewardItem(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();
        var index = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);

        var gameEvent = DATA_BASE.GameEvent_Instance_Manager.GetGameEvent(index);
        if (gameEvent == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // A GET_REWARD of true means the reward was already taken, and a DO_TIME of zero is
        // refused as well.
        if (gameEvent.GET_REWARD || gameEvent.DO_TIME == 0)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
        
        var template = GameEventTemplate.GetTemplate(index);
        if (template == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        var reasonType = ePostReasonType.GameEventTime;
        // The post template is looked up by the template's post key, with the template index
        // passed as text.
        var data = BaseManager<PostTemplateManager>.Instance.GetLoginRewardPostTemplate(template.m_postTemplateKey,
            template.m_index.ToString());

        if (data == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // The post is created before the event is ended, and each created post is logged further
        // down when server mode is on.
        var datas = DATA_BASE.PostBox_Instance.CreatePostBox(data, DATA_BASE, reasonType);
        gameEvent.EventEndProcess(true);

        //설명 #2523(서버셋 16차) 까비아국 다음 이벤트 처리
        if (template.m_eventType == GameEventType.EVENT_TYPE_STEP_BY_STEP)
        {
            var nextTemplate = GameEventTemplate.GetTemplate(template.m_nextTemplate);
            if (nextTemplate != null)
            {
                var nextEventInstance = m_DataBase.GameEvent_Instance_Manager.GetGameEvent(nextTemplate.m_index);
                if (nextEventInstance == null)
                {
                    nextEventInstance = new GameEventInstance(nextTemplate.m_index);
                    m_DataBase.GameEvent_Instance_Manager.AddGameEvent(nextEventInstance);
                }

                nextEventInstance.m_eventStartTime = DateTime.Now.Ticks;
            }
        }

        // datas may be null or hold null entries, and both are skipped so logging only touches
        // existing posts.
        if (HavanaGlobal.SERVER_MODE && null != datas)
        {
            for (int i = 0; i < datas.Length; i++)
            {
                PostBoxInstanceData postBoxInstanceData = datas[i];
                if (null == postBoxInstanceData)
                {
                    continue;
                }
                ServerInterfaces.GameLogManager.AddMailLog(DATA_BASE, eMailLogType.PostCreate,
                                                            postBoxInstanceData.TITLE,
                                                            postBoxInstanceData.ITEM_TID,
                                                            postBoxInstanceData.ITEM_COUNT,
                                                            string.Empty,
                                                            string.Empty);
            }
        }
        
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetGameEventInstance(DicBody);

        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }


    /// <summary>
    /// Exchanges purchase spending within an event period for roulette tickets. The allowed count
    /// is the total purchase cost between the template's start and end dates, integer-divided by
    /// the benefit VALUE, minus the tickets already received. For example, 25000 spent with a VALUE
    /// of 10000 gives 2, and with 1 already received the allowed count is 1.
    /// </summary>
    bool _ChangeRouletteTicket(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();
        var index = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);

        var template = GameEventTemplate.GetTemplate(index);
        if (template == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        var benefit = BaseManager<BenefitManager>.Instance.GetBenefit(template.m_benefitTemplateID);
        if (benefit == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_EXIST_EVENT);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        var alreadyBuyCount = 0L;

        var gameEvent = DATA_BASE.GameEvent_Instance_Manager.GetGameEvent(index);
        // Without an instance nothing has been received yet, so the already-received count stays
        // 0.
        if (gameEvent != null)
            alreadyBuyCount = gameEvent.GET_REWARD_COUNT;

        var purchaseCost = DATA_BASE.Billing_Instance_Manager.GetPurchaseTotalCostByTerm(template.m_eventStartDate.Ticks,
                                                                                                  template.m_eventEndDate.Ticks);

        var buyAbleCount = purchaseCost / (long)benefit.VALUE - alreadyBuyCount;
        // Zero or a negative result means every earned ticket was already given, and no event
        // instance is created in that case.
        if (buyAbleCount <= 0)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_SUBJECT);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // The instance is created only after the count check passes, so a refusal leaves no new
        // event record behind.
        if (gameEvent == null)
        {
            gameEvent = new GameEventInstance(index);
            DATA_BASE.GameEvent_Instance_Manager.AddGameEvent(gameEvent);
        }


        var createdItems = new List<ItemInstanceInfo>();
        foreach (var itemIndex in benefit.GIVE_ITEMS)
        {
            // Each benefit item is added with the full allowed count, and every new item instance
            // is collected into createdItems.
            DATA_BASE.Item_Instance.AddItem(itemIndex, (int)buyAbleCount, createdItems);
        }

        foreach (var createdItem in createdItems)
        {
            // Every item created by this exchange expires at the event end date.
            createdItem.EXPIRE_TIME = template.m_eventEndDate.Ticks;
        }

        // Adding the granted count here keeps the subtraction correct on the next request, so the
        // same spending is never paid out twice.
        gameEvent.GET_REWARD_COUNT += buyAbleCount;

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetGameEvent(DicBody);
        m_BodyMaker.SetChangeItem(DicBody, true);

        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }


    #endregion

    #region 요청으로 통해 이루어지는 인벤토리의 상점처리
    public bool _WriteBranovikSocialLog(eTCP_MessageType messageType, JSONNode node)
    {
        return true;
    }

    /// <summary>
    /// 상점의 아이템 구매
    /// </summary>
    bool _InventoryBuyShopItem(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // Buys a shop item. The checks run in this order: a known shop entry, the template's
        // purchase limits, the in-app product, the guild slot for guild pages, then currency. The
        // first failure replies with its own result. Granting and charging happen only in
        // _provideShopItem. On success the reply marks the post box, items, shop and missions as
        // changed.
        DicBody.Clear();

        var shopItemKey = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1);
        // The lookup runs before the key is tested, and both an empty key and a missing entry
        // reply with UNKNOWN_SHOP_ITEM.
        var shopData = DATA_BASE.Shop_Instance.GetBuyShopItem(shopItemKey);
        if (string.IsNullOrEmpty(shopItemKey) || shopData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SHOP_ITEM);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ITEM, DicBody);
            return true;
        }

        ShopTemplateData templateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(shopData.TEMPLATE_ID);
        // A null template skips the limit and in-app checks here, and _provideShopItem later
        // returns UNKNOWN_SHOP_ITEM for it.
        if (templateData != null)
        {
            // IsAbleBuy receives the current BUY_COUNT. Because it has already passed here,
            // _provideShopItem is called with isCheckAvailable false and does not repeat it.
            ePacketResult isAbleBuy = templateData.IsAbleBuy(this, shopData.BUY_COUNT);
            if (isAbleBuy != ePacketResult.PACKET_RESULT_SUCCESSED)
            {
                m_BodyMaker.SetPacketResult(DicBody, isAbleBuy);
                m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ITEM, DicBody);
                return true;
            }

            // Entries with an in-app product ID are not sold through this path. The reply carries
            // success plus the product ID, and no item is granted and no currency is taken.
            if (!string.IsNullOrEmpty(templateData.IN_APP_PURCHASE_ID))
            {
                //설명 설명 없음(코드 소스 자체가 InventoryBuyItem으로 구매하는 행위) 덕, 신규 포맷 메세지 대응 하기 위한 키 이용
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
                m_BodyMaker.SetInAppPurchaseProductID(DicBody, templateData.IN_APP_PURCHASE_ID);

                m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ITEM, DicBody);
                return true;
            }
        }

        // Guild shop entries need the player's guild, found by the guild name in the represent
        // info. They also need a guild level that unlocks the entry's slot. Each failure replies
        // with GUILD_SHOP_DISABLED_SLOT.
        if (shopData.PAGE_TYPE == eShopPageType.SHOP_GUILD)
        {
            if (DATA_BASE == null || DATA_BASE.RepresentInfo_Instance == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_GUILD_SHOP_DISABLED_SLOT);
                m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ITEM, DicBody);
                return true;
            }

            if (DATA_BASE.RepresentInfo_Instance != null)
            {
                var guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByName(DATA_BASE.RepresentInfo_Instance.GuildName);
                if (guildInfo == null)
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_GUILD_SHOP_DISABLED_SLOT);
                    m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ITEM, DicBody);
                    return true;
                }

                var guildLevel = BaseManager<GuildManager>.Instance.GetGuildLevel(guildInfo);
                if (GuildSettings.IsAbleShopSlot(guildLevel, shopData.SLOT_INDEX) == false)
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_GUILD_SHOP_DISABLED_SLOT);
                    m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ITEM, DicBody);
                    return true;
                }
            }
        }

        // costCount is the player's stock of the cost item, which is compared against the price
        // after any discount.
        int costCount = DATA_BASE.Item_Instance.GetItemCount(shopData.COST_ID);
        int resultCost = shopData.COST_COUNT;
        float discountRatio = 0;

        // The guild shop discount skill value is a percentage, and the price for this check is
        // rounded up. For example, a COST_COUNT of 15 with a discount of 10 gives 15 * 0.9 = 13.5,
        // which becomes 14.
        if (shopData.PAGE_TYPE == eShopPageType.SHOP_GUILD && DATA_BASE.RepresentInfo_Instance != null)
        {
            GuildInstanceInfo guildInfo = BaseManager<GuildManager>.Instance.GetGuildInfoByName(DATA_BASE.RepresentInfo_Instance.GuildName);
            if (guildInfo != null)
            {
                discountRatio = BaseManager<GuildManager>.Instance.GetGuildSkillValue(guildInfo, eGuildSkillLineType.TYPE_GUILD_SHOP_DISCOUNT);

                if (discountRatio != 0)
                {
                    resultCost = Mathf.CeilToInt(resultCost * (1 - (discountRatio * 0.01f)));
                }
            }
        }

        if (costCount < resultCost)
        {
            // The guild crystal cost item gets its own shortage result, and any other cost item
            // reports NOT_ENOUGH_MONEY.
            if (shopData.COST_ID == GuildSettings.GuildCrystalTemplateID)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_GUILD_CRYSTAL);
            }
            else
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
            }

            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ITEM, DicBody);
            return true;
        }

        //설명 #2513(서버셋 16차) 상점 시스템로그 정비 절차 - 상점 로그 타입 정리 - 컬럼 용도 재배치 
        var reasonType = ePostReasonType.Shop;
        // Arena and guild pages get their own post reason, and every other page keeps Shop.
        // _provideShopItem uses this reason when it creates posts.
        switch (shopData.PAGE_TYPE)
        {
            case eShopPageType.SHOP_ARENA:
                reasonType = ePostReasonType.ArenaShop;
                break;
            case eShopPageType.SHOP_GUILD:
                reasonType = ePostReasonType.GuildShop;
                break;
        }

        // The same discountRatio is passed on so that the amount charged is based on the guild
        // discount found above.
        var result = _provideShopItem(shopData, false, reasonType, discountRatio);
        if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            m_BodyMaker.SetPacketResult(DicBody, result);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ITEM, DicBody);
            return true;
        }

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

        m_BodyMaker.SetChangePostBox(DicBody, true);
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeShop(DicBody);
        m_BodyMaker.SetChangeMission(DicBody, true);

        m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ITEM, DicBody);
        return true;
    }
    /// <summary>
    /// Fills the reserve fields of a payment result from the shop template. For post-delivered
    /// products, Reserve_1 gets the post template key, chosen by the same buy-count rule that
    /// _provideShopItem uses. For instant-reward products, Reserve_2 gets the item template ID as
    /// text. A missing instance, template, post template or item template makes it return early.
    /// </summary>
    private void _paymentSaveProcess(ShopInstanceData instanceData, PaymentResultData resultData)
    {
        if (null == instanceData)
        {
            return;
        }

        //설명 #2256(서버셋 15차) 유료결제 로그 Receipt 별 row 기록 - 상점의 템플릿키 참조. 
        var templateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(instanceData.TEMPLATE_ID);
        if (null == templateData)
        {
            return;
        }

        var post_template_key = templateData.POST_TEMPLATE;
        if (!string.IsNullOrEmpty(post_template_key))
        {
            var post_id = post_template_key;

            // When the upcoming purchase number matches an entry in CHANGE_POST_BUY_COUNT, the
            // post ID at the same index in CHANGE_POST_BUY_ID replaces the default. A missing or
            // shorter ID list keeps the template's default post.
            if (null != templateData.CHANGE_POST_BUY_COUNT)
            {
                var buyCount = instanceData.BUY_COUNT;
                var nextBuyCount = buyCount + 1;

                var changePostBuyCount = templateData.CHANGE_POST_BUY_COUNT;
                var changePostIndex = changePostBuyCount.FindIndex(value => value == nextBuyCount);
                if (changePostIndex >= 0 && null != templateData.CHANGE_POST_BUY_ID && templateData.CHANGE_POST_BUY_ID.Count > changePostIndex)
                {
                    post_id = templateData.CHANGE_POST_BUY_ID[changePostIndex];
                }
            }

            var postData = BaseManager<PostTemplateManager>.Instance.GetShopPostTemplate(post_id);
            if (null == postData)
            {
                return;
            }
            resultData.Reserve_1 = postData.TEMPLATE_KEY;
        }
        //3차 수정 #1315 즉시구매형인 경우에 상품key는 Receipt에서 Post 획득이 아닌 Item* 기록(Reserve_2 추가)
        else
        {
            var haveInstantReward = templateData.IsHaveInstantReward();
            //즉시지급형
            if (haveInstantReward)
            {
                var itemCount = instanceData.ITEM_COUNT;
                //Note : DB에는 아이템 ID가 32비트로 표시가 되는 경우와 14자리로 표시가 되는 경우가 있다.
                //우리가 생각하는 ID체계는 14자리의 형식이고 Item Server나 기타 다른 DB는 일괄적으로 이 값을 사용하도록 한다.
                //하여 templateData.ItemTemplateID의 값을 Reserve_2에 지정하도록 수정.
                var itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(instanceData.ITEM_ID);
                if (itemTemplate == null)
                {
                    return;
                }
                resultData.Reserve_2 = (itemTemplate.ItemTemplateID).ToString();
            }
            return;
        }

        DATA_BASE.SavePaymentResult(resultData);
    }
    /// <summary>
    /// 아이템 구입, 퀘스트 보상 등에 사용  
    /// </summary>
    private ePacketResult _provideShopItem(ShopInstanceData instanceData, bool isCheckAvailable,
                                        ePostReasonType resonType = ePostReasonType.Shop, float discountRatio = 0)
    {
        // Grants one purchase of a shop entry, charges for it and returns the packet result. It
        // never compares the player's currency with the price, so callers must check that first,
        // as _InventoryBuyShopItem does. With isCheckAvailable true it runs the template's
        // IsAbleBuy itself. Rewards are given first, then the purchase is recorded, then the cost
        // is deducted and the shop mission advanced.
        if (null == instanceData)
        {
            return ePacketResult.PACKET_RESULT_UNKNOWN_SHOP_ITEM;
        }

        var templateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(instanceData.TEMPLATE_ID);
        if (null == templateData)
        {
            return ePacketResult.PACKET_RESULT_UNKNOWN_SHOP_ITEM;
        }

        if (isCheckAvailable == true)
        {
            ePacketResult checkResult = templateData.IsAbleBuy(this, instanceData.BUY_COUNT);
            if (checkResult != ePacketResult.PACKET_RESULT_SUCCESSED)
            {
                return checkResult;
            }
        }

        // The cost item template is resolved up front because it is deducted at the end, after the
        // rewards are given.
        BaseItemTemplate costItemData = BaseManager<ItemManager>.Instance.GetItemTemplate(instanceData.COST_ID);

        //상점판매물건 게임우편 지급형 
        var post_template_key = templateData.POST_TEMPLATE;
        if (!string.IsNullOrEmpty(post_template_key))
        {
            var post_id = post_template_key;

            // For example, with CHANGE_POST_BUY_COUNT [3, 5], CHANGE_POST_BUY_ID [A, B] and a
            // BUY_COUNT of 4, the next count is 5 at index 1. Post B is then sent instead of the
            // template's default post.
            if (null != templateData.CHANGE_POST_BUY_COUNT)
            {
                var buyCount = instanceData.BUY_COUNT;
                var nextBuyCount = buyCount + 1;

                var changePostBuyCount = templateData.CHANGE_POST_BUY_COUNT;
                var changePostIndex = changePostBuyCount.FindIndex(value => value == nextBuyCount);
                if (changePostIndex >= 0 && null != templateData.CHANGE_POST_BUY_ID && templateData.CHANGE_POST_BUY_ID.Count > changePostIndex)
                {
                    post_id = templateData.CHANGE_POST_BUY_ID[changePostIndex];
                }
            }

            var postData = BaseManager<PostTemplateManager>.Instance.GetShopPostTemplate(post_id);
            m_DataBase.PostBox_Instance.CreatePostBox(postData, m_DataBase, resonType);

            // Special actions also run on the instant-reward path and for entries that grant no
            // item at all.
            templateData.DoSpecialAction(this);
        }
        //상점판매물건 즉시지급형
        else
        {
            var haveInstantReward = templateData.IsHaveInstantReward();
            if (haveInstantReward)
            {
                var itemCount = instanceData.ITEM_COUNT;
                var itemTemplateData = BaseManager<ItemManager>.Instance.GetItemTemplate(instanceData.ITEM_ID);
                if (itemTemplateData == null)
                {
                   return ePacketResult.PACKET_RESULT_UNKNOWN_ITEM;
                }

                // Requires at least ITEM_COUNT free slots in the item's restrict category before
                // anything is added. A failure returns before the purchase is recorded or charged.
                var itemRemainSlot = m_DataBase.Item_Instance.GetRemainSlot(itemTemplateData.RestrictCategory);
                if (itemRemainSlot < itemCount)
                {
                    return ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT;
                }

                
                // A failed add also returns NOT_ENOUGH_ITEM_SLOT, and the purchase is then neither
                // recorded nor charged.
                if (_IncreaseItemCount(itemTemplateData, itemCount, null, SydeRex_Log_WriteCnRLog.eAddReason.A_BUY_WEALTH, 
                    SydeRex_Log_WriteCnRLog.GetA_BUY_WEALTH_SubReason(instanceData)))
                {

                    if (DATA_BASE.AccountInfo != null && string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken) == false)
                    {
                        // CnR을 구성하는 Subcategory이다.
                        var selectedCharacter = DATA_BASE.Character_Instance.GetCharacterData(DATA_BASE.User_Instance.SelectTreeIndex);
                        var characterTemplate = selectedCharacter != null ? selectedCharacter.CharacterTemplate : null;
                    }

                    if(HavanaGlobal.SERVER_MODE)
                    {
                        WriteItemLog(eItemLogType.Add, eItemLogReasonCode.Shop, itemTemplateData.ItemTemplateID, itemCount, string.Empty);
                    }

                    // Item collection missions are advanced with the granted template, type,
                    // subtype, rank and count.
                    m_DataBase.Mission_Instance.ApplyItemCollection(m_DataBase.User_Instance.SelectTreeIndex, itemTemplateData.ItemTemplateID,
                        (int)itemTemplateData.ItemType,
                        (int)itemTemplateData.ItemSubType,
                        itemTemplateData.ItemRank,
                        0, 0,
                        itemCount,
                        DATA_BASE);

                    templateData.DoSpecialAction(this);
                }
                else
                {
                    return ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT;
                }
            }
            else
            {
                //아이템 지급없이 슬롯 구매와 같이 다른 일을 하는경우 처리

                templateData.DoSpecialAction(this);
            }
        }

        // Every successful path reaches this point, and the purchase is recorded by UUID before
        // the cost is taken.
        m_DataBase.Shop_Instance.AddBuyShopItem(instanceData.UUID);

        var decreaseCost = instanceData.COST_COUNT;
        // The discount is a percentage applied by scaling the cost and casting to int. For
        // example, a cost of 200 with a discount of 10 becomes 180.
        if (discountRatio != 0)
        {
            decreaseCost = (int)(decreaseCost*(1 - discountRatio * 0.01f));
        }

        _DecreaseItemCount(costItemData, decreaseCost,
            SydeRex_Log_WriteCnRLog.eSubReason.S_SHOP,
            SydeRex_Log_WriteCnRLog.GetS_SHOP_SubReason(instanceData), true);

        // Counts one shop purchase toward missions for this page type.
        m_DataBase.Mission_Instance.ApplyShopBuyItem(m_DataBase.User_Instance.SelectTreeIndex,
            (int)instanceData.PAGE_TYPE, 1, DATA_BASE);

        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }
    #endregion 요청으로 통해 이루어지는 인벤토리 상점처리
    #region 영수증 결제
    void TraceLog(string msg)
    {
    }

    /// <summary>
    /// 결제시작 서버-상점-보내기
    /// </summary>
    bool _InAppPurchaseProcess(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // Reads the receipt text from TEMP_STRING_1 and hands it to _ValidateInAppPurchaseReceipt.
        // This handler sends no reply itself and returns true right away.
        string receiptString = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1);
        //영수증의 정보 표시.
        TraceLog("INAPP_ProcessStarted  + receiptstring : " + receiptString);
        _ValidateInAppPurchaseReceipt(receiptString);
        return true;
    }
    #endregion 영수증 결제

    #region 요청으로 통해 이루어지는 인벤토리의 상점처리
    bool _InventoryBuyRouletteItem(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // Buys a roulette gacha draw. The request list holds the shop item key at index 0 and the
        // roulette key at index 1. It first validates the roulette event count, the gacha
        // template, the drawn item and every cost. It then deducts all costs, rolls every lottery
        // of the item into package items, raises the event count and replies with the lottery
        // reward.
        DicBody.Clear();

        List<string> list = JSONDataStruct.GetDataArrayString(recvBody, ePacket_BodyType_Client.TEMP_STRING_LIST.ToString("F"));
        // No list at all, or fewer than two strings, is treated as an invalid packet.
        if (list == null || list.Count < 2)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, DicBody);
            return true;
        }

        string shopItemKey = list[0];
        string rouletteKey = list[1];

        stRouletteData rouletteData;
        if (BaseManager<RouletteManager>.Instance.DicRouletteData.TryGetValue(rouletteKey, out rouletteData) == false)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, DicBody);
            return true;
        }

        // A false result from CheckEventCount is reported as the shop's max-count result, so true
        // is needed to continue.
        bool isComplete = DATA_BASE.GameEvent_Instance_Manager.CheckEventCount(rouletteData.EVENT_ID);

        if (isComplete == false)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SHOP_MAX_COUNT_EXCEED);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, DicBody);
            return true;
        }

        if (string.IsNullOrEmpty(shopItemKey))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SHOP_ITEM_ID);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, DicBody);
            return true;
        }

        // Rank filter for the package rolls: index 0 is fixed at 0, and index 1 holds the selected
        // character's class from its template.
        int[] myCharRank = new int[2];
        myCharRank[0] = 0;
        CharacterInstanceData myChar = m_DataBase.Character_Instance.GetCharacterData(m_DataBase.User_Instance.SelectTreeIndex);
        myCharRank[1] = myChar.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);

        // The using block disposes the pooled list on every exit, including the early returns
        // inside it.
        using (ContainerObject<List<ItemPackageInstance>> poolObject = RecycledObjectPool.GetContainer<List<ItemPackageInstance>>())
        {
            List<ItemPackageInstance> addItemList = (List<ItemPackageInstance>)poolObject;

            GachaShopTemplate gachaShopTemplate = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate(shopItemKey);
            if (gachaShopTemplate == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SHOP_ITEM);
                m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, DicBody);
                return true;
            }

            UsableItemTemplate itemTemplateData = null;
            // When the gacha is tied to a mission whose current step is complete, the first item
            // of that mission's current package replaces the gacha's own item, and the mission is
            // cleared. An incomplete mission or an empty package falls back to ITEM_ID below.
            if (!string.IsNullOrEmpty(gachaShopTemplate.MISSION_ID))
            {
                MissionInstanceData missionInstanceData = DATA_BASE.Mission_Instance.GetMissionByDataId(gachaShopTemplate.MISSION_ID);
                if(missionInstanceData == null || missionInstanceData.MISSION_DATA == null)
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_MISSION);
                    m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, DicBody);
                    return true;
                }

                if(missionInstanceData.IsCurrentComplete() == true)
                {
                    string currentPackageId = missionInstanceData.GetCurrentPackage();
                    int currentItemCount = missionInstanceData.GetCurrentPackageCount();

                    if (string.IsNullOrEmpty(currentPackageId))
                    {
                        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM_PACKAGE);
                        m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, DicBody);
                        return true;
                    }


                    List<ItemPackageInstance> itemPackageList = BaseManager<ItemPackageManager>.Instance.
                    GetPackageItem(currentPackageId, myCharRank, currentItemCount);
                
                    if(itemPackageList.Count > 0)
                    {
                        itemTemplateData = BaseManager<ItemManager>.Instance.GetItemTemplate(HavanaGlobal.GetInteger(itemPackageList[0].DATA_ID)) as UsableItemTemplate;
                    }

                    missionInstanceData.ClearMission();
                }
            }

            // The item must be a UsableItemTemplate. The as-cast gives null for any other
            // template, which is reported as an unknown item.
            if (itemTemplateData == null)
            {
                itemTemplateData = BaseManager<ItemManager>.Instance.GetItemTemplate(gachaShopTemplate.ITEM_ID) as UsableItemTemplate;
                if (itemTemplateData == null)
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
                    m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, DicBody);
                    return true;
                }
            }

            // All costs are checked before any is deducted, so a shortage in one leaves the
            // inventory untouched. A cost ID list longer than its count list is reported as
            // unknown data.
            for (int i = 0; i < gachaShopTemplate.LIST_COST_ID.Count; ++i)
            {
                if (gachaShopTemplate.LIST_COST_COUNT.Count <= i)
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_DATA);
                    m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, DicBody);
                    return true;
                }

                if (DATA_BASE.Item_Instance.GetItemCount(gachaShopTemplate.LIST_COST_ID[i]) < gachaShopTemplate.LIST_COST_COUNT[i])
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
                    m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, DicBody);
                    return true;
                }
            }



            int lotteryUpCount = 0;
            BaseItemTemplate costItem = null;
            int getItemCost = 0;

            int C1 = 0;
            int R1 = 0;
            int C2 = 0;
            int R2 = 0;

            using (ContainerObject<List<LotteryTemplate>> poolObject_1 = RecycledObjectPool.GetContainer<List<LotteryTemplate>>())
            {
                var lotteryTemplateList = (List<LotteryTemplate>)poolObject_1;
            
                // Every lottery template is resolved before charging, so a missing one returns
                // without taking any cost.
                for (int i = 0; i < itemTemplateData.LOTTERY_ID.Count; ++i)
                {
                    LotteryTemplate lotteryTemplate = BaseManager<LotteryTemplateManager>.Instance.GetLotteryTemplate(itemTemplateData.LOTTERY_ID[i]);
                    if (lotteryTemplate == null)
                    {
                        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
                        m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, DicBody);
                        return true;
                    }

                    lotteryTemplateList.Add(lotteryTemplate);
                }

                for (int i = 0; i < gachaShopTemplate.LIST_COST_ID.Count; ++i)
                {
                    costItem = BaseManager<ItemManager>.Instance.GetItemTemplate(gachaShopTemplate.LIST_COST_ID[i]);
                    getItemCost = gachaShopTemplate.LIST_COST_COUNT[i];

                    // C1 is set from the cost item's subtype and passed to the sub-log. If a later
                    // cost item matches neither case, C1 keeps its value from the previous
                    // iteration.
                    if( costItem != null)
                    {
                        switch(costItem.ItemSubType)
                        {
                            case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_ACC:
                                {
                                    C1 = 5;
                                    R1 = 2;
                                    C2 = 4;
                                }
                                break;
                            case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_MASTER:
                                {
                                    C1 = 1;
                                    R1 = 1;
                                    C2 = 1;
                                }
                                break;
                        }
                    }

                    // Deducts each listed cost with its paired count, then writes one sub-log
                    // entry for that cost item.
                    _DecreaseItemCount(gachaShopTemplate.LIST_COST_ID[i], gachaShopTemplate.LIST_COST_COUNT[i],
                        SydeRex_Log_WriteCnRLog.eSubReason.None, 0, false);

                    WriteCnRSubLog(costItem, getItemCost, SydeRex_Log_WriteCnRLog.eSubReason.S_GACHA, C1);
                }

                for (int i = 0; i < lotteryTemplateList.Count; ++i)
                {
                    LotteryTemplate lotteryTemplate = lotteryTemplateList[i];
                    // Each lottery rolls PACKAGE_COUNT items from its package, filtered by
                    // myCharRank, and all results are gathered in addItemList. A null result adds
                    // nothing.
                    List<ItemPackageInstance> packageItemList = BaseManager<ItemPackageManager>.Instance.
                        GetPackageItem(lotteryTemplate.PACKAGE_ID, myCharRank, lotteryTemplate.PACKAGE_COUNT);
                    lotteryUpCount += lotteryTemplate.PACKAGE_COUNT;

                    if (packageItemList != null)
                    {
                        for (int j = 0; j < packageItemList.Count; ++j)
                        {
                            addItemList.Add(packageItemList[j]);
                        }
                    }
                }
            }
            // The event count is raised only after the costs are taken and the rewards rolled, and
            // before the reward is applied.
            DATA_BASE.GameEvent_Instance_Manager.AddEventCount(rouletteData.EVENT_ID);
            JSONObject lotteryReward = null;
            // Builds the reward JSON from every rolled item and logs it as an item purchase, with
            // the sub-reason derived from the gacha type.
            lotteryReward = _SetLotteryReward_Roulette(addItemList, false, SydeRex_Log_WriteItemLog.eAddReason.A_BUY_ITEM,
                                                                            SydeRex_Log_WriteItemLog.GetA_BUY_ITEM_SubReason(gachaShopTemplate.GACHA_TYPE));
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
            //설명 #2460(서버셋 16차) 합치고 지고 - 10뽑기에 슬롯 초과시 클라 처리 예외 - 아이템 바디 메이커의 programer의 서버 소스가 다를 수 있음을 발견. 
            m_BodyMaker.SetLotteryReward(DicBody, lotteryReward);
            m_BodyMaker.SetChangeItem(DicBody, true);
            m_BodyMaker.SetChangeCharacter(DicBody, true);
            m_BodyMaker.SetChangeMission(DicBody, true);
            m_BodyMaker.SetGameEvent(DicBody);

            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_BUY_SHOP_ROULETTE_ITEM, DicBody);
            return true;
        }
    }
    #endregion 요청으로 통해 이루어지는 인벤토리 상점처리
}
