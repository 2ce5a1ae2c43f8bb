/*
 * Handles item-related requests for a server that runs inside the client: buying extra inventory
 * slots, claiming a limited-use reward, granting lottery and package rewards, changing item
 * counts, and starting in-app receipt checks. Each request handler clears the shared DicBody,
 * fills it through m_BodyMaker and sends it with m_TcpPublicHandler under its own message type.
 * Rewards flow from a package list through _GetItemPackageProcess and _AddItemsByPackage, then
 * either into _IncreaseItemCount or into a post box entry. The result is a JSON object with "ITEM"
 * and "ITEM_INFO" arrays that the lottery wrappers extend with "SUMMON_FIXED". Game and goods logs
 * are written only when HavanaGlobal.SERVER_MODE is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public partial class VirtualServerManager : MonoBehaviour
{
    /// <summary>
    /// Buys addSlotCount extra slots for one restrict category, paying ExpandCostCount of the
    /// ExpandCostID item per slot. Every exit returns true and sends an INVENTORY_SLOT_INCREASE
    /// packet, so failures reach the client only through the packet result code. The checks run
    /// from cheapest to most costly, and the cost is taken only after the new slot count has been
    /// confirmed as allowed.
    /// </summary>
    private bool _ItemSlotIncrease(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // DicBody is shared by every handler in this class, so it must be cleared before the
        // result is built, or fields left over from an earlier request would be sent along.
        DicBody.Clear();
        int restrictCategoryValue = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);
        int addSlotCount = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_2) as JSONNode);
        // Zero or negative counts are rejected here, so the cost product computed below is never
        // zero or negative.
        if (addSlotCount < 1)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_SLOT_INCREASE, DicBody);
            return true;
        }

        // The raw integer comes straight from the packet, so it is checked against the enum before
        // being cast; an undefined value would otherwise become an enum value with no restrict
        // info.
        if (!Enum.IsDefined(typeof(eItemRestrictCategory), restrictCategoryValue))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_SLOT_INCREASE, DicBody);
            return true;
        }

        eItemRestrictCategory eRestrictCategory = (eItemRestrictCategory)restrictCategoryValue;
        stItemRestrictInfo restrictInfo;
        if (!BaseManager<ItemManager>.Instance.TryGetRestrictInfo(eRestrictCategory, out restrictInfo))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM_RESTRICTINFO);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_SLOT_INCREASE, DicBody);
            return true;
        }

        int itemCount = DATA_BASE.Item_Instance.GetItemCount(restrictInfo.ExpandCostID);
        // Worked example: buying 3 slots at an ExpandCostCount of 50 needs at least 150 of the
        // cost item, so holding 149 gives NOT_ENOUGH_COST.
        if (itemCount < addSlotCount * restrictInfo.ExpandCostCount)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_SLOT_INCREASE, DicBody);
            return true;
        }

        // The limit is checked against the total after the purchase, not against the increment.
        // For example, 40 current slots plus 5 are tested as 45.
        int restrictCount = DATA_BASE.Item_Instance.GetRestrictCount(eRestrictCategory);
        int newRestrictCount = restrictCount + addSlotCount;
        if (!DATA_BASE.Item_Instance.IsAble_SetRestrictCount(eRestrictCategory, newRestrictCount))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_SLOT_INCREASE, DicBody);
            return true;
        }

        // The sub-reason passed to the goods log is 1 for the three costume-only categories and 2
        // for every other category.
        int expandCostWriteLogSubReason = 2;
        switch (eRestrictCategory)
        {
            case eItemRestrictCategory.COSTUME_ONLY_IRENE:
            case eItemRestrictCategory.COSTUME_ONLY_KEI:
            case eItemRestrictCategory.COSTUME_ONLY_LEAH:
                expandCostWriteLogSubReason = 1;
                break;
        }

        // _DecreaseItemCount checks the held count again and returns false if it is too low, so
        // this branch reports the same result code as the earlier cost check.
        if (!_DecreaseItemCount(restrictInfo.ExpandCostID, addSlotCount * restrictInfo.ExpandCostCount, SydeRex_Log_WriteCnRLog.eSubReason.S_ITEM, expandCostWriteLogSubReason))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_SLOT_INCREASE, DicBody);
            return true;
        }

        if (!DATA_BASE.Item_Instance.IncreaseShareRestrict(eRestrictCategory, addSlotCount))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_SLOT_INCREASE, DicBody);
            return true;
        }

        // On success the body carries both the changed cost item and the new slot counts, so the
        // client can refresh both.
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeItem(DicBody);
        m_BodyMaker.SetInventorySlotChange(DicBody);
        m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_SLOT_INCREASE, DicBody);
        return true;
    }

    /// <summary>
    /// Claims a reward defined by a template whose key is read from the packet, up to the
    /// template's LIMIT uses per account. The item goes either into the inventory or into a post
    /// box entry, depending on the template's ITEM_STORAGE.
    /// </summary>
    private bool _DisposableRewardItem(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();
        string templateKey = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        stDisposableItemTemplate sDisposableItemTemplate;
        if (!BaseManager<DisposableItemRewardManager>.Instance.GetTemplate(templateKey, out sDisposableItemTemplate))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_DISPOSABLE_REWARD_ITEM);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.DISPOSABLE_REWARD_ITEM, DicBody);
            return true;
        }

        // A missing record means the reward has never been claimed. A record is then created with
        // the template key and registered before the grant, so the use count can be incremented on
        // it below.
        DisposableItemRewardInstanceData disposableItemRewardInstanceData = DATA_BASE.Disposable_ItemReward_Manager.GetDisposableItemDataByTemplate(sDisposableItemTemplate.KEY);
        if (disposableItemRewardInstanceData != null)
        {
            // With LIMIT 1, the first claim finds no record and succeeds, while a second claim
            // finds USE_COUNT 1 and is refused.
            if (disposableItemRewardInstanceData.USE_COUNT >= sDisposableItemTemplate.LIMIT)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_DISPOSABLE_REWARD_ITEM_LIMIT);
                m_TcpPublicHandler.Invoke(eTCP_MessageType.DISPOSABLE_REWARD_ITEM, DicBody);
                return true;
            }
        }
        else
        {
            disposableItemRewardInstanceData = new DisposableItemRewardInstanceData();
            disposableItemRewardInstanceData.TEMPLATE_ID = sDisposableItemTemplate.KEY;
            DATA_BASE.Disposable_ItemReward_Manager.AddData(disposableItemRewardInstanceData);
        }

        // The use count is raised before the grant. It is lowered again only on the inventory
        // failure path, so a newly created record stays registered with a count of 0 when that add
        // fails.
        disposableItemRewardInstanceData.USE_COUNT++;
        if (sDisposableItemTemplate.ITEM_STORAGE == eDisposableItemStorage.DISPOSABLE_ITEM_INVENTORY)
        {
            if (!DATA_BASE.Item_Instance.AddItem(sDisposableItemTemplate.ITEM_ID, sDisposableItemTemplate.ITEM_COUNT))
            {
                disposableItemRewardInstanceData.USE_COUNT--;
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
                m_TcpPublicHandler.Invoke(eTCP_MessageType.DISPOSABLE_REWARD_ITEM, DicBody);
                return true;
            }

            m_BodyMaker.SetChangeItem(DicBody);
        }
        else if (sDisposableItemTemplate.ITEM_STORAGE == eDisposableItemStorage.DISPOSABLE_ITEM_POST_BOX)
        {
            // The mail expires 9999 days from now and uses the template's own title, message and
            // icon, with the reason set to DisposableRewardItem.
            DATA_BASE.PostBox_Instance.CreatePostBox(HavanaGlobal.GenerateID(), DateTime.Now.AddDays(9999.0).Ticks, ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, sDisposableItemTemplate.strPostBoxTitle, sDisposableItemTemplate.strPostBoxMessage, sDisposableItemTemplate.strPostBoxIconName, sDisposableItemTemplate.ITEM_ID, sDisposableItemTemplate.ITEM_COUNT, ePostReasonType.DisposableRewardItem);
            if (HavanaGlobal.SERVER_MODE)
            {
                ServerInterfaces.GameLogManager.AddMailLog(DATA_BASE, eMailLogType.PostCreate, sDisposableItemTemplate.strPostBoxTitle, sDisposableItemTemplate.ITEM_ID, sDisposableItemTemplate.ITEM_COUNT, string.Empty, string.Empty);
            }

            m_BodyMaker.SetChangePostBox(DicBody);
        }

        // This packet is sent whether the grant went to the inventory or to the post box; both
        // branches have already added their change data to DicBody.
        m_TcpPublicHandler.Invoke(eTCP_MessageType.DISPOSABLE_REWARD_ITEM, DicBody);
        return true;
    }

    /// <summary>
    /// Grants roulette results, using the roulette settings' title, content and icon for any items
    /// sent by mail. It returns null for a null or empty list. The first reward whose rank is
    /// announced is broadcast and, in server mode, written to the guild journal as an equipment
    /// acquisition.
    /// </summary>
    private JSONObject _SetLotteryReward_Roulette(List<ItemPackageInstance> listPackageInstance, bool bInventory, SydeRex_Log_WriteItemLog.eAddReason itemReason = SydeRex_Log_WriteItemLog.eAddReason.None, int itemSubReason = 0, SydeRex_Log_WriteCnRLog.eAddReason cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.None, int cnRSubReason = 0, BaseItemTemplate costItemTemplate = null, int costItemCount = 0)
    {
        if (listPackageInstance == null || listPackageInstance.Count == 0)
        {
            return null;
        }

        List<ItemInstanceInfo> announceItems = new List<ItemInstanceInfo>();
        // The post description is later used as a format string in _AddItemsByPackage, with {0}
        // replaced by the item name and {1} by the count.
        string postTitle = BaseManager<StringTable>.Instance.GetString(BaseManager<RouletteManager>.Instance.RouletteSettings.PostTitleKey);
        string postDesc = BaseManager<StringTable>.Instance.GetString(BaseManager<RouletteManager>.Instance.RouletteSettings.PostContentKey);
        string postIconName = BaseManager<RouletteManager>.Instance.RouletteSettings.PostIconName;
        // The announce list collects at most one item, the first one whose rank is announced, so
        // announceItems[0] is the item to broadcast.
        JSONObject rewardResult = _GetItemPackageProcess(listPackageInstance, bInventory, true, postTitle, postDesc, postIconName, cnRReason, cnRSubReason, ePostReasonType.None, announceItems);
        if (announceItems != null && announceItems.Count > 0)
        {
            ItemInstanceInfo itemInstanceInfo = announceItems[0];
            _AnnounceItemSummon(DATA_BASE.User_Instance, itemInstanceInfo);
            if (HavanaGlobal.SERVER_MODE && itemInstanceInfo != null)
            {
                // TempGuildJournal is a shared instance, so InitData resets it before the fields
                // for this entry are filled.
                TempGuildJournal.InitData();
                TempGuildJournal.Type = eGuildJournalType.Equip_Acquired;
                TempGuildJournal.SubjectName = DATA_BASE.User_Instance.VIEW_NICKNAME;
                TempGuildJournal.Data_0 = itemInstanceInfo.TemplateID;
                TempGuildJournal.Time = DateTime.Now;
                BaseManager<GuildManager>.Instance.SendGuildJournal(DATA_BASE, TempGuildJournal);
            }
        }

        // itemReason and itemSubReason are used only here, while cnRReason and cnRSubReason were
        // passed into the grant itself.
        _IndicateWriteItemReward(rewardResult, itemReason, itemSubReason, costItemTemplate, costItemCount);
        JSONArray summonFixed = JSONDataStruct.MakeArray();
        // The indices refer to the input list, including entries that the grant skipped. For
        // example, with five packages where entries 1 and 4 are summon-fixed, the array is [1, 4].
        for (int i = 0; i < listPackageInstance.Count; i++)
        {
            if (listPackageInstance[i].IsSummonFixed)
            {
                summonFixed.Add(i);
            }
        }

        // rewardResult is never null here because the list was checked as non-empty above, and
        // _GetItemPackageProcess returns null only for an empty list.
        rewardResult.Add("SUMMON_FIXED", summonFixed);
        return rewardResult;
    }

    /// <summary>
    /// Same flow as _SetLotteryReward_Roulette, except that every package always goes to the
    /// inventory. The post title, text and icon are therefore empty, because the mail path is never
    /// taken.
    /// </summary>
    private JSONObject _SetLotteryReward(List<ItemPackageInstance> listPackageInstance, SydeRex_Log_WriteItemLog.eAddReason itemReason = SydeRex_Log_WriteItemLog.eAddReason.None, int itemSubReason = 0, SydeRex_Log_WriteCnRLog.eAddReason cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.None, int cnRSubReason = 0, BaseItemTemplate costItemTemplate = null, int costItemCount = 0)
    {
        if (listPackageInstance == null || listPackageInstance.Count == 0)
        {
            return null;
        }

        List<ItemInstanceInfo> announceItems = new List<ItemInstanceInfo>();
        JSONObject rewardResult = _GetItemPackageProcess(listPackageInstance, true, true, string.Empty, string.Empty, string.Empty, cnRReason, cnRSubReason, ePostReasonType.None, announceItems);
        if (announceItems != null && announceItems.Count > 0)
        {
            ItemInstanceInfo itemInstanceInfo = announceItems[0];
            _AnnounceItemSummon(DATA_BASE.User_Instance, itemInstanceInfo);
            if (HavanaGlobal.SERVER_MODE && itemInstanceInfo != null)
            {
                TempGuildJournal.InitData();
                TempGuildJournal.Type = eGuildJournalType.Equip_Acquired;
                TempGuildJournal.SubjectName = DATA_BASE.User_Instance.VIEW_NICKNAME;
                TempGuildJournal.Data_0 = itemInstanceInfo.TemplateID;
                TempGuildJournal.Time = DateTime.Now;
                BaseManager<GuildManager>.Instance.SendGuildJournal(DATA_BASE, TempGuildJournal);
            }
        }

        _IndicateWriteItemReward(rewardResult, itemReason, itemSubReason, costItemTemplate, costItemCount);
        JSONArray summonFixed = JSONDataStruct.MakeArray();
        for (int i = 0; i < listPackageInstance.Count; i++)
        {
            if (listPackageInstance[i].IsSummonFixed)
            {
                summonFixed.Add(i);
            }
        }

        // rewardResult is non-null here for the same reason as in the roulette version: the
        // empty-list case has already returned.
        rewardResult.Add("SUMMON_FIXED", summonFixed);
        return rewardResult;
    }

    /// <summary>
    /// Walks the "ITEM" and "ITEM_INFO" arrays of a reward result and checks each entry against the
    /// item type, the currency and the presence of an account access token. A null or empty result
    /// is a no-op.
    /// </summary>
    private void _IndicateWriteItemReward(JSONObject rewardResult, SydeRex_Log_WriteItemLog.eAddReason itemReason, int itemSubReason, BaseItemTemplate costItemTemplate = null, int costItemCount = 0)
    {
        if (null == rewardResult || rewardResult.Count == 0)
        {
            return;
        }

        foreach (KeyValuePair<string, JSONNode> item in rewardResult)
        {
            switch (item.Key)
            {
                case "ITEM":
                    {
                        JSONArray itemArray = item.Value.AsArray;
                        // The return ends the whole method, not just this key. The results built
                        // by _GetItemPackageProcess only contain this key when the array is
                        // non-empty, so that path never reaches it.
                        if (null == itemArray || itemArray.Count == 0)
                        {
                            return;
                        }

                        int itemTemplateID = 0;
                        int itemCount = 0;
                        for (int j = 0; j < itemArray.Count; j++)
                        {
                            // Entries that fail to deserialize or that have a count of zero or
                            // less are skipped.
                            if (!HavanaGlobal.DeserializePackageItemData(itemArray[j], out itemTemplateID, out itemCount) || itemCount <= 0)
                            {
                                continue;
                            }

                            BaseItemTemplate baseItemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(itemTemplateID);
                            if (baseItemTemplate != null && baseItemTemplate.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP && (int)SydeRex_Log_WriteCnRLog.GetCurrency(baseItemTemplate) == 0 && DATA_BASE.AccountInfo != null && !string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken))
                            {
                                CharacterInstanceData characterData = DATA_BASE.Character_Instance.GetCharacterData(DATA_BASE.User_Instance.SelectTreeIndex);
                            }
                        }

                        break;
                    }
                case "ITEM_INFO":
                    {
                        JSONArray itemInfoArray = item.Value.AsArray;
                        if (null == itemInfoArray || itemInfoArray.Count == 0)
                        {
                            return;
                        }

                        for (int i = 0; i < itemInfoArray.Count; i++)
                        {
                            // Each ITEM_INFO entry is a dictionary made by
                            // ItemInstanceInfo.ToDictionary in _AddItemsByPackage, and it is
                            // parsed back into an instance here.
                            JSONObject asObject = itemInfoArray[i].AsObject;
                            ItemInstanceInfo itemInstanceInfo = ItemInstanceInfo.ParseToInstance(asObject);
                            if (itemInstanceInfo != null && itemInstanceInfo.Count > 0 && itemInstanceInfo.Template != null && itemInstanceInfo.Template.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP && (int)SydeRex_Log_WriteCnRLog.GetCurrency(itemInstanceInfo.Template) == 0 && DATA_BASE.AccountInfo != null && !string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken))
                            {
                                CharacterInstanceData characterData = DATA_BASE.Character_Instance.GetCharacterData(DATA_BASE.User_Instance.SelectTreeIndex);
                            }
                        }

                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Builds a two-element array: index 0 is always 0, and index 1 is the class value from the
    /// template of the character at the selected tree index.
    /// </summary>
    private int[] GetCharacterClassArray()
    {
        int[] classArray = new int[2];
        classArray[0] = 0;
        CharacterInstanceData characterData = m_DataBase.Character_Instance.GetCharacterData(m_DataBase.User_Instance.SelectTreeIndex);
        classArray[1] = characterData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
        return classArray;
    }

    /// <summary>
    /// Grants every package entry whose TYPE is 0 and returns a dictionary with "ITEM" and
    /// "ITEM_INFO" arrays. Each key is added only when its array is non-empty. If every entry is
    /// skipped, the result is an empty dictionary rather than null.
    /// </summary>
    private JSONObject _GetItemPackageProcess(List<ItemPackageInstance> listPackageInstance, bool bAddInventory, bool bIgnoreCount = false, string postTitle = "", string postDesc = "", string postIconName = "", SydeRex_Log_WriteCnRLog.eAddReason reason = SydeRex_Log_WriteCnRLog.eAddReason.None, int subReason = 0, ePostReasonType postReason = ePostReasonType.None, List<ItemInstanceInfo> announceItem = null, bool isFirstRewardFunc = false)
    {
        if (listPackageInstance == null || listPackageInstance.Count == 0)
        {
            return null;
        }

        JSONObject rewardResult = JSONDataStruct.MakeDictionary();
        JSONArray itemArray = JSONDataStruct.MakeArray();
        JSONArray itemInfoArray = JSONDataStruct.MakeArray();
        foreach (ItemPackageInstance packageInstance in listPackageInstance)
        {
            if (packageInstance.TYPE != 0)
            {
                continue;
            }

            // DIRECT-receive entries always go to the inventory, even when bAddInventory is false.
            // Only the inventory path gets the announce list, and only the mail path gets
            // postReason.
            if (bAddInventory || packageInstance.RECEIVE_TYPE == eItemReceiveType.E_ITEM_RECEIVE_TYPE_DIRECT)
            {
                _AddItemsByPackage(packageInstance, itemArray, itemInfoArray, true, bIgnoreCount, postTitle, postDesc, postIconName, reason, subReason, ePostReasonType.None, announceItem, isFirstRewardFunc);
            }
            else
            {
                _AddItemsByPackage(packageInstance, itemArray, itemInfoArray, false, bIgnoreCount, postTitle, postDesc, postIconName, reason, subReason, postReason, null, isFirstRewardFunc);
            }
        }

        if (itemArray.Count > 0)
        {
            rewardResult.Add("ITEM", itemArray);
        }

        if (itemInfoArray.Count > 0)
        {
            rewardResult.Add("ITEM_INFO", itemInfoArray);
        }

        return rewardResult;
    }

    /// <summary>
    /// Grants a single package entry, either to the inventory or as a post box entry, and appends
    /// its serialized form to arrayItemData. It returns false for a null entry, a non-zero TYPE or
    /// an unknown template. It also returns false on a failed inventory add, unless bIgnoreCount is
    /// set.
    /// </summary>
    private bool _AddItemsByPackage(ItemPackageInstance packageInstance, JSONArray arrayItemData, JSONArray listItemDic, bool bAddInventory, bool bIgnoreCount, string postTitle, string postDesc, string postIconName, SydeRex_Log_WriteCnRLog.eAddReason reason, int subReason, ePostReasonType postReason = ePostReasonType.None, List<ItemInstanceInfo> announceItem = null, bool isFirstRewardFunc = false)
    {
        if (packageInstance == null || packageInstance.TYPE != 0)
        {
            return false;
        }

        int itemTemplateID = packageInstance.DATA_ID_INT;
        int itemCount = packageInstance.COUNT;
        BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(itemTemplateID);
        if (itemTemplate == null)
        {
            return false;
        }

        if (bAddInventory)
        {
            // The pooled list collects the instances created by this add. It is returned to the
            // pool when the using block ends, so no reference to it may be kept past that point.
            using (ContainerObject<List<ItemInstanceInfo>> containerObject = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
            {
                List<ItemInstanceInfo> addedItems = (List<ItemInstanceInfo>)containerObject;
                // When bIgnoreCount is set, a failed add does not stop the method. The ITEM_INFO
                // output then lists only the instances that were actually added, while the ITEM
                // array still gets the requested count.
                if (!_IncreaseItemCount(itemTemplate, itemCount, addedItems, reason, subReason) && !bIgnoreCount)
                {
                    return false;
                }

                if (null != listItemDic)
                {
                    foreach (ItemInstanceInfo item in addedItems)
                    {
                        listItemDic.Add(item.ToDictionary());
                        // The Count == 0 test limits the shared announce list to one item across
                        // all packages of a call, because the same list is passed for each
                        // package.
                        if (announceItem != null && announceItem.Count == 0 && item.DoesAnnounceRank())
                        {
                            announceItem.Add(item);
                        }
                    }
                }

                if (HavanaGlobal.SERVER_MODE)
                {
                    string firstItemUUID = string.Empty;
                    if (addedItems != null && addedItems.Count > 0)
                    {
                        firstItemUUID = addedItems[0].UUID;
                    }

                    // The log records the requested count and only the first new instance's UUID,
                    // or an empty string if none was added.
                    WriteItemLog(eItemLogType.Add, GetItemReason(reason, subReason), itemTemplate.ItemTemplateID, itemCount, firstItemUUID);
                }
            }
        }
        else
        {
            string postBoxUUID = HavanaGlobal.GenerateID();
            // postDesc is used as a format string: {0} receives the localized item name and {1}
            // the count. Callers that pass an empty postDesc therefore get an empty text.
            string postText = string.Format(postDesc, BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplateID, eItemInfoDataType.NAME)), itemCount);
            long postEndTicks = DateTime.Now.AddDays(7.0).Ticks;
            // Mail normally expires after 7 days. It gets 9999 days when the title matches that
            // localized first-reward string or when the item is the tutorial's forced top post
            // template.
            if (postTitle.Equals(BaseManager<StringTable>.Instance.GetString("STRING_FIRST_REWARD_EP1_EASY_TITLE")) || itemTemplateID == UITutorialManager.ForceTopPostTemplateID)
            {
                postEndTicks = DateTime.Now.AddDays(9999.0).Ticks;
            }

            DATA_BASE.PostBox_Instance.CreatePostBox(postBoxUUID, postEndTicks, ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, ePostBoxStringType.E_POST_BOX_STRING_CUSTOM, postTitle, postText, postIconName, itemTemplateID, itemCount, postReason);
            if (HavanaGlobal.SERVER_MODE)
            {
                ServerInterfaces.GameLogManager.AddMailLog(DATA_BASE, eMailLogType.PostCreate, postTitle, itemTemplateID, itemCount, string.Empty, string.Empty);
            }
        }

        // Equipment is left out of the ITEM array unless isFirstRewardFunc is set. On the
        // inventory path, equipment is reported through the ITEM_INFO dictionaries instead.
        if (isFirstRewardFunc || itemTemplate.ItemType != eItemTypeData.E_ITEM_TYPE_EQUIP)
        {
            string serializedItem = HavanaGlobal.SerializePackageItemData(itemTemplateID, itemCount);
            if (!string.IsNullOrEmpty(serializedItem))
            {
                arrayItemData.Add(serializedItem);
            }
        }

        return true;
    }

    /// <summary>
    /// Builds an "ITEM" array from the package list without granting anything. Unlike
    /// _GetItemPackageProcess, it does not filter on TYPE. Entries with unknown templates or an
    /// empty serialization are dropped.
    /// </summary>
    private JSONObject _GetItemPackageRewardOnly(List<ItemPackageInstance> listPackageInstance)
    {
        if (listPackageInstance == null || listPackageInstance.Count == 0)
        {
            return null;
        }

        JSONObject rewardResult = JSONDataStruct.MakeDictionary();
        JSONArray itemArray = JSONDataStruct.MakeArray();
        foreach (ItemPackageInstance packageInstance in listPackageInstance)
        {
            int itemTemplateID = packageInstance.DATA_ID_INT;
            int itemCount = packageInstance.COUNT;
            BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(itemTemplateID);
            if (itemTemplate != null)
            {
                string serializedItem = HavanaGlobal.SerializePackageItemData(itemTemplateID, itemCount);
                if (!string.IsNullOrEmpty(serializedItem))
                {
                    itemArray.Add(serializedItem);
                }
            }
        }

        if (itemArray.Count > 0)
        {
            rewardResult.Add("ITEM", itemArray);
        }

        return rewardResult;
    }

    /// <summary>
    /// Resolves the template from its ID and forwards to the template overload, which returns false
    /// for an unknown ID.
    /// </summary>
    private bool _IncreaseItemCount(int nItemTemplateID, int nIncreaseCount, List<ItemInstanceInfo> retModifiedItemList = null, SydeRex_Log_WriteCnRLog.eAddReason reason = SydeRex_Log_WriteCnRLog.eAddReason.None, int subReason = 0)
    {
        BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(nItemTemplateID);
        return _IncreaseItemCount(itemTemplate, nIncreaseCount, retModifiedItemList, reason, subReason);
    }

    /// <summary>
    /// Resolves the wealth item template for the subtype and forwards to the template overload with
    /// no result list.
    /// </summary>
    private bool _IncreaseItemCount(eItemSubTypeData itemSubType, int nIncreaseCount, SydeRex_Log_WriteCnRLog.eAddReason reason = SydeRex_Log_WriteCnRLog.eAddReason.None, int subReason = 0)
    {
        BaseItemTemplate wealthItemTemplateBySubType = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(itemSubType);
        return _IncreaseItemCount(wealthItemTemplateBySubType, nIncreaseCount, null, reason, subReason);
    }

    /// <summary>
    /// Adds items, reports them to the mission system and writes a goods log. It returns false,
    /// doing nothing, for a null template, for a count of zero or less, or when the add fails.
    /// </summary>
    private bool _IncreaseItemCount(BaseItemTemplate itemTemplate, int nIncreaseCount, List<ItemInstanceInfo> retModifiedItemList = null, SydeRex_Log_WriteCnRLog.eAddReason reason = SydeRex_Log_WriteCnRLog.eAddReason.None, int subReason = 0)
    {
        if (itemTemplate == null || 0 >= nIncreaseCount)
        {
            return false;
        }

        // Equipment instances can differ in their enhance levels, so each added instance is
        // reported to missions on its own. Other types are reported once with levels 0 and 0 and
        // the full count.
        if (itemTemplate.ItemType == eItemTypeData.E_ITEM_TYPE_EQUIP)
        {
            if (null == retModifiedItemList)
            {
                // Without a caller list, a pooled list is borrowed just to capture the new
                // instances for the mission report.
                using (ContainerObject<List<ItemInstanceInfo>> containerObject = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
                {
                    List<ItemInstanceInfo> addedItems = (List<ItemInstanceInfo>)containerObject;
                    if (!DATA_BASE.Item_Instance.AddItem(itemTemplate, nIncreaseCount, addedItems))
                    {
                        return false;
                    }

                    foreach (ItemInstanceInfo item in addedItems)
                    {
                        m_DataBase.Mission_Instance.ApplyItemCollection(DATA_BASE.User_Instance.SelectTreeIndex, item.Template.ItemTemplateID, (int)item.Template.ItemType, (int)item.Template.ItemSubType, item.Template.ItemRank, item.ITEM_ENHANCE_LEVEL, item.ITEM_EX_ENHANCE_LEVEL, item.Count, DATA_BASE);
                    }
                }
            }
            else
            {
                if (!DATA_BASE.Item_Instance.AddItem(itemTemplate, nIncreaseCount, retModifiedItemList))
                {
                    return false;
                }

                // Every entry in the caller's list is reported, including any that were already in
                // it before this call.
                foreach (ItemInstanceInfo retModifiedItem in retModifiedItemList)
                {
                    m_DataBase.Mission_Instance.ApplyItemCollection(DATA_BASE.User_Instance.SelectTreeIndex, retModifiedItem.Template.ItemTemplateID, (int)retModifiedItem.Template.ItemType, (int)retModifiedItem.Template.ItemSubType, retModifiedItem.Template.ItemRank, retModifiedItem.ITEM_ENHANCE_LEVEL, retModifiedItem.ITEM_EX_ENHANCE_LEVEL, retModifiedItem.Count, DATA_BASE);
                }
            }
        }
        else
        {
            if (!DATA_BASE.Item_Instance.AddItem(itemTemplate, nIncreaseCount, retModifiedItemList))
            {
                return false;
            }

            m_DataBase.Mission_Instance.ApplyItemCollection(DATA_BASE.User_Instance.SelectTreeIndex, itemTemplate.ItemTemplateID, (int)itemTemplate.ItemType, (int)itemTemplate.ItemSubType, itemTemplate.ItemRank, 0, 0, nIncreaseCount, DATA_BASE);
        }

        // This is reached only after a successful add, and it writes a log only in server mode.
        WriteCnRAddLog(itemTemplate, nIncreaseCount, reason, subReason);
        return true;
    }

    private bool _DecreaseItemCount(int nItemTemplateID, int nDecreaseCount, SydeRex_Log_WriteCnRLog.eSubReason reason = SydeRex_Log_WriteCnRLog.eSubReason.None, int subReason = 0, bool writeLog = true)
    {
        BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(nItemTemplateID);
        return _DecreaseItemCount(itemTemplate, nDecreaseCount, reason, subReason, writeLog);
    }

    private bool _DecreaseItemCount(eItemSubTypeData itemSubType, int nDecreaseCount, SydeRex_Log_WriteCnRLog.eSubReason reason = SydeRex_Log_WriteCnRLog.eSubReason.None, int subReason = 0, bool writeLog = true)
    {
        BaseItemTemplate wealthItemTemplateBySubType = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(itemSubType);
        return _DecreaseItemCount(wealthItemTemplateBySubType, nDecreaseCount, reason, subReason, writeLog);
    }

    /// <summary>
    /// Removes nDecreaseCount of an item and reports the use to missions. It returns false for a
    /// null template, a count of zero or less, a stock that is too small, or a failed decrease.
    /// When writeLog is false, only the goods log is skipped.
    /// </summary>
    private bool _DecreaseItemCount(BaseItemTemplate itemTemplate, int nDecreaseCount, SydeRex_Log_WriteCnRLog.eSubReason reason = SydeRex_Log_WriteCnRLog.eSubReason.None, int subReason = 0, bool writeLog = true)
    {
        if (itemTemplate == null || 0 >= nDecreaseCount)
        {
            return false;
        }

        int itemCount = DATA_BASE.Item_Instance.GetItemCount(itemTemplate);
        if (itemCount < nDecreaseCount)
        {
            return false;
        }

        stDailyItemInitData initData;
        // For items with daily init data, the recovery and next init times are set before the
        // decrease when the current count is at or above the grow-applied count. For example, if
        // that count is 5 and the stack holds 5, using one sets both times.
        if (DailyItemInitManager.GetInitData(itemTemplate.ItemTemplateID, out initData))
        {
            ItemInstanceInfo item = DATA_BASE.Item_Instance.GetItem(itemTemplate);
            if (item != null && item.Count >= initData.GetGrowAppliedCount(DATA_BASE))
            {
                item.RECOVERY_TIME = initData.GetNextRecoveryTime(DateTime.Now.Ticks, DATA_BASE);
                item.INIT_TIME = initData.GetNextInitTime();
            }
        }

        if (!DATA_BASE.Item_Instance.DecreaseItemCount(itemTemplate, nDecreaseCount))
        {
            return false;
        }

        DATA_BASE.Mission_Instance.ApplyItemUse(DATA_BASE.User_Instance.SelectTreeIndex, itemTemplate.ItemTemplateID, (int)itemTemplate.ItemType, (int)itemTemplate.ItemSubType, itemTemplate.ItemRank, 0, 0, nDecreaseCount, DATA_BASE);
        if (writeLog)
        {
            WriteCnRSubLog(itemTemplate, nDecreaseCount, reason, subReason);
        }

        return true;
    }

    /// <summary>
    /// Writes a goods log in server mode only, using the subtype and the positive count. A null
    /// template or a count of zero or less is ignored.
    /// </summary>
    private void WriteCnRAddLog(BaseItemTemplate itemTemplate, int increaseCount, SydeRex_Log_WriteCnRLog.eAddReason reason, int subReason)
    {
        if (itemTemplate == null || 0 >= increaseCount)
        {
            return;
        }

        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GameLogManager.AddGoodsLog(DATA_BASE, GameLogEnum.GetGoodsLogReason(reason, subReason), itemTemplate.ItemSubType, increaseCount, string.Empty);
        }
    }

    /// <summary>
    /// The count is negated before logging, so removing 5 is logged as -5.
    /// </summary>
    private void WriteCnRSubLog(BaseItemTemplate itemTemplate, int decreaseCount, SydeRex_Log_WriteCnRLog.eSubReason reason, int subReason)
    {
        if (itemTemplate == null || 0 >= decreaseCount)
        {
            return;
        }

        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GameLogManager.AddGoodsLog(DATA_BASE, GameLogEnum.GetGoodsLogReason(reason, subReason), itemTemplate.ItemSubType, -1 * decreaseCount, string.Empty);
        }
    }

    private bool _IsUsableValidationData(ReceiptValidationData rValData)
    {
        return true;
    }

    /// <summary>
    /// Coroutine that yields the result of processPurchase and passes TraceLog for tracing and
    /// _OnValidateComplete as the completion callback.
    /// </summary>
    private IEnumerator _ValidateRequest(ReceiptValidationData rValData, string receipt)
    {
        yield return KakaoGameProcessor.processPurchase(rValData, receipt, TraceLog, _OnValidateComplete);
    }

    /// <summary>
    /// Parses a receipt string with a pooled parser. That parser is returned to the pool when the
    /// using block ends, so the validation data is taken out of it before the block closes.
    /// </summary>
    private void _ValidateInAppPurchaseReceipt(string receiptString)
    {
        using (UnityReceipt unityReceipt = RecycledObjectPool.GetData<UnityReceipt>())
        {
            if (!unityReceipt.Parse(receiptString))
            {
                // Only the receipt length is traced, with 0 for null, so the receipt text itself
                // is not written to the trace.
                TraceLog(string.Format("INAPP_F_00_{0}", receiptString == null ? 0 : receiptString.Length));
                _OnValidateComplete(false, null, 0L, null);
                return;
            }

            ReceiptValidationData validationData = unityReceipt.GetValidationData();
            TraceLog(string.Format("INAPP_BeforeCheckUsedReceipt"));
            // The used-receipt check runs next and reports its result to _OnChechUsedReceipt.
            // Failure here is handled there, not in this method.
            DATA_BASE.ProcessCheckUsedReceipt(validationData, receiptString, _OnChechUsedReceipt);
        }
    }
}
