/*
 * Connects the game to a remote platform API through coroutines that all run on one manager
 * object. It converts between Unix times and DateTime, reads the player's inbox page by page,
 * claims each page's items into the game post box and marks those messages finished, redeems
 * coupons, sends receipt validation to the right store, and writes currency, item, round, action
 * and purchase logs. Every network step follows the same order: get a request from the manager,
 * set the header and then the body, yield on SendRequest, then read GetResponse. Most of these
 * coroutines stop without reporting at the first failed step. Coupon redemption reuses the post
 * box flow, so coupon rewards arrive as inbox mail, and the log writers start no work unless the
 * process runs in server mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.Networking;
using SimpleJSON;

/// <summary>
/// Stateless entry points; the only shared state is the manager captured below, which hosts every
/// coroutine started here.
/// </summary>
public static class KakaoGameProcessor
{
    /// <summary>
    /// Coroutine host for all StartCoroutine calls in this class; it is set once and never
    /// reassigned.
    /// </summary>
    private static KakaoGame_OpenAPIManager OpenAPIManager = null;
    /// <summary>
    /// Runs on first use of the class, so BaseManager&lt;KakaoGame_OpenAPIManager&gt;.Instance must
    /// be obtainable at that moment or every later StartCoroutine call has no host.
    /// </summary>
    static KakaoGameProcessor()
    {
        OpenAPIManager = BaseManager<KakaoGame_OpenAPIManager>.Instance;
    }
    //////////////////////////////////////////////////////////////////////////
    //[ 시간 변환 - 밀리초 단위의 timeStamp와 DateTime 간의 변환]
    public static DateTime ConvertTimestampToDate(long timeStampLong)
    {
        // The input is milliseconds after 1970-01-01 UTC and the result is in local time; for
        // example, 1000 gives 00:00:01 UTC shifted by the machine's offset.
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(timeStampLong).ToLocalTime();
    }

    public static DateTime ConvertEpochToDate(long epochTime)
    {
        // Same as the millisecond version but in seconds; 60 gives 00:01:00 UTC, returned as local
        // time.
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(epochTime).ToLocalTime();
    }

    public static long ConvertEpochToTicks(long epochTime)
    {
        // The ticks belong to a local-time DateTime, so they differ from UTC ticks by the
        // machine's offset; ConvertTicksToEpoch undoes that shift.
        return ConvertEpochToDate(epochTime).Ticks;
    }

    public static long ConvertDateToEpoch(DateTime dateTime)
    {
        // Any exception during conversion makes the method return 0 instead of throwing.
        try
        {
            // ToUniversalTime treats Local and Unspecified kinds as local time, so a Kind of
            // Unspecified is shifted by the machine offset before the subtraction.
            TimeSpan span = dateTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Convert.ToInt64 rounds the fractional seconds to the nearest whole number, with
            // halves going to the even value: 1.4 s becomes 1 and 2.5 s becomes 2.
            return Convert.ToInt64(span.TotalSeconds);
        }
        catch
        {
            return 0;
        }
    }

    public static long ConvertTicksToEpoch(long ticks)
    {
        // new DateTime(ticks) has Kind Unspecified and is read as local time; in a UTC+9 zone, the
        // ticks from ConvertEpochToTicks(0) stand for 09:00 local, which maps back to 00:00 UTC
        // and so returns 0.
        return ConvertDateToEpoch(new DateTime(ticks));
    }
    /// <summary>
    /// ZAT(Zone Access Token) 유효성 체크(Stub Function)
    /// </summary>
    public static bool ValidateZat(string playerId, string zat, Action<string,bool> validateZatCompleteFunc)
    {
        // A true return only means the check coroutine was started; the actual result reaches the
        // caller later through the callback.
        if (String.IsNullOrEmpty(playerId))
        {
            return false;
        }

        // The result is delivered through the callback as (playerId, valid) once the coroutine
        // runs.
        OpenAPIManager.StartCoroutine(_ValidateZAT(playerId, zat, validateZatCompleteFunc));
        return true;
    }

    private static IEnumerator _ValidateZAT(string playerId, string zat, Action<string, bool> validateZatCompleteFunc)
    {
        // This repeats the caller's check so the coroutine reports false even when it is started
        // directly.
        if (String.IsNullOrEmpty(playerId))
        {
            if (validateZatCompleteFunc != null) validateZatCompleteFunc.Invoke(playerId, false);
            yield break;
        }

        // Both paths report false, so any caller that waits for a true value through this callback
        // never receives one.
        if (validateZatCompleteFunc != null) validateZatCompleteFunc.Invoke(playerId, false);
        yield break;
    }

    /// <summary>
    /// 우편을 체크하고 보상을 처리하는 함수
    /// </summary>
    public static Coroutine CheckAndProcessPostBox(VirtualDatabase database)
    {
        // Returns the Coroutine so callers can yield on it and wait until every page has been
        // claimed and finished.
        return OpenAPIManager.StartCoroutine(_CheckAndProcessPostBox(database));
    }

    private static IEnumerator _CheckAndProcessPostBox(VirtualDatabase database)
    {
        // A null database ends the coroutine without any request being sent.
        if (null == database)
        {
            yield break;
        }

        {
            // The list comes from a recycled pool and goes back to it when the using block ends,
            // including on the yield break exits, because the iterator runs its finally blocks.
            using (ContainerObject<List<Coroutine>> coroutineListContainer = RecycledObjectPool.GetContainer<List<Coroutine>>())
            {
                List<Coroutine> coroutineList = coroutineListContainer;

                // One request object is reused for every page; SetNextPageKey later changes it in
                // place between sends.
                using (SydeRex_Message_GetList request = BaseManager<KakaoGame_OpenAPIManager>.Instance.GetRequest<SydeRex_Message_GetList>())
                {
                    if (request == null) //request가 null이면 예외처리
                    {
                        yield break;
                    }

                    //request의 MsgHeader, Body 데이터 설정
                    if (request.SetHeaderData(database.User_Instance.PLAYER_ID) == false || request.SetBodyData("inbox", 100, Int64.MaxValue, null) == false)
                    {
                        yield break;
                    }

                    KGResponse_Message_GetList response = null;
                    // Pages are fetched one after another, but each page's claim work starts at
                    // once in its own coroutine, so claiming page 1 can overlap with fetching page
                    // 2.
                    do
                    {
                        //데이터 설정이 성공적이라면 Request 전송
                        yield return BaseManager<KakaoGame_OpenAPIManager>.Instance.SendRequest(request);

                        //Request 결과 가져오기
                        response = request.GetResponse();

                        //Request 실패
                        if (response == null || response.IsSuccessed == false)
                        {
                            // A failed page ends the whole scan, but claim coroutines already
                            // started for earlier pages keep running without anyone waiting on
                            // them.
                            yield break;
                        }

                        //결과 값이 아무 데이터가 없으면
                        if (response.messages == null || response.messages.Count == 0)
                        {
                            // In a do-while loop, continue jumps to the while condition, so an
                            // empty page still moves on to the next page key instead of stopping
                            // the loop.
                            continue;
                        }

                        // The page's message list is passed by reference to the claim coroutine,
                        // which reads it later after its own yields.
                        Coroutine coroutine = OpenAPIManager.StartCoroutine(ClaimAndFinishMessage(response.messages, database));
                        coroutineList.Add(coroutine);
                    }
                    while (request.SetNextPageKey());
                }

                // This waits for each claim coroutine in start order, so the Coroutine returned to
                // the caller completes only after every page's claim and finish steps are done.
                foreach(Coroutine ele in coroutineList)
                {
                    yield return ele;
                }
            }
        }
    }

    /// <summary>
    /// For one page of messages, this claims the items, copies them into the game post box, and
    /// then marks the same message ids as finished on the platform. Finish is skipped when the
    /// claim request fails; otherwise it is sent even when nothing could be added, so those
    /// messages will not be offered again.
    /// </summary>
    private static IEnumerator ClaimAndFinishMessage(List<KGData_Message_GetListMessagePack> messages,VirtualDatabase database)
    {
        // Either input being null or empty means no request is created and nothing is claimed.
        if (messages == null || messages.Count == 0 || null == database)
        {
            yield break;
        }

        {
            // This maps messageId to message data so that claim results, which carry only ids, can
            // be matched back to their titles, bodies and expiry times.
            using (ContainerObject<Dictionary<string, KGData_Message_GetListMessage>> recycledObject = RecycledObjectPool.GetContainer<Dictionary<string, KGData_Message_GetListMessage>>())
            {
                Dictionary<string, KGData_Message_GetListMessage> messageDic = recycledObject;

                // The claim request is disposed when this block ends, after the nested finish
                // request is disposed.
                using (SydeRex_Message_ClaimItems claimRequest = BaseManager<KakaoGame_OpenAPIManager>.Instance.GetRequest<SydeRex_Message_ClaimItems>())
                {
                    foreach (KGData_Message_GetListMessagePack message in messages)
                    {
                        // Messages that carry no items are left out, so they are neither claimed
                        // nor finished here.
                        if (message == null || message.items.Count == 0)
                        {
                            continue;
                        }

                        // Dictionary.Add throws if the same messageId appears twice in one page.
                        messageDic.Add(message.message.messageId, message.message);
                    }

                    // The same id list is used for both the claim request and the finish request,
                    // so both cover exactly the same messages.
                    List<string> messageIdList = messageDic.Keys.ToList<string>();

                    // An empty id list still reaches SetBodyData; whether that fails depends on
                    // the request type.
                    if (claimRequest.SetHeaderData(database.User_Instance.PLAYER_ID) == false || claimRequest.SetBodyData(messageIdList) == false)
                    {
                        yield break;
                    }

                    yield return BaseManager<KakaoGame_OpenAPIManager>.Instance.SendRequest(claimRequest);

                    //아이템 지급
                    KGResponse_Message_ClaimItems claimResponse = claimRequest.GetResponse();
                    if (claimResponse == null || claimResponse.IsSuccessed == false)
                    {
                        // A failed claim stops here before the finish step, so those messages stay
                        // unfinished on the platform.
                        yield break;
                    }

                    // Claimed items are written to the game post box before the finish request is
                    // sent.
                    bool addToGamePostBox = AddToGamePostBox(claimResponse, messageDic, database);

                    using (SydeRex_Message_Finish finishRequest = BaseManager<KakaoGame_OpenAPIManager>.Instance.GetRequest<SydeRex_Message_Finish>())
                    {
                        if (finishRequest.SetHeaderData(database.User_Instance.PLAYER_ID) == false ||
                            finishRequest.SetBodyData(messageIdList) == false)
                        {
                            // If the finish request cannot be built, the items have already been
                            // added to the post box, but the messages are not marked finished.
                            yield break;
                        }

                        yield return BaseManager<KakaoGame_OpenAPIManager>.Instance.SendRequest(finishRequest);

                        KGResponse_Message_Finish finishResponse = finishRequest.GetResponse();

                        // Per-message finish results are read only when the response object
                        // exists.
                        if (finishResponse == null)
                        {
                            yield break;
                        }

                        foreach (KGData_Message_FinishResult ele in finishResponse.results)
                        {
                            if (ele.status != 200)
                            {
                            }
                        }
                    }
                }
            }
        }
    }
    private static bool AddToGamePostBox(KGResponse_Message_ClaimItems response, Dictionary<string, KGData_Message_GetListMessage> messageDic, VirtualDatabase database)
    {
        // Returns false only when an input is null; otherwise it returns true even if no entry was
        // created.
        if (null == response || null == messageDic || null == database)
        {
            return false;
        }

        foreach (KGData_Message_ClaimItemsResult ele in response.results)
        {
            // Only results with status 200 create post box entries; other results are skipped
            // without any log.
            if (ele == null || ele.status != 200)
            {
                continue;
            }

            KGData_Message_GetListMessage message = null;
            // A result whose messageId was not in this page's dictionary is skipped.
            if (messageDic.TryGetValue(ele.messageId, out message) == false)
            {
                continue;
            }

            string title = message.title;
            string body = message.body;
            // Every entry created here uses this same icon name.
            string texture = "Ui_All_Icon_Quest";// 파일 경로 /Assets/Res/Texture/Havana/Ui/Ui_Item_Info/

            // The message expiry is in milliseconds, and it becomes a local-time tick value used
            // as the entry's end time.
            DateTime expiredDateTime = ConvertTimestampToDate(message.expiredTime);
            Int64 endTimeInTicks = expiredDateTime.Ticks;

            if (ele.items.Count == 0)
            {
                continue;
            }

            // Each claimed item becomes its own post box entry; all of them share the message's
            // title, body and expiry.
            foreach (KGData_Message_ClaimItemsItem subele in ele.items)
            {
                // The platform's itemId becomes the post key, so each item gets its own key.
                string postKey = subele.itemId;

                // Convert.ToInt32 throws if the item code or quantity cannot be converted or is
                // outside the int range, which stops the rest of this loop.
                int itemTemplateId = System.Convert.ToInt32(subele.itemCode);
                int itemCount = System.Convert.ToInt32(subele.quantity);

                PostBoxInstanceData postBoxInstanceData = database.PostBox_Instance.CreatePostBox(postKey, endTimeInTicks,
                    ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, ePostBoxStringType.E_POST_BOX_STRING_CUSTOM,
                    title, body, texture, itemTemplateId, itemCount, ePostReasonType.PushEvent);

                // A game log entry is written only when the process is the server, once for each
                // item entry created.
                if (HavanaGlobal.SERVER_MODE)
                {
                    // 서버일때, 게임로그를 쌓는다.
                    ServerInterfaces.GameLogManager.AddMailLog(database, eMailLogType.PostCreate, title, itemTemplateId, itemCount, string.Empty, string.Empty);
                }
            }
        }

        return true;
    }

    public static Coroutine processCoupon(string couponCode, VirtualDatabase database, CouponeCompleteCallback completefunc = null)
    {
        // Returns the Coroutine so the caller can wait until the coupon is redeemed and any reward
        // mail is processed.
        return OpenAPIManager.StartCoroutine(Coupon_Use(couponCode, database,completefunc));
    }

    public static IEnumerator Coupon_Use(string couponCode, VirtualDatabase database, CouponeCompleteCallback completefunc = null)
    {
        // Every early exit calls the callback with CouponResponeStausCode.None, so a caller that
        // passes a callback always gets exactly one call.
        if (string.IsNullOrEmpty(couponCode))
        {
            if (completefunc != null) completefunc(KGRespones_Coupon_Use.CouponResponeStausCode.None);
            yield break;
        }

        using (SydeRex_Coupon_Use request = BaseManager<KakaoGame_OpenAPIManager>.Instance.GetRequest<SydeRex_Coupon_Use>())
        {
            if (request == null)
            {
                if (completefunc != null) completefunc(KGRespones_Coupon_Use.CouponResponeStausCode.None);
                yield break;
            }

            // The player id comes from the database, so the database and its User_Instance must
            // not be null here.
            if (!request.SetHeaderData(database.User_Instance.PLAYER_ID) ||
                !request.SetBodyData(couponCode))
            {
                if (completefunc != null) completefunc(KGRespones_Coupon_Use.CouponResponeStausCode.None);
                yield break;
            }

            yield return BaseManager<KakaoGame_OpenAPIManager>.Instance.SendRequest(request);
            KGRespones_Coupon_Use response = request.GetResponse();
            if (response == null)
            {
                if (completefunc != null) completefunc(KGRespones_Coupon_Use.CouponResponeStausCode.None);
                yield break;
            }

            // A status other than Success is passed through to the callback unchanged, and the
            // post box is not checked.
            if (response.GetCouponStatus() != KGRespones_Coupon_Use.CouponResponeStausCode.Success)
            {
                if (completefunc != null) completefunc(response.GetCouponStatus());
                yield break;
            }

            // Coupon rewards arrive as inbox messages, so the full post box claim flow runs and
            // finishes before the callback reports Success.
            yield return OpenAPIManager.StartCoroutine(_CheckAndProcessPostBox(database));
            if (completefunc != null) completefunc(response.GetCouponStatus());
        }
    }

    /// <summary>
    /// 게임과 스토어 간의 영수증 검증 함수
    /// </summary>
    /// <param name="rValData"></param>
    /// <param name="receipt"></param>
    /// <param name="tracelogFunc"></param>
    /// <param name="onComplete"></param>
    public static Coroutine processPurchase(ReceiptValidationData rValData, string receipt, Action<string> tracelogFunc, Action<bool, string, long, ReceiptValidationData> onComplete = null)
    {
        // Returns the Coroutine that picks a store-specific validator according to the market
        // type.
        return OpenAPIManager.StartCoroutine(ValidateReceipt(rValData, receipt, tracelogFunc, onComplete));
    }

    public static IEnumerator ValidateReceipt(ReceiptValidationData rValData, string receipt, Action<string> tracelogFunc, Action<bool, string, long, ReceiptValidationData> onComplete = null)
    {
        // Without a payload, neither store validator can run, so the process fails at once.
        if (rValData == null || rValData.PayloadData == null)
        {
            if (tracelogFunc != null)
            {
                tracelogFunc(string.Format("INAPP_F_02_rvaldatanull"));
            }

            if (onComplete != null)
            {
                // When a callback is given, rValData is handed to it without being disposed, and
                // the callback becomes responsible for it.
                onComplete(false, null, 0, rValData);
                yield break;
            }

            if (rValData != null)
            {
                // Without a callback, the data is disposed here, because nothing else receives it.
                rValData.Dispose();
            }
            yield break;
        }

        if (rValData.MarketType == InAppPurchaseInfoDataSet.eProductMarketType.GooglePlay)
        {

            // These casts throw if a key is missing or holds something other than a string.
            string productId = (string)rValData.PayloadData["productId"];
            string purchaseToken = (string)rValData.PayloadData["purchaseToken"];

            // Receipt data and the callback go to the Google validator, which is then responsible
            // for calling onComplete.
            yield return ValidatorUtils.ValidateGoogleReceipt(rValData, receipt, onComplete);
        }
        else if (rValData.MarketType == InAppPurchaseInfoDataSet.eProductMarketType.AppleAppStore)
        {
            // The App Store validator also receives the trace logger, which the Google path does
            // not.
            yield return ValidatorUtils.ValidateAppleAppStore(rValData, tracelogFunc, onComplete);
        }
        else
        {
            if (tracelogFunc != null)
            {
                // Any market type other than GooglePlay and AppleAppStore ends up here.
                tracelogFunc(string.Format("INAPP_F_06_unknownmarkettype"));
            }

            if (onComplete != null)
            {
                // Same ownership rule as the null-payload path: either the callback receives the
                // data, or it is disposed here.
                onComplete(false, null, 0, rValData);
                yield break;
            }
            else
            {
                rValData.Dispose();
            }
            yield break;
        }
    }

    //====================================================================================================
    //===================================================================================kakao log api====
    //====================================================================================================

    //*CnR : Continue and Returns
    //===================================================================================cnr 통화 추가====
    public static Coroutine WriteCnRLog_Add(string playerId, SydeRex_Log_WriteCnRLog.eCurrency currency, int delta, int currentAmount, SydeRex_Log_WriteCnRLog.eAddReason reason, int subReason)
    {
        // Outside server mode, nothing is sent and the caller receives null instead of a
        // Coroutine.
        if (HavanaGlobal.SERVER_MODE == false)
        {
            return null;
        }

        // The Coroutine is returned, but the AddCurrency wrapper below drops it, so that path does
        // not wait for the log.
        return OpenAPIManager.StartCoroutine(_WriteCnRLog_Add(playerId, currency, delta, currentAmount, reason, subReason));
    }

    private static IEnumerator _WriteCnRLog_Add(string playerId, SydeRex_Log_WriteCnRLog.eCurrency currency, int delta, int currentAmount, SydeRex_Log_WriteCnRLog.eAddReason reason, int subReason)
    {
        if (string.IsNullOrEmpty(playerId))
        {
            yield break;
        }

        // isPaid is true only for A_BUY_WEALTH with subReason 4 or 2; every other pair counts as
        // not paid.
        bool isPaid = false;
        if (reason == SydeRex_Log_WriteCnRLog.eAddReason.A_BUY_WEALTH && subReason == 4)
        {
            isPaid = true;
        }
        else if (reason == SydeRex_Log_WriteCnRLog.eAddReason.A_BUY_WEALTH && subReason == 2)
        {
            isPaid = true;
        }

        // Only cash is split by isPaid: cash with A_BUY_WEALTH and subReason 2 is logged as cashP,
        // cash with any other reason becomes cashF, and other currencies stay unchanged.
        SydeRex_Log_WriteCnRLog.eCurrency newCurrency = currency;
        if (currency == SydeRex_Log_WriteCnRLog.eCurrency.cash)
        {
            if (isPaid)
            {
                newCurrency = SydeRex_Log_WriteCnRLog.eCurrency.cashP;
            }
            else
            {
                newCurrency = SydeRex_Log_WriteCnRLog.eCurrency.cashF;
            }
        }

        using (SydeRex_Log_WriteCnRLog request = BaseManager<KakaoGame_OpenAPIManager>.Instance.GetRequest<SydeRex_Log_WriteCnRLog>())
        {
            if (request == null)
            {
                yield break;
            }

            // Header, currency data and reason are set in that order, and the first one that fails
            // stops the send.
            if (!request.SetHeaderData(playerId) ||
                !request.SetBody_CurrencyData(newCurrency, delta, currentAmount, isPaid) ||
                !request.SetBody_AddReason(reason, subReason))
            {
                yield break;
            }

            // The response is only checked for null or failure; neither case changes any game
            // state.
            yield return BaseManager<KakaoGame_OpenAPIManager>.Instance.SendRequest(request);

            KGResponse_Log_WriteBase response = request.GetResponse();
            if (response == null)
            {
                yield break;
            }

            if (!response.IsSuccessed)
            {
                yield break;
            }
        }
    }

    public static void AddCurrency(string playerId, BaseItemTemplate templateData, int delta, int amount, SydeRex_Log_WriteCnRLog.eAddReason reason, int subReason)
    {
        if (string.IsNullOrEmpty(playerId) || templateData == null)
        {
            return;
        }

        // The currency is derived from the item template, so the caller passes the template
        // instead of a currency value.
        SydeRex_Log_WriteCnRLog.eCurrency currency = SydeRex_Log_WriteCnRLog.GetCurrency(templateData);
        // Unless both the currency and the reason are known values, no log is written.
        if (currency == SydeRex_Log_WriteCnRLog.eCurrency.None || reason == SydeRex_Log_WriteCnRLog.eAddReason.None)
        {
            return; // CnR 타입이 아니다.
        }

        // Fire and forget: the returned Coroutine is not kept, so this method returns before the
        // log is sent.
        WriteCnRLog_Add(playerId, currency, delta, amount, reason, subReason);
    }

    //===================================================================================cnr 통화 차감====
    public static Coroutine WriteCnRLog_Sub(string playerId, SydeRex_Log_WriteCnRLog.eCurrency currency, int delta, int currentAmount, SydeRex_Log_WriteCnRLog.eSubReason reason, int subReason)
    {
        // Same server-only rule as the add path.
        if (HavanaGlobal.SERVER_MODE == false)
        {
            return null;
        }

        return OpenAPIManager.StartCoroutine(_WriteCnRLog_Sub(playerId, currency, delta, currentAmount, reason, subReason));
    }

    private static IEnumerator _WriteCnRLog_Sub(string playerId, SydeRex_Log_WriteCnRLog.eCurrency currency, int delta, int currentAmount, SydeRex_Log_WriteCnRLog.eSubReason reason, int subReason)
    {
        if (String.IsNullOrEmpty(playerId))
        {
            yield break;
        }

        using (SydeRex_Log_WriteCnRLog request = BaseManager<KakaoGame_OpenAPIManager>.Instance.GetRequest<SydeRex_Log_WriteCnRLog>())
        {
            if (request == null)
            {
                yield break;
            }

            // The paid flag is null here and the cash currency is not split, unlike in the add
            // path.
            if (!request.SetHeaderData(playerId) ||
                !request.SetBody_CurrencyData(currency, delta, currentAmount, null) ||
                !request.SetBody_SubReason(reason, subReason))
            {
                yield break;
            }

            yield return BaseManager<KakaoGame_OpenAPIManager>.Instance.SendRequest(request);

            KGResponse_Log_WriteBase response = request.GetResponse();
            if (response == null)
            {
                yield break;
            }

            if (!response.IsSuccessed)
            {
                yield break;
            }
        }
    }

    public static void SubCurrency(string playerId, BaseItemTemplate templateData, int delta, int amount, SydeRex_Log_WriteCnRLog.eSubReason reason, int subReason)
    {
        if (String.IsNullOrEmpty(playerId) || templateData == null)
        {
            return;
        }

        SydeRex_Log_WriteCnRLog.eCurrency currency = SydeRex_Log_WriteCnRLog.GetCurrency(templateData);
        // Only the reason is checked here; the derived currency can still be None and is passed on
        // as it is.
        if (reason == SydeRex_Log_WriteCnRLog.eSubReason.None)
        {
            return; // CnR 타입이 아니다.
        }

        // Fire and forget, as in AddCurrency.
        WriteCnRLog_Sub(playerId, currency, delta, amount, reason, subReason);
    }

    //===================================================================================item 획득 로그====
    public static Coroutine WriteItemLog_Add(string playerId, int itemId, string itemType, SydeRex_Log_WriteItemLog.ePermanence permanence, string itemAttr1, string itemAttr2,
        int quantity, SydeRex_Log_WriteItemLog.eCurrency currency, int cost, SydeRex_Log_WriteItemLog.eAddReason reason, int subReason)
    {
        if (HavanaGlobal.SERVER_MODE == false)
        {
            return null;
        }

        return OpenAPIManager.StartCoroutine(_WriteItemLog_Add(playerId, itemId, itemType, permanence, itemAttr1, itemAttr2, quantity, currency, cost, reason, subReason));
    }

    private static IEnumerator _WriteItemLog_Add(string playerId, int itemId, string itemType, SydeRex_Log_WriteItemLog.ePermanence permanence, string itemAttr1, string itemAttr2,
        int quantity, SydeRex_Log_WriteItemLog.eCurrency currency, int cost, SydeRex_Log_WriteItemLog.eAddReason reason, int subReason)
    {
        if (String.IsNullOrEmpty(playerId))
        {
            yield break;
        }

        // Same request, send and check sequence as the currency logs, with item data in the body.
        using (SydeRex_Log_WriteItemLog request = BaseManager<KakaoGame_OpenAPIManager>.Instance.GetRequest<SydeRex_Log_WriteItemLog>())
        {
            if (request == null)
            {
                yield break;
            }

            if (!request.SetHeaderData(playerId) ||
                !request.SetBody_ItemData(itemId, itemType, permanence, itemAttr1, itemAttr2, quantity, currency, cost) ||
                !(request.SetBody_AddReason(reason, subReason)))
            {
                yield break;
            }

            yield return BaseManager<KakaoGame_OpenAPIManager>.Instance.SendRequest(request);

            KGResponse_Log_WriteBase response = request.GetResponse();
            if (response == null)
            {
                yield break;
            }

            if (!response.IsSuccessed)
            {
                yield break;
            }
        }
    }

    public static void AddItem(string playerId, BaseItemTemplate templateData, string characterName, int quantity,
        SydeRex_Log_WriteItemLog.eCurrency currency, int cost, SydeRex_Log_WriteItemLog.eAddReason reason, int subReason)
    {
        if (string.IsNullOrEmpty(playerId) || templateData == null)
        {
            return;
        }

        // The item template decides whether the item is logged at all; a permanence of None means
        // it is skipped.
        SydeRex_Log_WriteItemLog.ePermanence permanence = SydeRex_Log_WriteItemLog.GetPermanence(templateData);
        if (permanence == SydeRex_Log_WriteItemLog.ePermanence.None)
        {
            return; // item log에서 추적하지 않는 item
        }

        string itemType = SydeRex_Log_WriteItemLog.GetItemType(templateData);
        string itemAttr1 = SydeRex_Log_WriteItemLog.GetItemAttr1(templateData);

        // The character name is passed in the itemAttr2 position of the item log.
        WriteItemLog_Add(playerId, templateData.ItemTemplateID, itemType, permanence, itemAttr1, characterName, quantity, currency, cost, reason, subReason);
    }

    //===================================================================================item 사용 로그====
    public static Coroutine WriteItemLog_Sub(string playerId, int itemId, string itemType, SydeRex_Log_WriteItemLog.ePermanence permanence, string itemAttr1, string itemAttr2,
        int quantity, SydeRex_Log_WriteItemLog.eCurrency currency, int cost, SydeRex_Log_WriteItemLog.eSubReason reason, int subReason)
    {
        if (HavanaGlobal.SERVER_MODE == false)
        {
            return null;
        }

        return OpenAPIManager.StartCoroutine(_WriteItemLog_Sub(playerId, itemId, itemType, permanence, itemAttr1, itemAttr2, quantity, currency, cost, reason, subReason));
    }

    private static IEnumerator _WriteItemLog_Sub(string playerId, int itemId, string itemType, SydeRex_Log_WriteItemLog.ePermanence permanence, string itemAttr1, string itemAttr2,
        int quantity, SydeRex_Log_WriteItemLog.eCurrency currency, int cost, SydeRex_Log_WriteItemLog.eSubReason reason, int subReason)
    {
        if (String.IsNullOrEmpty(playerId))
        {
            yield break;
        }

        using (SydeRex_Log_WriteItemLog request = BaseManager<KakaoGame_OpenAPIManager>.Instance.GetRequest<SydeRex_Log_WriteItemLog>())
        {
            if (request == null)
            {
                yield break;
            }

            if (!request.SetHeaderData(playerId) ||
                !request.SetBody_ItemData(itemId, itemType, permanence, itemAttr1, itemAttr2, quantity, currency, cost) ||
                !(request.SetBody_SubReason(reason, subReason)))
            {
                yield break;
            }

            yield return BaseManager<KakaoGame_OpenAPIManager>.Instance.SendRequest(request);

            KGResponse_Log_WriteBase response = request.GetResponse();
            if (response == null)
            {
                yield break;
            }

            if (!response.IsSuccessed)
            {
                yield break;
            }
        }
    }

    public static void SubItem(string playerId, BaseItemTemplate templateData, string characterName, int quantity,
        SydeRex_Log_WriteItemLog.eCurrency currency, int cost, SydeRex_Log_WriteItemLog.eSubReason reason, int subReason)
    {
        if (string.IsNullOrEmpty(playerId) || templateData == null)
        {
            return;
        }

        // Same filter as AddItem, so only templates with a permanence value are logged when items
        // are used.
        SydeRex_Log_WriteItemLog.ePermanence permanence = SydeRex_Log_WriteItemLog.GetPermanence(templateData);
        if (permanence == SydeRex_Log_WriteItemLog.ePermanence.None)
        {
            return; // item log에서 추적하지 않는 item
        }

        string itemType = SydeRex_Log_WriteItemLog.GetItemType(templateData);
        string itemAttr1 = SydeRex_Log_WriteItemLog.GetItemAttr1(templateData);

        // As in AddItem, the character name fills itemAttr2, and the returned Coroutine is
        // dropped.
        WriteItemLog_Sub(playerId, templateData.ItemTemplateID, itemType, permanence, itemAttr1, characterName, quantity, currency, cost, reason, subReason);
    }

    //===================================================================================round 플레이 로그====
    public static Coroutine WriteRoundLog(string playerId, StageBaseTemplateData stageTemplateData,
        SydeRex_Log_WriteRoundLog.eResultTp resultTp, long startTime, long endTime, int heroTreeIndex = 0, int heroLv = 0, long resultAmt = 0)
    {
        if (HavanaGlobal.SERVER_MODE == false)
        {
            return null;
        }

        return OpenAPIManager.StartCoroutine(_WriteRoundLog(playerId, stageTemplateData, resultTp, startTime, endTime, heroTreeIndex, heroLv, resultAmt));
    }

    private static IEnumerator _WriteRoundLog(string playerId, StageBaseTemplateData stageTemplateData,
        SydeRex_Log_WriteRoundLog.eResultTp resultTp, long startTime, long endTime, int heroTreeIndex, int heroLv, long resultAmt)
    {
        if (String.IsNullOrEmpty(playerId))
        {
            yield break;
        }

        using (SydeRex_Log_WriteRoundLog request = BaseManager<KakaoGame_OpenAPIManager>.Instance.GetRequest<SydeRex_Log_WriteRoundLog>())
        {
            if (request == null)
            {
                yield break;
            }

            // The stage template is handed to the request as a whole, and the request reads the
            // fields it needs.
            if (!request.SetHeaderData(playerId) ||
                !request.SetBodyData(stageTemplateData, resultTp, startTime, endTime, heroTreeIndex, heroLv, resultAmt))
            {
                yield break;
            }

            yield return BaseManager<KakaoGame_OpenAPIManager>.Instance.SendRequest(request);

            KGResponse_Log_WriteBase response = request.GetResponse();
            if (response == null)
            {
                yield break;
            }

            if (!response.IsSuccessed)
            {
                yield break;
            }
        }
    }

    //===================================================================================action 로그 어뷰징===
    public static Coroutine WriteActionLog(string playerId, SydeRex_Log_WriteActionLog.eCategory category, int actionNum,
        string label = null, string valueStr = null, string actionAttr1 = null, string actionAttr2 = null, string actionAttr3 = null)
    {
        // Both branches return null, so no coroutine is started and nothing is sent from this
        // method.
        if (HavanaGlobal.SERVER_MODE == false)
        {
            return null;
        }

        return null;
    }

    private static IEnumerator _WriteActionLog(string playerId, SydeRex_Log_WriteActionLog.eCategory category, int actionNum,
        string label, string valueStr, string actionAttr1, string actionAttr2, string actionAttr3)
    {
        if (String.IsNullOrEmpty(playerId))
        {
            yield break;
        }

        using (SydeRex_Log_WriteActionLog request = BaseManager<KakaoGame_OpenAPIManager>.Instance.GetRequest<SydeRex_Log_WriteActionLog>())
        {
            if (request == null)
            {
                yield break;
            }

            // The header must succeed before the category decides how the body is filled.
            if (!request.SetHeaderData(playerId))
            {
                yield break;
            }

            bool setResult = false;
            // actionNum is cast to the action enum of the given category; a category with no case
            // here leaves setResult false, so no request is sent.
            switch (category)
            {
                case SydeRex_Log_WriteActionLog.eCategory.Hero:
                    setResult = request.SetBodyData((SydeRex_Log_WriteActionLog.eHeroAction)actionNum);
                    break;

                case SydeRex_Log_WriteActionLog.eCategory.Master:
                    setResult = request.SetBodyData((SydeRex_Log_WriteActionLog.eMasterAction)actionNum);
                    break;

                case SydeRex_Log_WriteActionLog.eCategory.Challenge:
                    setResult = request.SetBodyData((SydeRex_Log_WriteActionLog.eChallengeAction)actionNum);
                    break;

                case SydeRex_Log_WriteActionLog.eCategory.Friend:
                    setResult = request.SetBodyData((SydeRex_Log_WriteActionLog.eFriendAction)actionNum);
                    break;

                case SydeRex_Log_WriteActionLog.eCategory.Guild:
                    setResult = request.SetBodyData((SydeRex_Log_WriteActionLog.eGuildAction)actionNum);
                    break;
            }

            if (setResult == false)
            {
                yield break;
            }

            // Extra values are added only after the category body has been set, and their result
            // does not decide whether the send happens.
            request.SetBody_AdditionalValue(label, valueStr, actionAttr1, actionAttr2, actionAttr3);

            yield return BaseManager<KakaoGame_OpenAPIManager>.Instance.SendRequest(request);

            KGResponse_Log_WriteBase response = request.GetResponse();
            if (response == null)
            {
                yield break;
            }

            if (!response.IsSuccessed)
            {
                yield break;
            }
        }
    }

    //===================================================================================purchase 로그======
    public static Coroutine WritePurchaseLog(string playerId, int playerLv,
        string currency, double price, string ostype, string country,
        SydeRex_Log_WritePurchaseLog.eMarketType marketType, string marketOrderId, string marketProductId,
        Int64 marketPurchaseTime, Dictionary<string, object> subInfo, int purchasePoint, int purchaseCount, string purchaseToken)
    {
        if (HavanaGlobal.SERVER_MODE == false)
        {
            return null;
        }

        return OpenAPIManager.StartCoroutine(_WritePurchaseLog(playerId, playerLv, currency, price, ostype, country, marketType, marketOrderId, marketProductId, marketPurchaseTime, subInfo, purchasePoint, purchaseCount, purchaseToken));
    }

    private static IEnumerator _WritePurchaseLog(string playerId, int playerLv,
         string currency, double price, string ostype, string country,
         SydeRex_Log_WritePurchaseLog.eMarketType marketType, string marketOrderId, string marketProductId,
         Int64 marketPurchaseTime, Dictionary<string, object> subInfo, int purchasePoint, int purchaseCount, string purchaseToken)
    {
        if (String.IsNullOrEmpty(playerId))
        {
            yield break;
        }

        using (SydeRex_Log_WritePurchaseLog request = BaseManager<KakaoGame_OpenAPIManager>.Instance.GetRequest<SydeRex_Log_WritePurchaseLog>())
        {
            if (request == null)
            {
                yield break;
            }

            if (!request.SetHeaderData(playerId))
            {
                yield break;
            }

            // Once the header succeeds, the game data and purchase data setters run, and the
            // request is sent without checking what they return.
            request.SetBodyGameData(playerLv);
            request.SetBodyPurchaseData(currency, price, ostype, country, marketType, marketOrderId, marketProductId,
                marketPurchaseTime, subInfo, purchasePoint, purchaseCount, purchaseToken);

            yield return BaseManager<KakaoGame_OpenAPIManager>.Instance.SendRequest(request);

            // The response is read as the base response type and only checked for null or failure.
            KGResponseBase response = request.GetResponse();
            if (response == null)
            {
                yield break;
            }

            if (!response.IsSuccessed)
            {
                yield break;
            }
        }
    }
}
