/*
 * Handlers for equipping and unequipping runes, switching a character's costume view, raising
 * skill levels, and raising skill tree nodes one at a time or in a batch. Each handler clears the
 * shared DicBody and reads request fields through m_DataSet.GetPacketData. It then checks the
 * request against the instance data in m_DataBase/DATA_BASE and the template managers. On a
 * rejection it sets a result code and invokes m_TcpPublicHandler at once. On success it changes
 * character, item, skill or skill tree state, charges costs through _DecreaseItemCount, reports
 * progress to Mission_Instance, re-applies the arena defence team when the character is in it, and
 * flags the changed sections on DicBody before the single reply. In the rune and skill tree
 * handlers every rejection happens before any state changes, and the batch skill tree handler uses
 * _CheckSkillTreeUpgrade and _GetPendingSkillTreeItemCount to account for upgrades queued earlier
 * in the same request.
 */
using SimpleJSON;
using System.Collections.Generic;
using uLink;
using System;

public partial class VirtualServerManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Equips an inventory rune on a character. Every exit sends exactly one
    /// CHARACTER_EQUIP_ITEM_RUNE reply and returns true, so the return value never signals the
    /// outcome; only the packet result in DicBody does. recvBody is not read; all fields come from
    /// m_DataSet.
    /// </summary>
    private bool _EquipItemRune(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // DicBody is shared by every handler, so it is cleared first to keep result codes and
        // flags from an earlier reply out of this one.
        DicBody.Clear();

        string characterUUID = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
        string itemUUID = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID);     

        // Empty ids are rejected before any lookup, using the same result codes as the not-found
        // checks further down.
        if (string.IsNullOrEmpty(characterUUID))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE, DicBody);
            return true;
        }
        
        if (string.IsNullOrEmpty(itemUUID))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE, DicBody);
            return true;
        }        

        CharacterInstanceData sourceCharacterData = m_DataBase.Character_Instance.GetCharacterData(characterUUID);
        // The rune is looked up in the inventory (Item_Instance), not among the character's
        // equipped items; both lookups run before either null check.
        ItemInstanceInfo orgItemInstanceInfo = m_DataBase.Item_Instance.GetItem(itemUUID);

        if (sourceCharacterData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE, DicBody);
            return true;
        }

        if (orgItemInstanceInfo == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE, DicBody);
            return true;
        }

        // EquipItemRune decides whether the rune may go on this character. The item is taken out
        // of the inventory only when it returns true, so a refused equip leaves the inventory
        // unchanged.
        if (sourceCharacterData.EquipItemRune(orgItemInstanceInfo))
        {
            m_DataBase.Item_Instance.CheckAndRemoveItem(orgItemInstanceInfo, false);

            //미션에 장착시켰을경우
            DATA_BASE.Mission_Instance.ApplyItemEquip(
                                    DATA_BASE.User_Instance.SelectTreeIndex
                                  , orgItemInstanceInfo.TemplateID
                                  , (int)orgItemInstanceInfo.Template.ItemType
                                  , (int)orgItemInstanceInfo.Template.ItemSubType
                                  , orgItemInstanceInfo.Template.ItemRank
                                  , orgItemInstanceInfo.ITEM_ENHANCE_LEVEL
                                  , orgItemInstanceInfo.ITEM_EX_ENHANCE_LEVEL
                                  , 1
                                  , DATA_BASE);
        }
        else
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_TRY_INVALID_EQUIP_RUNE);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE, DicBody);
            return true;
        }

        // The defence team is re-applied only after the equipment has changed, and only for
        // characters that belong to it.
        if (DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(characterUUID))
        {
            DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
        }

        // The flags select which sections the reply builder adds: character, item and mission
        // data, plus the character-item change and delete lists.
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeCharacter(DicBody, true);
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeMission(DicBody, true);
        m_BodyMaker.SetChangeCharacterItem(DicBody);
        m_BodyMaker.SetDeleteCharacterItem(DicBody);
        m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_EQUIP_ITEM_RUNE, DicBody);
        return true;
    }

    /// <summary>
    /// Removes a rune from a character and returns it to the inventory, charging the rune
    /// template's UnEquipPrice in money. Checks run in this order: ids, character, item and
    /// template, a free inventory slot in the rune's RestrictCategory, the rune template type, then
    /// money. The character and inventory change only after all of them pass.
    /// </summary>
    private bool _UnequipItemRune(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        string characterUUID = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
        string itemUUID = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ITEM_UUID);

        if (string.IsNullOrEmpty(characterUUID))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM_RUNE, DicBody);
            return true;
        }

        if (string.IsNullOrEmpty(itemUUID))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM_RUNE, DicBody);
            return true;
        }

        CharacterInstanceData sourceCharacterData = m_DataBase.Character_Instance.GetCharacterData(characterUUID);
        ItemInstanceInfo orgItemInstanceInfo = null;

        if (null != sourceCharacterData)
        {
            // The rune is searched only among the character's own ListItemInfo, by UUID, and the
            // linear scan stops at the first match.
            for (int i = 0; i < sourceCharacterData.ListItemInfo.Count; ++i)
            {
                ItemInstanceInfo info = sourceCharacterData.ListItemInfo[i];

                if (info.UUID == itemUUID)
                {
                    orgItemInstanceInfo = info;
                    break;
                }
            }
        }
        

        // The character null check comes after the scan; the scan is guarded, so a missing
        // character leaves orgItemInstanceInfo null and this branch answers.
        if (sourceCharacterData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM_RUNE, DicBody);
            return true;
        }

        if (orgItemInstanceInfo == null || orgItemInstanceInfo.Template == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM_RUNE, DicBody);
            return true;
        }

        // At least one free slot in the rune's RestrictCategory is required, because the rune goes
        // back into the inventory through AddItem below.
        if(m_DataBase.Item_Instance.GetRemainSlot(orgItemInstanceInfo.Template.RestrictCategory) < 1)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM_SLOT);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM_RUNE, DicBody);
            return true;
        }        

        // Only a RuneItemTemplate carries UnEquipPrice; an equipped item with any other template
        // type is answered as an invalid packet.
        RuneItemTemplate runeTemplate = orgItemInstanceInfo.Template as RuneItemTemplate;        
        if (runeTemplate == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM_RUNE, DicBody);
            return true;
        }

        int unEquipPrice = runeTemplate.UnEquipPrice;
        // Money is only compared here and is deducted at the end, after the rune has moved.
        // Example: a fee of 500 with 499 money is refused; with exactly 500 it passes and leaves
        // 0.
        if (unEquipPrice > m_DataBase.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY))
        {
            // 돈 없음
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // UnEquipItemRune returns the instance taken off the character, or null. The returned
        // object, not the one found by the scan, is what goes into the inventory.
        orgItemInstanceInfo = sourceCharacterData.UnEquipItemRune(orgItemInstanceInfo);
        if (orgItemInstanceInfo != null)
        {
            //new 아이템 표시는 빼는건 없으니까 하지않는다
            //유닛의 RUNE추가        
            m_DataBase.Item_Instance.AddItem(orgItemInstanceInfo);
        }
        else
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_ITEM);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM_RUNE, DicBody);
            return true;
        }

        if (DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(characterUUID))
        {
            DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
        }

        // The fee is charged only after the rune is back in the inventory; the remaining arguments
        // are passed to the decrease routine as they stand.
        _DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, unEquipPrice, SydeRex_Log_WriteCnRLog.eSubReason.S_RUNE, 3, true);

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeCharacter(DicBody, true);
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeCharacterItem(DicBody);
        m_BodyMaker.SetDeleteCharacterItem(DicBody);
        m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_UNEQUIP_ITEM_RUNE, DicBody);
        return true;
    }

    /// <summary>
    /// Switches which costume group a character shows. The CHARACTER_UUID field is read into
    /// treeIndex and used as the character key. TEMP_STRING_1 names the costume group, and the
    /// optional TEMP_BOOL_1 flag is passed as the second argument to SetCostumeView.
    /// </summary>
    private bool _CostumeViewChange(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        string treeIndex = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
        string costumeGroup = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1);
        JSONBool bInvalidChange = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_BOOL_1) as JSONBool;

        // The flag defaults to false when the field is missing or is not a JSONBool.
        bool bInvalid = false;
        if (null != bInvalidChange)
        {
            // The assignment relies on SimpleJSON's implicit node-to-bool conversion.
            bInvalid = bInvalidChange;
        }

        CharacterInstanceData charInstance = m_DataBase.Character_Instance.GetCharacterData(treeIndex);

        // Unlike the rune handlers, the id string is not checked for emptiness first, so an empty
        // id reaches the lookup and is answered here as an unknown character.
        if (charInstance == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_COSTUME_VIEW_CHANGE, DicBody);
            return true;
        }

        if (string.IsNullOrEmpty(costumeGroup))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_COSTUME_VIEW_TYPE);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_COSTUME_VIEW_CHANGE, DicBody);
            return true;
        }

        charInstance.SetCostumeView(costumeGroup, bInvalid, true);

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeCharacter(DicBody, true);
        m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_COSTUME_VIEW_CHANGE, DicBody);

        return true;
    }

    /// <summary>
    /// Raises a character skill by UPGRADE_COUNT levels and pays the per-level enhance costs. The
    /// SKILL_TAG field holds a JSON object with UPGRADE_COUNT (present and not negative) and
    /// SKILL_TAG (the skill's tag). Input errors reply and return at once. Later problems only set
    /// a result code and fall through to the shared reply at the end. The cost and character-level
    /// checks are the only later rejections that reply and return before anything is charged.
    /// </summary>
    private bool _SkillUpgrade(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        JSONObject jsonSkillObjectData = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.SKILL_TAG) as JSONObject;
        string characterUUID = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);

        string strSkillTag = string.Empty;
        int upgradeCount = 0;

        // bContainCheck gathers every parse failure, so a missing count, a negative count or a
        // missing tag all give one UNKNOWN_SKILL_TAG answer.
        bool bContainCheck = true;

        if (JSONDataStruct.ContainsKey(jsonSkillObjectData, "UPGRADE_COUNT"))
        {
            upgradeCount = JSONDataStruct.GetDataInt(jsonSkillObjectData, "UPGRADE_COUNT");

            if (upgradeCount < 0)
            {
                bContainCheck = false;
            }
        }
        else
        {
            bContainCheck = false;
        }

        if (JSONDataStruct.ContainsKey(jsonSkillObjectData, "SKILL_TAG"))
        {
            strSkillTag = JSONDataStruct.GetDataString(jsonSkillObjectData, "SKILL_TAG");
        }
        else
        {
            bContainCheck = false;
        }

        if (!bContainCheck)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_TAG);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_SKILL_UPGRADE, DicBody);
            return true;
        }

        if (string.IsNullOrEmpty(characterUUID))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_SKILL_UPGRADE, DicBody);
            return true;
        }

        if (string.IsNullOrEmpty(strSkillTag))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_TAG);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_SKILL_UPGRADE, DicBody);
            return true;
        }

        CharacterInstanceData charInstance = m_DataBase.Character_Instance.GetCharacterData(characterUUID);
        SkillInstanceData skillInstanceData = m_DataBase.Skill_Instance.GetSkillDataBySkillTag(characterUUID, strSkillTag);

        if (charInstance == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
        }
        else
        {
            // A character with no stored skill record for this tag gets one here, with a fresh id
            // from HavanaGlobal.GenerateID. This happens before the skill id or costs are checked,
            // so the record stays even if the upgrade is refused later.
            if(null == skillInstanceData)
            {
                //지금 스킬 데이터가 없는건 이상하니까
                string uuid = HavanaGlobal.GenerateID();
                skillInstanceData = m_DataBase.Skill_Instance.AddSkillInstanceData(characterUUID, uuid, strSkillTag);
            }


            string skillGroup = charInstance.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);        
            // The tag is resolved to a skill id within the character template's CHARACTER_SKILL
            // group; 0 means it was not found.
            int skillID = BaseManager<CharacterManager>.Instance.GetCharacterSkillByTag(skillGroup, strSkillTag);
            // For a tag containing RESERVE that did not resolve, the fallback is the first entry
            // of the group's MAIN_OPEN_SKILL list, parsed as an int. A null or empty list, or a
            // first entry that does not parse, sets UNKNOWN_SKILL_TAG; a failed TryParse also
            // leaves skillID at 0.
            if (skillID == 0)
            {
                //캐릭터의 예비스킬 번호
                if (strSkillTag.Contains("RESERVE"))
                {
                    //예비스킬에서 못찾으면 메인스킬에서 찾는다 
                    string characterSkill = charInstance.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
                    CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(characterSkill);
                    
                    List<string> listString = skillData.GetListString(eCharacterSkillProperty.MAIN_OPEN_SKILL);

                    if(null == listString)
                    {
                        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_TAG);
                    }
                    else if (listString.Count > 0)
                    {//첫번째 요소가 군단 최초의 스킬아이디 라고 생각하고 얻어온다
                        if (!int.TryParse(listString[0], out skillID))
                        {
                            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_TAG);
                        }
                    }
                    else
                    {
                        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_TAG);
                    }
                }
            }

            // Any path still at 0 is marked UNKNOWN_SKILL_TAG, and execution continues into the
            // enhance lookup with that id.
            if (skillID == 0)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_TAG);
            }

            SkillEnhanceSkillData skillUpgradeData = BaseManager<SkillEnhanceManager>.Instance.GetEnhanceData(skillID);
            // Without enhance data the reply carries ENHANCE_DATA_ERROR; the level does not change
            // and no cost is taken.
            if (null != skillUpgradeData)
            {            
                // The first test keeps SKILL_LEVEL + upgradeCount from overflowing int.
                // IsFullCheck receives the index of the last step the loop below will read.
                // Example: level 3 with count 2 reads steps 3 and 4, so IsFullCheck(4) is asked.
                if (upgradeCount > int.MaxValue - skillInstanceData.SKILL_LEVEL || skillUpgradeData.IsFullCheck(skillInstanceData.SKILL_LEVEL + upgradeCount - 1))////무조건 0부터 enhancelevel의 최대 레벨까지 있다고 가정하고 테스트한다
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SKILL_MAX);
                }
                else
                {                
                    SkillEnhanceSkillData.stEnhanceSkillData skillData;

                    // The cost dictionary comes from RecycledObjectPool inside a using block,
                    // which disposes it on every exit, including the early returns. Clear makes
                    // sure it starts empty.
                    using (var containerDictionary = RecycledObjectPool.GetContainer<Dictionary<int, int>>())
                    {
                        Dictionary<int, int> dicCost = (Dictionary<int, int>)containerDictionary;
                        dicCost.Clear();

                        // Costs are summed per required item id across all steps, so stock is
                        // checked against the combined need. Example: step 3 needing 5 of item 100
                        // and step 4 needing 7 give dicCost {100: 12}.
                        for (int i = 0; i < upgradeCount; ++i)
                        {
                            skillUpgradeData.GetEnhance(skillInstanceData.SKILL_LEVEL + i, out skillData);

                            if (!dicCost.ContainsKey(skillData.nRequireID))
                            {
                                dicCost.Add(skillData.nRequireID, 0);
                            }

                            dicCost[skillData.nRequireID] += skillData.nRequireCount;
                        }

                        //돈이 있는지 먼저 검사
                        foreach (var iterItemCost in dicCost)
                        {
                            int invenCount = m_DataBase.Item_Instance.GetItemCount(iterItemCost.Key);
                            if (invenCount < iterItemCost.Value)
                            {
                                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
                                m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_SKILL_UPGRADE, DicBody);
                                return true;
                            }
                        }

                        // The resulting skill level may not exceed the character level. Example:
                        // skill level 3 plus 2 gives 5; a level 5 character passes (4 >= 5 is
                        // false), while a level 4 character is refused (4 >= 4).
                        if (skillInstanceData.SKILL_LEVEL  + upgradeCount - 1 >= charInstance.LEVEL)
                        {
                            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_LEVEL);
                            m_TcpPublicHandler.Invoke(messageType, DicBody);
                            return true;
                        }

                        // Success is set before the items are charged; each summed cost is
                        // deducted once per item id.
                        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

                        foreach (var iterItemCost in dicCost)
                        {
                            _DecreaseItemCount(iterItemCost.Key, iterItemCost.Value, SydeRex_Log_WriteCnRLog.eSubReason.None, 0, true);
                        }
                    }

                    // The level rises by the full count only after every check has passed and the
                    // costs are taken.
                    skillInstanceData.SKILL_LEVEL = skillInstanceData.SKILL_LEVEL + upgradeCount;

                    //미션에 장착시켰을경우
                    m_DataBase.Mission_Instance.ApplyCharacterSkillLevelUp(
                            m_DataBase.User_Instance.SelectTreeIndex
                          , charInstance.CharacterTemplate.TEMPLATE_INDEX
                          , skillID
                          , charInstance.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP)                      
                          , upgradeCount
                          , m_DataBase);

                    if (m_DataBase.Arena_Instance_Manager.IsDefenceTeamCharacter(charInstance.TreeIndex))
                    {
                        m_DataBase.Arena_Instance_Manager.ApplyDefenceTeam();
                    }
                }
            }
            else
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_DATA_ERROR);
            }
        }

        // These sections are added on every path that reaches here, including those that only set
        // an error result above.
        m_BodyMaker.SetWealthUpdate(DicBody);
        m_BodyMaker.SetChangeSkill(DicBody, characterUUID);
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeMission(DicBody, true);

        m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_SKILL_UPGRADE, DicBody);
        return true;
    }
    #region Skill tree

    /// <summary>
    /// Raises one skill tree node by a single level. The node's current level is 0 when the
    /// character has no record yet, and bFirst then stays true. That level picks the template row
    /// whose parent level, conditions and item costs must be met. Checks run in this order:
    /// template, row, parent, conditions, items, skill points. Only after all of them pass is a
    /// point spent, the node created or raised, and the items deducted.
    /// </summary>
    private bool _CharacterSkillTreeUpgrade(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        string characterUUID = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);

        // The JSON node is converted to int with SimpleJSON's explicit operator.
        int skillDataID = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.SKILL_DATA_ID) as JSONNode);

        SkillTreeTemplate skillTreeTemplate = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplate(skillDataID);

        if (skillTreeTemplate == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_DATA_ID);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // Check condition

        SkillTreeInstance skillTreeInstance = DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreeData(characterUUID, skillDataID);

        bool bFirst = true;
        int curLevel = 0;

        if (null != skillTreeInstance)
        {
            bFirst = false;
            curLevel = skillTreeInstance.SKILL_LEVEL;
        }

        stSkillTreeTemplateData skillTreeTemplateData;

        // The row for curLevel supplies the conditions and item costs that are checked and charged
        // for this one-level step; a missing row is answered as an unknown id.
        if(!skillTreeTemplate.GetSkillTreeTemplateData(curLevel, out skillTreeTemplateData))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_DATA_ID);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // The parent rule applies only when the template names a parent and the row asks for a
        // nonzero parent level; a parent without a record fails it.
        if (skillTreeTemplate.PARENT_SKILL_DATA_ID != 0 && skillTreeTemplateData.CON_PARENT_TREE_DATA_LEVEL != 0)
        {
            SkillTreeInstance parentSkillTree = DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreeData(characterUUID, skillTreeTemplate.PARENT_SKILL_DATA_ID);

            if(null == parentSkillTree || parentSkillTree.SKILL_LEVEL < skillTreeTemplateData.CON_PARENT_TREE_DATA_LEVEL )
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_DATA_ID);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
        }

        if(skillTreeTemplateData.ARR_REQUIRE_CONDITION != null && skillTreeTemplateData.ARR_REQUIRE_CONDITION.Length > 0)
        {
            for (int i = 0; i < skillTreeTemplateData.ARR_REQUIRE_CONDITION.Length; ++i)
            {
                // Every listed condition must hold; the 0 and m_CheatCondition are passed to
                // ConditionManager as they stand.
                if(!BaseManager<ConditionManager>.Instance.CheckCondition(skillTreeTemplateData.ARR_REQUIRE_CONDITION[i], DATA_BASE, 0, m_CheatCondition))
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_DATA_ID);
                    m_TcpPublicHandler.Invoke(messageType, DicBody);
                    return true;
                }
            }
        }

        // Check item

        if(skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID != null && skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_COUNT != null)
        {

            // ARR_REQUIRE_NEXT_ITEM_ID and ARR_REQUIRE_NEXT_ITEM_COUNT are read as parallel arrays
            // sharing the index i.
            for(int i = 0; i < skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID.Length; ++i)
            {
                int invenCount = DATA_BASE.Item_Instance.GetItemCount(skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID[i]);

                if (skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_COUNT[i] > invenCount)
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
                    m_TcpPublicHandler.Invoke(messageType, DicBody);
                    return true;
                }
            }
        }

        SkillTreePointData skillTreePointData = DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreePointData(characterUUID);
        CharacterInstanceData pointCharInstance = DATA_BASE.Character_Instance.GetCharacterData(characterUUID);

        // Points are checked only when both a point record and the character exist. The points
        // available are the character level plus bought points plus the creation data's
        // INIT_SKILLPOINT, and the step is refused once used points reach that total. Example:
        // level 10, 2 bought and 3 initial give 15; with 14 used it passes and ends at 15, with 15
        // used it is refused.
        if (null != skillTreePointData && null != pointCharInstance)
        {
            stCharacterCreateData createData;
            BaseManager<CharacterCreateManager>.Instance.GetCreateData(pointCharInstance.TreeIndex, out createData);

            if (pointCharInstance.LEVEL + DATA_BASE.Skill_Tree_Instance_Manager.BUY_SKILL_POINT + createData.INIT_SKILLPOINT <= skillTreePointData.USE_SKILL_POINT)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_SKILLPOINT);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
        }

        // Upgrade

        if (null != skillTreePointData)
        {
            // A point is spent and CHANGE_DATA is set only when a point record exists.
            ++skillTreePointData.USE_SKILL_POINT;

            DATA_BASE.Skill_Tree_Instance_Manager.CHANGE_DATA = true;
        }

        // A first upgrade creates the record through AddSkillTreeData; an existing record is
        // raised by one.
        if (bFirst)
        {
            skillTreeInstance = DATA_BASE.Skill_Tree_Instance_Manager.AddSkillTreeData(characterUUID, skillDataID);
        }
        else
        {
            skillTreeInstance.SKILL_LEVEL = skillTreeInstance.SKILL_LEVEL + 1;
        }

        // Items are charged from the same row that was checked, so the amounts match the earlier
        // inventory test.
        if (skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID != null && skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_COUNT != null)
        {
            for (int i = 0; i < skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID.Length; ++i)
            {
                _DecreaseItemCount(skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID[i], skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_COUNT[i], SydeRex_Log_WriteCnRLog.eSubReason.None, 0, true);
            }
        }

        CharacterInstanceData charInstance = m_DataBase.Character_Instance.GetCharacterData(characterUUID);

        // The mission update reports a count of 1, with the tree node id in the skill id position;
        // it is skipped when the character or its template is missing.
        if (null != charInstance && null != charInstance.CharacterTemplate)
        {
            //미션에 장착시켰을경우
            m_DataBase.Mission_Instance.ApplyCharacterSkillLevelUp(
                        m_DataBase.User_Instance.SelectTreeIndex
                        , charInstance.CharacterTemplate.TEMPLATE_INDEX
                        , skillDataID
                        , charInstance.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP)                        
                        , 1
                        , DATA_BASE);
        }

        if (DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(characterUUID))
        {
            DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
        }

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeCharacter(DicBody, true);
        m_BodyMaker.SetChangeCharacterSkillTree(DicBody, characterUUID);
        m_BodyMaker.SetSkillTreePoint(DicBody, characterUUID);
        m_BodyMaker.SetChangeMission(DicBody, true);
        m_TcpPublicHandler.Invoke(messageType, DicBody);

        return true;
    }

    /// <summary>
    /// Applies a list of skill tree upgrades from LIST_SKILL_DATA_ID in one request; an id may
    /// appear several times to gain several levels. The first pass checks each entry in order with
    /// _CheckSkillTreeUpgrade and queues it into listUpgradeData, so later entries see earlier
    /// ones. The first failure replies with that entry's result while nothing has changed yet. The
    /// second pass applies the queue: one point, one level, mission progress and item costs per
    /// entry, then hero logs in server mode.
    /// </summary>
    private bool _CharacterSkillTreeManyUpgrade(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        string characterUUID = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);

        JSONArray arraySkillDataID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.LIST_SKILL_DATA_ID) as JSONArray;

        if (null == arraySkillDataID)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_DATA_ID);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        CharacterInstanceData charInstance = DATA_BASE.Character_Instance.GetCharacterData(characterUUID);

        if (null == charInstance)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // Both containers are taken from RecycledObjectPool inside using blocks, which dispose
        // them on every exit from this method, including the early returns.
        using (var containerDictionary = RecycledObjectPool.GetContainer<Dictionary<string, int>>())
        {
            using (var containerList = RecycledObjectPool.GetContainer<List<stSkillTreeUpgradeData>>())
            {
                List<stSkillTreeUpgradeData> listUpgradeData = (List<stSkillTreeUpgradeData>)containerList;

                // Order in the array matters: an entry can count on parent levels and item stock
                // only from entries listed before it.
                for (int i = 0; i < arraySkillDataID.Count; ++i)
                {
                    int skillDataID = arraySkillDataID[i].AsInt;
                    // bFirst starts true and is cleared by the check when the node already has a
                    // record or an earlier queued entry, so only the first entry for a new node
                    // creates it.
                    bool bFirst = true;

                    ePacketResult result = _CheckSkillTreeUpgrade(charInstance, skillDataID, listUpgradeData, ref bFirst);

                    if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
                    {
                        m_BodyMaker.SetPacketResult(DicBody, result);
                        m_TcpPublicHandler.Invoke(messageType, DicBody);
                        return true;
                    }

                    stSkillTreeUpgradeData upgradeData;

                    upgradeData = new stSkillTreeUpgradeData();
                    upgradeData.bFirst = bFirst;
                    upgradeData.nSkillDataID = skillDataID;

                    listUpgradeData.Add(upgradeData);
                }

                // 업그레이드

                SkillTreePointData skillTreePointData = DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreePointData(charInstance.UUID);
                Dictionary<string, int> dicLogData = (Dictionary<string, int>)containerDictionary;

                for (int i = 0; i < listUpgradeData.Count; ++i)
                {
                    stSkillTreeUpgradeData data = listUpgradeData[i];
                    SkillTreeInstance skillTreeInstance = null;

                    if (null != skillTreePointData)
                    {
                        ++skillTreePointData.USE_SKILL_POINT;

                        DATA_BASE.Skill_Tree_Instance_Manager.CHANGE_DATA = true;
                    }

                    if (data.bFirst)
                    {
                        skillTreeInstance = DATA_BASE.Skill_Tree_Instance_Manager.AddSkillTreeData(characterUUID, data.nSkillDataID);
                    }
                    else
                    {
                        skillTreeInstance = DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreeData(characterUUID, data.nSkillDataID);
                        if (null != skillTreeInstance)
                        {
                            skillTreeInstance.SKILL_LEVEL = skillTreeInstance.SKILL_LEVEL + 1;
                        }
                    }

                    // For each node record, dicLogData keeps the level it had before this batch.
                    // The first entry stores SKILL_LEVEL - 1 right after its raise, and
                    // ContainsKey stops later entries from overwriting it.
                    if(!dicLogData.ContainsKey(skillTreeInstance.UUID))
                    {
                        dicLogData.Add(skillTreeInstance.UUID, skillTreeInstance.SKILL_LEVEL - 1);
                    }

                    m_DataBase.Mission_Instance.ApplyCharacterSkillLevelUp(
                            m_DataBase.User_Instance.SelectTreeIndex
                            , charInstance.CharacterTemplate.TEMPLATE_INDEX
                            , data.nSkillDataID
                            , charInstance.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP)                            
                            , 1
                            , DATA_BASE);

                    // Costs come from the row at SKILL_LEVEL - 1, the level before this step,
                    // which is the row the check used for the same entry. Example: a node raised
                    // from 2 to 3 pays the row-2 costs. A missing row skips only this entry's
                    // charge.
                    SkillTreeTemplate skillTreeTemplate = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplate(data.nSkillDataID);
                    stSkillTreeTemplateData skillTreeTemplateData;

                    if(!skillTreeTemplate.GetSkillTreeTemplateData(skillTreeInstance.SKILL_LEVEL - 1, out skillTreeTemplateData))
                    {
                        continue;
                    }

                    if (skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID != null && skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_COUNT != null)
                    {
                        for (int j = 0; j < skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID.Length; ++j)
                        {
                            _DecreaseItemCount(skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID[j], skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_COUNT[j], SydeRex_Log_WriteCnRLog.eSubReason.None, 0, true);
                        }
                    }
                }

                // Hero logs are written only in server mode, one per changed node, carrying its
                // level from before the batch.
                if (HavanaGlobal.SERVER_MODE)
                {
                    foreach (var iterData in dicLogData)
                    {
                        ServerInterfaces.GameLogManager.AddHeroLog(DATA_BASE, eHeroLogType.SkillChange, iterData.Key, iterData.Value, 0, string.Empty);
                    }
                }
            }
        }

        if (DATA_BASE.Arena_Instance_Manager.IsDefenceTeamCharacter(characterUUID))
        {
            DATA_BASE.Arena_Instance_Manager.ApplyDefenceTeam();
        }

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeCharacter(DicBody, true);
        m_BodyMaker.SetChangeCharacterSkillTree(DicBody, characterUUID);
        m_BodyMaker.SetSkillTreePoint(DicBody, characterUUID);
        m_BodyMaker.SetChangeMission(DicBody, true);
        m_TcpPublicHandler.Invoke(messageType, DicBody);

        return true;
    }

    /// <summary>
    /// Checks one queued upgrade of nSkillDataID against stored data plus the entries already in
    /// listUpgradeData, without changing any state. bFirst is cleared when the node has a record or
    /// earlier queued entries. It returns SUCCESSED or the first failing reason.
    /// </summary>
    private ePacketResult _CheckSkillTreeUpgrade(CharacterInstanceData charInstanceData, int nSkillDataID, List<stSkillTreeUpgradeData> listUpgradeData, ref bool bFirst)
    {
        SkillTreeTemplate skillTreeTemplate = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplate(nSkillDataID);

        if (null == skillTreeTemplate)
        {
            return ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_DATA_ID;
        }

        SkillTreeInstance curSkillTreeInstance = DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreeData(charInstanceData.UUID, nSkillDataID);

        int curLevel = 0;

        if (null != curSkillTreeInstance)
        {
            curLevel = curSkillTreeInstance.SKILL_LEVEL;
            bFirst = false;
        }

        // This test uses the stored level; queued entries for the same node are added to curLevel
        // further down.
        if (skillTreeTemplate.MAX_LEVEL == curLevel)
        {
            return ePacketResult.PACKET_RESULT_SKILL_MAX;
        }

        SkillTreePointData skillTreePointData = DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreePointData(charInstanceData.UUID);

        if (null != skillTreePointData)
        {
            stCharacterCreateData createData;
            BaseManager<CharacterCreateManager>.Instance.GetCreateData(charInstanceData.TreeIndex, out createData);

            // The point test counts queued entries as already spent. Example: with 15 available,
            // 13 used and 2 queued, 15 <= 15 holds, so a third upgrade is refused.
            if (charInstanceData.LEVEL + DATA_BASE.Skill_Tree_Instance_Manager.BUY_SKILL_POINT + createData.INIT_SKILLPOINT <= skillTreePointData.USE_SKILL_POINT + listUpgradeData.Count)
            {
                return ePacketResult.PACKET_RESULT_NOT_ENOUGH_SKILLPOINT;
            }
        }

        int tempUpgradeCount = 0;

        for (int i = 0; i < listUpgradeData.Count; ++i)
        {
            if (listUpgradeData[i].nSkillDataID == nSkillDataID)
            {
                ++tempUpgradeCount;
            }
        }

        // Each earlier queued entry for the same node raises the level this entry starts from.
        // Example: stored level 1 with two queued entries checks the row for level 3.
        if (tempUpgradeCount > 0)
        {
            bFirst = false;
            curLevel += tempUpgradeCount;
        }

        stSkillTreeTemplateData skillTreeTemplateData;

        if (!skillTreeTemplate.GetSkillTreeTemplateData(curLevel, out skillTreeTemplateData))
        {
            return ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_DATA_ID;
        }

        if (skillTreeTemplate.PARENT_SKILL_DATA_ID != 0 && skillTreeTemplateData.CON_PARENT_TREE_DATA_LEVEL != 0)
        {
            SkillTreeInstance parentSkillTree = DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreeData(charInstanceData.UUID, skillTreeTemplate.PARENT_SKILL_DATA_ID);

            int preLevel = 0;
            if (null != parentSkillTree)
            {
                preLevel = parentSkillTree.SKILL_LEVEL;
            }

            // When the stored parent level is short, queued parent upgrades earlier in the list
            // make up the difference. Example: parent at 1, needing 2, with one queued parent
            // entry reaches 2 and passes.
            if (preLevel < skillTreeTemplateData.CON_PARENT_TREE_DATA_LEVEL)
            {
                tempUpgradeCount = 0;

                for (int i = 0; i < listUpgradeData.Count; ++i)
                {
                    if (listUpgradeData[i].nSkillDataID == skillTreeTemplate.PARENT_SKILL_DATA_ID)
                    {
                        ++tempUpgradeCount;
                    }
                }

                if (preLevel + tempUpgradeCount < skillTreeTemplateData.CON_PARENT_TREE_DATA_LEVEL)
                {
                    return ePacketResult.PACKET_RESULT_INVALID_SKILLTREE_LEVELUP_CONDITION;
                }
            }
        }

        if (skillTreeTemplateData.ARR_REQUIRE_CONDITION != null && skillTreeTemplateData.ARR_REQUIRE_CONDITION.Length > 0)
        {
            for (int i = 0; i < skillTreeTemplateData.ARR_REQUIRE_CONDITION.Length; ++i)
            {
                if (!BaseManager<ConditionManager>.Instance.CheckCondition(skillTreeTemplateData.ARR_REQUIRE_CONDITION[i], DATA_BASE, 0, m_CheatCondition))
                {
                    return ePacketResult.PACKET_RESULT_INVALID_SKILLTREE_LEVELUP_CONDITION;
                }
            }
        }

        // Check item

        if (skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID != null && skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_COUNT != null)
        {
            for (int i = 0; i < skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID.Length; ++i)
            {
                // Stock is reduced by what earlier queued entries will consume of the same item,
                // so the batch's combined need is checked rather than each entry alone.
                int invenCount = DATA_BASE.Item_Instance.GetItemCount(skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID[i])
                    - _GetPendingSkillTreeItemCount(charInstanceData, listUpgradeData, skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID[i]);

                if (skillTreeTemplateData.ARR_REQUIRE_NEXT_ITEM_COUNT[i] > invenCount)
                {
                    return ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM;
                }
            }
        }

        return ePacketResult.PACKET_RESULT_SUCCESSED;
    }

    /// <summary>
    /// Sums how many of nItemID the queued upgrades will cost. Each entry's level is its stored
    /// level plus the number of earlier entries for the same node, so the row read matches the one
    /// the apply pass charges. An entry adds nothing when its template or row is missing or its row
    /// has no item arrays. Example: node A at level 2 queued twice reads rows 2 and 3 and adds both
    /// rows' counts for nItemID.
    /// </summary>
    private int _GetPendingSkillTreeItemCount(CharacterInstanceData charInstanceData, List<stSkillTreeUpgradeData> listUpgradeData, int nItemID)
    {
        int total = 0;

        for (int i = 0; i < listUpgradeData.Count; ++i)
        {
            int skillDataID = listUpgradeData[i].nSkillDataID;
            SkillTreeTemplate template = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplate(skillDataID);

            if (null == template)
            {
                continue;
            }

            SkillTreeInstance instance = DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreeData(charInstanceData.UUID, skillDataID);
            int level = (null != instance) ? instance.SKILL_LEVEL : 0;

            for (int j = 0; j < i; ++j)
            {
                if (listUpgradeData[j].nSkillDataID == skillDataID)
                {
                    ++level;
                }
            }

            stSkillTreeTemplateData data;

            if (!template.GetSkillTreeTemplateData(level, out data) || data.ARR_REQUIRE_NEXT_ITEM_ID == null || data.ARR_REQUIRE_NEXT_ITEM_COUNT == null)
            {
                continue;
            }

            for (int j = 0; j < data.ARR_REQUIRE_NEXT_ITEM_ID.Length; ++j)
            {
                if (data.ARR_REQUIRE_NEXT_ITEM_ID[j] == nItemID)
                {
                    total += data.ARR_REQUIRE_NEXT_ITEM_COUNT[j];
                }
            }
        }

        return total;
    }

    #endregion
}
