/*
 * Handles a set of client requests in the virtual server: claiming a mission's current reward,
 * changing the represented character, granting attendance rewards by post, and friend actions such
 * as refresh, recommendations, single and bulk gifts, deletion and accept-all. Each handler fills
 * the shared DicBody through m_BodyMaker with a result code and change flags, then passes it to
 * m_TcpPublicHandler under a message type. Handlers that answer at once return true. Friend
 * handlers instead send a request through Client_FriendManager, return false, and reply later from
 * the callback. Most callbacks start a coroutine that waits for represent info on the listed
 * nicknames before filling the reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uLink;
using SimpleJSON;
using System.Linq;

public partial class VirtualServerManager : UnityEngine.MonoBehaviour
{
    #region 미션

    /// <summary>
    /// Checks run in a fixed order: the mission exists, its template exists, it is not already
    /// complete, its current step is done, the selected character exists, the reward package
    /// resolves, and the inventory has room. The first failed check writes its result code, replies
    /// and returns true. Only after every check passes are rewards split between immediate items
    /// and postbox items, granted, logged and followed by a level increase.
    /// </summary>
    bool _MissionRecv(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // DicBody is shared by every handler, so it is emptied first to keep an earlier reply's
        // fields out of this one.
        DicBody.Clear();

        string missionID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.MISSION_INFO) as string;
        MissionInstanceData missionData = DATA_BASE.Mission_Instance.GetMission(missionID);

        if (missionData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_MISSION);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
        MissionTemplateData templateData = missionData.GetMissionTemplateData();
        if (templateData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_MISSION);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // A mission already flagged COMPLETE replies success with no reward fields and no level
        // change. A repeated claim therefore grants nothing.
        if (missionData.COMPLETE == 1)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
        if (!missionData.IsCurrentComplete())
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MISSION);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
        CharacterInstanceData selectedSoldierData = DATA_BASE.Character_Instance.GetCharacterData(DATA_BASE.User_Instance.SelectTreeIndex);
        if (selectedSoldierData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
        string packageID = missionData.GetCurrentPackage();
        int packageCount = missionData.GetCurrentPackageCount();

        // The reward is resolved from the current step's package ID and count. The filter array
        // holds 0 and the selected character's TYPE_CLASS value, which makes the selected
        // character a precondition for any reward.
        List<ItemPackageInstance> getPackageList = BaseManager<ItemPackageManager>.Instance.GetPackageItem(packageID, new int[] { 0, selectedSoldierData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS) }, packageCount, false, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM, null);
        if (getPackageList == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM_PACKAGE);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
        // Capacity is checked only for items that go straight to the inventory. Postbox items are
        // skipped because they do not take slots here. Items with no template are not counted.
        bool hasEnoughSlot = true;
        using (var tempRestrictInfo = RecycledObjectPool.GetContainer<Dictionary<eItemRestrictCategory, int>>())
        {
            Dictionary<eItemRestrictCategory, int> restrictInfo = tempRestrictInfo;
            foreach (ItemPackageInstance key in getPackageList)
            {
                if (key.RECEIVE_TYPE != eItemReceiveType.E_ITEM_RECEIVE_TYPE_POSTBOX)
                {
                    BaseItemTemplate itemTemp = BaseManager<ItemManager>.Instance.GetItemTemplate(key.DATA_ID_INT);
                    if (itemTemp != null)
                    {
                        int category_count = 0;
                        // TryGetValue leaves category_count at 0 for a new category, so the first
                        // item starts the sum. For example, counts 3 and 2 in one category give 5,
                        // and a remaining-slot value of 4 for that category fails the check.
                        restrictInfo.TryGetValue(itemTemp.RestrictCategory, out category_count);
                        restrictInfo[itemTemp.RestrictCategory] = category_count + key.COUNT;
                    }
                }
            }
            // The loop stops at the first category that is short, and the whole claim is refused
            // with NOT_ENOUGH_ITEM_SLOT.
            foreach (KeyValuePair<eItemRestrictCategory, int> key in restrictInfo)
            {
                if (m_DataBase.Item_Instance.GetRemainSlot(key.Key) < key.Value)
                {
                    hasEnoughSlot = false;
                    break;
                }
            }
        }
        if (!hasEnoughSlot)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        using (var tempSaveProvideList = RecycledObjectPool.GetContainer<List<ItemPackageInstance>>())
        {
            List<ItemPackageInstance> saveProvideList = tempSaveProvideList;
            // Postbox items are copied out first and then removed from getPackageList, so the two
            // grant calls below get disjoint lists and no item is given twice.
            foreach (ItemPackageInstance key in getPackageList)
            {
                if (key.RECEIVE_TYPE == eItemReceiveType.E_ITEM_RECEIVE_TYPE_POSTBOX)
                {
                    saveProvideList.Add(key);
                }
            }

            // The postbox title, description and icon stay empty when no step data exists for the
            // current LEVEL. The lookup must run before IncreaseLevel, which changes LEVEL.
            string postBoxTitile = string.Empty;
            string postBoxDesc = string.Empty;
            string postBoxIcon = string.Empty;

            stMissionData temp = stMissionData.Empty;
            if (missionData.MISSION_DATA.GetMissionData(missionData.LEVEL, ref temp) == true)
            {
                postBoxTitile = BaseManager<StringTable>.Instance.GetString(temp.m_RewardTitle);
                postBoxDesc = BaseManager<StringTable>.Instance.GetString(temp.m_RewardDesc);
                postBoxIcon = BaseManager<StringTable>.Instance.GetString(temp.m_IconName);
            }

            foreach (var key in saveProvideList)
            {
                // 만일 보상을 우편함으로만 받게된다면 여기서 이미 우편함에 들어가있어서 보내줄 필요가 없어짐.
                // 어차피 보상 수령 처리는 이미 우편함을 통해서만 들어가는 형태가 되므로.
                getPackageList.Remove(key);
            }

            if (HavanaGlobal.SERVER_MODE)
            {
                ServerInterfaces.GameLogManager.AddQuestLog(DATA_BASE, eQuestLogType.Complete, missionData, string.Empty);
            }

            MissionInfo type = BaseManager<MissionTemplateManager>.Instance.GetMissionInfo(missionData.INFO_TYPE);
            // Free missions log as A_QUEST with sub reason 0 and a post reason derived from the
            // mission info type. Other missions log as A_BUY_WEALTH with sub reason 4 and post as
            // PackageShop. The immediate grant always passes ePostReasonType.None.
            bool isFreeMission = type.IS_FREE_MISSION;
            SydeRex_Log_WriteCnRLog.eAddReason reason = SydeRex_Log_WriteCnRLog.eAddReason.A_QUEST;
            int subReason = 0;
            ePostReasonType postReason = PostBoxInstanceData.GetPostReason((eMissionInfoType)missionData.INFO_TYPE);

            if (isFreeMission == false)
            {
                reason = SydeRex_Log_WriteCnRLog.eAddReason.A_BUY_WEALTH;
                subReason = 4;
                postReason = ePostReasonType.PackageShop;
            }

            JSONObject getPackageItemObject = _GetItemPackageProcess(getPackageList, true, false, string.Empty, string.Empty, string.Empty, reason, subReason, ePostReasonType.None, null, false);       // 즉시 받는 보상
            JSONObject providePackageItemObject = _GetItemPackageProcess(saveProvideList, false, false, postBoxTitile, postBoxDesc, postBoxIcon, reason, subReason, postReason, null, false);          // 우편함으로 보내진 보상


            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
            m_BodyMaker.SetMissionImmediatelyReciveReward(DicBody, getPackageItemObject);
            m_BodyMaker.SetMissionSendPostBoxReceiveReward(DicBody, providePackageItemObject);

            // The level rises only after both grants are built, because the package and post text
            // were read for the current level. If the info type's repeat type is 1 and the
            // increase leaves COMPLETE at 1, the mission is cleared, presumably so it can be
            // claimed again.
            missionData.IncreaseLevel(DATA_BASE);
            if (BaseManager<MissionTemplateManager>.Instance.GetRepeatType(missionData.INFO_TYPE) == 1 && missionData.COMPLETE == 1)
            {
                missionData.ClearMission();
            }

            // 미션 달성 조건 체크
            m_DataBase.Mission_Instance.ApplyMissionComplete(m_DataBase.User_Instance.SelectTreeIndex, missionData.INFO_TYPE, (int)templateData.MISSION_TYPE, (int)templateData.MISSION_SUB_TYPE, missionData.MISSION_DATA_ID, 1/*num*/, DATA_BASE);

            // These flags tell the client which parts of its state to refresh: missions, items and
            // the postbox.
            m_BodyMaker.SetChangeMission(DicBody, true);
            m_BodyMaker.SetChangeItem(DicBody, true);
            m_BodyMaker.SetSelfUserInfo(DicBody, false);
            m_BodyMaker.SetChangePostBox(DicBody, true);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
        }
        return true;
    }

    #endregion

    #region 대표 캐릭터

    /// <summary>
    /// The slot and value come from the two temporary integer fields, cast through JSONNode.
    /// SetRepresentInfo decides whether they are valid. On success RepresentFresh is raised, and
    /// the reply carries the user's own info.
    /// </summary>
    bool _ChangerRepresentor(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        int representSlot = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);
        int representValue = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_2) as JSONNode);
        if (m_DataBase.User_Instance.SetRepresentInfo(representSlot, representValue))
        {
            m_DataBase.RepresentFresh = true;
        }
        else
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            // The reply always uses USER_CHANGE_REPRESENT_CHARACTER, whatever messageType the
            // request arrived under.
            m_TcpPublicHandler.Invoke(eTCP_MessageType.USER_CHANGE_REPRESENT_CHARACTER, DicBody);
            return true;
        }

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetSelfUserInfo(DicBody, false);
        m_TcpPublicHandler.Invoke(eTCP_MessageType.USER_CHANGE_REPRESENT_CHARACTER, DicBody);
        return true;
    }

    #endregion

    #region 출석 체크

    /// <summary>
    /// Sends no reply of its own; it only creates postbox entries for a login reward. A null
    /// instance, a missing period entry or a missing post template ends the method quietly with
    /// nothing granted.
    /// </summary>
    void _AttendanceCheck(LogInReward_Instance logInst)
    {
        if (logInst == null)
            return;

        ePostReasonType postforAttReason = ePostReasonType.Attendance;

        // Attendance that is not free posts under Attendance_P, so paid and free rewards carry
        // different post reasons.
        if (logInst.TEMPLATE.IS_FREE_ATTENDANCE == false)
            postforAttReason = ePostReasonType.Attendance_P;

        // 출석시간에 받을 수 있는 보상은 하나임
        PostTemplateData postTemplateData = null;
        // Non-cycle rewards look up the post template by the reward type's enum name and the
        // acquire count as text, for example a count of 3 becomes "3". Cycle rewards swap the enum
        // name for the period's RewardListKey and keep the same count key.
        if (logInst.TEMPLATE.EXPIRE_TYPE != eLoginExpireType.CYCLE)
        {
            postTemplateData = BaseManager<PostTemplateManager>.Instance.GetLoginRewardPostTemplate(logInst.REWARD_TYPE.ToString(), logInst.ACQUIRE_COUNT.ToString());
        }
        else
        {
            LoginRewardInfo_Period periodInfo = LoginRewardInfoProvider_Server.GetPeriodInfo(logInst.PERIOD_KEY);
            if (periodInfo == null)
            {
                return;
            }
            postTemplateData = BaseManager<PostTemplateManager>.Instance.GetLoginRewardPostTemplate(periodInfo.RewardListKey, logInst.ACQUIRE_COUNT.ToString());
        }

        if (postTemplateData == null)
        {
            return;
        }

        PostBoxInstanceData[] postBoxInfo = DATA_BASE.PostBox_Instance.CreatePostBox(postTemplateData, DATA_BASE, postforAttReason);

        // 로그
        if (HavanaGlobal.SERVER_MODE && postBoxInfo != null)
        {
            // CreatePostBox can return several entries, and each non-null one gets its own mail
            // log in server mode.
            for (int i = 0; i < postBoxInfo.Length; i++)
            {
                PostBoxInstanceData postInfo = postBoxInfo[i];
                if (postInfo == null)
                {
                    continue;
                }
                ServerInterfaces.GameLogManager.AddMailLog(DATA_BASE, eMailLogType.PostCreate, postInfo.TITLE, postInfo.ITEM_TID, postInfo.ITEM_COUNT, string.Empty, string.Empty);
            }
        }

        // Only the monthly reward type also feeds one unit of progress into the etc-join mission
        // condition for the selected character.
        if (logInst.REWARD_TYPE == eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY)
            m_DataBase.Mission_Instance.ApplyEtcJoin(m_DataBase.User_Instance.SelectTreeIndex, 1, DATA_BASE);
    }

    #endregion

    #region 친구 관리
    /// <summary>
    /// Asks the friend service for this user's friend list and returns false. The reply is sent
    /// later from _RefreshGameFriend.
    /// </summary>
    bool _GameFriend_Refresh(eTCP_MessageType messageType, JSONNode recvBody)
    {
        BaseManager<Client_FriendManager>.Instance.Send_GetUserFriend(m_DataBase.User_Instance.NICKNAME, true, _RefreshGameFriend);
        return false;
    }
    /// <summary>
    /// The work runs as a coroutine because the represent-info lookup has to be yielded on.
    /// </summary>
    private void _RefreshGameFriend(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        StartCoroutine(_RefreshGameFriendCoroutine(requester, messageType, dicMessage));
    }
    /// <summary>
    /// The requester's own entry is read from the message, and its UPDATE_DATA array supplies the
    /// friend nicknames. The reply uses that entry plus the represent info gathered for those
    /// names.
    /// </summary>
    private IEnumerator _RefreshGameFriendCoroutine(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        JSONObject dicFriendInfo = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, requester);
        JSONArray arrUpdateData = JSONDataStruct.GetDataObject<JSONArray>(dicFriendInfo, BaseInstanceManager.UPDATE_DATA);

        // Both lists come from the recycled pool and go back when the using block ends, including
        // after the yield inside it. They are cleared first so they start empty whatever the pool
        // hands back.
        using (var tempList1 = RecycledObjectPool.GetContainer<List<string>>())
        using (var tempList2 = RecycledObjectPool.GetContainer<List<RepresentInstance>>())
        {
            List<string> listFriend = tempList1;
            List<RepresentInstance> listRepresent = tempList2;

            listFriend.Clear();
            listRepresent.Clear();

            if (arrUpdateData != null)
            {
                for (int i = 0; i < arrUpdateData.Count; i++)
                {
                    JSONObject dicFriend = arrUpdateData[i] as JSONObject;
                    // Entries that are not objects, or that have no nickname, are skipped, so only
                    // named friends reach the represent lookup.
                    if (dicFriend == null)
                    {
                        continue;
                    }
                    string strNickname = JSONDataStruct.GetDataString(dicFriend, "NICKNAME");
                    if(string.IsNullOrEmpty(strNickname) == true)
                    {
                        continue;
                    }
                    FriendInstanceData Data = FriendInstanceData.ParseToInstance(dicFriend);

                    listFriend.Add(strNickname);
                }
            }

            // With no friends the lookup is skipped and listRepresent stays empty, so the reply
            // still goes out without waiting.
            if (listFriend.Count > 0)
            {
                Coroutine co = ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(listFriend, listRepresent);
                yield return co;
            }

            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
            ServerBodyMaker.SetFriendData(DicBody, dicFriendInfo, listRepresent);

            // The message is disposed only after SetFriendData has read dicFriendInfo, which was
            // taken from it.
            dicMessage.Dispose();
            m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_REFRESH, DicBody);
        }
    }

    /// <summary>
    /// Requests recommended users for this nickname and returns false; _RefreshRecommendList
    /// replies later.
    /// </summary>
    bool _GameFriend_RefreshRecommendedList(eTCP_MessageType messageType, JSONNode recvBody)
    {
        BaseManager<Client_FriendManager>.Instance.Send_RecommendList(DATA_BASE.User_Instance.NICKNAME, _RefreshRecommendList);
        return false;
    }

    private void _RefreshRecommendList(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        StartCoroutine(_RefreshRecommendListCoroutine(requester, messageType, dicMessage));
    }

    /// <summary>
    /// The RECOMMEND array is turned into nickname strings, and represent info is fetched for them.
    /// The result code comes from _ParseResult on the service's message, not a fixed success.
    /// </summary>
    private IEnumerator _RefreshRecommendListCoroutine(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        JSONArray arrRecommend = JSONDataStruct.GetDataObject<JSONArray>(dicMessage, "RECOMMEND");

        using (var tempList1 = RecycledObjectPool.GetContainer<List<string>>())
        using (var tempList2 = RecycledObjectPool.GetContainer<List<RepresentInstance>>())
        {
            List<string> listRecommend = tempList1;
            List<RepresentInstance> listRepresent = tempList2;

            listRecommend.Clear();
            listRepresent.Clear();

            JSONDataStruct.JSONToListString(arrRecommend, listRecommend);

            // Unlike the friend refresh, this lookup runs even when the list is empty.
            Coroutine co = ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(listRecommend, listRepresent);
            yield return co;

            m_BodyMaker.SetPacketResult(DicBody, _ParseResult(dicMessage));
            m_BodyMaker.SetFriendRecommendedList(DicBody, listRepresent);

            dicMessage.Dispose();
            m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_REFRESH_RECOMMENDED, DicBody);
        }
    }

    /// <summary>
    /// Grants the sender's reward for a bulk gift, notifies and logs the targets in server mode,
    /// then rebuilds the friend list reply as in the refresh.
    /// </summary>
    private IEnumerator _GameFriendGiftAllCompleteCoroutine(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        JSONObject dicFriendInfo = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, requester);
        JSONArray arrUpdateData = JSONDataStruct.GetDataObject<JSONArray>(dicFriendInfo, BaseInstanceManager.UPDATE_DATA);

        JSONArray arrGiftTarget = JSONDataStruct.GetDataObject<JSONArray>(dicMessage, "GIFT_TARGET");
        int nSendUserCount = 0;

        // A missing or empty GIFT_TARGET array grants nothing, and the reply reports 0 users and 0
        // reward.
        if (arrGiftTarget != null && arrGiftTarget.Count > 0)
        {
            // 대상자에게 보상 지급 처리.
            nSendUserCount = arrGiftTarget.Count;
            // The reward scales with the number of targets. If REWARD_SEND_GIFT were 10 and there
            // were 3 targets, 30 units of REWARD_TID would be added, matching the total reported
            // in the reply.
            int nRewardCount = FriendSettings.REWARD_SEND_GIFT * arrGiftTarget.Count;

            using (var tempList3 = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
            {
                BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(FriendSettings.REWARD_TID);
                List<ItemInstanceInfo> itemList = tempList3;
                m_DataBase.Item_Instance.AddItem(template, nRewardCount, itemList);
                WriteCnRAddLog(template, nRewardCount, SydeRex_Log_WriteCnRLog.eAddReason.A_FRIEND, 1);
                // Every item instance produced by AddItem is fed into the item-collection mission
                // condition with its own count and enhance levels.
                foreach (ItemInstanceInfo item in itemList)
                {
                    m_DataBase.Mission_Instance.ApplyItemCollection(m_DataBase.User_Instance.SelectTreeIndex, item.Template.ItemTemplateID, (int)item.Template.ItemType, (int)item.Template.ItemSubType, item.Template.ItemRank, item.ITEM_ENHANCE_LEVEL, item.ITEM_EX_ENHANCE_LEVEL, item.Count, m_DataBase);
                }
            }

            if (HavanaGlobal.SERVER_MODE)
            {
                JSONObject paramAll = JSONDataStruct.MakeDictionary();
                paramAll.Add("GIFT_TARGET", arrGiftTarget);
                // The whole target array goes to the game server in one message, while the social
                // log gets one entry per target.
                ServerInterfaces.GameServerManager.SendFriendGiftMessage(paramAll);
                for (int k = 0; k < arrGiftTarget.Count; k++)
                {
                    ServerInterfaces.GameLogManager.AddSocialLog(m_DataBase, eSocialLogType.FriendSendGift, eSocialLogStateFriend.None, (string)arrGiftTarget[k], string.Empty);
                }
            }
        }

        using (var tempList1 = RecycledObjectPool.GetContainer<List<string>>())
        using (var tempList2 = RecycledObjectPool.GetContainer<List<RepresentInstance>>())
        {
            List<string> listFriend = tempList1;
            List<RepresentInstance> listRepresent = tempList2;

            listFriend.Clear();
            listRepresent.Clear();

            if (arrUpdateData != null)
            {
                for (int i = 0; i < arrUpdateData.Count; i++)
                {
                    JSONObject dicFriend = arrUpdateData[i] as JSONObject;
                    if (dicFriend == null)
                    {
                        continue;
                    }
                    string strNickname = JSONDataStruct.GetDataString(dicFriend, "NICKNAME");
                    if (string.IsNullOrEmpty(strNickname) == true)
                    {
                        continue;
                    }

                    FriendInstanceData instData = FriendInstanceData.ParseToInstance(dicFriend);

                    listFriend.Add(strNickname);
                }
            }

            if (listFriend.Count > 0)
            {
                Coroutine co = ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(listFriend, listRepresent);
                yield return co;
            }

            // DicBody is cleared again after the yield because the shared buffer may have been
            // filled by other handlers while this coroutine waited.
            DicBody.Clear();

            m_BodyMaker.SetPacketResult(DicBody, _ParseResult(dicMessage));
            ServerBodyMaker.SetFriendData(DicBody, dicFriendInfo, listRepresent);
            m_BodyMaker.SetChangeItem(DicBody, true);
            m_BodyMaker.SetChangeMission(DicBody, true);
            m_BodyMaker.SetFriendSendGiftAllReward(DicBody, nSendUserCount, nSendUserCount * FriendSettings.REWARD_SEND_GIFT);

            dicMessage.Dispose();
            m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_SEND_GIFT_ALL, DicBody);
        }
    }

    private void _GameFriendGiftAllComplete(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        StartCoroutine(_GameFriendGiftAllCompleteCoroutine(requester, messageType, dicMessage));
    }

    /// <summary>
    /// Clears DicBody, asks the friend service to gift all eligible friends, and returns false.
    /// _GameFriendGiftAllComplete replies later.
    /// </summary>
    bool _GameFriend_SendGiftAll(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();
        BaseManager<Client_FriendManager>.Instance.Send_GiftSendAll(DATA_BASE.User_Instance.NICKNAME, _GameFriendGiftAllComplete);
        return false;
    }

    /// <summary>
    /// Mirrors the bulk gift for a single GIFT_TARGET nickname and grants REWARD_SEND_GIFT once. An
    /// empty target grants nothing but still sends the friend data reply.
    /// </summary>
    private IEnumerator _GameFriendGiftCompleteCoroutine(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        JSONObject dicFriendInfo = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, requester);
        JSONArray arrUpdateData = JSONDataStruct.GetDataObject<JSONArray>(dicFriendInfo, BaseInstanceManager.UPDATE_DATA);

        string strGiftTarget = JSONDataStruct.GetDataString(dicMessage, "GIFT_TARGET");
        if (string.IsNullOrEmpty(strGiftTarget) == false)
        {
            using (var tempList4 = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
            {
                BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(FriendSettings.REWARD_TID);
                List<ItemInstanceInfo> itemList = tempList4;
                m_DataBase.Item_Instance.AddItem(template, FriendSettings.REWARD_SEND_GIFT, itemList);
                WriteCnRAddLog(template, FriendSettings.REWARD_SEND_GIFT, SydeRex_Log_WriteCnRLog.eAddReason.A_FRIEND, 1);
                foreach (ItemInstanceInfo item in itemList)
                {
                    m_DataBase.Mission_Instance.ApplyItemCollection(m_DataBase.User_Instance.SelectTreeIndex, item.Template.ItemTemplateID, (int)item.Template.ItemType, (int)item.Template.ItemSubType, item.Template.ItemRank, item.ITEM_ENHANCE_LEVEL, item.ITEM_EX_ENHANCE_LEVEL, item.Count, m_DataBase);
                }
            }

            if (HavanaGlobal.SERVER_MODE)
            {
                JSONObject param = JSONDataStruct.MakeDictionary();
                // The single target is wrapped in a one-element array, so SendFriendGiftMessage
                // receives the same GIFT_TARGET shape as the bulk gift.
                JSONArray arrTemp = JSONDataStruct.MakeArray();
                arrTemp.Add(strGiftTarget);

                param.Add("GIFT_TARGET", arrTemp);
                ServerInterfaces.GameServerManager.SendFriendGiftMessage(param);
                ServerInterfaces.GameLogManager.AddSocialLog(m_DataBase, eSocialLogType.FriendSendGift, eSocialLogStateFriend.None, strGiftTarget, string.Empty);
            }
        }

        using (var tempList1 = RecycledObjectPool.GetContainer<List<string>>())
        using (var tempList2 = RecycledObjectPool.GetContainer<List<RepresentInstance>>())
        {
            List<string> listFriend = tempList1;
            List<RepresentInstance> listRepresent = tempList2;

            listFriend.Clear();
            listRepresent.Clear();

            if (arrUpdateData != null)
            {
                for (int i = 0; i < arrUpdateData.Count; i++)
                {
                    JSONObject dicFriend = arrUpdateData[i] as JSONObject;
                    if (dicFriend == null)
                    {
                        continue;
                    }
                    string strNickname = JSONDataStruct.GetDataString(dicFriend, "NICKNAME");
                    if (string.IsNullOrEmpty(strNickname) == true)
                    {
                        continue;
                    }
                    FriendInstanceData Data = FriendInstanceData.ParseToInstance(dicFriend);

                    listFriend.Add(strNickname);
                }
            }

            if (listFriend.Count > 0)
            {
                Coroutine co = ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(listFriend, listRepresent);
                yield return co;
            }

            DicBody.Clear();

            m_BodyMaker.SetPacketResult(DicBody, _ParseResult(dicMessage));
            ServerBodyMaker.SetFriendData(DicBody, dicFriendInfo, listRepresent);
            m_BodyMaker.SetChangeItem(DicBody, true);
            m_BodyMaker.SetChangeMission(DicBody, true);
            m_BodyMaker.SetFriendSendGiftReward(DicBody, FriendSettings.REWARD_SEND_GIFT);

            dicMessage.Dispose();
            m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_SEND_GIFT, DicBody);
        }
    }
    private void _GameFriendGiftComplete(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        StartCoroutine(_GameFriendGiftCompleteCoroutine(requester, messageType, dicMessage));
    }

    /// <summary>
    /// An empty target name is answered at once with FRIEND_UNKNOWN_TARGET and true. Otherwise the
    /// gift request goes to the friend service and the method returns false.
    /// </summary>
    bool _GameFriend_SendGift(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        string strTargetUserName = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        if (string.IsNullOrEmpty(strTargetUserName) == true)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        BaseManager<Client_FriendManager>.Instance.Send_GiftSend(m_DataBase.User_Instance.NICKNAME, strTargetUserName, _GameFriendGiftComplete);
        return false;
    }
    /// <summary>
    /// Runs directly rather than as a coroutine because no represent info is fetched, and it passes
    /// null for the represent list. DicBody was already cleared by _GameFriend_DeleteRegisted
    /// before the request went out.
    /// </summary>
    private void _RemoveFriendComplete(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        JSONObject dicFriendInfo = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, requester);

        string strTarget = JSONDataStruct.GetDataString(dicMessage, "TARGET_FRIEND");
        // The deletion is logged only in server mode and only when the message names the removed
        // friend.
        if (HavanaGlobal.SERVER_MODE && string.IsNullOrEmpty(strTarget) == false)
        {
            ServerInterfaces.GameLogManager.AddSocialLog(m_DataBase, eSocialLogType.FriendModified, eSocialLogStateFriend.FriendDelete, strTarget, string.Empty);
        }

        m_BodyMaker.SetPacketResult(DicBody, _ParseResult(dicMessage));
        ServerBodyMaker.SetFriendData(DicBody, dicFriendInfo, null);
        dicMessage.Dispose();
        m_TcpPublicHandler.Invoke(eTCP_MessageType.FRIEND_DELETE_REGISTED, DicBody);
    }

    /// <summary>
    /// Uses the same empty-name check as the single gift before asking the friend service to remove
    /// the target.
    /// </summary>
    bool _GameFriend_DeleteRegisted(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        string strTargetUserName = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        if (string.IsNullOrEmpty(strTargetUserName) == true)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FRIEND_UNKNOWN_TARGET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
        BaseManager<Client_FriendManager>.Instance.Send_RemoveFriend(m_DataBase.User_Instance.NICKNAME, strTargetUserName, _RemoveFriendComplete);
        return false;
    }

    /// <summary>
    /// Sends accept-all for this nickname and returns false. The reply is built in the coroutine
    /// started by _GameFriend_AcceptRequestAllComplete.
    /// </summary>
    bool _GameFriend_AcceptRequestAll(eTCP_MessageType messageType, JSONNode recvBody)
    {
        BaseManager<Client_FriendManager>.Instance.Send_AcceptAll(DATA_BASE.User_Instance.NICKNAME, _GameFriend_AcceptRequestAllComplete);
        return false;
    }

    /// <summary>
    /// Passes the service's reply into a coroutine, following the same callback pattern as the
    /// other friend requests.
    /// </summary>
    private void _GameFriend_AcceptRequestAllComplete(string requester, eFriendMessageType messageType, JSONObject dicMessage)
    {
        StartCoroutine(_GameFriend_AcceptRequestAllCompleteCoroutine(requester, messageType, dicMessage));
    }
	
	#endregion
}
