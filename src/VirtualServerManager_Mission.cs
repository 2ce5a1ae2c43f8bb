/*
 * Claims post box mail and mission rewards for the user held in DATA_BASE. Each handler ending in
 * Recv clears the shared DicBody and reads its arguments through m_DataSet.GetPacketData. It then
 * validates, changes the user data, fills DicBody through m_BodyMaker and sends one reply with
 * m_TcpPublicHandler.Invoke, and every path returns true. Claiming a post goes through
 * _GetItemByPost, which picks the normal, lottery or booster receiver from the item template's
 * PostType; a post box is deleted only after its receiver succeeds. The mission handlers check
 * free slots per restrict category, grant non-postbox package items at once and send postbox items
 * as mail.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using LitJson;
using System.Text;
using MySql.Data.MySqlClient;
using SimpleJSON;
using DateTime = System.DateTime;

public partial class VirtualServerManager : MonoBehaviour
{
    /// <summary>
    /// Claims one post box, named by the POST_BOX_UUID packet field. On any failure the post stays
    /// in the box and only the result code goes back. On success the reply also carries the lottery
    /// results and change flags for items, boosters, missions, characters and the post box.
    /// </summary>
    bool _PostBoxRecv(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // DicBody is a member reused by every handler, so anything left from the previous reply
        // must be cleared first.
        DicBody.Clear();

        // The UUID comes from the parsed packet data, not from recvBody. A missing field gives
        // null through the as-cast, and that null is passed straight to the lookup.
        string postBoxUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.POST_BOX_UUID) as string;

        PostBoxInstanceData instanceData = DATA_BASE.PostBox_Instance.GetPostBox(postBoxUUID);

        // An unknown UUID ends the request here with PACKET_RESULT_UNKNOWN_POST_BOX, before any
        // item logic runs.
        if (instanceData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_POST_BOX);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        JSONObject lotteryRewardDic = JSONDataStruct.MakeDictionary();

        // This is the only caller that passes a real dictionary. Lottery receivers copy their
        // reward entries into it, so the client can show what was drawn.
        ePacketResult result = _GetItemByPost(instanceData, lotteryRewardDic);

        m_BodyMaker.SetPacketResult(DicBody, result);

        // Failures such as a full inventory return before RemovePostBox. The user can claim the
        // same post again once the cause is gone.
        if (ePacketResult.PACKET_RESULT_SUCCESSED != result)
        {
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
     
        // The post is removed only after the reward was granted, so a failed grant never loses the
        // mail. ApplyPostboxLimit runs after the removal, against the reduced box.
        DATA_BASE.PostBox_Instance.RemovePostBox(instanceData);
        DATA_BASE.PostBox_Instance.ApplyPostboxLimit();

        // The change flags tell the client which data sets to refresh. Boosters and characters are
        // included because a claimed post may have added a booster or summoned a character through
        // a lottery.
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetLotteryReward(DicBody, lotteryRewardDic);
        m_BodyMaker.SetChangeBooster(DicBody, true);
        m_BodyMaker.SetChangeMission(DicBody, true);
        m_BodyMaker.SetChangeCharacter(DicBody, true);
        m_BodyMaker.SetChangePostBox(DicBody, true);

        m_TcpPublicHandler.Invoke(messageType, DicBody);

        return true;
    }

    /// <summary>
    /// Tries to claim every post in the box in one request. Posts that fail stay in the box, and
    /// the reply is always PACKET_RESULT_SUCCESSED with the list of posts that were claimed. The
    /// POST_BOX_GROUP value is read and cast to int but does not change which posts are tried.
    /// </summary>
    bool _PostBoxGroupRecv(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        int postType= (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.POST_BOX_GROUP) as JSONNode);


        // The false argument is passed through to GetPostBoxList unchanged. Only a null or empty
        // result is rejected, with PACKET_RESULT_UNKNOWN_POST_BOX.
        List<PostBoxInstanceData> instanceList = DATA_BASE.PostBox_Instance.GetPostBoxList(false);

        if (instanceList == null || instanceList.Count == 0)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_POST_BOX);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
        
        // The list comes from RecycledObjectPool and is handed back when the using block ends. For
        // that reason the reply is built and sent inside the block, while successedList is still
        // held.
        using (ContainerObject<List<PostBoxInstanceData>> recycleList = RecycledObjectPool.GetContainer<List<PostBoxInstanceData>>())
        {
            List<PostBoxInstanceData> successedList = recycleList;

            foreach (PostBoxInstanceData iter in instanceList)
            {
                // A null reward dictionary is passed, so lottery results are not merged into the
                // reply here. Only the claimed posts themselves are reported, through
                // SetPostAllReciveReward.
                ePacketResult result = _GetItemByPost(iter, null);

                // Each post is judged on its own. For example, if the inventory fills after three
                // normal posts, the fourth fails with NOT_ENOUGH_ITEM_SLOT and stays, while later
                // booster posts can still succeed.
                if (ePacketResult.PACKET_RESULT_SUCCESSED == result)
                {
                    successedList.Add(iter);
                    DATA_BASE.PostBox_Instance.RemovePostBox(iter);
                }
            }

            // The limit is applied once after the whole loop rather than once per removed post.
            DATA_BASE.PostBox_Instance.ApplyPostboxLimit();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
            m_BodyMaker.SetChangeItem(DicBody, true);
            m_BodyMaker.SetPostAllReciveReward(DicBody, successedList);
            m_BodyMaker.SetChangeMission(DicBody, true);
            m_BodyMaker.SetChangePostBox(DicBody, true);

            m_TcpPublicHandler.Invoke(messageType, DicBody);
        }
        return true;
    }

    /// <summary>
    /// Resolves the item template for a post and sends it to the receiver for its PostType. Null
    /// post data gives PACKET_RESULT_UNKNOWN_POST_BOX, an unresolvable template gives
    /// PACKET_RESULT_UNKNOWN_ITEM, and an unlisted PostType gives PACKET_RESULT_INVALID_PACKET.
    /// Only the lottery branch uses lotteryRewardDic.
    /// </summary>
    ePacketResult _GetItemByPost(PostBoxInstanceData postInstanceData, JSONObject lotteryRewardDic)
    {
        if (null == postInstanceData)
            return ePacketResult.PACKET_RESULT_UNKNOWN_POST_BOX;

        BaseItemTemplate itemTemplate = null;

        // A post that carries a full item instance takes its template from that instance.
        // Otherwise the template is looked up from ITEM_TID in the ItemManager tables.
        if (null != postInstanceData.ITEM_INFO)
            itemTemplate = postInstanceData.ITEM_INFO.Template;
        else
            itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(postInstanceData.ITEM_TID);

        // Without a template the PostType cannot be read, so every mode needs this check to pass.
        if (null == itemTemplate)
            return ePacketResult.PACKET_RESULT_UNKNOWN_ITEM;

        ePacketResult result = ePacketResult.PACKET_RESULT_SUCCESSED;

        // The branch is picked from the template's PostType, not from any field on the post
        // itself.
        switch ((ePostBoxModeType)itemTemplate.PostType)
        {
            case ePostBoxModeType.E_POSTBOX_NORMAL:
            // Normal posts have two forms. A stored ItemInstanceInfo keeps per-instance data such
            // as enhance levels, while a bare template ID plus ITEM_COUNT creates new items.
            if (postInstanceData.ITEM_INFO != null)
                result = _NormalPostRecv(postInstanceData.ITEM_INFO, postInstanceData.REASON, postInstanceData.TITLE);
            else
                result = _NormalPostRecv(itemTemplate, postInstanceData.ITEM_COUNT, postInstanceData.REASON, postInstanceData.TITLE);

            break;
            case ePostBoxModeType.E_POSTBOX_LOTTERY:
            result = _LotteryPostRecv(itemTemplate, postInstanceData.REASON, lotteryRewardDic, postInstanceData.TITLE);
            break;
            case ePostBoxModeType.E_POSTBOX_BOOSTER:
            result = _BoosterPostRecv(itemTemplate, postInstanceData.ITEM_COUNT, lotteryRewardDic, postInstanceData.REASON, postInstanceData.TITLE);
            break;
            // Any PostType other than normal, lottery or booster is rejected. The post is left
            // untouched.
            default:
            result = ePacketResult.PACKET_RESULT_INVALID_PACKET;
            break;
        }

        return result;
    }

    /// <summary>
    /// Adds a stored item instance to the inventory as it is. The template must be a normal-mode
    /// post, and at least one slot must be free in its RestrictCategory. On success it feeds the
    /// mission item collection and writes the add and mail logs.
    /// </summary>
    ePacketResult _NormalPostRecv(ItemInstanceInfo itemInstanceInfo, ePostReasonType postReason, string postTitle)
    {
        if (itemInstanceInfo == null || itemInstanceInfo.Template == null)
            return ePacketResult.PACKET_RESULT_UNKNOWN_ITEM;

        BaseItemTemplate iter = itemInstanceInfo.Template;

        if (iter.PostType != (int)ePostBoxModeType.E_POSTBOX_NORMAL)
            return ePacketResult.PACKET_RESULT_INVALID_POST_BOX_TYPE;
        
        // The check asks for one free slot, matching the single instance added below. For example,
        // zero remaining slots in the item's category gives PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT.
        if (DATA_BASE.Item_Instance.GetRemainSlot(iter.RestrictCategory) < 1)
            return ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT;

        // A false result from AddItem is reported as PACKET_RESULT_UNKNOWN_ITEM. In that case the
        // mission collection and the logs are skipped.
        if (DATA_BASE.Item_Instance.AddItem(itemInstanceInfo) == false)
            return ePacketResult.PACKET_RESULT_UNKNOWN_ITEM;

        // Mission 에 대한 Item 컬렉션
        DATA_BASE.Mission_Instance.ApplyItemCollection(DATA_BASE.User_Instance.SelectTreeIndex,
            iter.ItemTemplateID, (int)iter.ItemType, (int)iter.ItemSubType, iter.ItemRank,
            itemInstanceInfo.ITEM_ENHANCE_LEVEL, itemInstanceInfo.ITEM_EX_ENHANCE_LEVEL,
            itemInstanceInfo.Count, DATA_BASE);

        // The CnR add log is written only for an account with a non-empty access token.
        // GetIndicatorReason turns the post reason into the CnR reason and sub-reason used by that
        // log.
        if (DATA_BASE.AccountInfo != null && !string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken))
        {
            SydeRex_Log_WriteCnRLog.eAddReason reason = SydeRex_Log_WriteCnRLog.eAddReason.None;
            int subReason = 0;

            SydeRex_Log_WriteItemLog.eAddReason itemReason = SydeRex_Log_WriteItemLog.eAddReason.None;
            int itemSubReason = 0;

            PostBoxInstanceData.GetIndicatorReason(postReason, out reason, out subReason, out itemReason, out itemSubReason);

            WriteCnRAddLog(iter, itemInstanceInfo.Count, reason, subReason);
        }

        // In server mode the mail log records the instance UUID, which ties the log entry to the
        // exact item added.
        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GameLogManager.AddMailLog(DATA_BASE, eMailLogType.PostGet, postTitle, iter.ItemTemplateID, itemInstanceInfo.Count, itemInstanceInfo.UUID, string.Empty);
        }
        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }

    /// <summary>
    /// Creates itemCount new items from a template through _IncreaseItemCount. The checks match the
    /// instance overload, plus a rule that a member card cannot be claimed while one is already
    /// held.
    /// </summary>
    ePacketResult _NormalPostRecv(BaseItemTemplate itemTemplate, int itemCount, ePostReasonType postReason, string postTitle)
    {
        if (null == itemTemplate)
            return ePacketResult.PACKET_RESULT_UNKNOWN_ITEM;

        if (itemTemplate.PostType != (int)ePostBoxModeType.E_POSTBOX_NORMAL)
            return ePacketResult.PACKET_RESULT_INVALID_POST_BOX_TYPE;

        // Only one free slot is required whatever itemCount is. How many slots the items then take
        // up is decided inside _IncreaseItemCount.
        if (DATA_BASE.Item_Instance.GetRemainSlot(itemTemplate.RestrictCategory) < 1)
            return ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT;

        // Only one member card may be held. A second one is refused with
        // PACKET_RESULT_LOGIN_REWARD_ALREADY_APPLIED and stays in the post box.
        if (itemTemplate.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_MEMBER_CARD)
        {
            if (DATA_BASE.Item_Instance.HasAlreadyItem(itemTemplate.ItemSubType))
            {
                return ePacketResult.PACKET_RESULT_LOGIN_REWARD_ALREADY_APPLIED;
            }
        }

        SydeRex_Log_WriteCnRLog.eAddReason reason = SydeRex_Log_WriteCnRLog.eAddReason.None;
        int subReason = 0;

        SydeRex_Log_WriteItemLog.eAddReason itemReason = SydeRex_Log_WriteItemLog.eAddReason.None;
        int itemSubReason = 0;

        // Unlike the instance overload, the reasons are always worked out here, because
        // _IncreaseItemCount needs the CnR reason and sub-reason.
        PostBoxInstanceData.GetIndicatorReason(postReason, out reason, out subReason, out itemReason, out itemSubReason);

        // The pooled createList collects the instances that _IncreaseItemCount creates. Its first
        // entry supplies the UUID for the mail log.
        using (ContainerObject<List<ItemInstanceInfo>> coContainer = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
        {
            List<ItemInstanceInfo> createList = coContainer;

            // A failed increase is reported as PACKET_RESULT_UNKNOWN_ITEM, which keeps the post in
            // the box.
            if (_IncreaseItemCount(itemTemplate, itemCount, createList, reason, subReason) == false)
            {
                return ePacketResult.PACKET_RESULT_UNKNOWN_ITEM;
            }

            if (HavanaGlobal.SERVER_MODE)
            {
                WriteItemLog(eItemLogType.Add, eItemLogReasonCode.PostBox, itemTemplate.ItemTemplateID, itemCount, string.Empty);
            }

            // The mail log is skipped when no instance was created, for example when the count was
            // only added to an existing stack. Without this check createList[0] would throw.
            if (HavanaGlobal.SERVER_MODE &&
                createList.Count > 0)
            {
                ServerInterfaces.GameLogManager.AddMailLog(DATA_BASE, eMailLogType.PostGet, postTitle, itemTemplate.ItemTemplateID, itemCount, createList[0].UUID, string.Empty);
            }
        }

        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }

    /// <summary>
    /// Draws a lottery box's rewards and grants them through _SetLotteryReward. It first checks
    /// that the selected character's receive category has room for LotteryItemCount items. It
    /// returns PACKET_RESULT_SUCCESSED even when no lottery template resolves and nothing is drawn.
    /// </summary>
    ePacketResult _LotteryPostRecv(BaseItemTemplate itemTemplate, ePostReasonType postReason, JSONObject lotteryRewardDic, string postTitle)
    {
        UsableItemTemplate uBox = itemTemplate as UsableItemTemplate;

        if (uBox == null)
            return ePacketResult.PACKET_RESULT_UNKNOWN_ITEM;

        // The selected tree index picks the character whose class decides the slot category and
        // which package items apply.
        CharacterInstanceData charInstanceData = DATA_BASE.Character_Instance.GetCharacterData(DATA_BASE.User_Instance.SelectTreeIndex);

        int classType = charInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);

        // GetSlotCategory may return null for a class. In that case the slot check below is
        // skipped entirely.
        eItemRestrictCategory? itemReceiveCategory = uBox.GetSlotCategory(classType);

        int lotteryItemCount = uBox.LotteryItemCount();

        // For example, a box that yields 3 items needs at least 3 free slots in the category for
        // the character's class. With 2 free slots the result is
        // PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT, before anything is drawn.
        if (itemReceiveCategory != null &&
            DATA_BASE.Item_Instance.GetRemainSlot(itemReceiveCategory.Value) < lotteryItemCount)
        {
            return ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT;
        }

        using (ContainerObject<List<ItemPackageInstance>> coContainer = RecycledObjectPool.GetContainer<List<ItemPackageInstance>>())
        {
            List<ItemPackageInstance> rewardPackageList = coContainer;

            int[] currentClass = GetCharacterClassArray();

            // Each entry in LOTTERY_ID is drawn separately, and the results are pooled into one
            // reward list. IDs with no lottery template are skipped silently.
            for (int iLoop = 0; iLoop < uBox.LOTTERY_ID.Count; iLoop++)
            {
                LotteryTemplate lotteryTemplate = BaseManager<LotteryTemplateManager>.Instance.GetLotteryTemplate(uBox.LOTTERY_ID[iLoop]);

                if (lotteryTemplate == null)
                    continue;

                // PACKAGE_COUNT picks how many entries are drawn from the package, filtered by the
                // classes from GetCharacterClassArray.
                List<ItemPackageInstance> itemList = BaseManager<ItemPackageManager>.Instance.GetPackageItem(lotteryTemplate.PACKAGE_ID, currentClass, lotteryTemplate.PACKAGE_COUNT, false, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM, null);

                if (itemList != null)
                {
                    for (int jLoop = 0; jLoop < itemList.Count; jLoop++)
                    {
                        // SummonCharacter runs for every drawn entry, with the template's
                        // SUMMON_PERFECT setting. Entries it handles are flagged IsSummonFixed but
                        // are still added to the reward list.
                        if (SummonCharacter(itemList[jLoop], lotteryTemplate.SUMMON_PERFECT, true))
                            itemList[jLoop].IsSummonFixed = true;

                        // 캐릭터 SUMMON에 대한 검사 20140815
                        rewardPackageList.Add(itemList[jLoop]);
                    }
                }
            }

            SydeRex_Log_WriteCnRLog.eAddReason reason = SydeRex_Log_WriteCnRLog.eAddReason.None;
            int subReason = 0;

            SydeRex_Log_WriteItemLog.eAddReason itemReason = SydeRex_Log_WriteItemLog.eAddReason.None;
            int itemSubReason = 0;

            PostBoxInstanceData.GetIndicatorReason(postReason, out reason, out subReason, out itemReason, out itemSubReason);
            
            // The full reward JSON is built here, granting the drawn entries under the item and
            // CnR reasons derived from the post reason.
            JSONObject rewardDic = _SetLotteryReward(rewardPackageList, itemReason, itemSubReason, reason, subReason, null, 0);

            // Keys from rewardDic overwrite keys of the same name in the caller's dictionary. When
            // the caller passed null, as the group claim does, the merge is skipped.
            if (null != rewardDic && null != lotteryRewardDic)
            {
                foreach (KeyValuePair<string, JSONNode> iter in rewardDic)
                {
                    lotteryRewardDic[iter.Key] = iter.Value;
                }
            }

            // The two mail-log loops use opposite filters. Entries in the ITEM string array are
            // logged only when they are not equipment, and ITEM_INFO entries only when they are
            // equipment, the latter with their UUID.
            if (HavanaGlobal.SERVER_MODE)
            {
                // Each ITEM string is decoded by DeserializePackageItemData into a template ID and
                // a count. Strings that fail to decode are skipped.
                List<string> itemPackageList = JSONDataStruct.GetDataArrayString(rewardDic, "ITEM");

                if (itemPackageList != null && itemPackageList.Count > 0)
                {
                    for (int iLoop = 0; iLoop < itemPackageList.Count; iLoop++)
                    {
                        int iTemplateID = 0;
                        int iItemCount = 0;

                        bool bDeserialize = HavanaGlobal.DeserializePackageItemData(itemPackageList[iLoop], out iTemplateID, out iItemCount);

                        if(bDeserialize == false)
                            continue;

                        BaseItemTemplate itemTemplateData = BaseManager<ItemManager>.Instance.GetItemTemplate(iTemplateID);

                        // Equipment is left to the ITEM_INFO loop below, which has the UUID for
                        // each piece.
                        if(itemTemplateData == null || itemTemplateData.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP)
                            continue;

                        ServerInterfaces.GameLogManager.AddMailLog(DATA_BASE, eMailLogType.PostGet, postTitle, iTemplateID, iItemCount, string.Empty, string.Empty);
                    }
                }

                // ITEM_INFO holds JSON objects with TEMPLATE_ID, UUID and COUNT. Entries that are
                // not objects are skipped through the AsObject null check.
                JSONArray objItemInfoList = JSONDataStruct.GetDataObject<JSONArray>(rewardDic, "ITEM_INFO");
                
                if (null != objItemInfoList && objItemInfoList.Count > 0)
                {
                    for (int iLoop = 0; iLoop < objItemInfoList.Count; iLoop++)
                    {
                        JSONObject itemInfo = objItemInfoList[iLoop].AsObject;

                        if (null == itemInfo)
                            continue;

                        int itemTemplateId = JSONDataStruct.GetDataInt(itemInfo, "TEMPLATE_ID");

                        BaseItemTemplate itemTemplateData = BaseManager<ItemManager>.Instance.GetItemTemplate(itemTemplateId);

                        // Only equipment is logged here, so items already logged from the ITEM
                        // array are not logged twice.
                        if (itemTemplateData == null || itemTemplateData.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP)
                            continue;

                        string uuid = JSONDataStruct.GetDataString(itemInfo, "UUID");
                        int iItemCount = JSONDataStruct.GetDataInt(itemInfo, "COUNT");

                        ServerInterfaces.GameLogManager.AddMailLog(DATA_BASE, eMailLogType.PostGet, postTitle, itemTemplateId, iItemCount, uuid, string.Empty);
                    }
                }
            }
        }

        // The reply is success whenever the box and slot checks passed, whatever the draw
        // produced.
        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }

    /// <summary>
    /// Activates the booster named by the template's BOOSTER_ID. The template must be a
    /// booster-mode post with a non-empty ID, and AddBooster must accept it; a refusal gives
    /// PACKET_RESULT_FAILCREATEBOOSTER_ITEM and keeps the post.
    /// </summary>
    ePacketResult _BoosterPostRecv(BaseItemTemplate itemTemplate, int itemCount, JSONObject lotteryRewardDic, ePostReasonType postReason, string postTitle)
    {
        if (null == itemTemplate)
            return ePacketResult.PACKET_RESULT_UNKNOWN_ITEM;

        if (itemTemplate.PostType != (int)ePostBoxModeType.E_POSTBOX_BOOSTER)
            return ePacketResult.PACKET_RESULT_INVALID_POST_BOX_TYPE;

        // An empty BOOSTER_ID is reported as an unknown item, so the booster manager is never
        // called with no ID.
        if(string.IsNullOrEmpty(itemTemplate.BOOSTER_ID))
            return ePacketResult.PACKET_RESULT_UNKNOWN_ITEM;

        string boosterID = itemTemplate.BOOSTER_ID;

        // 부스터를 DB에 타임 정보와 함께 저장한다.
        if (DATA_BASE.Booster_Manager.AddBooster(boosterID) == false)
        {
            // 더이상 활성화 가능한 부스터 슬롯이 남아있지 않다.
            return ePacketResult.PACKET_RESULT_FAILCREATEBOOSTER_ITEM;
        }

        if (DATA_BASE.AccountInfo != null && !string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken))
        {
            SydeRex_Log_WriteCnRLog.eAddReason reason = SydeRex_Log_WriteCnRLog.eAddReason.None;
            int subReason = 0;

            SydeRex_Log_WriteItemLog.eAddReason itemReason = SydeRex_Log_WriteItemLog.eAddReason.None;
            int itemSubReason = 0;

            PostBoxInstanceData.GetIndicatorReason(postReason, out reason, out subReason, out itemReason, out itemSubReason);
        }

        // The mail log uses the post's itemCount and an empty UUID, since a booster creates no
        // item instance.
        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GameLogManager.AddMailLog(DATA_BASE, eMailLogType.PostGet, postTitle, itemTemplate.ItemTemplateID, itemCount, string.Empty, string.Empty);
        }

        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }

    /// <summary>
    /// Grants the bonus package for clearing every mission of a daily, weekly or monthly set. The
    /// bonus can be claimed once per set, tracked by the MAX_CLEAR flags. Every mission whose open
    /// condition holds must be complete, the character must exist and all non-postbox rewards must
    /// fit. Immediate items are granted, and postbox items are sent as mail.
    /// </summary>
    bool _MissionMaxClearRecv(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        // The MISSION_INFO value is cast to int and then read as an eMissionInfoType. The same int
        // is passed on as the mission type ID for template lookups.
        int missionType = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.MISSION_INFO) as JSONNode);
        eMissionInfoType missionInfoType = (eMissionInfoType)missionType;

        // 해당 미션에 보상을 받았는지 확인하고, 보상을 받아야 하는 것들이 있다면, 일일, 주간, 월간 미션의 Max Clear를 실행시킨다.
        bool mCheckMissionClear = false;
        // A set flag means the bonus was already taken. The value of mCheckMissionClear is true
        // when the request must be refused.
        switch (missionInfoType)
        {
            case eMissionInfoType.E_MISSION_INFO_TYPE_DAILY: mCheckMissionClear = DATA_BASE.Mission_Instance.MAX_CLEAR_DAILY; break;
            case eMissionInfoType.E_MISSION_INFO_TYPE_WEEK: mCheckMissionClear = DATA_BASE.Mission_Instance.MAX_CLEAR_WEEK; break;
            case eMissionInfoType.E_MISSION_INFO_TYPE_MONTH: mCheckMissionClear = DATA_BASE.Mission_Instance.MAX_CLEAR_MONTH; break;
            // Mission types other than daily, weekly or monthly are treated as already cleared.
            // They always get PACKET_RESULT_NOT_ENOUGH_MISSION.
            default: mCheckMissionClear = true; break;
        }

        if (mCheckMissionClear)
        {
            // 해당하는 미션을 받을 것이 없습니다.
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MISSION);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // MaxClear를 수행할 수 있는 것인지 확인합니다.
        List<MissionInstanceData> GET_MISSION_LIST = DATA_BASE.Mission_Instance.GetMissionList((eMissionInfoType)missionType);

        // Missions whose open condition fails are not counted. A locked mission cannot block the
        // bonus, and one that has not opened does not need to be complete.
        foreach (MissionInstanceData mission in GET_MISSION_LIST)
        {
            if (mission.GetOpenCondition() != 0)
            {
                // 미션에서 컨디션 체크
                if (!BaseManager<ConditionManager>.Instance.CheckCondition(mission.GetOpenCondition(), DATA_BASE, DATA_BASE.User_Instance.SelectTreeIndex, null))
                    continue;
            }

            // A single incomplete mission among the counted ones refuses the whole request.
            if (mission.COMPLETE == 0)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MISSION);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
        }

        CharacterInstanceData coCharData = DATA_BASE.Character_Instance.GetCharacterData(DATA_BASE.User_Instance.SelectTreeIndex);

        if (coCharData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // MAX_CLEAR_PACKAGE on the mission info names the bonus package for this set.
        MissionInfo missionInfo = BaseManager<MissionTemplateManager>.Instance.GetMissionInfo(missionType);
        string packageID = missionInfo.MAX_CLEAR_PACKAGE;
        // The class filter lists 0 together with the character's class. The package also draws
        // with a fixed count of 2.
        int[] currentClass = { 0, coCharData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS) };
        List<ItemPackageInstance> packageItemList = BaseManager<ItemPackageManager>.Instance.GetPackageItem(packageID, currentClass, 2, false, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM, null);

        if (packageItemList == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM_PACKAGE);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // Free slots are checked per restrict category before anything is granted or any flag is
        // set, so a refusal leaves the user unchanged.
        bool bAllSlotCheck = true;

        using (ContainerObject<Dictionary<eItemRestrictCategory, int>> container = RecycledObjectPool.GetContainer<Dictionary<eItemRestrictCategory, int>>())
        {
            Dictionary<eItemRestrictCategory, int> dicStatisticsItemCount = container;

            // Postbox items skip the count, because they become mail and take no inventory slot.
            // Items whose template is missing are not counted either.
            foreach (ItemPackageInstance iter in packageItemList)
            {
                if (iter.RECEIVE_TYPE == eItemReceiveType.E_ITEM_RECEIVE_TYPE_POSTBOX)
                    continue;

                BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(iter.DATA_ID_INT);

                if (itemTemplate != null)
                {
                    int Count = 0;
                    // TryGetValue leaves Count at 0 for a new category. For example, counts 3 and
                    // 2 in the same category add up to a need of 5.
                    dicStatisticsItemCount.TryGetValue(itemTemplate.RestrictCategory, out Count);
                    dicStatisticsItemCount[itemTemplate.RestrictCategory] = Count + iter.COUNT;
                }
            }

            // One category short of room fails the whole check. For example, a need of 5 with 4
            // free slots gives PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT.
            foreach (KeyValuePair<eItemRestrictCategory, int> iter in dicStatisticsItemCount)
            {
                if (m_DataBase.Item_Instance.GetRemainSlot(iter.Key) < iter.Value)
                {
                    bAllSlotCheck = false;
                    break;
                }
            }
        }

        if (bAllSlotCheck == false)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        using (ContainerObject<List<ItemPackageInstance>> container = RecycledObjectPool.GetContainer<List<ItemPackageInstance>>())
        {
            // 현재 사용하는 미션의 패키지 아이템을 구한다.
            List<ItemPackageInstance> remainList = container;
            ItemPackageInstance instance = null;

            // Postbox entries are copied first and then removed in a second loop. Removing them
            // during the first loop would shift the indices it is walking, so entries would be
            // skipped.
            for (int i = 0; i < packageItemList.Count; i++)
            {
                instance = packageItemList[i];
                if (instance.RECEIVE_TYPE == eItemReceiveType.E_ITEM_RECEIVE_TYPE_POSTBOX)
                {
                    remainList.Add(instance);
                }
            }

            // After this loop packageItemList holds only items granted at once, and remainList
            // holds only items sent as mail.
            for (int i = 0; i < remainList.Count; i++)
            {
                instance = remainList[i];
                packageItemList.Remove(instance);
            }

            // The flag is set before the package is processed. The same set's bonus cannot be paid
            // again once this point is reached.
            switch (missionInfoType)
            {
                case eMissionInfoType.E_MISSION_INFO_TYPE_DAILY:
                    DATA_BASE.Mission_Instance.MAX_CLEAR_DAILY = true;

                    if(DATA_BASE.AccountInfo != null && !string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken))
                    {
                    }

                    break;
                case eMissionInfoType.E_MISSION_INFO_TYPE_WEEK: DATA_BASE.Mission_Instance.MAX_CLEAR_WEEK = true; break;
                case eMissionInfoType.E_MISSION_INFO_TYPE_MONTH: DATA_BASE.Mission_Instance.MAX_CLEAR_MONTH = true; break;
            }

            // 아이템 패키지에 대한 처리를 한다.
            JSONObject dicReceiveUse = _GetItemPackageProcess(packageItemList, true, false, string.Empty, string.Empty, string.Empty, SydeRex_Log_WriteCnRLog.eAddReason.None, 0, ePostReasonType.None, null, false);

            // 우편함 보상을 위한 정보를 만든다.
            JSONObject dicReceivePost = _GetItemPackageProcess(remainList, false, false, "Mission", "Reward", "IconName", SydeRex_Log_WriteCnRLog.eAddReason.None, 0, ePostReasonType.None, null, false);

            // Network
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
            // The reply carries two reward sets, the items granted at once and the items sent to
            // the post box. The client can show each group separately.
            m_BodyMaker.SetMissionImmediatelyReciveReward(DicBody, dicReceiveUse);
            m_BodyMaker.SetMissionSendPostBoxReceiveReward(DicBody, dicReceivePost);

            // This records one max-clear completion of this mission type for the selected
            // character, in the mission collection.
            m_DataBase.Mission_Instance.ApplyMissionMaxclearComplete(m_DataBase.User_Instance.SelectTreeIndex, missionType, 1, DATA_BASE);

            m_BodyMaker.SetChangeMission(DicBody, true);
            m_BodyMaker.SetChangeItem(DicBody, true);
            m_BodyMaker.SetChangePostBox(DicBody, true);
            m_BodyMaker.SetSelfUserInfo(DicBody, false);
            
            m_TcpPublicHandler.Invoke(messageType, DicBody);
        }
        return true;
    }

    /// <summary>
    /// Claims the rewards of every completed mission of the requested types in one request.
    /// Missions that do not qualify, or whose rewards do not fit, are skipped rather than failing
    /// the request. The reply is PACKET_RESULT_SUCCESSED once the type list and character are
    /// valid.
    /// </summary>
    bool _MissionGroupRecv(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        // MISSION_INFO_LIST must arrive as a List of eMissionInfoType. A null or empty list gives
        // PACKET_RESULT_UNKNOWN_MISSION.
        List<eMissionInfoType> missionTypeList = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.MISSION_INFO_LIST) as List<eMissionInfoType>;

        if (missionTypeList == null || missionTypeList.Count == 0)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_MISSION);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // The selected character's class decides which package items apply to every mission in the
        // request.
        CharacterInstanceData coCharData = DATA_BASE.Character_Instance.GetCharacterData(DATA_BASE.User_Instance.SelectTreeIndex);

        if (coCharData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        using (ContainerObject<List<ItemPackageInstance>> container = RecycledObjectPool.GetContainer<List<ItemPackageInstance>>())
        using (ContainerObject<List<ItemPackageInstance>> remainContainer = RecycledObjectPool.GetContainer<List<ItemPackageInstance>>())
        {
            // 현재 사용하는 미션의 패키지 아이템을 구한다.
            List<ItemPackageInstance> remainList = container;
            // remainList gathers the items to grant at once from every claimed mission.
            // rewardCharacterList gathers the postbox items, whose mail is created inside the
            // loop.
            List<ItemPackageInstance> rewardCharacterList = remainContainer;

            int[] currentClass = { 0, coCharData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS) };
            
            // Only the first requested type decides free versus paid for the whole request,
            // including the log reasons and the post reason for every mission.
            MissionInfo firstMissionInfo = BaseManager<MissionTemplateManager>.Instance.GetMissionInfo((int)missionTypeList[0]);
            bool isFreeMission = firstMissionInfo.IS_FREE_MISSION;

            SydeRex_Log_WriteCnRLog.eAddReason eCnRMissionReason = SydeRex_Log_WriteCnRLog.eAddReason.A_QUEST;
            int iCnRMissionSubReason = SydeRex_Log_WriteCnRLog.GetA_QUEST_SubReason(missionTypeList[0]);

            // Paid missions are logged as A_BUY_WEALTH with sub-reason 4, in place of A_QUEST and
            // its per-type sub-reason.
            if (isFreeMission == false)
            {
                eCnRMissionReason = SydeRex_Log_WriteCnRLog.eAddReason.A_BUY_WEALTH;
                iCnRMissionSubReason = 4;
            }

            // Each type is claimed in turn, using the missions GetCurrentCompleteMissionList
            // returns for it.
            for (int i = 0; i < missionTypeList.Count; i++)
            {
                List<MissionInstanceData> missionInstanceList = m_DataBase.Mission_Instance.GetCurrentCompleteMissionList(missionTypeList[i]);

                if(missionInstanceList == null || missionInstanceList.Count == 0)
                    continue;

                foreach(MissionInstanceData missionData in missionInstanceList)
                {
                    if(missionData == null)
                        continue;

                    // Missions already fully complete, or not done at their current level, are
                    // skipped.
                    if(missionData.COMPLETE == 1)
                        continue;

                    // IsCurrentComplete guards the current level. A mission with COMPLETE 0 is
                    // still skipped if its current level is not done.
                    if(missionData.IsCurrentComplete() == false)
                        continue;

                    MissionTemplateData missionTemplateData = missionData.GetMissionTemplateData();

                    stMissionData iter = stMissionData.Empty;

                    // Reward text and icons come from the mission data for the current LEVEL.
                    // Without it, or without a template, the mission is skipped.
                    bool bResult = missionData.MISSION_DATA.GetMissionData(missionData.LEVEL, ref iter);

                    if(missionTemplateData == null || bResult == false)
                        continue;
                    
                    string currentPackageID = missionData.GetCurrentPackage();
                    int currentPackageCount = missionData.GetCurrentPackageCount();
                    
                    // The current package and its count depend on the mission's level. A missing
                    // package skips the mission.
                    List<ItemPackageInstance> packageItemList = BaseManager<ItemPackageManager>.Instance.GetPackageItem(currentPackageID, currentClass, currentPackageCount, false, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM, null);

                    if (packageItemList == null)
                        continue;

                    // Each mission's slot check is made separately, so a mission that does not fit
                    // is skipped while others are still claimed.
                    bool bAllSlotCheck = true;

                    using (ContainerObject<Dictionary<eItemRestrictCategory ,int>> dictionaryContainer = RecycledObjectPool.GetContainer<Dictionary<eItemRestrictCategory, int>>())
                    {
                        Dictionary<eItemRestrictCategory, int> dicStatisticsItemCount = dictionaryContainer;

                        // Items already chosen for earlier missions are counted too, because
                        // nothing is granted until after the loop. For example, 3 earlier items
                        // plus 2 new ones in one category need 5 free slots.
                        foreach (ItemPackageInstance item in packageItemList.Concat(remainList))
                        {
                            if (item.RECEIVE_TYPE == eItemReceiveType.E_ITEM_RECEIVE_TYPE_POSTBOX)
                                continue;
                            
                            BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(item.DATA_ID_INT);

                            if (itemTemplate != null)
                            {
                                int count = 0;
                                dicStatisticsItemCount.TryGetValue(itemTemplate.RestrictCategory, out count);
                                dicStatisticsItemCount[itemTemplate.RestrictCategory] = count + item.COUNT;
                            }
                        }
                        foreach (KeyValuePair<eItemRestrictCategory, int> iter1 in dicStatisticsItemCount)
                        {
                            if (m_DataBase.Item_Instance.GetRemainSlot(iter1.Key) < iter1.Value)
                            {
                                bAllSlotCheck = false;
                                break;
                            }
                        }
                    }

                    // Skipping here happens before any change to the mission, so a mission that
                    // did not fit can be claimed again later.
                    if (bAllSlotCheck == false)
                    {
                        continue;
                    }

                    string _strTitle = BaseManager<StringTable>.Instance.GetString(iter.m_RewardTitle);
                    string _strMessage = BaseManager<StringTable>.Instance.GetString(iter.m_RewardDesc);
                    string _strIconName = BaseManager<StringTable>.Instance.GetString(iter.m_IconName);

                    // The post reason follows each mission's own info type. Paid requests override
                    // it with PackageShop.
                    ePostReasonType postReason = PostBoxInstanceData.GetPostReason((eMissionInfoType)missionData.INFO_TYPE);

                    if(isFreeMission == false)
                    {
                        postReason = ePostReasonType.PackageShop;
                    }

                    // Postbox items become a new post box at once, and the rest wait in
                    // remainList. Their mail is created inside the loop, while immediate items are
                    // granted together after it.
                    foreach (ItemPackageInstance item in packageItemList)
                    {
                        if (item.RECEIVE_TYPE == eItemReceiveType.E_ITEM_RECEIVE_TYPE_POSTBOX)
                        {
                            rewardCharacterList.Add(item);

                            string postUUID = HavanaGlobal.GenerateID();

                            // Each post box gets a fresh UUID and expires seven days from the
                            // server's local DateTime.Now. It stores the reward title, message and
                            // icon strings.
                            m_DataBase.PostBox_Instance.CreatePostBox(
                                        postUUID,
                                        DateTime.Now.AddDays(7).Ticks,
                                        ePostBoxStringType.E_POST_BOX_STRING_CUSTOM,
                                        ePostBoxStringType.E_POST_BOX_STRING_CUSTOM,
                                        _strTitle,
                                        _strMessage,
                                        _strIconName,
                                        item.DATA_ID_INT,
                                        item.COUNT,
                                        postReason);

                            if(HavanaGlobal.SERVER_MODE)
                            {
                                ServerInterfaces.GameLogManager.AddMailLog(DATA_BASE, eMailLogType.PostCreate, _strTitle, item.DATA_ID_INT, item.COUNT, string.Empty, string.Empty);
                            }
                        }
                        else
                        {
                            // These items are granted in one batch after every mission has been
                            // handled.
                            remainList.Add(item);
                        }
                    }

                    // IncreaseLevel moves the mission past the level just claimed, so the same
                    // level cannot be claimed twice.
                    missionData.IncreaseLevel(DATA_BASE);

                    // A mission that reaches COMPLETE 1 and whose info type has repeat type 1 is
                    // cleared again, so it can be completed anew.
                    if (missionData.COMPLETE == 1 && BaseManager<MissionTemplateManager>.Instance.GetRepeatType(missionData.INFO_TYPE) == 1)
                    {
                        missionData.ClearMission();
                    }

                    // 컬렉션
                    m_DataBase.Mission_Instance.ApplyMissionComplete(m_DataBase.User_Instance.SelectTreeIndex, missionData.INFO_TYPE, (int)missionTemplateData.MISSION_TYPE, (int)missionTemplateData.MISSION_SUB_TYPE, missionData.MISSION_DATA_ID, 1, DATA_BASE);

                    if (DATA_BASE.AccountInfo != null && !string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken))
                    {
                    }
                                        
                    // The quest log is written after the level change, so it records the mission's
                    // state after the claim.
                    if(HavanaGlobal.SERVER_MODE)
                    {
                        ServerInterfaces.GameLogManager.AddQuestLog(DATA_BASE, eQuestLogType.Complete, missionData, string.Empty);
                    }
                }
            }

            // 아이템 패키지에 대한 처리를 한다.
            JSONObject dicReceiveUse = _GetItemPackageProcess(remainList, true, false, string.Empty, string.Empty, string.Empty, eCnRMissionReason, iCnRMissionSubReason, ePostReasonType.None, null, false);

            // 우편함 보상을 위한 정보를 만든다.
            JSONObject dicReceivePost = _GetItemPackageRewardOnly(rewardCharacterList);

            // Network
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
            // The reply pairs the items granted at once with the postbox items, which
            // _GetItemPackageRewardOnly reports without granting them again.
            m_BodyMaker.SetMissionImmediatelyReciveReward(DicBody, dicReceiveUse);
            m_BodyMaker.SetMissionSendPostBoxReceiveReward(DicBody, dicReceivePost);
            m_BodyMaker.SetChangeMission(DicBody, true);
            m_BodyMaker.SetChangeItem(DicBody, true);
            m_BodyMaker.SetChangePostBox(DicBody, true);
            m_BodyMaker.SetSelfUserInfo(DicBody, false);

            // This sends the single reply for the whole group. Missions skipped earlier simply do
            // not appear in the reward lists.
            m_TcpPublicHandler.Invoke(messageType, DicBody);
        }

        return true;
    }
}
