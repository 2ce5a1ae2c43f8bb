/*
 * Handles the inventory request messages for equipment growth: enhancing an item's level with a
 * stone, rerolling static options, rerolling dynamic options, rerolling only the values of
 * existing dynamic options, and ranking a master item up into its next template. Each handler
 * clears the shared DicBody, reads its request fields from m_DataSet, and looks for the item in
 * inventory first, then among the parts equipped on the named character. It then validates the
 * request, spends the ticket, stone, gold or materials, changes the item, and reports mission
 * progress. In SERVER_MODE it also writes item and enchant logs. The reply always goes out through
 * m_TcpPublicHandler.Invoke, and every handler returns true, so a failure reaches the client only
 * as a packet result code.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Data;

using SimpleJSON;

using Random = UnityEngine.Random;

public partial class VirtualServerManager : MonoBehaviour
{
    #region Call Inventory Message

    /// <summary>
    /// Runs one enhance attempt. It checks in this order: the item, the stone, the ticket count,
    /// the enhance table row, the max level and the gold. Only after all of these pass does it
    /// spend tickets, one stone and the gold. It then rolls for success, and on failure rolls a
    /// second time for a possible one-level drop. The reply holds the success flag and the item's
    /// final level, and a failed roll still returns PACKET_RESULT_SUCCESSED.
    /// </summary>
    private bool _InventoryItemEnhance(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // DicBody is a field shared by every handler here, so it is cleared first; otherwise keys
        // left from an earlier reply would be sent with this one.
        DicBody.Clear();

        string sCharacterUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID) as string;
        string sEnhanceItemUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID) as string;
        string sEnhanceRankItemUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.STONE_UUID) as string;
        string sEnhanceTicketItemUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TICKET_UUID) as string;
        // A count of 0 means no tickets are used and the ticket UUID is ignored. A negative count
        // is rejected just below.
        int nEnhanceTicketCount = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_COUNT) as JSONNode);

        CharacterInstanceData targetCharacter = m_DataBase.Character_Instance.GetCharacterData(sCharacterUUID);

        // Inventory lookups come first. The target item may also be equipped and absent from
        // inventory, which the fallback below handles.
        ItemInstanceInfo EnhanceItemInfo = m_DataBase.Item_Instance.GetItem(sEnhanceItemUUID);
        ItemInstanceInfo EnhanceStoneItemInfo = m_DataBase.Item_Instance.GetItem(sEnhanceRankItemUUID);
        ItemInstanceInfo TicketItemInfo = m_DataBase.Item_Instance.GetItem(sEnhanceTicketItemUUID);

        bool IsCharacterEquiped = false;

        // Only when the item is not in inventory are the named character's equipped parts
        // searched. An unknown character is reported only in this case. IsCharacterEquiped is what
        // later makes the handler refresh the character and add the character-item change to the
        // reply.
        if (EnhanceItemInfo == null)
        {
            if (targetCharacter == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }

            EnhanceItemInfo = targetCharacter.GetPartItem(sEnhanceItemUUID);

            IsCharacterEquiped = true;
        }
        // The stone has no equipped fallback and must be in inventory.
        if (EnhanceStoneItemInfo == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
        // Reached when the fallback ran but the character has no part with that UUID.
        if (EnhanceItemInfo == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        if (nEnhanceTicketCount < 0)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // Tickets are checked only when some are requested. Example: asking for 3 while the
        // inventory count for that ticket's template is 2 gives NOT_ENOUGH_ITEM, and nothing has
        // been spent yet.
        if (nEnhanceTicketCount > 0)
        {
            if (TicketItemInfo == null || TicketItemInfo.Template == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
            if (nEnhanceTicketCount > m_DataBase.Item_Instance.GetItemCount(TicketItemInfo.Template))
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
        }

        // 강화권아이템을 사용한다.(서버에서 계산된 파라미터로 강화시 자동으로 강화권아이템이 삭제될 시, 강화확률에 영향을 줄 수 있어서 별도로 처리해준다.)
        int nUseTicketCount = nEnhanceTicketCount;

        // 현재 강화단계가 몇인지 확인.
        int nPrveEnhance = EnhanceItemInfo.ITEM_ENHANCE_LEVEL;

        // The enhance table row comes from the item template's ItemEnhanceID, and its gold cost is
        // looked up by the current level below.
        ItemEnhanceData enhanceData = BaseManager<ItemManager>.Instance.GetItemEnhanceData(EnhanceItemInfo.Template.ItemEnhanceID);

        if (enhanceData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_DATA_ERROR);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // With MAX_ENHANCE 10, a level-10 item is rejected here, while a level-9 item may still
        // roll to reach 10.
        if (EnhanceItemInfo.Template.MAX_ENHANCE <= EnhanceItemInfo.ITEM_ENHANCE_LEVEL)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ITEM_ENHANCE_MAX);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // The cost is taken for the level before the roll, so a failed attempt pays the same price
        // as a successful one.
        int nRequireGoldCost = enhanceData.GetRequireGoldCostByGrade(EnhanceItemInfo.ITEM_ENHANCE_LEVEL);

        if (nRequireGoldCost > m_DataBase.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // Tickets are taken only after the enhance data, max level and gold checks have passed.
        if (nUseTicketCount > 0)
        {
            // Tickets are removed by template ID and count, not by the UUID sent in the request.
            _DecreaseItemCount(TicketItemInfo.TemplateID, nUseTicketCount);
            if (HavanaGlobal.SERVER_MODE)
                WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, TicketItemInfo.TemplateID, nUseTicketCount);
        }

        // 강화석 하나를 소모시킨다.
        int nConsumeCount = 1;
        // Exactly one stone is spent on every attempt that gets this far, whatever the roll does.
        _DecreaseItemCount(EnhanceStoneItemInfo.TemplateID, nConsumeCount);

        if (HavanaGlobal.SERVER_MODE)
            WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, EnhanceStoneItemInfo.TemplateID, nConsumeCount);

        if (DATA_BASE.AccountInfo != null && !string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken))
        {
            CharacterTemplateData totalCostCharacterTemplateData = null;
            if (targetCharacter == null)
            {
                CharacterInstanceData selectTreeLeafInstance = DATA_BASE.Character_Instance.GetCharacterData(DATA_BASE.User_Instance.SelectTreeIndex);
                totalCostCharacterTemplateData = (selectTreeLeafInstance != null) ? selectTreeLeafInstance.CharacterTemplate : null;
            }
            else
            {
                totalCostCharacterTemplateData = targetCharacter.CharacterTemplate;
            }

            
        }

        // 보유한 돈을 요구 비용 만큼 감소시킨다.
        if (0 != nRequireGoldCost)
            _DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, nRequireGoldCost, SydeRex_Log_WriteCnRLog.eSubReason.S_EQUIPITEM, 2);

        // Mission progress for the attempt is reported before the roll, with the current level and
        // the level it is trying to reach, so it runs on both success and failure.
        DATA_BASE.Mission_Instance.ApplyItemEnhance(DATA_BASE.User_Instance.SelectTreeIndex, EnhanceItemInfo.TemplateID,
                                                      (int)EnhanceItemInfo.Template.ItemType, (int)EnhanceItemInfo.Template.ItemSubType,
                                                      EnhanceItemInfo.Template.ItemRank, EnhanceItemInfo.ITEM_ENHANCE_LEVEL,EnhanceItemInfo.ITEM_ENHANCE_LEVEL + 1,
                                                      1, DATA_BASE);

        int nStoneEnhanceSuccesProbability = 0;
        int nStoneLevelDecreaseProbability = 0;
        // The stone's rank picks which success-rate column of the probability row is used.
        int nStoneRank = EnhanceStoneItemInfo.Template.ItemRank;
        // The probability row is chosen by the item's level before the roll.
        stItemEnhanceProbabilityInfo enhanceProbability = BaseManager<ItemManager>.Instance.GetEnhanceProbability(EnhanceItemInfo.ITEM_ENHANCE_LEVEL);
        switch (nStoneRank)
        {
            case 1: nStoneEnhanceSuccesProbability = enhanceProbability.m_StoneRank_1_Enhance_Probability;
                nStoneLevelDecreaseProbability = enhanceProbability.m_Level_Decrease_Probability;
                break;
            case 2: nStoneEnhanceSuccesProbability = enhanceProbability.m_StoneRank_2_Enhance_Probability;
                nStoneLevelDecreaseProbability = enhanceProbability.m_Level_Decrease_Probability;
                break;
            case 3: nStoneEnhanceSuccesProbability = enhanceProbability.m_StoneRank_3_Enhance_Probability;
                nStoneLevelDecreaseProbability = enhanceProbability.m_Level_Decrease_Probability;
                break;
            case 4: nStoneEnhanceSuccesProbability = enhanceProbability.m_StoneRank_4_Enhance_Probability;
                nStoneLevelDecreaseProbability = enhanceProbability.m_Level_Decrease_Probability;
                break;
            // A stone rank outside 1 to 4 leaves both the success and the drop values at 0.
            default: break;
        }


        bool isSuccess = true;
        // Random.Range with int arguments returns 0 to 99, and the roll passes when it is at or
        // below the stone's value. Example: a value of 30 passes on rolls 0 through 30, which is
        // 31 of the 100 possible values.
        if (Random.Range(0, 100) <= nStoneEnhanceSuccesProbability)
        {
            isSuccess = true;
            // ENHANCE_DATA is fetched again after every level change, so the item keeps the table
            // row for its template.
            EnhanceItemInfo.ITEM_ENHANCE_LEVEL += 1;
            EnhanceItemInfo.ENHANCE_DATA = BaseManager<ItemManager>.Instance.GetItemEnhanceData(EnhanceItemInfo.Template.ItemEnhanceID);
            // The success mission is given the new level, one above the level sent with
            // ApplyItemEnhance.
            DATA_BASE.Mission_Instance.ApplyItemEnahnceSucces(DATA_BASE.User_Instance.SelectTreeIndex, EnhanceItemInfo.TemplateID,
                                                            (int)EnhanceItemInfo.Template.ItemType, (int)EnhanceItemInfo.Template.ItemSubType,
                                                            EnhanceItemInfo.Template.ItemRank, EnhanceItemInfo.ITEM_ENHANCE_LEVEL,
                            EnhanceItemInfo.ITEM_EX_ENHANCE_LEVEL,
                            1, DATA_BASE);
        }
        else
        {
            isSuccess = false;
            // This second roll is independent of the first and happens only after a failure.
            // Example: with a drop value of 20, a roll of 0 through 20 leads to the ticket and
            // level check below.
            if (Random.Range(0, 100) <= nStoneLevelDecreaseProbability)
            {
                // Using any tickets protects against the level drop. The item only goes down one
                // level when nUseTicketCount is 0, and a level-0 item has no level to lose.
                if (nUseTicketCount == 0 && EnhanceItemInfo.ITEM_ENHANCE_LEVEL > 0)
                {
                    EnhanceItemInfo.ITEM_ENHANCE_LEVEL -= 1;
                    EnhanceItemInfo.ENHANCE_DATA = BaseManager<ItemManager>.Instance.GetItemEnhanceData(EnhanceItemInfo.Template.ItemEnhanceID);      
                }
            }

            
            // The failure mission gets the level after any drop, so it can be one below the level
            // the attempt started from.
            DATA_BASE.Mission_Instance.ApplyItemEnhanceFail(DATA_BASE.User_Instance.SelectTreeIndex, EnhanceItemInfo.TemplateID,
                                                            (int)EnhanceItemInfo.Template.ItemType, (int)EnhanceItemInfo.Template.ItemSubType,
                                                            EnhanceItemInfo.Template.ItemRank, EnhanceItemInfo.ITEM_ENHANCE_LEVEL,
                                                            EnhanceItemInfo.ITEM_EX_ENHANCE_LEVEL,
                                                            1, DATA_BASE); 

            EnhanceItemInfo.ITEM_ENHANCE_LEVEL = EnhanceItemInfo.ITEM_ENHANCE_LEVEL;
            EnhanceItemInfo.ENHANCE_DATA = BaseManager<ItemManager>.Instance.GetItemEnhanceData(EnhanceItemInfo.Template.ItemEnhanceID);
        }
        // Announcements happen only on success and after the level has risen, so the announcement
        // and the guild journal both carry the new level.
        if (isSuccess)
        {
            if (EnhanceItemInfo.DoesAnnounceEnhance())
            {
                _AnnounceItemEnhanced(DATA_BASE.User_Instance, EnhanceItemInfo);
            }

            if (HavanaGlobal.SERVER_MODE && EnhanceItemInfo.DoesAnnounceGuildEnhance())
            {
                // TempGuildJournal is an object reused across calls, so InitData runs before its
                // fields are filled in; otherwise values from an earlier journal could be sent
                // with this one.
                TempGuildJournal.InitData();
                TempGuildJournal.Type = eGuildJournalType.Equip_Enhanced;
                TempGuildJournal.SubjectName = DATA_BASE.User_Instance.VIEW_NICKNAME;
                TempGuildJournal.Data_0 = EnhanceItemInfo.TemplateID;
                TempGuildJournal.Data_1 = EnhanceItemInfo.ITEM_ENHANCE_LEVEL;
                TempGuildJournal.Time = DateTime.Now;
                BaseManager<GuildManager>.Instance.SendGuildJournal(m_DataBase, TempGuildJournal);
            }
        }

        if (HavanaGlobal.SERVER_MODE)
        {
            // The only material named in the enchant log is the stone's localized name. Spent
            // tickets appear only as a flag.
            string[] aryMaterial = new string[] { BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(EnhanceStoneItemInfo.TemplateID, eItemInfoDataType.NAME)) };
            // Logs the level before the roll and whether tickets were used, with the character
            // UUID named in the request.
            ServerInterfaces.GameLogManager.AddEnchantLog_Enhance(m_DataBase, sCharacterUUID, EnhanceItemInfo.UUID, aryMaterial, nRequireGoldCost, nPrveEnhance, nUseTicketCount != 0 ? true : false);
        }

        // The reply carries the success flag and the item's UUID with its final level, which after
        // a failure can be the same or one lower.
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetEnhanceResultInfo(DicBody, isSuccess);
        m_BodyMaker.SetEnhanceResult(DicBody, EnhanceItemInfo.UUID, EnhanceItemInfo.ITEM_ENHANCE_LEVEL);

        // This is true only on the equipped fallback path, which required targetCharacter to be
        // non-null, so it can be used here without a check.
        if (IsCharacterEquiped)
        {
            targetCharacter.SetModifier(true);
            // If this character is in the arena defence team, the team is applied again so that it
            // picks up the changed item.
            if (m_DataBase.Arena_Instance_Manager.IsDefenceTeamCharacter(sCharacterUUID))
                m_DataBase.Arena_Instance_Manager.ApplyDefenceTeam();
            m_BodyMaker.SetChangeCharacterItem(DicBody);
        }

        // The item and mission change markers are set on every successful reply, whether or not
        // the item was equipped.
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeMission(DicBody, true);

        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    /// <summary>
    /// Rerolls an item's static options. It spends one ability-change ticket, clears the NORMAL
    /// grow group, and then rolls one random value for each ability index the equipment template
    /// lists. Unlike the dynamic handlers, it writes no enchant log.
    /// </summary>
    private bool _InventoryItemOptionChange(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        bool IsCharacterEquiped = false;

        // This handler reads only the character and item UUIDs; it takes no ticket count from the
        // request.
        string sCharacterUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID) as string;
        string sTargetItemUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID) as string;

        CharacterInstanceData targetCharacter = m_DataBase.Character_Instance.GetCharacterData(sCharacterUUID);
        ItemInstanceInfo targetItem = m_DataBase.Item_Instance.GetItem(sTargetItemUUID);

        // Same lookup as in enhancing: inventory first, then the named character's equipped parts.
        if (targetItem == null)
        {
            if (targetCharacter == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
            targetItem = targetCharacter.GetPartItem(sTargetItemUUID);
            IsCharacterEquiped = true;
        }

        if (targetItem == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        bool isTicketUse = false;

        // Only whether the count is above zero is checked. Each request spends exactly one ticket,
        // whatever count the user holds.
        int nCurrentTicketCnt = DATA_BASE.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET);

        if (nCurrentTicketCnt > 0)
        {
            isTicketUse = true;
        }

        if (!isTicketUse)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // The ticket is spent only after the item has been found, and before the reroll.
        _DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET, 1);

        // 부여된 옵션값 초기화.
        targetItem.InitGrow(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);

        // GetStaticAbility gives the list of ability indices to roll, one roll per entry, so an
        // index listed twice is rolled twice.
        EquipItemTemplate equipItemTemplate = targetItem.Template as EquipItemTemplate;
        List<int> aryAbility = equipItemTemplate.GetStaticAbility();
        int nAbilityIndex = 0;
        for (int j = 0; j < aryAbility.Count; j++)
        {
            nAbilityIndex = aryAbility[j];

            int nRandomAbilityRank = 0;
            // The RANDOM mode returns a value and sets a rank through the out parameter. When the
            // rank comes back as 0 no stat is added, so the item can end up with fewer options
            // than the list has entries.
            float fRandomAbilityValue = BaseManager<ItemManager>.Instance.GetCalcAbility(nAbilityIndex, out nRandomAbilityRank, eGetAbilityMode.RANDOM);
            if (nRandomAbilityRank != 0)
                targetItem.AddStat(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL, nRandomAbilityRank, fRandomAbilityValue);
        }

        // From here on the request has succeeded; the rest records mission progress and fills in
        // the reply.
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

        // Mission progress gets the item's current enhance levels, which a reroll does not change.
        DATA_BASE.Mission_Instance.ApplyItemChangeOption(DATA_BASE.User_Instance.SelectTreeIndex, targetItem.TemplateID,
                                                        (int)targetItem.Template.ItemType, (int)targetItem.Template.ItemSubType,
                                                        targetItem.Template.ItemRank, targetItem.ITEM_ENHANCE_LEVEL,
                        targetItem.ITEM_EX_ENHANCE_LEVEL,
                        1, DATA_BASE);

        // 캐릭터가 장착하고 있었다면 바로 반영되도록 해준다.
        if (IsCharacterEquiped)
        {
            // Only the equipped fallback path refreshes the character and the arena defence team.
            targetCharacter.SetModifier(true);
            if (m_DataBase.Arena_Instance_Manager.IsDefenceTeamCharacter(sCharacterUUID))
                m_DataBase.Arena_Instance_Manager.ApplyDefenceTeam();
            m_BodyMaker.SetChangeCharacterItem(DicBody);
        }

        
        // Item and mission change markers are set on every success path.
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeMission(DicBody, true);

        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }
    /// <summary>
    /// Rerolls an item's dynamic options. It spends one option-change ticket, which is a different
    /// wealth item from the ability-change ticket, and saves the old options for the log. It then
    /// clears the DYNAMIC_1 group and rolls each dynamic ability into the grow group selected by
    /// its key.
    /// </summary>
    private bool _InventoryItemDynamicOptionChange(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        bool IsCharacterEquiped = false;
        string sCharacterUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID) as string;
        string sTargetItemUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID) as string;

        CharacterInstanceData targetCharacter = m_DataBase.Character_Instance.GetCharacterData(sCharacterUUID);
        ItemInstanceInfo targetItem = m_DataBase.Item_Instance.GetItem(sTargetItemUUID);

        if (targetItem == null)
        {
            if (targetCharacter == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
            targetItem = targetCharacter.GetPartItem(sTargetItemUUID);
            IsCharacterEquiped = true;
        }

        if (targetItem == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        bool isTicketUse = false;

        // This handler needs the option-change ticket. The static and value reroll handlers use
        // the ability-change ticket instead.
        int nCurrentTicketCnt = DATA_BASE.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET);

        if (nCurrentTicketCnt > 0)
        {
            isTicketUse = true;
        }

        if (!isTicketUse)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        _DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET, 1);

        // The options are packed before InitGrow, so the log records what the item had before this
        // reroll.
        string strBeforeOption = (string)targetItem._PackGrowOption();

        // 부여된 옵션값 초기화.
        targetItem.InitGrow(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);

        EquipItemTemplate equipItemTemplate = targetItem.Template as EquipItemTemplate;
        // Each entry pairs an ability index with a dynamic key, and the key picks the grow group
        // that the rolled stat goes into.
        List<stDynamicAbilityInfo> aryAbility = equipItemTemplate.GetDynamicAbility();

        for (int i = 0; i < aryAbility.Count; i++)
        {
            stDynamicAbilityInfo ability = aryAbility[i];

            int nRandomAbilityRank = 0;
            float fRandomAbilityValue = BaseManager<ItemManager>.Instance.GetCalcAbility(ability.nAbilityIndex, out nRandomAbilityRank, eGetAbilityMode.RANDOM);
            if (nRandomAbilityRank != 0)
            {
                // The key is added to the enum value. Example: key 0 targets DYNAMIC_1, and key 1
                // targets the member whose value is one above DYNAMIC_1.
                eItemGrowType dynamicKey = eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1 + ability.nDynamicKey;
                targetItem.AddStat(dynamicKey, nRandomAbilityRank, fRandomAbilityValue);
            }
        }

        // The enchant log is written only in SERVER_MODE.
        if (HavanaGlobal.SERVER_MODE)
        {
            // If no wealth template matches the option-change ticket, the log is skipped, but the
            // reroll still stands.
            BaseItemTemplate optionTicketTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_OPTION_CHANGE_TICKET);
            if (optionTicketTemplate != null)
            {
                string[] aryMaterial = new string[] { BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(optionTicketTemplate, eItemInfoDataType.NAME)) };
                ServerInterfaces.GameLogManager.AddEnchantLog_OptionChange(m_DataBase, sCharacterUUID, targetItem.UUID, aryMaterial, strBeforeOption);
            }            
        }

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

        // This reports the same mission call as the static option reroll.
        DATA_BASE.Mission_Instance.ApplyItemChangeOption(DATA_BASE.User_Instance.SelectTreeIndex, targetItem.TemplateID,
                                                        (int)targetItem.Template.ItemType, (int)targetItem.Template.ItemSubType,
                                                        targetItem.Template.ItemRank, targetItem.ITEM_ENHANCE_LEVEL,
                        targetItem.ITEM_EX_ENHANCE_LEVEL,
                        1, DATA_BASE);

        // 캐릭터가 장착하고 있었다면 바로 반영되도록 해준다.
        if (IsCharacterEquiped)
        {
            // Only the equipped fallback path refreshes the character and the arena defence team.
            targetCharacter.SetModifier(true);
            if (m_DataBase.Arena_Instance_Manager.IsDefenceTeamCharacter(sCharacterUUID))
                m_DataBase.Arena_Instance_Manager.ApplyDefenceTeam();
            m_BodyMaker.SetChangeCharacterItem(DicBody);
        }

        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeMission(DicBody, true);

        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    /// <summary>
    /// Rerolls only the values of the item's existing DYNAMIC_1 stats. Each stat type present
    /// stays, and only its value is rolled again. One ability-change ticket is spent.
    /// </summary>
    private bool _InventoryItemDynamicOptionStatChange(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        bool IsCharacterEquiped = false;
        string sCharacterUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID) as string;
        string sTargetItemUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID) as string;

        CharacterInstanceData targetCharacter = m_DataBase.Character_Instance.GetCharacterData(sCharacterUUID);
        ItemInstanceInfo targetItem = m_DataBase.Item_Instance.GetItem(sTargetItemUUID);

        if (targetItem == null)
        {
            if (targetCharacter == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
            targetItem = targetCharacter.GetPartItem(sTargetItemUUID);
            IsCharacterEquiped = true;
        }

        if (targetItem == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        bool isTicketUse = false;

        // This uses the same ability-change ticket as the static option reroll, one per request.
        int nCurrentTicketCnt = DATA_BASE.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET);

        if (nCurrentTicketCnt > 0)
        {
            isTicketUse = true;
        }

        if (!isTicketUse)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        _DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET, 1);

        EquipItemTemplate equipItemTemplate = targetItem.Template as EquipItemTemplate;

        // If the item has no DYNAMIC_1 entries, the loop does nothing, but the ticket has already
        // been spent and success is still returned.
        List<stGrowValue> growValueList = targetItem.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1).VALUES;

        // The options are packed before the loop, so the log keeps the values from before the
        // reroll.
        string strBeforeOption = (string)targetItem._PackGrowOption();

        for (int i = 0; i < growValueList.Count; i++)
        {
            // The new value depends on the equipment template and the stat type, so a stat keeps
            // its type and gets a fresh value within that template's range.
            float fAbilityValue = BaseManager<ItemManager>.Instance.GetCalcAbilityEquipDynamic1(equipItemTemplate, (int)growValueList[i].statusType, eGetAbilityMode.RANDOM);
            // SetStat overwrites the value for that stat type in DYNAMIC_1 rather than adding a
            // second entry.
            targetItem.SetStat(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1, (int)growValueList[i].statusType, fAbilityValue);
        }

        if (HavanaGlobal.SERVER_MODE)
        {
            // If no wealth template matches the ability-change ticket, the log is skipped but the
            // rerolled values stay. The log records a material count of 1.
            BaseItemTemplate abilityTicketTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ABILITY_CHANGE_TICKET);
            if (abilityTicketTemplate != null)
            {
                string translatedItemName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(abilityTicketTemplate, eItemInfoDataType.NAME));
                ServerInterfaces.GameLogManager.AddEnchantLog_OptionValueChange(m_DataBase, sCharacterUUID, targetItem.UUID, translatedItemName, 1, strBeforeOption);
            }
        }

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

        // This reports ApplyItemChangeAbility, not the ApplyItemChangeOption call that the two
        // option rerolls use.
        DATA_BASE.Mission_Instance.ApplyItemChangeAbility(DATA_BASE.User_Instance.SelectTreeIndex, targetItem.TemplateID,
                                                        (int)targetItem.Template.ItemType, (int)targetItem.Template.ItemSubType,
                                                        targetItem.Template.ItemRank, targetItem.ITEM_ENHANCE_LEVEL,
                        targetItem.ITEM_EX_ENHANCE_LEVEL,
                        1, DATA_BASE);

        // 캐릭터가 장착하고 있었다면 바로 반영되도록 해준다.
        if (IsCharacterEquiped)
        {
            // Only the equipped fallback path refreshes the character and the arena defence team.
            targetCharacter.SetModifier(true);
            if (m_DataBase.Arena_Instance_Manager.IsDefenceTeamCharacter(sCharacterUUID))
                m_DataBase.Arena_Instance_Manager.ApplyDefenceTeam();
            m_BodyMaker.SetChangeCharacterItem(DicBody);
        }

        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeMission(DicBody, true);

        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    /// <summary>
    /// Ranks a master item up into the template named by RankupNextItem. It checks the wealth cost
    /// and every material, removes the materials, and charges the cost. It then creates the new
    /// item with the old enhance level and puts it where the old one was, either equipped on the
    /// character or in inventory.
    /// </summary>
    private bool _InventoryMasterItemRankup(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        bool IsCharacterEquiped = false;
        string sCharacterUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID) as string;
        string sTargetItemUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID) as string;
        // This is the list of material UUIDs sent by the client.
        JSONArray aryMaterialItem = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.MATERIAL_ITEM_ARRAY) as JSONArray;
        
        CharacterInstanceData targetCharacter = m_DataBase.Character_Instance.GetCharacterData(sCharacterUUID);
        ItemInstanceInfo targetItem = m_DataBase.Item_Instance.GetItem(sTargetItemUUID);

        // A missing array is rejected before any item lookup. An empty array passes this check and
        // ranks up with no materials.
        if (null == aryMaterialItem)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        if (targetItem == null)
        {
            if (targetCharacter == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
            targetItem = targetCharacter.GetPartItem(sTargetItemUUID);
            IsCharacterEquiped = true;
        }

        // Reached when the item is neither in inventory nor on the named character.
        if (targetItem == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // 승급 아이템 템플릿ID
        int nNextTemplateID = targetItem.Template.RankupNextItem;
        // 요구재화 종류
        int nRequireWealthTemplateID = targetItem.Template.RankupRequireWealthID;
        // 요구재화 수치
        int nRequireWealthCost = targetItem.Template.RankupRequireWealthCost;


        // Dispose runs on every return inside this block, including the early failure returns.
        using (ContainerObject<Dictionary<string, int>> lease = RecycledObjectPool.GetContainer<Dictionary<string, int>>())
        {
            // Maps a material's localized name to how many were used, and is used only to build
            // the rank-up log arrays.
            Dictionary<string, int> templeteByCount = lease;

            // Compares the cost with the count of the wealth item named by the template's
            // RankupRequireWealthID.
            if (nRequireWealthCost > DATA_BASE.Item_Instance.GetItemCount(nRequireWealthTemplateID))
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }

            // 마스터 아이템을 승급시키기 위해 사용되는 아이템들이 올바른 승급 재료아이템들인지 다시 한번 체크해준다.
            Dictionary<int, int> usedCountByTemplate = new Dictionary<int, int>();
            // A validation pass runs before anything is removed, so any failure here leaves the
            // inventory untouched.
            for (int i = 0; i < aryMaterialItem.Count; i++)
            {
                string sMaterialItemUUID = (string)aryMaterialItem[i];
                // Empty UUIDs and UUIDs with no inventory item are skipped rather than rejected,
                // so they neither count nor fail the request.
                if (string.IsNullOrEmpty(sMaterialItemUUID))
                    continue;

                ItemInstanceInfo materialItem = m_DataBase.Item_Instance.GetItem(sMaterialItemUUID);
                if (materialItem == null)
                    continue;

                // A single material that is not valid for this target rejects the whole request.
                if (BaseManager<ItemManager>.Instance.IsValidRankUpMaterial(targetItem, materialItem) == false)
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_ITEM_RANKUP_MATERIAL);
                    m_TcpPublicHandler.Invoke(messageType, DicBody);
                    return true;
                }

                int nUsedCount;
                // Counts are kept per template so that several UUIDs cannot draw on the same stock
                // twice. Example: two UUIDs of one template while owning 1 makes the second count
                // 2, which is above 1, giving NOT_ENOUGH_ITEM. The same UUID sent twice also
                // counts twice.
                usedCountByTemplate.TryGetValue(materialItem.TemplateID, out nUsedCount);
                nUsedCount++;
                if (nUsedCount > m_DataBase.Item_Instance.GetItemCount(materialItem.TemplateID))
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
                    m_TcpPublicHandler.Invoke(messageType, DicBody);
                    return true;
                }
                usedCountByTemplate[materialItem.TemplateID] = nUsedCount;

                // The key is the localized name, so two templates with the same name are merged
                // into one log entry.
                string strMaterialName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(materialItem.TemplateID, eItemInfoDataType.NAME));
                if (!templeteByCount.ContainsKey(strMaterialName))
                {
                    templeteByCount.Add(strMaterialName, 1);
                }
                else
                {
                    templeteByCount[strMaterialName]++;
                }
            }


            // 이는 서버와 클라이언트에 _ITEM.xml의 승급에 대한 기초데이터가 일치하지 않음을 의미한다.
            if (nNextTemplateID == 0)
            {
                // This check comes after the material pass but still before anything is spent.
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_RANKUP_ERROR);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }

            // 업그레이드 후 아이템의 등급
            BaseItemTemplate nextItemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(nNextTemplateID);
            // A next template ID that is set but has no template loaded is rejected before
            // anything is spent.
            if(nextItemTemplate == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_NEXT_RANKUP_ITEM_TEMPLATE);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }

            // 승급을 위해 재료로 사용된 아이템들을 제거한다.
            for (int i = 0; i < aryMaterialItem.Count; i++)
            {
                // The removal pass looks each UUID up again and removes one item of its template.
                // It is not tied to the UUID itself.
                string sMaterialItemUUID = (string)aryMaterialItem[i];

                ItemInstanceInfo materialItem = m_DataBase.Item_Instance.GetItem(sMaterialItemUUID);
                if (materialItem == null)
                    continue;

                // The money is charged after this loop, using the WEALTH_MONEY subtype and
                // nRequireWealthCost.
                _DecreaseItemCount(materialItem.TemplateID, 1);

                if (HavanaGlobal.SERVER_MODE)
                    WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, materialItem.TemplateID, 1);

                if (DATA_BASE.AccountInfo != null && !string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken))
                {
                    CharacterTemplateData totalCostCharacterTemplateData = null;
                    if (targetCharacter == null)
                    {
                        CharacterInstanceData selectTreeLeafInstance = DATA_BASE.Character_Instance.GetCharacterData(DATA_BASE.User_Instance.SelectTreeIndex);
                        totalCostCharacterTemplateData = (selectTreeLeafInstance != null) ? selectTreeLeafInstance.CharacterTemplate : null;
                    }
                    else
                    {
                        totalCostCharacterTemplateData = targetCharacter.CharacterTemplate;
                    }

                    
                }
            }
            

            // 비용 지불.
            _DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, nRequireWealthCost, SydeRex_Log_WriteCnRLog.eSubReason.S_EQUIPITEM, 1);

            // The rank-up produces a new instance of the next template. Of the old item's data,
            // only the enhance level is copied across below.
            ItemInstanceInfo rankupItem = BaseManager<ItemManager>.Instance.CreateItem(nNextTemplateID, true);

            // ApplyItemRank gets both the old rank and the new template's rank, while
            // ApplyItemRankUp gets the old item's enhance levels.
            DATA_BASE.Mission_Instance.ApplyItemRank(DATA_BASE.User_Instance.SelectTreeIndex, 
                                                            targetItem.TemplateID,
                                                            (int)targetItem.Template.ItemType,
                                                            (int)targetItem.Template.ItemSubType,
                                                            targetItem.Template.ItemRank,
                                                            nextItemTemplate.ItemRank,
                                                            1,                            
                                                            DATA_BASE);
            DATA_BASE.Mission_Instance.ApplyItemRankUp(DATA_BASE.User_Instance.SelectTreeIndex, targetItem.TemplateID,
                                                (int)targetItem.Template.ItemType, (int)targetItem.Template.ItemSubType,
                                                targetItem.Template.ItemRank, targetItem.ITEM_ENHANCE_LEVEL,
                              targetItem.ITEM_EX_ENHANCE_LEVEL,
                              1, DATA_BASE);

            // The enhance level carries over, while the grow options are not copied in the code
            // shown here.
            rankupItem.ITEM_ENHANCE_LEVEL = targetItem.ITEM_ENHANCE_LEVEL;

            // 캐릭터가 장착하고 있는 아이템이라면..
            if (IsCharacterEquiped)
            {
                // Equipped path: the new item is put on the character in the old item's place.
                targetCharacter.SetModifier(true);

                List<ItemInstanceInfo> aryAutoOffItem = null;
                // The old item's state is copied before equipping, so the new item starts in the
                // same state.
                rankupItem.ItemState = targetItem.ItemState;
                // EquipItem returns the items it took off through the out list, and each of them
                // is removed from inventory.
                if (targetCharacter.EquipItem(rankupItem, out aryAutoOffItem) && aryAutoOffItem != null)
                {
                    for (int nAutoOffItem = 0; nAutoOffItem < aryAutoOffItem.Count; nAutoOffItem++)
                    {
                        m_DataBase.Item_Instance.CheckAndRemoveItem(aryAutoOffItem[nAutoOffItem], true);

                        if (HavanaGlobal.SERVER_MODE)
                        {
                            // Both entries are written inside the loop, so the rank-up Add entry
                            // appears once for each item taken off.
                            WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, aryAutoOffItem[nAutoOffItem].TemplateID, 1);
                            WriteItemLog(eItemLogType.Add, eItemLogReasonCode.ItemRankUp, rankupItem.TemplateID, 1);
                        }
                    }
                }

                // If this character is in the arena defence team, the team is applied again with
                // the new item.
                if (m_DataBase.Arena_Instance_Manager.IsDefenceTeamCharacter(sCharacterUUID))
                    m_DataBase.Arena_Instance_Manager.ApplyDefenceTeam();

                // The reply carries both the deletion and the change of character items.
                m_BodyMaker.SetDeleteCharacterItem(DicBody);
                m_BodyMaker.SetChangeCharacterItem(DicBody);

            }
            else
            {
                // Inventory path: the old item is removed and the new one added, with a matching
                // pair of log entries in SERVER_MODE.
                DATA_BASE.Item_Instance.CheckAndRemoveItem(targetItem, true);
                DATA_BASE.Item_Instance.AddItem(rankupItem);

                if (HavanaGlobal.SERVER_MODE)
                {
                    WriteItemLog(eItemLogType.Remove, eItemLogReasonCode.Use, targetItem.TemplateID, 1);
                    WriteItemLog(eItemLogType.Add, eItemLogReasonCode.ItemRankUp, rankupItem.TemplateID, 1);
                }
            }

            if (HavanaGlobal.SERVER_MODE)
            {
                // Keys and Values of the same unchanged Dictionary enumerate in matching order, so
                // index i of each array describes one material.
                string[] arrayUsedMaterial = new string[templeteByCount.Count];
                int[] arrayMatarialCount = new int[templeteByCount.Count];
                templeteByCount.Values.CopyTo(arrayMatarialCount, 0);
                templeteByCount.Keys.CopyTo(arrayUsedMaterial, 0);
                // The grow options are read from the old item, which still exists as an object
                // after its removal.
                string beforeGrowOption = (string)targetItem._PackGrowOption();
                ServerInterfaces.GameLogManager.AddEnchantLog_RankUp(m_DataBase, sCharacterUUID, rankupItem.UUID, arrayUsedMaterial, arrayMatarialCount, nRequireWealthCost, targetItem.ItemLevel, beforeGrowOption);
            }
            
            // The announcement and guild journal depend on the new item's rank.
            if (rankupItem.DoesAnnounceRank())
            {
                _AnnounceItemRankUp(m_DataBase.User_Instance, rankupItem);
                if(HavanaGlobal.SERVER_MODE && rankupItem != null)
                {
                    // The shared journal is reset first. The Equip_Acquired entry carries only the
                    // new template ID and no level.
                    TempGuildJournal.InitData();
                    TempGuildJournal.Type = eGuildJournalType.Equip_Acquired;
                    TempGuildJournal.SubjectName = DATA_BASE.User_Instance.VIEW_NICKNAME;
                    TempGuildJournal.Data_0 = rankupItem.TemplateID;
                    TempGuildJournal.Time = DateTime.Now;
                    BaseManager<GuildManager>.Instance.SendGuildJournal(m_DataBase, TempGuildJournal);
                }
            }

            // This success reply is built inside the using block. Every failure inside the block
            // has already sent its reply and returned.
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

            m_BodyMaker.SetChangeItem(DicBody, true);
            // The new item's UUID is sent with the character UUID named in the request.
            m_BodyMaker.SetCreateNewItem(DicBody, rankupItem, sCharacterUUID);
            m_BodyMaker.SetChangeMission(DicBody, true);
        }

        // Only the success path reaches this Invoke, after the using block has ended.
        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    #endregion
}
