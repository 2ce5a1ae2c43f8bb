/*
 * Handles inventory requests against a locally held game database: equipment rank-up, rune
 * compounding, rune rank-up, toggling an item's lock, and selling one item or a list of items.
 * Every handler clears the shared DicBody response, reads its request fields from m_DataSet by
 * message type, and validates them against m_DataBase. On any failed check it writes a result code
 * into DicBody, sends it through m_TcpPublicHandler and returns. Only after validation does a
 * handler change state, in a fixed order: consume materials, deduct money, create and place the
 * new item, update missions, then build and send the success body. Because DicBody is shared by
 * all handlers, one request's body must be fully sent before the next handler clears it. Every
 * handler returns true, so the outcome is carried only in the packet result, and item logs are
 * written only when SERVER_MODE is set.
 */
using Lidgren.Network;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

// 인벤토리 관련 처리.
public partial class VirtualServerManager : MonoBehaviour
{
    /// <summary> 
    /// @ 아이템 랭크업 처리.
    /// @ ITEM_RANKUP
    /// </summary>
    private bool _InventoryItemRankup(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // Clearing first keeps fields from the previous request out of this response, since
        // DicBody is reused by every handler.
        DicBody.Clear();

        // The as casts yield null rather than throwing when a field has another type, and the null
        // checks below treat that as not found.
        string characterUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID) as string;
        string itemUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID) as string;
        JSONArray materialUUIDList = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.MATERIAL_ITEM_ARRAY) as JSONArray;

        // Both lookups run up front. The target is first sought among loose inventory items, and
        // the character is consulted only when that lookup fails.
        CharacterInstanceData instanceCharacter = m_DataBase.Character_Instance.GetCharacterData(characterUUID);
        ItemInstanceInfo rankupItem = m_DataBase.Item_Instance.GetItem(itemUUID);

        // A missing material array fails here. An empty array passes and is judged later by the
        // count check, which it passes only when the template requires zero materials.
        if (materialUUIDList == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_RESOLUTION_ITEM, DicBody);

            return true;
        }

        // 동일 아이템 체크.
        for (int i = 0; i < materialUUIDList.Count; i++)
        {
            // Pairwise duplicate check over the whole list runs before any inventory lookup. Empty
            // entries are skipped as the left-hand side. Example: ["a","b","a"] fails at i=0, j=2
            // with INVALID_ITEM_RANKUP_MATERIAL.
            string uuid = materialUUIDList[i];
            if (string.IsNullOrEmpty(uuid))
            {
                continue;
            }

            for (int j = i + 1; j < materialUUIDList.Count; j++)
            {
                string nextUuid = materialUUIDList[j];
                if (uuid.Equals(nextUuid))
                {
                    // 재료가 겹침.
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_ITEM_RANKUP_MATERIAL);
                    m_TcpPublicHandler.Invoke(messageType, DicBody);

                    return true;
                }
            }
        }

        // Records whether the target came from the character's equipped parts instead of the
        // inventory. This flag later decides whether the new item is equipped on the character or
        // added to the inventory.
        bool isCharacterEquipped = false;
        // A valid character is required only when the item is not in the loose inventory, so an
        // inventory item can rank up even with an unknown character UUID.
        if (rankupItem == null)
        {
            if (instanceCharacter == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
                m_TcpPublicHandler.Invoke(messageType, DicBody);

                return true;
            }

            // GetPartItem can also return null, and the check that follows reports that case as
            // UNKNOWN_ITEM.
            rankupItem = instanceCharacter.GetPartItem(itemUUID);
            isCharacterEquipped = true;
        }

        if (rankupItem == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        // 획득해야 하는 장비 템플릿.
        int nextItemTemplateID = rankupItem.Template.RankupNextItem;
        // 요구 비용 (Wealth 타입 아이템).
        int requireWealthCost = rankupItem.Template.RankupRequireWealthCost;
        // 재료로 요구하는 동급 아이템 개수 (0:사용하지 않음).
        int requireItemCount = rankupItem.Template.RankupRequireItemCount;
        // 재료로 요구하는 아이템 등급 (0:사용하지 않음).
        int requireItemRank = rankupItem.Template.RankupRequireItemRank;

        // The pooled dictionary maps each material's display name to a count for the enchant log.
        // The using block returns it to RecycledObjectPool on every exit, including the early
        // failure returns inside it.
        using (ContainerObject<Dictionary<string, int>> cachedMaterials = RecycledObjectPool.GetContainer<Dictionary<string, int>>())
        {
            Dictionary<string, int> materials = cachedMaterials;

            // 돈 체크.
            if (requireWealthCost > m_DataBase.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY))
            {
                // The check passes when the held money equals the cost. Example: a cost of 500
                // passes with 500 held and fails with 499.
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
                m_TcpPublicHandler.Invoke(messageType, DicBody);

                return true;
            }

            // 클라 재료, 개수 체크.
            int realMaterialCount = 0;
            // Empty UUIDs and UUIDs not found in the inventory are skipped without failing, so
            // only real inventory items count toward realMaterialCount. Equipped items are not
            // found by GetItem and therefore never count.
            for (int i = 0; i < materialUUIDList.Count; i++)
            {
                string uuid = materialUUIDList[i];
                if (string.IsNullOrEmpty(uuid))
                {
                    continue;
                }

                // null 이라 해도 계속 체크.
                ItemInstanceInfo cachedItem = m_DataBase.Item_Instance.GetItem(uuid);
                if (cachedItem == null)
                {
                    continue;
                }

                // A material must not be the target itself and must have exactly the required
                // rank. When requireItemRank is 0, any material whose rank is nonzero fails the
                // request.
                if (uuid == itemUUID || requireItemRank != cachedItem.Template.ItemRank)
                {
                    // 등급이 같지 않거나 대상 아이템 자체임.
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_ITEM_RANKUP_MATERIAL);
                    m_TcpPublicHandler.Invoke(messageType, DicBody);

                    return true;
                }

                // Only materials that passed every check are counted. Example: ["", "x",
                // "unknown"] with x valid gives a count of 1.
                realMaterialCount++;

                // 클라 재료 정보 수집.
                string itemName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(cachedItem.TemplateID, eItemInfoDataType.NAME));
                if (!materials.ContainsKey(itemName))
                {
                    materials.Add(itemName, 1);
                }
                else
                {
                    materials[itemName]++;
                }
            }

            // 개수가 맞지 않으면 실패.
            if (realMaterialCount != requireItemCount)
            {
                // The count must match exactly, so sending extra valid materials fails just like
                // sending too few. Example: with requireItemCount 2, three valid materials give
                // NOT_ENOUGH_ITEM.
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
                m_TcpPublicHandler.Invoke(messageType, DicBody);

                return true;
            }

            // 다음 아이템 템플릿 체크.
            if (nextItemTemplateID == 0)
            {
                // A zero next-template id ends the request with RANKUP_ERROR. This check and the
                // template lookup below both run before anything is consumed.
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_RANKUP_ERROR);
                m_TcpPublicHandler.Invoke(messageType, DicBody);

                return true;
            }

            // nextTemplate is also used later to pass the new rank to the mission update.
            BaseItemTemplate nextTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(nextItemTemplateID);
            if (nextTemplate == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_NEXT_RANKUP_ITEM_TEMPLATE);
                m_TcpPublicHandler.Invoke(messageType, DicBody);

                return true;
            }

            // 소모성 재료 처리.
            for (int i = 0; i < materialUUIDList.Count; i++)
            {
                // Each UUID is looked up again, so empty or unknown entries fall out as null and
                // are skipped. From here to the end of the method there is no failure return, so
                // once materials are consumed the request always reports success.
                string uuid = materialUUIDList[i];

                ItemInstanceInfo cachedItem = m_DataBase.Item_Instance.GetItem(uuid);
                if (cachedItem == null)
                {
                    continue;
                }

                m_DataBase.Item_Instance.CheckAndRemoveItem(cachedItem, true);
                if (HavanaGlobal.SERVER_MODE)
                {
                    WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, cachedItem.TemplateID);
                }
            }

            // 돈 차감.
            _DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, requireWealthCost, SydeRex_Log_WriteCnRLog.eSubReason.S_EQUIPITEM);

            // The result is a fresh instance of the next template. The old item stays in place
            // until the branch below removes or replaces it.
            ItemInstanceInfo newItemInstance = BaseManager<ItemManager>.Instance.CreateItem(nextItemTemplateID);

            // 기존 장비의 강화 포인트를 그냥 그대로 이전시켜 준다.

            m_DataBase.Mission_Instance.ApplyItemRank(m_DataBase.User_Instance.SelectTreeIndex, rankupItem.TemplateID, (int)rankupItem.Template.ItemType, (int)rankupItem.Template.ItemSubType
                , rankupItem.Template.ItemRank, nextTemplate.ItemRank, 1, m_DataBase);
            // Both mission updates describe the old item with a count of 1. ApplyItemRank receives
            // the ranks before and after, and ApplyItemRankUp receives the old rank and both
            // enhance levels.
            m_DataBase.Mission_Instance.ApplyItemRankUp(m_DataBase.User_Instance.SelectTreeIndex, rankupItem.TemplateID, (int)rankupItem.Template.ItemType, (int)rankupItem.Template.ItemSubType
                , rankupItem.Template.ItemRank, rankupItem.ITEM_ENHANCE_LEVEL, rankupItem.ITEM_EX_ENHANCE_LEVEL, 1, m_DataBase);

            // The normal enhance level of the old item carries over to the new one.
            newItemInstance.ITEM_ENHANCE_LEVEL = rankupItem.ITEM_ENHANCE_LEVEL;

            // 장비 처리.
            if (isCharacterEquipped)
            {
                instanceCharacter.SetModifier(true);

                List<ItemInstanceInfo> changeItemList = null;

                // 장착이므로 외형을 설정해 줘야 한다.
                newItemInstance.ItemState = rankupItem.ItemState;

                // ItemState is copied first so the equipped item keeps the old item's visual
                // state. The old item is not removed directly on this path; only the items that
                // EquipItem returns in changeItemList are removed from the inventory and logged.
                if (instanceCharacter.EquipItem(newItemInstance, out changeItemList) && changeItemList != null)
                {
                    for (int i = 0; i < changeItemList.Count; i++)
                    {
                        m_DataBase.Item_Instance.CheckAndRemoveItem(changeItemList[i], true);
                        if (HavanaGlobal.SERVER_MODE)
                        {
                            WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, changeItemList[i].TemplateID);
                            WriteItemLog(eItemLogType.Add, eItemLogReasonCode.ItemRankUp, newItemInstance.TemplateID);
                        }
                    }
                }

                // 수비 부대에 장착된 캐릭터라면 수비부대정보를 갱신해준다.
                if (DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(characterUUID))
                {
                    // When the character belongs to the arena defence team, the stored team is
                    // rebuilt so it reflects the new equipment.
                    DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
                }

                // Only the equipped path adds the deleted and changed character-item sections to
                // the response.
                m_BodyMaker.SetDeleteCharacterItem(DicBody);
                m_BodyMaker.SetChangeCharacterItem(DicBody);
            }
            else
            {
                // 일반 연결.
                DATA_BASE.Item_Instance.CheckAndRemoveItem(rankupItem, true);
                // On the inventory path the old item is removed and the new one added, so the
                // inventory holds only the upgraded item.
                DATA_BASE.Item_Instance.AddItem(newItemInstance);
                if (HavanaGlobal.SERVER_MODE)
                {
                    WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, rankupItem.TemplateID);
                    WriteItemLog(eItemLogType.Add, eItemLogReasonCode.ItemRankUp, newItemInstance.TemplateID);
                }
            }

            // 강화 로그.
            if (HavanaGlobal.SERVER_MODE)
            {
                // Keys and Values of one Dictionary enumerate in the same order, so
                // materialNames[k] pairs with materialCounts[k] for the log.
                string[] materialNames = new string[materials.Count];
                int[] materialCounts = new int[materials.Count];
                materials.Values.CopyTo(materialCounts, 0);
                materials.Keys.CopyTo(materialNames, 0);
                // The grow options are packed from the old item and turned into a string through
                // JSONNode. The character UUID is left empty when no character was found.
                string growOption = (JSONNode)rankupItem._PackGrowOption();
                ServerInterfaces.GameLogManager.AddEnchantLog_RankUp(DATA_BASE, instanceCharacter != null ? instanceCharacter.UUID : string.Empty, newItemInstance.UUID, materialNames, materialCounts, requireWealthCost, rankupItem.ItemLevel, growOption, string.Empty);
            }

            // 공지 및 길드 소식.
            if (newItemInstance.DoesAnnounceRank())
            {
                // Only ranks accepted by DoesAnnounceRank are announced. In server mode the shared
                // TempGuildJournal is reset with InitData before it is filled, so no field of an
                // earlier entry leaks into this one.
                _AnnounceItemRankUp(m_DataBase.User_Instance, newItemInstance);
                if (HavanaGlobal.SERVER_MODE && newItemInstance != null)
                {
                    TempGuildJournal.InitData();
                    TempGuildJournal.Type = eGuildJournalType.Equip_Acquired;
                    TempGuildJournal.SubjectName = DATA_BASE.User_Instance.VIEW_NICKNAME;
                    TempGuildJournal.Data_0 = newItemInstance.TemplateID;
                    TempGuildJournal.Time = DateTime.Now;
                    BaseManager<GuildManager>.Instance.SendGuildJournal(DATA_BASE, TempGuildJournal);
                }
            }

            // 변화.
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
            // The success body lists the changed items, the created item tagged with the owning
            // character UUID (or an empty string), and the mission changes.
            m_BodyMaker.SetChangeItem(DicBody, true);
            m_BodyMaker.SetCreateNewItem(DicBody, newItemInstance, instanceCharacter != null ? instanceCharacter.UUID : string.Empty);
            m_BodyMaker.SetChangeMission(DicBody);

            m_TcpPublicHandler.Invoke(messageType, DicBody);
        }

        // Every path returns true, and the caller learns the outcome only from the packet result.
        return true;
    }



    /// <summary> 
    /// @ 아이템 랭크업 처리(룬) .
    /// @ ITEM_RANKUP_RUNE_COMPOUND 
    /// </summary>
    private bool _InventoryItemRuneCompound(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // The first UUID in the material list is also the base rune. Its template sets the cost,
        // the material count, the required group and the result group. The base rune is itself
        // checked, counted and consumed as a material.
        DicBody.Clear();


        JSONArray materialUUIDList = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.MATERIAL_ITEM_ARRAY) as JSONArray;

        // Unlike equipment rank-up, an empty list fails here at once, because the base rune is
        // taken from the list.
        if (materialUUIDList == null || materialUUIDList.Count <= 0)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // 동일 아이템 체크.
        for (int i = 0; i < materialUUIDList.Count; i++)
        {
            // Unlike the equipment check, empty entries are not skipped here, so every pair of
            // entries is compared.
            string uuid = materialUUIDList[i];

            for (int j = i + 1; j < materialUUIDList.Count; j++)
            {
                string nextUuid = materialUUIDList[j];
                if (uuid.Equals(nextUuid))
                {
                    // 재료가 겹침.
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_RUNE_COMPOUND_MATERIAL);
                    m_TcpPublicHandler.Invoke(messageType, DicBody);

                    return true;
                }
            }
        }

        // A blank first entry fails, because no base rune can be found without it.
        string itemUUID = materialUUIDList[0];
        if (string.IsNullOrEmpty(itemUUID))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        ItemInstanceInfo rankupItem = m_DataBase.Item_Instance.GetItem(itemUUID);
        if (rankupItem == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // A base item whose template is not a RuneItemTemplate is rejected with NOT_ENOUGH_ITEM.
        RuneItemTemplate rankupTempplate = rankupItem.Template as RuneItemTemplate;
        if (rankupTempplate == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // 요구 비용 (Wealth 타입 아이템).
        int requireWealthCost = rankupTempplate.CompoundRequireGoldCost;
        // 재료로 요구하는 동급 아이템 개수 (0:사용하지 않음).
        int requireItemCount = rankupTempplate.CompoundRequireItemCount;
        // Each counted material's ITEM_GROUP_ID list must contain this group id.
        string requireItemGroup = rankupTempplate.CompoundRequireItemGroupID;


        // 돈 체크.
        if (requireWealthCost > m_DataBase.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        // 클라 재료, 개수 체크.
        int realMaterialCount = 0;

        // An unknown UUID fails the whole request with INVALID_PACKET here instead of being
        // skipped. Items that are not runes, and runes with no groups, are passed over without
        // being counted.
        for (int i = 0; i < materialUUIDList.Count; i++)
        {
            string uuid = materialUUIDList[i];
            if (string.IsNullOrEmpty(uuid))
            {
                continue;
            }

            ItemInstanceInfo cachedItem = m_DataBase.Item_Instance.GetItem(uuid);
            if (cachedItem == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }

            RuneItemTemplate materialTempplate = cachedItem.Template as RuneItemTemplate;
            if (materialTempplate == null)
            {
                // 재료외 정보.
                continue;
            }
            if (materialTempplate.ITEM_GROUP_ID == null || materialTempplate.ITEM_GROUP_ID.Count <= 0)
            {
                // 재료외 정보.
                continue;
            }

            // The base rune at index 0 goes through this check too, so it must carry the required
            // group in order to count. Example: with requireItemCount 3, the base rune plus two
            // matching runes pass.
            if (materialTempplate.ITEM_GROUP_ID.Contains(requireItemGroup) == false)
            {
                // 등급이 같지 않음.
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_RUNE_COMPOUND_MATERIAL);
                m_TcpPublicHandler.Invoke(messageType, DicBody);

                return true;
            }

            realMaterialCount++;

        }

        // 개수가 맞지 않으면 실패.
        if (realMaterialCount != requireItemCount)
        {
            // The count must match exactly, so surplus matching runes fail the same way as a
            // shortage.
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }


        // 획득해야 하는 장비 템플릿.
        List<BaseItemTemplate> nextItemTemplateIDList = BaseManager<ItemManager>.Instance.GetGroupItemTemplate(rankupTempplate.CompoundNextItemGroupID);
        // The result group is resolved before anything is consumed. An empty or missing group ends
        // the request with RANKUP_ERROR.
        if (nextItemTemplateIDList == null || nextItemTemplateIDList.Count <= 0)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_RANKUP_ERROR);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }
        // Unity's integer Random.Range excludes its maximum, so the pick is uniform over the
        // indices 0 to Count-1. Example: with a Count of 4, indices 0 to 3 are possible.
        int nextItemTemplateID = nextItemTemplateIDList[UnityEngine.Random.Range(0, nextItemTemplateIDList.Count)].ItemTemplateID;

        // 소모성 재료 처리.
        for (int i = 0; i < materialUUIDList.Count; i++)
        {
            // Every UUID still found in the inventory is removed, including the base rune at index
            // 0.
            string uuid = materialUUIDList[i];

            ItemInstanceInfo cachedItem = m_DataBase.Item_Instance.GetItem(uuid);
            if (cachedItem == null)
            {
                continue;
            }

            m_DataBase.Item_Instance.CheckAndRemoveItem(cachedItem, true);
            if (HavanaGlobal.SERVER_MODE)
            {
                WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, cachedItem.TemplateID);
            }

        }

        // 돈 차감.
        _DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, requireWealthCost, SydeRex_Log_WriteCnRLog.eSubReason.S_RUNE, 2, true);


        ItemInstanceInfo newItemInstance = null;
        using (ContainerObject<List<ItemInstanceInfo>> cachedList = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
        {
            List<ItemInstanceInfo> createItemList = cachedList;

            // _IncreaseItemCount creates the rune and fills createItemList, and its first entry is
            // taken as the new instance. The pooled list is returned when the using block exits.
            if (_IncreaseItemCount(nextItemTemplateID, 1, createItemList, SydeRex_Log_WriteCnRLog.eAddReason.None, 0))
            {
                newItemInstance = createItemList[0];

                if (HavanaGlobal.SERVER_MODE)
                {
                    WriteItemLog(eItemLogType.Add, eItemLogReasonCode.RuneCompound, nextItemTemplateID, newItemInstance.Count);
                }
            }

            // newItemInstance stays null when _IncreaseItemCount reported failure, and the request
            // then ends with RANKUP_ERROR.
            if (newItemInstance == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_RANKUP_ERROR);
                m_TcpPublicHandler.Invoke(messageType, DicBody);

                return true;
            }
        }

        // A second pooled list wraps the single new rune because SetCreateNewItemList takes a
        // list. The mission update uses the new rune's attributes.
        using (ContainerObject<List<ItemInstanceInfo>> cachedList = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
        {
            List<ItemInstanceInfo> newItemInstanceList = cachedList;
            newItemInstanceList.Add(newItemInstance);

            DATA_BASE.Mission_Instance.ApplyItemRuneCompound(m_DataBase.User_Instance.SelectTreeIndex, newItemInstance.TemplateID, (int)newItemInstance.Template.ItemType,
                (int)newItemInstance.Template.ItemSubType, newItemInstance.Template.ItemRank, newItemInstance.ITEM_ENHANCE_LEVEL, newItemInstance.ITEM_EX_ENHANCE_LEVEL, 1, DATA_BASE);

            // 변화.
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
            m_BodyMaker.SetChangeItem(DicBody, true);
            m_BodyMaker.SetCreateNewItemList(DicBody, newItemInstanceList);
            m_BodyMaker.SetChangeMission(DicBody);

            m_TcpPublicHandler.Invoke(messageType, DicBody);

            // The return sits inside the using block, so the pooled list is still disposed.
            return true;
        }
    }


    /// <summary> 
    /// @ 아이템 랭크업 처리 (룬).
    /// @ ITEM_RANKUP_RUNE 
    /// </summary>
    private bool _InventoryItemRuneRankUp(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // Follows the same steps as equipment rank-up, but materials are validated by rune group
        // instead of rank, and an equipped rune is swapped through the rune-specific equip calls.
        DicBody.Clear();

        string characterUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID) as string;
        string itemUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID) as string;
        JSONArray materialUUIDList = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.MATERIAL_ITEM_ARRAY) as JSONArray;

        CharacterInstanceData instanceCharacter = m_DataBase.Character_Instance.GetCharacterData(characterUUID);
        ItemInstanceInfo rankupItem = m_DataBase.Item_Instance.GetItem(itemUUID);

        if (materialUUIDList == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_RESOLUTION_ITEM, DicBody);
            return true;
        }

        // 동일 아이템 체크.
        for (int i = 0; i < materialUUIDList.Count; i++)
        {
            // Every pair is compared here, including empty entries.
            string uuid = materialUUIDList[i];

            for (int j = i + 1; j < materialUUIDList.Count; j++)
            {
                string nextUuid = materialUUIDList[j];
                if (uuid.Equals(nextUuid))
                {
                    // 재료가 겹침.
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_RUNE_RANKUP_MATERIAL);
                    m_TcpPublicHandler.Invoke(messageType, DicBody);
                    return true;
                }
            }
        }

        bool isCharacterEquipped = false;
        // Same fallback as equipment rank-up: the character is needed only when the rune is not in
        // the loose inventory.
        if (rankupItem == null)
        {
            if (instanceCharacter == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
                m_TcpPublicHandler.Invoke(messageType, DicBody);

                return true;
            }

            // GetPartItem may return null, and the next check reports that case as UNKNOWN_ITEM.
            rankupItem = instanceCharacter.GetPartItem(itemUUID);
            isCharacterEquipped = true;
        }

        if (rankupItem == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        // 획득해야 하는 장비 템플릿.
        int nextItemTemplateID = rankupItem.Template.RankupNextItem;
        // 요구 비용 (Wealth 타입 아이템).
        int requireWealthCost = rankupItem.Template.RankupRequireWealthCost;
        // 재료로 요구하는 동급 아이템 개수 (0:사용하지 않음).
        int requireItemCount = rankupItem.Template.RankupRequireItemCount;


        // The rank-up fields are read from the base template, but a target that is not a rune
        // still fails here with UNKNOWN_ITEM.
        RuneItemTemplate rankupTempplate = rankupItem.Template as RuneItemTemplate;
        if (rankupTempplate == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        //룬 재료 코드.
        string requireItemGroup = rankupTempplate.RankUpRequireItemGroupID;



        // 돈 체크.
        if (requireWealthCost > m_DataBase.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        // 클라 재료, 개수 체크.
        int realMaterialCount = 0;

        // Unlike rune compound, unknown UUIDs are skipped here without failing. Runes with no
        // group also pass without being counted.
        for (int i = 0; i < materialUUIDList.Count; i++)
        {
            string uuid = materialUUIDList[i];
            if (string.IsNullOrEmpty(uuid))
            {
                continue;
            }

            // null 이라 해도 계속 체크.
            ItemInstanceInfo cachedItem = m_DataBase.Item_Instance.GetItem(uuid);
            if (cachedItem == null)
            {
                continue;
            }

            RuneItemTemplate materialTempplate = cachedItem.Template as RuneItemTemplate;
            if (materialTempplate == null)
            {
                // 재료외 정보. 
                continue;
            }
            if (materialTempplate.ITEM_GROUP_ID == null || materialTempplate.ITEM_GROUP_ID.Count <= 0)
            {
                // 재료외 정보. 
                continue;
            }

            // Each counted material must list the target template's RankUpRequireItemGroupID among
            // its groups.
            if (materialTempplate.ITEM_GROUP_ID.Contains(requireItemGroup) == false)
            {
                // 등급이 같지 않음.
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_RUNE_RANKUP_MATERIAL);
                m_TcpPublicHandler.Invoke(messageType, DicBody);

                return true;
            }

            realMaterialCount++;

        }

        // 개수가 맞지 않으면 실패.
        if (realMaterialCount != requireItemCount)
        {
            // The count must match exactly, as in the other handlers.
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }


        // 다음 아이템 템플릿 체크.
        // 템플릿이 없는 경우 (더이상 랭크업 불가능한 경우) 요구하는 재료 정보 (nextItemTemplateID), (requireItemGroup) 확인 
        if (nextItemTemplateID == 0)
        {
            // The zero-id and template checks both finish before any material is consumed.
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_RANKUP_ERROR);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        // nextTemplate supplies the new rank passed to ApplyItemRank below.
        BaseItemTemplate nextTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(nextItemTemplateID);
        if (nextTemplate == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_NEXT_RANKUP_ITEM_TEMPLATE);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        // 소모성 재료 처리.
        for (int i = 0; i < materialUUIDList.Count; i++)
        {
            string uuid = materialUUIDList[i];

            ItemInstanceInfo cachedItem = m_DataBase.Item_Instance.GetItem(uuid);
            if (cachedItem == null)
            {
                continue;
            }

            m_DataBase.Item_Instance.CheckAndRemoveItem(cachedItem, true);
            if (HavanaGlobal.SERVER_MODE)
            {
                WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, cachedItem.TemplateID);
            }
        }

        // 돈 차감.
        _DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, requireWealthCost, SydeRex_Log_WriteCnRLog.eSubReason.S_RUNE);


        // The new rune is created before the branch so that both the equip path and the inventory
        // path use the same instance.
        ItemInstanceInfo newItemInstance = BaseManager<ItemManager>.Instance.CreateItem(nextItemTemplateID);

        // 장비 처리.
        if (isCharacterEquipped)
        {
            instanceCharacter.SetModifier(true);

            // The old rune is unequipped before the new one is equipped, then removed from the
            // inventory through CheckAndRemoveItem.
            instanceCharacter.UnEquipItemRune(rankupItem);
            instanceCharacter.EquipItemRune(newItemInstance);

            // 재료 소모.
            DATA_BASE.Item_Instance.CheckAndRemoveItem(rankupItem, true);

            // 수비 부대에 장착된 캐릭터라면 수비부대정보를 갱신해준다.
            if (DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(characterUUID))
            {
                // The defence team is rebuilt only when the character belongs to it.
                DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
            }
        }
        else
        {
            // 일반 연결.
            DATA_BASE.Item_Instance.CheckAndRemoveItem(rankupItem, true);
            DATA_BASE.Item_Instance.AddItem(newItemInstance);
        }

        // These logs are written for both branches, since both remove the old rune and place the
        // new one.
        if (HavanaGlobal.SERVER_MODE)
        {
            WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, rankupItem.TemplateID);
            WriteItemLog(eItemLogType.Add, eItemLogReasonCode.ItemRankUp, newItemInstance.TemplateID);
        }

        // The pooled list exists only because SetCreateNewItemList takes a list, and it is
        // released when the block exits, including on the return inside it.
        using (ContainerObject<List<ItemInstanceInfo>> cachedList = RecycledObjectPool.GetContainer<List<ItemInstanceInfo>>())
        {
            List<ItemInstanceInfo> newItemInstanceList = cachedList;
            newItemInstanceList.Add(newItemInstance);

            DATA_BASE.Mission_Instance.ApplyItemRank(m_DataBase.User_Instance.SelectTreeIndex, rankupItem.TemplateID, (int)rankupItem.Template.ItemType, (int)rankupItem.Template.ItemSubType,
                rankupItem.Template.ItemRank, nextTemplate.ItemRank, 1, m_DataBase);
            DATA_BASE.Mission_Instance.ApplyItemRankUp(m_DataBase.User_Instance.SelectTreeIndex, rankupItem.TemplateID, (int)rankupItem.Template.ItemType, (int)rankupItem.Template.ItemSubType,
                rankupItem.Template.ItemRank, rankupItem.ITEM_ENHANCE_LEVEL, rankupItem.ITEM_EX_ENHANCE_LEVEL, 1, m_DataBase);

            // 변화.
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
            // Only equipped rank-ups add the character-item sections to the response.
            if (isCharacterEquipped)
            {
                m_BodyMaker.SetDeleteCharacterItem(DicBody);
                m_BodyMaker.SetChangeCharacterItem(DicBody);
            }
            m_BodyMaker.SetChangeItem(DicBody, true);
            m_BodyMaker.SetCreateNewItemList(DicBody, newItemInstanceList);
            m_BodyMaker.SetChangeMission(DicBody);

            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
    }


    /// <summary> 
    /// @ 아이템 잠금.
    /// @ ASK_USER_ITEM_LOCK_CHANGE 
    /// </summary>
    private bool _SaveChangeLockItem(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // Toggles the lock flag of an inventory item or of an item equipped on a character.
        DicBody.Clear();

        string itemUUID = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID);
        string characterUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID) as string;

        CharacterInstanceData instanceCharacter = m_DataBase.Character_Instance.GetCharacterData(characterUUID);
        ItemInstanceInfo changeLockItem = DATA_BASE.Item_Instance.GetItem(itemUUID);

        bool isCharacterEquipped = false;
        // The character is consulted only when it exists, so an unknown character with an unknown
        // item fails with UNKNOWN_ITEM instead of failing on a null.
        if (changeLockItem == null && instanceCharacter != null)
        {
            changeLockItem = instanceCharacter.GetPartItem(itemUUID);
            isCharacterEquipped = true;
        }

        if (changeLockItem == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);

            return true;
        }

        // The flag is flipped, not set, so two identical requests restore the original state.
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

        // 설정값 후처리.
        changeLockItem.ITEM_LOCK = !changeLockItem.ITEM_LOCK;

        // Equipped items also mark the character changed and add the character-item section to the
        // response.
        if (isCharacterEquipped)
        {
            instanceCharacter.SetModifier(true);
            m_BodyMaker.SetChangeCharacterItem(DicBody);
        }

        m_BodyMaker.SetChangeItem(DicBody, true);
        m_TcpPublicHandler.Invoke(messageType, DicBody);

        return true;
    }


    /// <summary> 
    /// @ 아이템 판매.
    /// @ ASK_ITEM_SELL 
    /// </summary>
    private bool _SellItem(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        string itemUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID) as string;
        // The count arrives as a JSONNode and is converted to int through its explicit cast.
        int itemCount = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_COUNT) as JSONNode);

        if (string.IsNullOrEmpty(itemUUID))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            // Every response from this handler is sent as INVENTORY_SELL_ITEM, whatever message
            // type arrived.
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_SELL_ITEM, DicBody);
            return true;
        }

        ItemInstanceInfo cachedItem = m_DataBase.Item_Instance.GetItem(itemUUID);
        if (cachedItem == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_SELL_ITEM, DicBody);
            return true;
        }
        // The count is decreased before the price is computed. cachedItem is still read afterward
        // for its template and enhance levels.
        if (m_DataBase.Item_Instance.DecreaseItemCount(cachedItem, itemCount) == false)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_SELL_ITEM, DicBody);
            return true;
        }

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

        // 돈 건네주기
        int sellPrice = cachedItem.Template.SellPrice * itemCount;
        // The payout is SellPrice times the count. Example: a SellPrice of 30 and a count of 4 add
        // 120 money.
        _IncreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, sellPrice, SydeRex_Log_WriteCnRLog.eAddReason.A_SELL, SydeRex_Log_WriteCnRLog.GetA_SELL_SubReason(cachedItem.Template));

        if (HavanaGlobal.SERVER_MODE)
        {
            // The log records the sold count, unlike the single-item logs used elsewhere.
            WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, cachedItem.TemplateID, itemCount);
        }

        // 변화.
        m_BodyMaker.SetChangeItem(DicBody, true);


        // 미션 체크.
        DATA_BASE.Mission_Instance.ApplyItemSell(m_DataBase.User_Instance.SelectTreeIndex, cachedItem.TemplateID, (int)cachedItem.Template.ItemType,
            (int)cachedItem.Template.ItemSubType, cachedItem.Template.ItemRank, cachedItem.ITEM_ENHANCE_LEVEL, cachedItem.ITEM_EX_ENHANCE_LEVEL, 1, m_DataBase);
        // The mission update is applied before SetChangeMission, so the response carries its
        // result.
        m_BodyMaker.SetChangeMission(DicBody);

        m_TcpPublicHandler.Invoke(eTCP_MessageType.INVENTORY_SELL_ITEM, DicBody);


        return true;
    }

    /// <summary> 
    /// @ 아이템 판매 List.
    /// </summary>
    private bool _SellItemList(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // Sells several whole items in two passes: a validation pass that changes nothing, then a
        // removal pass that sums the sale prices.
        DicBody.Clear();

        JSONArray itemUUIDList = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID_LIST) as JSONArray;

        int sellSum = 0;

        // An empty list fails before anything else is looked up.
        if (itemUUIDList.Count == 0)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // 판매 목록 확인.
        for (int i = 0; i < itemUUIDList.Count; i++)
        {
            // Any duplicate or unknown UUID rejects the whole list before anything is removed.
            // Example: ["a","b","a"] fails at i=0 and sells nothing.
            string checkUUID = (string)itemUUIDList[i];
            bool isRepeated = false;
            for (int j = i + 1; j < itemUUIDList.Count; j++)
            {
                if (checkUUID == (string)itemUUIDList[j])
                {
                    isRepeated = true;
                    break;
                }
            }

            if (isRepeated || m_DataBase.Item_Instance.GetItem(checkUUID) == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
        }

        ItemInstanceInfo cachedItem = null;
        for (int i = 0; i < itemUUIDList.Count; i++)
        {
            string itemUUID = (string)itemUUIDList[i];

            // Because the list was fully validated first, this lookup is expected to succeed. Its
            // failure return would come after earlier items in the list were already removed.
            cachedItem = m_DataBase.Item_Instance.GetItem(itemUUID);
            if (cachedItem == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }

            // Each item adds its template's SellPrice once, because whole items are removed here
            // rather than decreased by a count.
            sellSum += cachedItem.Template.SellPrice;

            //판매 처리합니다.
            m_DataBase.Item_Instance.CheckAndRemoveItem(cachedItem, true);
            if (HavanaGlobal.SERVER_MODE)
            {
                WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, cachedItem.TemplateID);
            }

            // 미션 체크.
            DATA_BASE.Mission_Instance.ApplyItemSell(m_DataBase.User_Instance.SelectTreeIndex, cachedItem.TemplateID, (int)cachedItem.Template.ItemType,
                (int)cachedItem.Template.ItemSubType, cachedItem.Template.ItemRank, cachedItem.ITEM_ENHANCE_LEVEL, cachedItem.ITEM_EX_ENHANCE_LEVEL, 1, m_DataBase);
        }
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

        // Money is paid and SetChangeItem is added only when the sum is positive. The sub-reason
        // comes from cachedItem, which holds the last item in the list after the loop.
        if (sellSum > 0)
        {
            // 돈 건네주기
            _IncreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, sellSum, SydeRex_Log_WriteCnRLog.eAddReason.A_SELL, SydeRex_Log_WriteCnRLog.GetA_SELL_SubReason(cachedItem.Template));

            // 변화.
            m_BodyMaker.SetChangeItem(DicBody, true);
        }
        // Mission changes are always added, since every sold item updated mission progress in the
        // loop.
        m_BodyMaker.SetChangeMission(DicBody);
        m_TcpPublicHandler.Invoke(messageType, DicBody);

        return true;
    }

}
