/*
 * Handles skill-tree, camp, destiny, main-character, defence-tower and game-start requests for the
 * virtual server, plus the helpers that turn soul stones into new characters. Each handler clears
 * the shared DicBody, reads client fields from m_DataSet and runs its checks in order. The first
 * failed check is answered with a result code through m_TcpPublicHandler, and the handler returns
 * true. Only after every check passes does it change player data, spend items through
 * _DecreaseItemCount and fill DicBody through m_BodyMaker. SummonCharacter spends a soul-stone
 * package and calls AddCharacter, which builds the character, its skills and collection progress.
 * _GameStart gates stage entry on open conditions, entry counts and cost before it records the
 * join.
 */
using System.Collections.Generic;
using SimpleJSON;
using System.Security.Cryptography;
using MySql.Data.MySqlClient;
using System.Text;
using System;
using UnityEngine;
using System.Net.NetworkInformation;
using System.Net.Sockets;

public partial class VirtualServerManager : MonoBehaviour
{
    #region Skill Tree

    /// <summary>
    /// Buys skill-tree points with cash. The most that can still be bought is BUY_MAX_COUNT minus
    /// the points bought so far. The price per point is the first entry of BUY_REQUIRE_ITEM_COUNT.
    /// </summary>
    private bool _CharacterSkillTreeBuyPoint(eTCP_MessageType messageType, SimpleJSON.JSONNode recvBody)
    {
        DicBody.Clear();

        int point = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_1) as SimpleJSON.JSONNode);

        // 한번에 살 수 있는 포인트 수 보다 많은 포인트를 시도 핫때
        int max = BaseManager<SkillTreeTemplateManager>.Instance.BUY_MAX_COUNT; //사기 카운트 값 최대값
        int current = m_DataBase.Skill_Tree_Instance_Manager.BUY_SKILL_POINT; // 현재까지 구매한 값
        // Example: a maximum of 30 with 12 already bought leaves 18. A request for 0 points, a
        // negative number or 19 is then refused as an invalid packet.
        int difference = max - current;

        if (point <= 0 || point > difference)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // Because the price starts at int.MaxValue, an empty BUY_REQUIRE_ITEM_COUNT list refuses
        // the purchase as not enough cash unless the cash count is itself int.MaxValue. Example: 5
        // points at 100 each cost 500.
        int price = int.MaxValue;
        List<int> reqCountList = BaseManager<SkillTreeTemplateManager>.Instance.BUY_REQUIRE_ITEM_COUNT;
        if (reqCountList.Count > 0)
        {
            price = point * reqCountList[0];
        }

        if (price > m_DataBase.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_CASH);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // Points are added and cash is taken only after both checks have passed, so a refused
        // request leaves both untouched.
        DATA_BASE.Skill_Tree_Instance_Manager.AddBuySkillPoint(point);
        _DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH, price, SydeRex_Log_WriteCnRLog.eSubReason.S_SKILL, 1, true);

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetSkillTreePoint(DicBody, string.Empty);
        m_BodyMaker.SetChangeItem(DicBody, true);

        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    /// <summary>
    /// Resets one character's skill tree for RESET_COST_COUNT of the RESET_COST_ID item. The cost
    /// is taken before the reset. In server mode each skill's level is written to the hero log
    /// before ClearSkillTreeData runs, so the log records the levels as they stood.
    /// </summary>
    private bool _CharacterSkillTreeInit(eTCP_MessageType messageType, SimpleJSON.JSONNode recvBody)
    {
        DicBody.Clear();
        string uuid = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);

        //초기화에 드는 비용 구하자.
        int resetItemID = BaseManager<SkillTreeTemplateManager>.Instance.RESET_COST_ID;
        int resetItemPrice = BaseManager<SkillTreeTemplateManager>.Instance.RESET_COST_COUNT;

        int itemCount = m_DataBase.Item_Instance.GetItemCount(resetItemID);
        // Example: a price of 3 with 2 held is refused. With exactly 3 held the reset goes ahead
        // and leaves 0.
        if (itemCount < resetItemPrice)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        _DecreaseItemCount(resetItemID, resetItemPrice, SydeRex_Log_WriteCnRLog.eSubReason.S_SKILL, 2, true);

        if (DATA_BASE.AccountInfo != null)
        {
            if (false == string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken))
            {
                CharacterInstanceData data = m_DataBase.Character_Instance.GetCharacterData(uuid);
            }
        }


        if (HavanaGlobal.SERVER_MODE)
        {
            // A null skill list logs nothing, and null entries inside it are skipped without
            // ending the loop.
            List<SkillTreeInstance> skillList = DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreeDatas(uuid);
            if (skillList != null)
            {
                for (int i = 0; i < skillList.Count; ++i)
                {
                    if (skillList[i] == null)
                        continue;
                    ServerInterfaces.GameLogManager.AddHeroLog(DATA_BASE, eHeroLogType.SkillInit, skillList[i].UUID, skillList[i].SKILL_LEVEL, 0L, string.Empty);
                }
                
            }
        }

        m_DataBase.Skill_Tree_Instance_Manager.ClearSkillTreeData(uuid);

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetSkillTreePoint(DicBody, uuid);
        m_BodyMaker.SetChangeItem(DicBody, true);

        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    /// <summary>
    /// Answers a skill selection with success and sends back the character's skill tree, points and
    /// changed items. Nothing in this handler refuses the request.
    /// </summary>
    private bool _CharacterSkillTreeSelect(eTCP_MessageType messageType, SimpleJSON.JSONNode recvBody)
    {
        DicBody.Clear();
        string uuid = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
        int skillIndex = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_1) as SimpleJSON.JSONNode);

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeCharacterSkillTree(DicBody, uuid);
        
        m_BodyMaker.SetSkillTreePoint(DicBody, uuid);
        m_BodyMaker.SetChangeItem(DicBody, true);

        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    #endregion
    #region Camp
    /// <summary>
    /// Sends the camp data back with success. It always replies under CHARACTER_CAMP_DATA, whatever
    /// message type it was called with.
    /// </summary>
    private bool _CharacterCampData(eTCP_MessageType messageType, SimpleJSON.JSONNode recvBody)
    {
        DicBody.Clear();

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeCampData(DicBody);

        m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_CAMP_DATA, DicBody);
        return true;
    }
    #endregion
    #region Destiny
    /// <summary>
    /// Marks one destiny of a character complete. The checks run in this order: both ids present,
    /// the character exists, the destiny exists and is not yet complete, then AllConditionCheck
    /// against the selected tree index. A destiny that is already complete is refused, so its
    /// emblem is granted at most once through this handler. An EMBLEM_ID of 0 grants no emblem.
    /// </summary>
    private bool _CHaracterDestinyUpdate(eTCP_MessageType messageType, SimpleJSON.JSONNode recvBody)
    {
        DicBody.Clear();

        string characterUuid = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_UUID);
        string destinyTemplateId = (string)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_DESTINY_TEMPLATE_ID);

        if (string.IsNullOrEmpty(characterUuid) || string.IsNullOrEmpty(destinyTemplateId))
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_DESTINY_DATA);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        CharacterInstanceData characterInstanceData = m_DataBase.Character_Instance.GetCharacterData(characterUuid);
        if (characterInstanceData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        DestinyInstanceData destinyInstanceData = characterInstanceData.GetDestinyInstanceData(destinyTemplateId);
        if (destinyInstanceData == null || destinyInstanceData.COMPLETE)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_DESTINY_DATA);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        bool bCompleteCheck = BaseManager<DestinyTemplateManager>.Instance.AllConditionCheck(destinyTemplateId, m_DataBase.User_Instance.SelectTreeIndex, m_DataBase);
        if (bCompleteCheck == false)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_CONDITION_FAILED);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // emblem check
        if (destinyInstanceData.TEMPLATE_DATA.EMBLEM_ID != 0)
            m_DataBase.User_Instance.AchieveEmblemIcon(destinyInstanceData.TEMPLATE_DATA.EMBLEM_ID);

        // The destiny is set complete and the character is flagged with SetModifier(true) only
        // after every check and the emblem grant, so a refused request leaves both unchanged.
        destinyInstanceData.COMPLETE = true;
        characterInstanceData.SetModifier(true);

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetSelfUserInfo(DicBody, false);
        m_BodyMaker.SetChangeCharacter(DicBody, true);

        m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_DESTINY_UPDATE, DicBody);

        return true;
    }
    #endregion
    /// <summary>
    /// Stores the client's tree index as the selected tree index and sends back the user info that
    /// carries it. Other handlers read this index as the main character: the tower level cap, stage
    /// records and mission credit all use it.
    /// </summary>
    private bool _MainCharacterChange(eTCP_MessageType messageType, SimpleJSON.JSONNode recvBody)
    {
        DicBody.Clear();

        int a_TreeIndex = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_TREE_INDEX) as SimpleJSON.JSONNode);
        DATA_BASE.User_Instance.SelectTreeIndex = a_TreeIndex;

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

        m_BodyMaker.SetSelfUserInfo(DicBody, false);

        m_TcpPublicHandler.Invoke(eTCP_MessageType.MAIN_CHARACTER_CHANGE, DicBody);
        return true;
    }

    /// <summary>
    /// Raises the skill level of several defence towers in one request. towerList holds tree
    /// indexes and levelList holds the target level for the tower at the same position. Pairs are
    /// walked together and the loop stops at the shorter list, so extra entries in the longer one
    /// are ignored. Each tower is checked and paid for in turn. If a later tower is refused, towers
    /// before it keep their new level and the hammers already spent on them.
    /// </summary>
    private bool _DefenceTowersManyLevelUp(eTCP_MessageType messageType, SimpleJSON.JSONNode recvBody)
    {
        DicBody.Clear();

        SimpleJSON.JSONArray towerList = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.CHARACTER_TREE_INDEX_LIST) as SimpleJSON.JSONArray;
        SimpleJSON.JSONArray levelList = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_LIST) as SimpleJSON.JSONArray;

        // The character at the selected tree index sets the cap: no tower may be raised above its
        // LEVEL.
        int a_WorkTreeIndex = DATA_BASE.User_Instance.SelectTreeIndex;
        CharacterInstanceData a_WorkCharacterInstanceData = DATA_BASE.Character_Instance.GetCharacterData(a_WorkTreeIndex);
        if (a_WorkCharacterInstanceData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        if (towerList == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        if (levelList == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_CHARACTER_DEFENCE_TOWER_LEVELUP_VALUE);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
        for (int i = 0, levelIndex = 0; i < towerList.Count && levelIndex < levelList.Count; i++, levelIndex++)
        {
            // 레벨 정보나 타워 정보가 한 쌍이 이루어지지 않음
            if (i != levelIndex)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_DEFENCE_TOWER_LEVELUP);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
            int a_TreeIndex = towerList[i].AsInt;
            int a_TreeLevel = levelList[levelIndex].AsInt;

            CharacterInstanceData tempCharacterData = DATA_BASE.Character_Instance.GetCharacterData(a_TreeIndex);
            if (tempCharacterData == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
            string tempTreeSkill = tempCharacterData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
            if (string.IsNullOrEmpty(tempTreeSkill))
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER_SKILL_DATA);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }


            // The level being raised belongs to the tower's first skill, tagged SKILL_1. Its
            // enhance table is found through the skill id that the template's skill key maps
            // SKILL_1 to.
            SkillInstanceData skillData = m_DataBase.Skill_Instance.GetSkillDataBySkillTag(tempCharacterData.UUID, "SKILL_1");
            if (skillData == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER_SKILL_DATA);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }

            int a_SkillId = BaseManager<CharacterManager>.Instance.GetCharacterSkillByTag(tempTreeSkill, "SKILL_1");
            SkillEnhanceSkillData a_WorkSkillEnhanceData = BaseManager<SkillEnhanceManager>.Instance.GetEnhanceData(a_SkillId);
            if (a_WorkSkillEnhanceData == null)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ENHANCE_DATA_ERROR);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }


            // 현재 레벨에서 해당 레벨까지 가는 필요 망치량
            SkillEnhanceSkillData.stEnhanceSkillData enhanceSlotData;
            // Example: going from skill level 3 to 5 adds the require counts of levels 4 and 5. A
            // target at or below the current level leaves the cost at 0.
            int reqHmmer = 0;
            for (int j = skillData.SKILL_LEVEL; j < a_TreeLevel; j++)
            {
                a_WorkSkillEnhanceData.GetEnhance(j + 1, out enhanceSlotData);
                reqHmmer += enhanceSlotData.nRequireCount;
            }
            // 망치 개수 체크
            int hammerCount = m_DataBase.Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);
            // Hammers are the money wealth item. Each tower is checked against the hammers held
            // now, after earlier towers in the same request have already been paid for.
            if (hammerCount < reqHmmer)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
                m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_DEFENCETOWER_MANY_LEVEL_UP, DicBody);
                return true;
            }
         
            // Example: with the selected character at level 20, a target of 21 is refused. Because
            // the hammer check runs first, a request short of both hammers and level gets
            // NOT_ENOUGH_MONEY.
            if (a_TreeLevel > a_WorkCharacterInstanceData.LEVEL)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_LEVEL);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }

            if (!tempCharacterData.AddLevel(a_TreeLevel))
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_LEVELUP_ERROR);
                m_TcpPublicHandler.Invoke(eTCP_MessageType.CHARACTER_DEFENCETOWER_MANY_LEVEL_UP, DicBody);
                return true;
            }

            // 망치 횟수 차감
            _DecreaseItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, reqHmmer, SydeRex_Log_WriteCnRLog.eSubReason.None, 0, true);

            // The skill level is written last, after AddLevel succeeded and the hammers were
            // taken. A refusal by AddLevel therefore leaves this tower's skill level and hammers
            // as they were.
            skillData.SKILL_LEVEL = a_TreeLevel;

        }

        // Success is sent only when every pair passed. An empty towerList or levelList skips the
        // loop and still answers success.
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeCharacter(DicBody, true);

        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    /// <summary>
    /// Turns a soul-stone package into a new character. It returns false, without touching the
    /// package, in these cases: the package or its item template is missing, the item is not a soul
    /// stone, no character template maps to it, the stone count is below the tree's required soul
    /// count, or the player already has that character.
    /// </summary>
    bool SummonCharacter(ItemPackageInstance lotteryItem, int nSUMMON_PERFECT=0, bool bpost = false)
    {
        if (lotteryItem == null)
        {
            return false;
        }

        int lotteryItemId = Convert.ToInt32(lotteryItem.DATA_ID);
        BaseItemTemplate item = BaseManager<ItemManager>.Instance.GetItemTemplate(lotteryItemId);
        if (item == null)
        {
            return false;
        }

        if (item.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_SOUL_STONE)
        {
            return false;
        }

        CharacterTemplateData masterTemp = BaseManager<CharacterManager>.Instance.GetMasterTemplate_by_Soulstone(lotteryItemId);
        if (masterTemp == null)
        {
            return false;
        }

        string sSummonTempId = masterTemp.GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID);
        // Convert.ToInt32 throws on a CHARACTER_INFO_ID that is not a number. The parsed value
        // serves as the tree index for the soul count, the existing-character lookup and
        // AddCharacter.
        int nSummonTempId = Convert.ToInt32(sSummonTempId);
        
        int nReqSoul = BaseManager<CharTreeManager>.Instance.GetReqSoulCount(nSummonTempId);
        if (nReqSoul <= lotteryItem.COUNT)
        {
            CharacterInstanceData target = DATA_BASE.Character_Instance.GetCharacterData(nSummonTempId);

            if (target == null)
            {
                //소막의 최대량 만큼 다 넣는다.
                int workSummonCount = 1;
                // For a perfect summon, GetSummonInitRank returns the starting rank and replaces
                // nReqSoul through its out parameter, so the deduction below spends that amount
                // instead of the tree's required count. Otherwise rank 1 is passed, which lets
                // AddCharacter fall back to the tree's initial rank.
                if (nSUMMON_PERFECT == 1)
                {
                    workSummonCount = BaseManager<ItemManager>.Instance.GetSummonInitRank(lotteryItem.COUNT, out nReqSoul);
                }
                
                // The souls are taken from the package before AddCharacter runs, so they stay
                // spent even when AddCharacter returns false.
                lotteryItem.COUNT -= nReqSoul;

                bool bReturn = AddCharacter(nSummonTempId, workSummonCount, out target);

                // Character Log
                if (bReturn && HavanaGlobal.SERVER_MODE && target != null && !target.IsMain)
                {
                    // Logging happens only for a non-main character added in server mode. The soul
                    // count logged is the nReqSoul actually spent, and the reason is the post box
                    // when bpost is true and a summon otherwise.
                    ItemInstanceInfo itemInfo = DATA_BASE.Item_Instance.GetItem(lotteryItemId);
                    eMasterLogReasonCode reason_code = eMasterLogReasonCode.GetPostPox;
                    if (bpost == false) { reason_code = eMasterLogReasonCode.GetSummon; }
                    else { reason_code = eMasterLogReasonCode.GetPostPox; }

                    ServerInterfaces.GameLogManager.AddMasterLog(DATA_BASE, eMasterLogType.Get, target, reason_code, 0, 0L, 0, 0, 0, nReqSoul, itemInfo);
                }
                return bReturn;
            }
        }
        return false;
    }

    /// <summary>
    /// Creates a character for a tree index under a newly generated id. The rank is the tree's
    /// initial rank, with 0 read as 1, unless nInitRank is anything other than 1, in which case
    /// nInitRank wins. Example: a tree rank of 3 gives 3 with nInitRank 1 and 5 with nInitRank 5; a
    /// tree rank of 0 with nInitRank 1 gives 1. characterInstanceData is assigned even when false
    /// comes back, and may then be null or lack a template.
    /// </summary>
    bool AddCharacter(int nTreeIndex, int nInitRank, out CharacterInstanceData characterInstanceData)
    {
        string uuid = HavanaGlobal.GenerateID();
        int initRank = BaseManager<CharTreeManager>.Instance.GetInitialRank(nTreeIndex);
        if( initRank == 0 )
        {
            initRank = 1;
        }
        if (nInitRank != 1)
        {
            initRank = nInitRank;
        }
        characterInstanceData = DATA_BASE.Character_Instance.AddCharacterData(uuid, nTreeIndex, 1, 0, initRank);

        if (characterInstanceData == null || characterInstanceData.CharacterTemplate == null)
            return false;

        string characterSkillTemplateKey = characterInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData characterSkillTemplateData
            = BaseManager<CharacterManager>.Instance.GetCharacterSkill(characterSkillTemplateKey);

        // Skills are set up only when the template's skill key resolves. A character without skill
        // data is still created, and true is still returned.
        if (characterSkillTemplateData != null)
        {
            DATA_BASE.Skill_Instance.InitCharSkill(characterInstanceData.UUID, characterSkillTemplateData);
        }


        // Collection progress is credited under the selected tree index, using the new character's
        // template index, rank and group.
        DATA_BASE.Mission_Instance.ApplyCharacterCollection(
            DATA_BASE.User_Instance.SelectTreeIndex, 
            characterInstanceData.CharacterTemplate.TEMPLATE_INDEX, 
            initRank,
            1,
            characterInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_GROUP),
            1,
            m_DataBase);

        
        if(HavanaGlobal.SERVER_MODE)
        {

            //길드 저널
            if (!characterInstanceData.IsMain)
            {
                // TempGuildJournal is one shared object, so InitData clears whatever an earlier
                // entry left in it before the fields are set and the entry is sent.
                TempGuildJournal.InitData();
                TempGuildJournal.Type = eGuildJournalType.Master_Acquired;
                TempGuildJournal.SubjectName = DATA_BASE.User_Instance.VIEW_NICKNAME;
                TempGuildJournal.Data_0 = characterInstanceData.TreeIndex;
                TempGuildJournal.Time = DateTime.Now;
                BaseManager<GuildManager>.Instance.SendGuildJournal(DATA_BASE, TempGuildJournal);

            }


        }

        return true;
    }

    /// <summary>
    /// Starts a stage. The checks run in this order: the stage exists, its open conditions pass,
    /// the world boss is not in reset time, entries remain, the daily dungeon is open, and the
    /// entry cost is held. Most refusals answer under GAME_START together with the camp data. Only
    /// when all checks pass is the cost taken and the stage record made or updated. The join is
    /// then counted, logged and credited to missions, and the stage's rewards and selection info
    /// are sent.
    /// </summary>
    private bool _GameStart(eTCP_MessageType messageType, SimpleJSON.JSONNode recvBody)
    {
        DicBody.Clear();

        // 이전 결투가 결과 리시브 타임 리밋에 있던 경우는 패킷으로 플래그가 넘어오지 않고 서버에서 처리하기 때문에 
        // 때문에 서버에서도 게임 시작 로직 처음에 결과 리시브 리미트 체크를 해주어야 한다.
        if (DATA_BASE.Arena_Instance_Manager.CancelResultReceiveTimeLimit(true) == true)
        {
            // A true return from CancelResultReceiveTimeLimit means an earlier arena fight was
            // closed here. It is written to the round log as a give-up with 0 as its last value.
            WriteRoundLog_End(BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate(),
                SydeRex_Log_WriteRoundLog.eResultTp.GiveUp, 0);
        }

        StageBaseTemplateData a_StageBaseTemplateData = m_DataSet.m_BaseTemplateData;
        CampDataInfo workCamp = DATA_BASE.SwapDataInfo.GetCamp(m_DataSet.m_selectedCamp, true);
        string sMainCharacter = workCamp.GetSelectedMainCharacter();
        CharacterInstanceData mainCharacterinstance = null;
        if (!string.IsNullOrEmpty(sMainCharacter))
        {
            mainCharacterinstance = m_DataBase.Character_Instance.GetCharacterData(sMainCharacter);
        }

        // mainTreeIndex stays 0 when the camp has no selected main character or it cannot be
        // found. The open conditions below are then checked against 0.
        int mainTreeIndex = 0;
        if (mainCharacterinstance != null)
        {
            mainTreeIndex = mainCharacterinstance.TreeIndex;
        }

        //잘못된 스테이지 테이블 ID임
        if (a_StageBaseTemplateData == null)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_STAGE);
            m_BodyMaker.SetChangeCampData(DicBody);

            m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_START, DicBody);
            return true;
        }

        //아직 열리지 않은 던젼
        if (a_StageBaseTemplateData.OPEN_CONDITION != null && DATA_BASE.Stage_Info.GetStageInfo(a_StageBaseTemplateData, DATA_BASE.User_Instance.SelectTreeIndex) == null)
        {
            // Open conditions are checked only while the player has no stage record for this
            // stage. Once a record exists, entry is no longer gated by them. Every condition must
            // pass, and Convert.ToInt32 throws on an entry that is not a number.
            string sOpenConditionId = string.Empty;
            for (int i = 0; i < a_StageBaseTemplateData.OPEN_CONDITION.Count; ++i)
            {
                sOpenConditionId = a_StageBaseTemplateData.OPEN_CONDITION[i];

                int nOpenCondtionId = Convert.ToInt32(sOpenConditionId);

                if (false == BaseManager<ConditionManager>.Instance.CheckCondition(nOpenCondtionId, DATA_BASE, mainTreeIndex, m_CheatCondition))
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_OPEN_STAGE);
                    m_BodyMaker.SetChangeCampData(DicBody);

                    m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_START, DicBody);
                    return true;
                }
            }
        }

        //월드보스 시간 체크
        if (a_StageBaseTemplateData.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS)
        {
            // The stop request refuses world boss entry only in server mode. This refusal answers
            // under the incoming message type rather than GAME_START.
            if (HavanaGlobal.SERVER_MODE && true == BaseManager<WorldBossRanking>.Instance.StopRequest)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_WORLDBOSS_RESET_TIME);
                m_BodyMaker.SetChangeCampData(DicBody);

                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
        }

        //던젼 시간제한 체크
        //무한 던젼 같은 경우는 시간제한이 없을 수 있음
        if (a_StageBaseTemplateData.DAILY_JOIN_MAX_COUNT != 0)
        {
            float resultPower = 0;
            // DAILY_JOIN_MAX_COUNT goes through the max-entry benefit, and the result is truncated
            // to int. Example: a result of 5 with 5 entries used leaves 0, which is refused; with
            // 4 used, one entry remains.
            BaseManager<BenefitManager>.Instance.ProcessBenefit(m_DataBase.Item_Instance, eGameBenefitType.E_GAME_BENEFIT_TYPE_MAX_ALLOW_ENTER, a_StageBaseTemplateData.DAILY_JOIN_MAX_COUNT, out resultPower);
            int dailyJoinMaxCount = (int)resultPower;


            //주간 보스일떄만 별도의 체크를 해서 오게됨. 다른 시간제한과 연결 되어 있지 않음.
            if (a_StageBaseTemplateData.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS)
            {
                // World boss entries are summed over every stage of the grade, so entering one
                // stage of a grade uses up entries for all of them.
                int totalCount = DATA_BASE.Stage_Info.GetTotalWeeklyBossJoinCount(a_StageBaseTemplateData.GRADE_ID);
                DebugCustom.Log(totalCount, DebugColor.red);
                //주간 보스 입장횟수 체크
                if (dailyJoinMaxCount - totalCount <= 0)
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST);
                    m_BodyMaker.SetChangeCampData(DicBody);

                    m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_START, DicBody);
                    return true;
                }
            }
            else
            {


                StageInfoData tempStageInfo = DATA_BASE.Stage_Info.GetStageInfo(a_StageBaseTemplateData, DATA_BASE.User_Instance.SelectTreeIndex);
                // A stage with no record yet counts as 0 entries used.
                int joinCount = 0;
                if (tempStageInfo != null)
                {
                    joinCount = tempStageInfo.DAILY_JOIN_COUNT;
                }

                if (dailyJoinMaxCount - joinCount <= 0)
                {
                    m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST);
                    m_BodyMaker.SetChangeCampData(DicBody);

                    m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_START, DicBody);
                    return true;
                }

            }


        }



        // Attribute stages are also gated by the daily dungeon schedule for their grade and
        // episode.
        if (a_StageBaseTemplateData.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE)
        {
            if (BaseManager<DailyStageManager>.Instance.CheckCondition(a_StageBaseTemplateData.GRADE_ID, a_StageBaseTemplateData.EPISODE_ID, m_CheatCondition) == false)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_OPEN_DAILY_DUNGEON);
                m_BodyMaker.SetChangeCampData(DicBody);

                m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_START, DicBody);
                return true;
            }
        }


        //입장 캐쉬 체크
        int price = 0;

        // The hot-time list is borrowed from a pool and handed back when the using block ends, so
        // it is only read inside the block.
        using (ContainerObject<List<stHotTimeEffectInfo>> dummy_hot_time_container_list = RecycledObjectPool.GetContainer<List<stHotTimeEffectInfo>>())
        {
            List<stHotTimeEffectInfo> recycled_hot_time_effect_list = (List<stHotTimeEffectInfo>)dummy_hot_time_container_list;
            bool isHotTime = BaseManager<HotTimeManager>.Instance.IsHotTimeStage(a_StageBaseTemplateData, ref recycled_hot_time_effect_list);
            stHotTimeEffectInfo selectedHotTimeEffectInfo = new stHotTimeEffectInfo();

            bool isAvailableHotTimeEffect = false;

            if (isHotTime)
            {
                for (int i = 0; i < recycled_hot_time_effect_list.Count; i++)
                {
                    // Only the first hot-time effect of type 3 is used, and its HOT_TIME_EFFECT is
                    // subtracted from the entry cost. Example: a cost of 10 with an effect of 2
                    // makes the price 8.
                    if (recycled_hot_time_effect_list[i].HOT_TIME_TYPE == 3)
                    {
                        isAvailableHotTimeEffect = true;
                        selectedHotTimeEffectInfo = recycled_hot_time_effect_list[i];
                        break;
                    }
                }
            }

            // A COST_TYPE of 0 means the stage has no entry item. The price then stays 0 and no
            // cost is checked.
            if (a_StageBaseTemplateData.COST_TYPE != 0)
            {
                int itemCount = m_DataBase.Item_Instance.GetItemCount(a_StageBaseTemplateData.COST_TYPE);
                price = a_StageBaseTemplateData.COST_COUNT;

                if (isAvailableHotTimeEffect)
                {
                    price = a_StageBaseTemplateData.COST_COUNT - selectedHotTimeEffectInfo.HOT_TIME_EFFECT;
                }

                stStageOptionSetting option_setting;
                // When the stage type's option names the ticket-decrease benefit, the price left
                // after the hot-time discount goes through that benefit and is truncated to int.
                if (BaseManager<StageTemplateManager>.Instance.TryGetStageOption(a_StageBaseTemplateData.STAGE_TYPE, out option_setting)
                    && option_setting.BENEFIT_TYPE == eGameBenefitType.E_GAME_BENEFIT_TYPE_DECREASE_TICKET)
                {
                    float benefitResultValue = 0;

                    BaseManager<BenefitManager>.Instance.ProcessBenefit(
                        m_DataBase.Item_Instance
                        , eGameBenefitType.E_GAME_BENEFIT_TYPE_DECREASE_TICKET
                        , price
                        , out benefitResultValue);

                    price = (int)benefitResultValue;
                }


                if (itemCount < price)
                {

                    // 그외 핫타임 비용 재화 체크
                    switch (a_StageBaseTemplateData.STAGE_TYPE)
                    {

                        default:
                            {
                                // The refusal code depends on the stage type, through
                                // SetResultByCostType.
                                ePacketResult eresult = SetResultByCostType(a_StageBaseTemplateData.STAGE_TYPE);
                                m_BodyMaker.SetPacketResult(DicBody, eresult);
                            }
                                break;
                    }
                    m_BodyMaker.SetChangeCampData(DicBody);

                    m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_START, DicBody);

                    return true;
                }
            }

            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

            // Whether a charge is made depends on the template's COST_COUNT, but the amount taken
            // is the reduced price. A hot time or benefit therefore changes how much is taken, not
            // whether anything is taken.
            if (a_StageBaseTemplateData.COST_COUNT > 0)
            {

                _DecreaseItemCount(a_StageBaseTemplateData.COST_TYPE,
                    price,
                    SydeRex_Log_WriteCnRLog.eSubReason.S_PLAY,
                    SydeRex_Log_WriteCnRLog.GetS_PLAY_SubReason(a_StageBaseTemplateData),
                    true
                    );

                m_BodyMaker.SetWealthUpdate(DicBody);
            }
        }

        //이거 스테이지 타입에 따라서 통합 처리 함.

        StageInfoData stageInfo = DATA_BASE.Stage_Info.GetStageInfo(a_StageBaseTemplateData, DATA_BASE.User_Instance.SelectTreeIndex);
        // The record is created on first entry, and its existence is what later turns off the
        // open-condition check for this stage.
        if (stageInfo == null)
        {
            stageInfo = DATA_BASE.Stage_Info.AddStageInfo(a_StageBaseTemplateData, DATA_BASE.User_Instance.SelectTreeIndex);
        }

        //일일 던젼 시간 설정
        if (a_StageBaseTemplateData.DAILY_JOIN_MAX_COUNT != 0)
        {
            // Only stages with an entry limit count the join. A stage with DAILY_JOIN_MAX_COUNT 0
            // keeps its count untouched.
            ++stageInfo.DAILY_JOIN_COUNT;
        }

        //보상 다시받기 갯수 초기화
        stageInfo.CHOICE_REWARD_BUY_COUNT = 0;

        // The goblin spawn check runs after the record is made and the join counted. Its result
        // goes out with the stage select info below.
        bool bSpawnEvent = DATA_BASE.Stage_Info.CheckGoblinSpawnEvent(a_StageBaseTemplateData, m_DataBase);

        // m_stageStartTicks holds the local clock in DateTime ticks, units of 100 nanoseconds, at
        // this start.
        m_stageStartTicks = System.DateTime.Now.Ticks;
         
        if (HavanaGlobal.SERVER_MODE)
        {
            // Goblin stages are logged with the challenge stages. Stage types without a case here
            // are not logged.
            switch (a_StageBaseTemplateData.STAGE_TYPE)
            {
                case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
                    {
                        ServerInterfaces.GameLogManager.AddStoryStart(DATA_BASE, a_StageBaseTemplateData, price);
                    }
                    break;
                case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:
                case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
                case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:
                case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
                    {
                        ServerInterfaces.GameLogManager.AddChallengeStart(DATA_BASE, a_StageBaseTemplateData, price);
                    }
                    break;
                case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
                    {
                        ServerInterfaces.GameLogManager.AddWBossStart(DATA_BASE, a_StageBaseTemplateData);
                    }
                    break;
            }
        }

        DATA_BASE.Mission_Instance.ApplyStageJoin(
            DATA_BASE.User_Instance.SelectTreeIndex,
            a_StageBaseTemplateData.GRADE_ID,
            a_StageBaseTemplateData.EPISODE_ID,
            a_StageBaseTemplateData.STAGE_ID,
            (int)a_StageBaseTemplateData.STAGE_TYPE,
            1,
            DATA_BASE);

        m_BodyMaker.SetChangeCampData(DicBody);
        m_BodyMaker.SetStageMonsterReward(DicBody, a_StageBaseTemplateData); //캐릭터 보상 gold, 망치
        m_BodyMaker.SetStageMonsterRandomReward(DicBody, a_StageBaseTemplateData); //캐릭터 보상 gold, 망치


        //고블린 스폰 이벤트에서 나에게 실제로 스폰된 고블린이 있는지 체크 함.
        m_BodyMaker.SetStageSelectInfo(DicBody, bSpawnEvent, DATA_BASE.Stage_Info.GetStageInfo(a_StageBaseTemplateData, DATA_BASE.User_Instance.SelectTreeIndex));
        m_BodyMaker.SetChangeMission(DicBody, true);
        m_BodyMaker.SetChangeStage(DicBody);

        m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_START, DicBody);

        return true;
    }

};
