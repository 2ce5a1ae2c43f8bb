/*
 * Handles a group of client TCP requests for VirtualServerManager: friend actions and search,
 * tutorial state, post box and lobby refresh, Kakao invitations, market review popups and coupons,
 * plus item and character announcements. Most request handlers take (messageType, recvBody) and
 * read their inputs from m_DataSet. They either reply at once through m_TcpPublicHandler and
 * return true, or start asynchronous work and return false. Friend requests go to
 * Client_FriendManager with a completion callback, and callbacks that need profile data run
 * coroutines that wait on RepresentInfoManager before filling the shared DicBody. Refresh requests
 * run _Refresh_PostBox, whose completion replies, resets the packet-processing state and saves
 * DATA_BASE.
 */
using System.Collections.Generic;
using SimpleJSON;
using uLobby;
using UnityEngine;

public partial class VirtualServerManager : MonoBehaviour
{
    #region GameFriend
    /// <summary>
    /// Builds the FRIEND_ACCEPT_REQUEST_ALL reply. It collects the nicknames listed under the
    /// requester's UPDATE_DATA, waits for their represent info, then sends the result, the friend
    /// data and that info in one body.
    /// </summary>
    private System.Collections.IEnumerator _GameFriend_AcceptRequestAllCompleteCoroutine(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        // The friend manager's message is keyed by the requester, so the requester's own section
        // is read first and its UPDATE_DATA array second.
        var dicFriendInfo = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, requester);
        var arrUpdateData = JSONDataStruct.GetDataObject<JSONArray>(dicFriendInfo, BaseInstanceManager.UPDATE_DATA);

        using (var tempList1 = RecycledObjectPool.GetContainer<List<string>>())
        {
            using (var tempList2 = RecycledObjectPool.GetContainer<List<RepresentInstance>>())
            {
                List<string> listFriend = (List<string>)tempList1;
                List<RepresentInstance> listRepresent = (List<RepresentInstance>)tempList2;

                // Both lists come from a recycling pool, so they are cleared first to keep entries
                // from an earlier use out of this reply.
                listFriend.Clear();
                listRepresent.Clear();

                if (arrUpdateData != null)
                {
                    // Entries that are not objects or have an empty NICKNAME are skipped. For
                    // example, [non-object, {NICKNAME:""}, {NICKNAME:"A"}] yields listFriend =
                    // ["A"] and one social log in server mode.
                    for (int i = 0; i < arrUpdateData.Count; i++)
                    {
                        var instanceData = arrUpdateData[i] as JSONObject;
                        if (instanceData == null)
                            continue;

                        var nickName = JSONDataStruct.GetDataString(instanceData, "NICKNAME");
                        if (string.IsNullOrEmpty(nickName))
                            continue;

                        var friendInfo = FriendInstanceData.ParseToInstance(instanceData);

                        listFriend.Add(nickName);

                        // 로그 생성
                        if (HavanaGlobal.SERVER_MODE && string.IsNullOrEmpty(nickName) == false)
                        {
                            ServerInterfaces.GameLogManager.AddSocialLog(DATA_BASE, eSocialLogType.FriendModified, eSocialLogStateFriend.FriendRequestAccept, nickName);
                        }
                    }
                }

                // The represent lookup runs only when at least one nickname was found. With none,
                // listRepresent stays empty and the reply goes out in the same frame.
                if (listFriend.Count > 0)
                    yield return ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(listFriend, listRepresent);

                DicBody.Clear();
                // Unlike the single-accept path, FRIEND_RESULT is read here, after the wait, but
                // still before dicMessage is disposed two steps later.
                m_BodyMaker.SetPacketResult(DicBody, _ParseResult(dicMessage));
                ServerBodyMaker.SetFriendData(DicBody, dicFriendInfo, listRepresent);

                // The message is disposed only after every read from it and from dicFriendInfo is
                // done, because dicFriendInfo is taken out of dicMessage.
                dicMessage.Dispose();

                m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_ACCEPT_REQUEST_ALL, DicBody);
            }
        }
    }

    /// <summary>
    /// Returns true after an immediate UNKNOWN_TARGET reply when TEMP_STRING_1 is empty. Otherwise
    /// it returns false, and the reply comes later from _GameFriend_AcceptRequestComplete.
    /// </summary>
    private bool _GameFriend_AcceptRequest(eTCP_MessageType messageType, JSONNode recvBody)
    {
        var TargetNickName = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        if (string.IsNullOrEmpty(TargetNickName))
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET);

            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        // The local player's NICK_NAME is the actor and the target is the nickname sent by the
        // client.
        BaseManager<Client_FriendManager>.Instance.Send_Accept(DATA_BASE.NICK_NAME, TargetNickName, _GameFriend_AcceptRequestComplete);

        return false;
    }

    /// <summary>
    /// Casts the integer under FRIEND_RESULT straight to ePacketResult, so the friend service's
    /// numbers must match the enum values.
    /// </summary>
    private ePacketResult _ParseResult(JSONObject dicMessage)
    {
        int result = JSONDataStruct.GetDataInt(dicMessage, "FRIEND_RESULT");
        return (ePacketResult)result;
    }

    /// <summary>
    /// Same cast as _ParseResult, but reads the EMERGENCE_RESULT key.
    /// </summary>
    private ePacketResult _ParseEmergenceResult(JSONObject dicMessage)
    {
        int result = JSONDataStruct.GetDataInt(dicMessage, "EMERGENCE_RESULT");
        return (ePacketResult)result;
    }

    /// <summary>
    /// Same flow as the accept-all coroutine, except that the result is parsed before any wait and
    /// the reply goes out as FRIEND_ACCEPT_REQUEST.
    /// </summary>
    private System.Collections.IEnumerator _GameFriend_AcceptRequestCompleteCoroutine(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        var dicFriendInfo = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, requester);
        var arrUpdateData = JSONDataStruct.GetDataObject<JSONArray>(dicFriendInfo, BaseInstanceManager.UPDATE_DATA);

        var packetResult = _ParseResult(dicMessage);

        using (var tempList1 = RecycledObjectPool.GetContainer<List<string>>())
        {
            using (var tempList2 = RecycledObjectPool.GetContainer<List<RepresentInstance>>())
            {
                List<string> listFriend = (List<string>)tempList1;
                List<RepresentInstance> listRepresent = (List<RepresentInstance>)tempList2;

                listFriend.Clear();
                listRepresent.Clear();

                if (arrUpdateData != null)
                {
                    for (int i = 0; i < arrUpdateData.Count; i++)
                    {
                        var instanceData = arrUpdateData[i] as JSONObject;
                        if (instanceData == null)
                            continue;

                        var nickName = JSONDataStruct.GetDataString(instanceData, "NICKNAME");
                        if (string.IsNullOrEmpty(nickName))
                            continue;

                        var friendInfo = FriendInstanceData.ParseToInstance(instanceData);

                        listFriend.Add(nickName);

                        // 로그 생성
                        if (HavanaGlobal.SERVER_MODE && string.IsNullOrEmpty(nickName) == false)
                        {
                            ServerInterfaces.GameLogManager.AddSocialLog(DATA_BASE, eSocialLogType.FriendModified, eSocialLogStateFriend.FriendRequestAccept, nickName);
                        }
                    }
                }

                if (listFriend.Count > 0)
                    yield return ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(listFriend, listRepresent);

                DicBody.Clear();
                m_BodyMaker.SetPacketResult(DicBody, packetResult);
                ServerBodyMaker.SetFriendData(DicBody, dicFriendInfo, listRepresent);

                dicMessage.Dispose();

                m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_ACCEPT_REQUEST, DicBody);
            }
        }
    }

    /// <summary>
    /// The friend manager callback returns void, so the yielding work is handed to a coroutine on
    /// this MonoBehaviour.
    /// </summary>
    private void _GameFriend_AcceptRequestComplete(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        StartCoroutine(_GameFriend_AcceptRequestCompleteCoroutine(requester, messageType, dicMessage));
    }

    /// <summary>
    /// Handles a refusal with no represent lookup. It logs against TARGET_FRIEND from the top level
    /// of the message and sends the friend data with a null represent list.
    /// </summary>
    private void _RefuseRequestComplete(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        var dicFriendInfo = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, requester);

        var packetResult = _ParseResult(dicMessage);
        var TargetNickName = JSONDataStruct.GetDataString(dicMessage, "TARGET_FRIEND");

        if (HavanaGlobal.SERVER_MODE && string.IsNullOrEmpty(TargetNickName) == false)
        {
            ServerInterfaces.GameLogManager.AddSocialLog(DATA_BASE, eSocialLogType.FriendModified, eSocialLogStateFriend.FriendRequestRefuse, TargetNickName);
        }

        // DicBody is not cleared in this callback. It relies on _GameFriend_RefuseRequest having
        // cleared it before the request was sent.
        m_BodyMaker.SetPacketResult(DicBody, packetResult);
        m_BodyMaker.SetPacketResult(DicBody, packetResult);    //  중복임. 지우지마셈.
        ServerBodyMaker.SetFriendData(DicBody, dicFriendInfo, null);

        dicMessage.Dispose();

        m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_REFUSE_REQUEST, DicBody);
    }

    /// <summary>
    /// DicBody is cleared up front, so both the error reply and the later _RefuseRequestComplete
    /// start from an empty body.
    /// </summary>
    private bool _GameFriend_RefuseRequest(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();
        var TargetNickName = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        if (string.IsNullOrEmpty(TargetNickName))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        BaseManager<Client_FriendManager>.Instance.Send_RefuseRequest(DATA_BASE.NICK_NAME, TargetNickName, _RefuseRequestComplete);

        return false;
    }

    /// <summary>
    /// Same pattern as the accept handler. Returns true after an UNKNOWN_TARGET reply, or false
    /// once the request is handed to Client_FriendManager.
    /// </summary>
    private bool _GameFriend_SendRequest(eTCP_MessageType messageType, JSONNode recvBody)
    {
        var TargetNickName = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        if (string.IsNullOrEmpty(TargetNickName))
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET);

            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        BaseManager<Client_FriendManager>.Instance.Send_SendRequest(DATA_BASE.NICK_NAME, TargetNickName, _GameFriend_SendRequestComplete);

        return false;
    }

    private void _GameFriend_SendRequestComplete(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        StartCoroutine(_GameFriend_SendRequestCompleteCoroutine(requester, messageType, dicMessage));
    }

    /// <summary>
    /// Mirrors the accept coroutine, but logs each listed nickname as FriendRequest and replies as
    /// FRIEND_SEND_REQUEST.
    /// </summary>
    private System.Collections.IEnumerator _GameFriend_SendRequestCompleteCoroutine(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        var dicFriendInfo = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, requester);
        var arrUpdateData = JSONDataStruct.GetDataObject<JSONArray>(dicFriendInfo, BaseInstanceManager.UPDATE_DATA);

        var packetResult = _ParseResult(dicMessage);

        using (var tempList1 = RecycledObjectPool.GetContainer<List<string>>())
        {
            using (var tempList2 = RecycledObjectPool.GetContainer<List<RepresentInstance>>())
            {
                List<string> listFriend = (List<string>)tempList1;
                List<RepresentInstance> listRepresent = (List<RepresentInstance>)tempList2;

                listFriend.Clear();
                listRepresent.Clear();

                if (arrUpdateData != null)
                {
                    for (int i = 0; i < arrUpdateData.Count; i++)
                    {
                        var instanceData = arrUpdateData[i] as JSONObject;
                        if (instanceData == null)
                            continue;

                        var nickName = JSONDataStruct.GetDataString(instanceData, "NICKNAME");
                        if (string.IsNullOrEmpty(nickName))
                            continue;

                        var friendInfo = FriendInstanceData.ParseToInstance(instanceData);

                        listFriend.Add(nickName);

                        // 로그 생성
                        if (HavanaGlobal.SERVER_MODE && string.IsNullOrEmpty(nickName) == false)
                        {
                            ServerInterfaces.GameLogManager.AddSocialLog(DATA_BASE, eSocialLogType.FriendModified, eSocialLogStateFriend.FriendRequest, nickName);
                        }
                    }
                }

                if (listFriend.Count > 0)
                    yield return ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(listFriend, listRepresent);

                DicBody.Clear();
                m_BodyMaker.SetPacketResult(DicBody, packetResult);
                ServerBodyMaker.SetFriendData(DicBody, dicFriendInfo, listRepresent);

                dicMessage.Dispose();

                m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_SEND_REQUEST, DicBody);
            }
        }
    }

    /// <summary>
    /// Cancel counterpart of _RefuseRequestComplete. It logs FriendRequestCancel for TARGET_FRIEND
    /// and replies without represent info, relying on _GameFriend_CancelRequest having cleared
    /// DicBody.
    /// </summary>
    private void _CancelRequestComplete(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        var dicFriendInfo = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, requester);

        var packetResult = _ParseResult(dicMessage);
        var TargetNickName = JSONDataStruct.GetDataString(dicMessage, "TARGET_FRIEND");

        if (HavanaGlobal.SERVER_MODE && string.IsNullOrEmpty(TargetNickName) == false)
        {
            ServerInterfaces.GameLogManager.AddSocialLog(DATA_BASE, eSocialLogType.FriendModified, eSocialLogStateFriend.FriendRequestCancel, TargetNickName);
        }

        m_BodyMaker.SetPacketResult(DicBody, packetResult);
        ServerBodyMaker.SetFriendData(DicBody, dicFriendInfo, null);

        dicMessage.Dispose();

        m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_CANCEL_REQUEST, DicBody);
    }

    /// <summary>
    /// Clears DicBody first, then replies UNKNOWN_TARGET on an empty target or sends the cancel
    /// with _CancelRequestComplete as its callback.
    /// </summary>
    private bool _GameFriend_CancelRequest(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();
        var TargetNickName = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        if (string.IsNullOrEmpty(TargetNickName))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        BaseManager<Client_FriendManager>.Instance.Send_CancelRequest(DATA_BASE.NICK_NAME, TargetNickName, _CancelRequestComplete);

        return false;
    }

    /// <summary>
    /// Search runs in three steps: this check, a player-ID lookup in _GameFriend_SearchCoroutine,
    /// then the friend-service search whose callback loads the represent info.
    /// </summary>
    private bool _GameFriend_Search(eTCP_MessageType messageType, JSONNode recvBody)
    {
        var TargetNickName = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        if (string.IsNullOrEmpty(TargetNickName))
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        // The string comparison is exact and case-sensitive, so only the player's own nickname,
        // character for character, gives SELF_SEARCH.
        if (TargetNickName == DATA_BASE.User_Instance.NICKNAME)
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FRIEND_SELF_SEARCH);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        StartCoroutine(_GameFriend_SearchCoroutine(DATA_BASE.User_Instance.NICKNAME, TargetNickName));

        return false;
    }

    /// <summary>
    /// Asks the game server for the player ID that matches the target nickname. An empty or missing
    /// PLAYER_ID ends the search with UNKNOWN_TARGET.
    /// </summary>
    private System.Collections.IEnumerator _GameFriend_SearchCoroutine(string requester, string strTargetNickName)
    {
        var dicRequestBody = JSONDataStruct.MakeDictionary();
        dicRequestBody.Add("TARGET", strTargetNickName);

        RequestLobbyMessageBucket requestBucket = ServerInterfaces.GameServerManager.SendGetPlayerID(dicRequestBody);
        yield return requestBucket;

        // The received data is taken out of the bucket before the bucket is released.
        var dicObject = requestBucket.ReceivedMessageData;
        requestBucket.Release();

        var playerID = JSONDataStruct.GetDataString(dicObject, "PLAYER_ID");
        if (string.IsNullOrEmpty(playerID))
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_SEARCH, DicBody);

            yield break;
        }

        // The search is sent by player ID, not nickname. The result arrives in
        // _GameFriend_SearchComplete.
        BaseManager<Client_FriendManager>.Instance.Send_SearchFriend(requester, playerID, _GameFriend_SearchComplete);
    }

    /// <summary>
    /// Clears DicBody, then checks that the message holds a TARGET object whose MANAGER_DATA has a
    /// USER_UUID. A miss at either step replies UNKNOWN_TARGET.
    /// </summary>
    private void _GameFriend_SearchComplete(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        DicBody.Clear();

        var searchTargetObject = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, "TARGET");
        if (null == searchTargetObject)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_SEARCH, DicBody);

            return;
        }

        var jsonData = JSONDataStruct.GetDataObject<JSONObject>(searchTargetObject, BaseInstanceManager.MANAGER_DATA);
        // The USER_UUID value is what gets passed on to _SearchFriendCoroutine and used as the
        // represent-info key.
        var NickName = JSONDataStruct.GetDataString(jsonData, "USER_UUID");
        if (string.IsNullOrEmpty(NickName))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_SEARCH, DicBody);

            return;
        }

        dicMessage.Dispose();

        StartCoroutine(_SearchFriendCoroutine(NickName));
    }

    /// <summary>
    /// Loads the represent info into a fresh RepresentInstance and replies SUCCESSED with it as the
    /// friend instance.
    /// </summary>
    private System.Collections.IEnumerator _SearchFriendCoroutine(string strNickName)
    {
        RepresentInstance representInstance = new RepresentInstance();

        var coroutine = ServerInterfaces.RepresentInfoManager.GetRepresentInfo(strNickName, representInstance);
        yield return coroutine;

        // Nothing clears DicBody here. It relies on _GameFriend_SearchComplete having cleared it
        // before this coroutine started.
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetFriendInstance(DicBody, representInstance);

        m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_SEARCH, DicBody);
    }
    #endregion

    #region GameTutorial
    /// <summary>
    /// Saves the client's tutorial state and echoes back the stored TUTORIAL_SAVED_DATA, so the
    /// client gets the value as the user instance holds it after the update.
    /// </summary>
    private bool _Tutorial_State_Save(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        // TEMP_INTEGER_1 is stored as a JSONNode and turned into an int by SimpleJSON's explicit
        // conversion.
        var State = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);
        DATA_BASE.User_Instance.UpdateTutorialState(State);

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetUiTutorialState(DicBody, DATA_BASE.User_Instance.TUTORIAL_SAVED_DATA);

        m_TcpPublicHandler.Invoke(messageType, DicBody);

        return true;
    }
    #endregion

    #region StorageBox

    /// <summary>
    /// Returns false because the reply is sent later by _Refresh_PostBoxComplete, once the web
    /// gifts have been fetched.
    /// </summary>
    private bool _Refresh_PostBox(eTCP_MessageType messageType, JSONNode recvBody)
    {
        StartCoroutine(_Refresh_PostBox(_Refresh_PostBoxComplete));

        return false;
    }

    /// <summary>
    /// Turns one web gift into mailbox mail. It returns false for a null item or an unknown shop
    /// post template. A zero-quantity gift still returns true, so the caller deletes it from the
    /// web store without creating mail.
    /// </summary>
    private bool _AddNewWebGiftItem(WebGiftItem item)
    {
        if (null == item)
            return false;

        // The web message ID is used both as the send code for the mail and log and as the mail's
        // message ID.
        var sendCode = item.MessageId;
        var messageId = item.MessageId;
        var thumbnail = "Ui_All_Icon_Quest";
        // 보관기간 1주일
        var endTime = (System.DateTime.Now + new System.TimeSpan(7, 0, 0, 0)).Ticks;

        if (item.Quantity == 0)
        {
            //  보상갯수가 없다면 그냥 넘긴다.
        }
        else
        {
            int quantity = 0;
            // Convert.ToInt32 throws OverflowException when the quantity does not fit an int, and
            // the exception leaves the calling coroutine.
            quantity = System.Convert.ToInt32(item.Quantity);

            int code = 0;
            // An empty ItemCode gives code 0. Non-numeric text makes Convert.ToInt32 throw
            // FormatException.
            if (string.IsNullOrEmpty(item.ItemCode) == false)
                code = System.Convert.ToInt32(item.ItemCode);

            // A gift with an ItemName uses the shop post template of that name and is kept on the
            // web side if there is none. Without a name, a custom mail is built from the code and
            // quantity.
            if (string.IsNullOrEmpty(item.ItemName) == false)
            {
                PostTemplateData postTemplateData = BaseManager<PostTemplateManager>.Instance.GetShopPostTemplate(item.ItemName);
                if (null != postTemplateData)
                {
                    // Template mail is created with reason GiftItem, while the custom mail below
                    // uses PushEvent.
                    var result = DATA_BASE.PostBox_Instance.CreatePostBox(postTemplateData, DATA_BASE, ePostReasonType.GiftItem);
                    if (HavanaGlobal.SERVER_MODE)
                    {
                        ServerInterfaces.GameLogManager.AddMailLog(DATA_BASE, eMailLogType.PostCreate, sendCode, code, quantity);
                    }
                }
                else
                    return false;
            }
            else
            {
                //	우편함
                var postNo = HavanaGlobal.GenerateID();
                // Builds a custom mail with a freshly generated post number, the one-week expiry,
                // the quest icon thumbnail and the parsed code and quantity.
                PostBoxInstanceData postBoxData = DATA_BASE.PostBox_Instance.CreatePostBox(postNo
                    , endTime
                    , ePostBoxStringType.E_POST_BOX_STRING_CUSTOM
                    , ePostBoxStringType.E_POST_BOX_STRING_CUSTOM
                    , sendCode
                    , messageId
                    , thumbnail
                    , code
                    , quantity
                    , ePostReasonType.PushEvent);

                if (HavanaGlobal.SERVER_MODE)
                {
                    ServerInterfaces.GameLogManager.AddMailLog(DATA_BASE, eMailLogType.PostCreate, sendCode, code, quantity);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Fetches this player's web gifts, turns each into mail and deletes the accepted ones from the
    /// web store. It then applies the post box limit and calls completeFunc. For example, gifts
    /// {10: quantity 0}, {11: unknown template name} and {12: no name, quantity 5} give a delete
    /// list of [10, 12], and only gift 12 becomes mail.
    /// </summary>
    public System.Collections.IEnumerator _Refresh_PostBox(System.Action completeFunc)
    {
        // The using block disposes the request after the gift and delete steps, including on the
        // early yield break.
        using (var request = BaseManager<WebAPIManager>.Instance.GetRequest<WebPostGiftItemRequest>())
        {
            var playerID = DATA_BASE.AccountInfo.PlayerId;
            request.SetHeaderData(playerID);

            var webProcessCoroutine = BaseManager<WebAPIManager>.Instance.SendRequest(request);
            yield return webProcessCoroutine;

            var webResponse = request.GetResponse() as WebPostGiftItemRespone;
            // When there is no response, the coroutine calls completeFunc and exits without
            // applying the limit.
            if (null == webResponse)
            {
                if (null != completeFunc)
                    completeFunc();
                yield break;
            }

            List<long> giftIdList = new List<long>();
            // Only gifts for which _AddNewWebGiftItem returns true are queued for deletion. A gift
            // with an unknown template stays on the web side and is tried again on the next
            // refresh.
            foreach (var data in webResponse.giftList)
            {
                if (_AddNewWebGiftItem(data))
                {
                    giftIdList.Add(data.Id);
                }
            }

            // delete
            if (giftIdList.Count > 0)
            {
                // The delete is sent only when at least one gift was accepted. Its response is
                // awaited but not read.
                using (var deleteGiftReq = BaseManager<WebAPIManager>.Instance.GetRequest<WebPostGiftItemDeleteRequest>())
                {
                    deleteGiftReq.SetBodyData(giftIdList);

                    var deleteGiftProcessCoroutine = BaseManager<WebAPIManager>.Instance.SendRequest(deleteGiftReq);
                    yield return deleteGiftProcessCoroutine;
                }
            }
        }

        // The limit runs after all new mail has been added, so it sees the full post box.
        DATA_BASE.PostBox_Instance.ApplyPostboxLimit();

        if (null != completeFunc)
            completeFunc();
    }

    /// <summary>
    /// Completion for the post box refresh. It replies POSTBOX_REFRESH with a changed-post-box
    /// flag, then resets the packet sequence and the current message type before DATA_BASE.Save().
    /// </summary>
    private void _Refresh_PostBoxComplete()
    {
        DicBody.Clear();
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangePostBox(DicBody, true);

        m_TcpPublicHandler.Invoke(eTCP_MessageType.POSTBOX_REFRESH, DicBody);

        // These are set after the reply has been sent and before Save is called.
        m_CurrProcessPacketSequence = 0;
        m_DataBase.CurrentProcessMessageType = eTCP_MessageType.POSTBOX_REFRESH;

        DATA_BASE.Save();
    }

    private System.Collections.IEnumerator _CheckPostBox(string playerID, System.Action CompleteFunc)
    {
        if (string.IsNullOrEmpty(playerID))
            yield break;
    }
    #endregion

    #region LobbyState
    /// <summary>
    /// Reuses the post box refresh coroutine, but the reply is the fuller LOBBY_REFRESH body built
    /// in _Refresh_LobbyStateComplete.
    /// </summary>
    private bool _Refresh_LobbyState(eTCP_MessageType messageType, JSONNode recvBody)
    {
        StartCoroutine(_Refresh_PostBox(_Refresh_LobbyStateComplete));

        return false;
    }

    /// <summary>
    /// Adds the attendance update, hot-time key and shop refresh to the post box flag.
    /// UpdateAttendances runs before the body is sent, and the packet state is reset afterwards,
    /// before the save.
    /// </summary>
    private void _Refresh_LobbyStateComplete()
    {
        DicBody.Clear();
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

        UpdateAttendances(true);   // @note: 출석체크 강제 적용

        m_BodyMaker.SetChangePostBox(DicBody, true);
        m_BodyMaker.SetHotTimeKey(DicBody);
        m_BodyMaker.SetRefreshShopInstance(DicBody);
        m_TcpPublicHandler.Invoke(eTCP_MessageType.LOBBY_REFRESH, DicBody);

        m_CurrProcessPacketSequence = 0;
        m_DataBase.CurrentProcessMessageType = eTCP_MessageType.LOBBY_REFRESH;

        DATA_BASE.Save();
    }
    #endregion

    #region Announce
    /// <summary>
    /// Builds the announcement in its own dictionary rather than DicBody, so replies in progress
    /// are not touched. It sends the announcement as text to the chat server only in server mode
    /// and always disposes it.
    /// </summary>
    private void _AnnounceItemRankUp(UserInfoInstance userInfo, ItemInstanceInfo targetItem)
    {
        if (null == userInfo || null == targetItem)
            return;

        var recvBody = JSONDataStruct.MakeDictionary();

        m_BodyMaker.SetAnnounceItemInfo(recvBody, userInfo.PLAYER_ID, userInfo.VIEW_NICKNAME, targetItem, eAnnounceType.ANNOUNCE_TYPE_ITEM_RANKUP);

        if (HavanaGlobal.SERVER_MODE)
        {
            // The guild name comes from DATA_BASE's represent info, not from userInfo.
            ServerInterfaces.GameServerManager.SendMessageToChatServer(userInfo.PLAYER_ID,
                userInfo.VIEW_NICKNAME,
                DATA_BASE.RepresentInfo_Instance.GuildName,
                eChatMessageType.TYPE_CHAT_INGAME_EVENT_MESSAGE,
                recvBody.ToString());
        }

        recvBody.Dispose();
    }

    /// <summary>
    /// Same as _AnnounceItemRankUp, with the ITEM_SUMMON announce type.
    /// </summary>
    private void _AnnounceItemSummon(UserInfoInstance userInfo, ItemInstanceInfo targetItem)
    {
        if (null == userInfo || null == targetItem)
            return;

        var recvBody = JSONDataStruct.MakeDictionary();

        m_BodyMaker.SetAnnounceItemInfo(recvBody, userInfo.PLAYER_ID, userInfo.VIEW_NICKNAME, targetItem, eAnnounceType.ANNOUNCE_TYPE_ITEM_SUMMON);

        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GameServerManager.SendMessageToChatServer(userInfo.PLAYER_ID,
                userInfo.VIEW_NICKNAME,
                DATA_BASE.RepresentInfo_Instance.GuildName,
                eChatMessageType.TYPE_CHAT_INGAME_EVENT_MESSAGE,
                recvBody.ToString());
        }

        recvBody.Dispose();
    }

    /// <summary>
    /// Same as _AnnounceItemRankUp, with the ITEM_ENHANCE announce type.
    /// </summary>
    private void _AnnounceItemEnhanced(UserInfoInstance userInfo, ItemInstanceInfo targetItem)
    {
        if (null == userInfo || null == targetItem)
            return;

        var recvBody = JSONDataStruct.MakeDictionary();

        m_BodyMaker.SetAnnounceItemInfo(recvBody, userInfo.PLAYER_ID, userInfo.VIEW_NICKNAME, targetItem, eAnnounceType.ANNOUNCE_TYPE_ITEM_ENHANCE);

        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GameServerManager.SendMessageToChatServer(userInfo.PLAYER_ID,
                userInfo.VIEW_NICKNAME,
                DATA_BASE.RepresentInfo_Instance.GuildName,
                eChatMessageType.TYPE_CHAT_INGAME_EVENT_MESSAGE,
                recvBody.ToString());
        }

        recvBody.Dispose();
    }

    /// <summary>
    /// Character announcements go through SendAnnounceMessage with the JSON object itself, rather
    /// than a chat-server string as the item announcements do.
    /// </summary>
    private void _AnnounceMasterRankUp(UserInfoInstance userInfo, CharacterInstanceData targetChar)
    {
        if (null == userInfo || null == targetChar)
            return;

        var recvBody = JSONDataStruct.MakeDictionary();

        m_BodyMaker.SetAccounceCharacterInfo(recvBody, userInfo.PLAYER_ID, userInfo.VIEW_NICKNAME, targetChar, eAnnounceType.ANNOUNCE_TYPE_MASTER_EVOLUTION);

        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GameServerManager.SendAnnounceMessage(userInfo.PLAYER_ID, recvBody);
        }

        recvBody.Dispose();
    }

    /// <summary>
    /// Same as _AnnounceMasterRankUp, with the MASTER_AWAKENING announce type.
    /// </summary>
    private void _AnnounceMasterAwakening(UserInfoInstance userInfo, CharacterInstanceData targetChar)
    {
        if (null == userInfo || null == targetChar)
            return;

        var recvBody = JSONDataStruct.MakeDictionary();

        m_BodyMaker.SetAccounceCharacterInfo(recvBody, userInfo.PLAYER_ID, userInfo.VIEW_NICKNAME, targetChar, eAnnounceType.ANNOUNCE_TYPE_MASTER_AWAKENING);

        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GameServerManager.SendAnnounceMessage(userInfo.PLAYER_ID, recvBody);
        }

        recvBody.Dispose();
    }
    #endregion

    #region KAKAO FRIEND

    /// <summary>
    /// Returns false only for a different message type. Otherwise it returns true without replying
    /// through m_TcpPublicHandler, and loads the invitation data only in server mode.
    /// </summary>
    public bool KakaoFriendInvitationUpdate( eTCP_MessageType messageType, JSONNode node)
    {
        if (messageType != eTCP_MessageType.KAKAO_INVITATION_UPDATE)
            return false;

        if (HavanaGlobal.SERVER_MODE)
            ServerInterfaces.KakaoFriendProcessor.LoadKakaoFriendsInvitation(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, node);

        return true;
    }

    public bool KakaoFriendInvite(eTCP_MessageType messageType, JSONNode node)
    {
        if (messageType != eTCP_MessageType.KAKAO_INVITATION_SUCCESSED)
            return false;

        // The field is read from the node by the name of TEMP_STRING_1, unlike the m_DataSet
        // reads used elsewhere.
        var playerId = JSONDataStruct.GetDataString(node, ePacket_BodyType_Client.TEMP_STRING_1.ToString("F"));

        // No empty check is made here, so whatever GetDataString returns is passed to
        // InviteFriend.
        if (HavanaGlobal.SERVER_MODE)
            ServerInterfaces.KakaoFriendProcessor.InviteFriend(DATA_BASE, playerId);

        return true;
    }
    #endregion

    #region Market Review
    /// <summary>
    /// Stores whether the review popup for visitKey is usable and echoes the key and flag back. An
    /// empty key gives INVALID_MARKETREVIEW_KEY with no change.
    /// </summary>
    private bool _MarketReviewVisitUpdate(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        var visitKey = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        var boolUse = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_BOOL_1) as JSONBool;
        // A missing or non-JSONBool TEMP_BOOL_1 counts as false. For example, key "x" with no bool
        // calls SetReviewUsable("x", false).
        bool isUsable = false; if (boolUse != null) { isUsable = (bool)boolUse; }

        if (string.IsNullOrEmpty(visitKey))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_MARKETREVIEW_KEY);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        m_DataBase.Operate_Manager.marketReviewManager.SetReviewUsable(visitKey, isUsable);

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetMarketReviewPopupUsed(DicBody, visitKey, isUsable);

        m_TcpPublicHandler.Invoke(messageType, DicBody);

        return true;
    }

    /// <summary>
    /// Like the other handlers, DicBody is cleared first.
    /// </summary>
    private bool _MarketReviewVisitApply(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();
        // Marks the review popup as visited, and the reply always carries the visit flag as true.
        m_DataBase.Operate_Manager.marketReviewManager.SetVisitReviewPopup();

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetMarketReviewPopupVisit(DicBody, true);

        m_TcpPublicHandler.Invoke(messageType, DicBody);

        return true;
    }
    #endregion

    /// <summary>
    /// Wraps KakaoGameProcessor.processCoupon so callers can yield on it. completefunc, null by
    /// default, is passed through unchanged.
    /// </summary>
    public System.Collections.IEnumerator _CheckAndProcessCoupon(string strCouponCode, CouponeCompleteCallback completefunc = null)
    {
        yield return KakaoGameProcessor.processCoupon(strCouponCode, m_DataBase, completefunc);
    }
}
