/*
 * Builds client-to-server packet bodies: each static method adds one section to a caller-supplied
 * SimpleJSON node, keyed by an ePacket_BodyType_Client member name from ToString("F"). Values are
 * scalars, arrays or small objects made with JSONDataStruct, with fixed field names. A caller
 * makes the body, calls the setters a request needs, then sends it. Most setters write nothing
 * when the body is null or a needed input is missing. SetRoomSync and SetIncreaseHPSync read
 * pending state held elsewhere and clear it once added, so each pending entry is consumed by one
 * call.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClientBodyMaker
{
    // 서버로 패킷보낼때 사용하는 json users

    //----------------------- Body -----------------------//
    public static void SetStageRevival(JSONNode body, eStageTemplateTypeData typeData, int nRevivalCount)
    {
        if (body == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("STAGE_TYPE", (int)typeData);
        jsonBody01.Add("COUNT", nRevivalCount);

        // The section key is the enum member's name, not its number, so renaming an
        // ePacket_BodyType_Client member changes what the server receives; every setter below keys
        // its section the same way.
        body.Add(ePacket_BodyType_Client.STAGE_REVIVAL.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Wraps the value in an object under GROUP; the int is passed through without being checked
    /// against any list of post box types.
    /// </summary>
    public static void SetPostBoxGroup(JSONNode body, int postBoxType)
    {
        if (body == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("GROUP", postBoxType);

        body.Add(ePacket_BodyType_Client.POST_BOX_GROUP.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Nests the UUID under POST_BOX_UUID; a null or empty UUID is still written, unlike the string
    /// overload of SetCharacterUUID, which skips it.
    /// </summary>
    public static void SetPostBoxUUID(JSONNode body, string strUUID)
    {
        if (body == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("UUID", strUUID);

        body.Add(ePacket_BodyType_Client.POST_BOX_UUID.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Shares the MISSION_INFO section key with SetMissionInfoType, which puts INFO_TYPE there
    /// instead of UUID; calling both on one body adds the same key twice.
    /// </summary>
    public static void SetMissionUUID(JSONNode body, string strUUID)
    {
        if (body == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("UUID", strUUID);

        body.Add(ePacket_BodyType_Client.MISSION_INFO.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Sends each mission info type as its int value, in list order; an empty list still adds an
    /// empty array, while a null list adds nothing.
    /// </summary>
    public static void SetMissionInfoTypeList(JSONNode body, List<eMissionInfoType> listMissionInfoType)
    {
        if (body == null || listMissionInfoType == null)
            return;

        JSONArray jsonBody01 = JSONDataStruct.MakeArray();

        for (int i = 0; i < listMissionInfoType.Count; i++)
            jsonBody01.Add((int)listMissionInfoType[i]);

        body.Add(ePacket_BodyType_Client.MISSION_INFO_LIST.ToString("F"), jsonBody01);
    }

    public static void SetMissionInfoType(JSONNode body, int nInfoType)
    {
        if (body == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("INFO_TYPE", nInfoType);

        body.Add(ePacket_BodyType_Client.MISSION_INFO.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Unlike most setters, the value goes straight under the key with no wrapping object; a null
    /// or empty string adds no key at all, so the server sees the field as absent rather than
    /// empty.
    /// </summary>
    public static void SetTempString_1(JSONNode body, string strStringData)
    {
        if (body == null)
            return;

        if (!string.IsNullOrEmpty(strStringData))
            body.Add(ePacket_BodyType_Client.TEMP_STRING_1.ToString("F"), strStringData);
    }

    /// <summary>
    /// Writes the value directly under the key with no filtering, so zero and negative values are
    /// sent too.
    /// </summary>
    public static void SetTempInteger_1(JSONNode body, int nValue)
    {
        if (body == null)
            return;

        body.Add(ePacket_BodyType_Client.TEMP_INTEGER_1.ToString("F"), nValue);
    }

    public static void SetTempInteger_2(JSONNode body, int nValue)
    {
        if (body == null)
            return;

        body.Add(ePacket_BodyType_Client.TEMP_INTEGER_2.ToString("F"), nValue);
    }

    /// <summary>
    /// The float is added as-is; nothing here rounds it or checks its range.
    /// </summary>
    public static void SetTempFloat_1(JSONNode body, float fValue)
    {
        if (body == null)
            return;

        body.Add(ePacket_BodyType_Client.TEMP_FLOAT_1.ToString("F"), fValue);
    }

    public static void SetTempBool_1(JSONNode body, bool bValue)
    {
        if (body == null)
            return;

        body.Add(ePacket_BodyType_Client.TEMP_BOOL_1.ToString("F"), bValue);
    }

    /// <summary>
    /// Identifies the item by its grid position plus a quantity; e.g. row 1, column 2, count 5
    /// gives {"ROW":1,"COLUMN":2,"COUNT":5} under BUY_SMITH_ITEM.
    /// </summary>
    public static void SetBuySmithItem(JSONNode body, int nRow, int nColumn, int nCount)
    {
        if (body == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("ROW", nRow);
        jsonBody01.Add("COLUMN", nColumn);
        jsonBody01.Add("COUNT", nCount);

        body.Add(ePacket_BodyType_Client.BUY_SMITH_ITEM.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// All four ids and the wealth count go into one object as given; nothing here checks that the
    /// wealth count covers a price.
    /// </summary>
    public static void SetBuyResetTicket(JSONNode body, int nTicketID, int nResetItemId, int nWealthId, int nWealthCount)
    {
        if (body == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("TICKET_ID", nTicketID);
        jsonBody01.Add("RESET_ITEM_ID", nResetItemId);
        jsonBody01.Add("WEALTH_ID", nWealthId);
        jsonBody01.Add("WEALTH_COUNT", nWealthCount);

        body.Add(ePacket_BodyType_Client.BUY_RESET_TICKET.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Copies the template's grade, episode and stage ids and casts CAMP_INDEX to int, so the
    /// server receives numbers for all four fields.
    /// </summary>
    public static void SetStageSelectInfo(JSONNode body, StageBaseTemplateData stageTemplate)
    {
        if (body == null || stageTemplate == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("GRADE", stageTemplate.GRADE_ID);
        jsonBody01.Add("EPISODE", stageTemplate.EPISODE_ID);
        jsonBody01.Add("STAGE", stageTemplate.STAGE_ID);
        jsonBody01.Add("CAMP_INDEX", (int)stageTemplate.CAMP_INDEX);

        body.Add(ePacket_BodyType_Client.STAGE_SELECT_INFO.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// A tree index of 0 is treated as absent and nothing is written, so this method cannot send 0.
    /// </summary>
    public static void SetCharacterTreeIndex(JSONNode body, int nTreeIndex)
    {
        if (body == null || nTreeIndex == 0)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("CHAR_TREE_INDEX", nTreeIndex);

        body.Add(ePacket_BodyType_Client.CHARACTER_TREE_INDEX.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// String overload: null or empty UUIDs are skipped. The instanceData overload below writes
    /// instanceData.UUID without that check, into the same CHAR_UUID field.
    /// </summary>
    public static void SetCharacterUUID(JSONNode body, string strCharUUID)
    {
        if (body == null || string.IsNullOrEmpty(strCharUUID))
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("CHAR_UUID", strCharUUID);

        body.Add(ePacket_BodyType_Client.CHARACTER_UUID.ToString("F"), jsonBody01);
    }

    public static void SetCharacterUUID(JSONNode body, CharacterInstanceData instanceData)
    {
        if (body == null || instanceData == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("CHAR_UUID", instanceData.UUID);

        body.Add(ePacket_BodyType_Client.CHARACTER_UUID.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Collects only each item's UUID, in list order, into a flat array; counts and other item
    /// fields are dropped.
    /// </summary>
    public static void SetItemUUIDList(JSONNode body, List<ItemInstanceInfo> listItemInstanceInfo)
    {
        if (body == null || listItemInstanceInfo == null)
            return;

        JSONArray jsonBody01 = JSONDataStruct.MakeArray();

        foreach (ItemInstanceInfo itemInfo in listItemInstanceInfo)
        {
            jsonBody01.Add(itemInfo.UUID);
        }

        body.Add(ePacket_BodyType_Client.ITEM_UUID_LIST.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// A null or empty template id leaves the key absent.
    /// </summary>
    public static void SetCharacterDestinyTID(JSONNode body, string strTID)
    {
        if (body == null || string.IsNullOrEmpty(strTID))
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("DESTINY_TID", strTID);

        body.Add(ePacket_BodyType_Client.CHARACTER_DESTINY_TEMPLATE_ID.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// The value sits directly under ITEM_COUNT rather than inside an object, unlike most other
    /// setters.
    /// </summary>
    public static void SetItemCount(JSONNode body, int itemCount)
    {
        if (body == null)
            return;

        body.Add(ePacket_BodyType_Client.ITEM_COUNT.ToString("F"), itemCount);
    }

    /// <summary>
    /// Converts the list with JSONDataStruct.ListToJSON and puts it directly under ITEM_COUNT_LIST;
    /// only the body is null-checked.
    /// </summary>
    public static void SetItemCountList(JSONNode body, List<int> listCount)
    {
        if (body == null)
            return;

        body.Add(ePacket_BodyType_Client.ITEM_COUNT_LIST.ToString("F"), JSONDataStruct.ListToJSON(listCount));
    }

    /// <summary>
    /// Wraps the item's UUID as ITEM_UUID, the same field name that SetStoneUUID and
    /// SetMaterialItem use under their own section keys; only the body is null-checked.
    /// </summary>
    public static void SetItemUUID(JSONNode body, ItemInstanceInfo itemInstance)
    {
        if (body == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("ITEM_UUID", itemInstance.UUID);

        body.Add(ePacket_BodyType_Client.ITEM_UUID.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// All seven fields are always written, including the optional ones at their defaults (empty
    /// nickname, index 0, reload false).
    /// </summary>
    public static void SetIdentifiers(JSONNode body, string playerID, string zat,  string clientVer, string nickName = "", int databaseIndex = 0, bool reloadDB = false)
    {
        if (body == null)
            return;

        // json 데이터 입력
        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("PLAYERID", playerID);
        jsonBody01.Add("ZAT", zat);
        // The device id is read from Unity's SystemInfo.deviceUniqueIdentifier at call time, not
        // taken from the parameters.
        jsonBody01.Add("DEVICE", SystemInfo.deviceUniqueIdentifier);
        jsonBody01.Add("NICKNAME", nickName);
        jsonBody01.Add("VERSION", clientVer);
        jsonBody01.Add("DATABASE_INDEX", databaseIndex);
        jsonBody01.Add("RELOAD_DB", reloadDB);

        body.Add(ePacket_BodyType_Client.PLAYER_IDENTIFIER.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Builds one object per non-null main character, holding its world position and rotation as
    /// strings.
    /// </summary>
    public static void SetRoomNewUser(JSONNode body, BaseSwapCharacter swapCharacter)
    {
        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();

        List<GameCharacter> listCharacter = swapCharacter.GetCharacterArray();

        for (int i = 0; i < listCharacter.Count; i++)
        {
            GameCharacter character = listCharacter[i];
            if (character == null)
                continue;

            JSONObject jsonBody02 = JSONDataStruct.MakeDictionary();
            Vector3 position = character.SelfTransform.position;
            Quaternion rotation = character.SelfTransform.rotation;

            // Position and rotation are sent as the text that Unity's ToString produces, so the
            // receiver must parse that text form, and precision is only what that format keeps.
            jsonBody02.Add("POSITION", position.ToString());
            jsonBody02.Add("ROTATE", rotation.ToString());

            // SPIN 스킬 처리
            BaseObject[] subCharacterArray = swapCharacter.GetSubCharacter();
            // The sub characters returned by swapCharacter are fetched inside the main loop and
            // attached as SUB_CHARACTER to each main character's entry; null slots and slots that
            // are not GameCharacter are skipped.
            if (subCharacterArray != null)
            {
                JSONArray jsonSubCharacterArray = JSONDataStruct.MakeArray();
                for (int nIdx = 0; nIdx < subCharacterArray.Length; ++nIdx)
                {
                    JSONObject jsonBody03 = JSONDataStruct.MakeDictionary();
                    GameCharacter subCharacter = subCharacterArray[nIdx] as GameCharacter;

                    if (subCharacter == null)
                        continue;

                    Vector3 subCharacterPosition = subCharacter.SelfTransform.position;
                    Quaternion subCharacterRotation = subCharacter.SelfTransform.rotation;

                    jsonBody03.Add("POSITION", subCharacterPosition.ToString());
                    jsonBody03.Add("ROTATE", subCharacterRotation.ToString());
                    jsonSubCharacterArray.Add(jsonBody03);
                }

                jsonBody02.Add("SUB_CHARACTER", jsonSubCharacterArray);
            }

            // Entries are keyed by the character's UUID, so the server finds each character by its
            // id rather than by its position in the list.
            jsonBody01.Add(character.UUID, jsonBody02);
        }

        body.Add(ePacket_BodyType_Client.ROOM_NEW_USER.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Adds the shared static HaObject.m_listMultiIncreaseHP list and then clears it, so pending HP
    /// increases are reported once; when the list is empty, nothing is added.
    /// </summary>
    public static void SetIncreaseHPSync(JSONNode body)
    {
        if (body == null || HaObject.m_listMultiIncreaseHP.Count == 0)
            return;

        body.Add(ePacket_BodyType_Client.ROOM_HP_SYNC.ToString("F"), HaObject.m_listMultiIncreaseHP);

        // Clearing after the add means that a second call, made before new entries arrive, hits
        // the Count == 0 return and writes nothing.
        HaObject.m_listMultiIncreaseHP.Clear();
    }

    /// <summary>
    /// The caller-built array is added as-is; only the body is checked, not the array.
    /// </summary>
    public static void SetMonsterSync(JSONNode body, JSONArray arrMonsterData)
    {
        if (body == null)
            return;

        body.Add(ePacket_BodyType_Client.ROOM_MONSTERS_SYNC.ToString("F"), arrMonsterData);
    }

    public static void SetTriggerSync(JSONNode body, JSONArray arrTriggerData)
    {
        if (body == null)
            return;

        body.Add(ePacket_BodyType_Client.ROOM_TRIGGER_SYNC.ToString("F"), arrTriggerData);
    }

    /// <summary>
    /// Returns true only when the ROOM_MANY_SYNC section was added, which happens when there are
    /// pending network operations or at least one non-empty transform entry.
    /// </summary>
    public static bool SetRoomSync(JSONNode body, BaseSwapCharacter swapCharacter)
    {
        if (body == null || swapCharacter == null)
            return false;

        bool isValidOperation = false;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        JSONArray jsonBody01_Array01 = JSONDataStruct.MakeArray();

        // Pending operations are added under OPERATION and then cleared on the swap character, so
        // each batch of operations goes out in one sync only.
        if (swapCharacter.ValidNetworkOperation)
        {
            JSONArray arrNetworkOperation = swapCharacter.ARRAY_NETWORK_OPERATION;

            isValidOperation = true;
            jsonBody01.Add("OPERATION", arrNetworkOperation);
            swapCharacter.ClearNetworkOperation();
        }

        List<GameCharacter> listCharacter = swapCharacter.GetCharacterArray();

        // 메인 캐릭터
        for (int i = 0; i < listCharacter.Count; i++)
        {
            GameCharacter character = listCharacter[i];
            if (character == null)
                continue;

            // Send data lives on an HaObjectNeworkCharacter component of the character's Parent;
            // characters without that component are skipped silently.
            HaObjectNeworkCharacter networkCharacter = character.Parent.GetComponent<HaObjectNeworkCharacter>();
            if (networkCharacter == null)
                continue;

            JSONObject jsonTransform = networkCharacter.GetSendData();
            // Empty send data is not added, but ClearSendData still runs for every character that
            // has the component.
            if (jsonTransform.Count > 0)
                jsonBody01_Array01.Add(jsonTransform);

            networkCharacter.ClearSendData();

            // 서브 캐릭터
            BaseObject[] subCharacterArray = swapCharacter.GetSubCharacter();
            // The sub-character loop sits inside the main-character loop, so it runs once for each
            // main character that reached this point, reading and clearing each sub character's
            // send data the same way.
            if (subCharacterArray != null)
            {
                for (int nIdx = 0; nIdx < subCharacterArray.Length; ++nIdx)
                {
                    GameCharacter subCharacter = subCharacterArray[nIdx] as GameCharacter;

                    if (subCharacter == null)
                        continue;

                    HaObjectNeworkCharacter networkSubCharacter = subCharacter.Parent.GetComponent<HaObjectNeworkCharacter>();
                    if (networkSubCharacter == null)
                        continue;

                    JSONObject jsonSubTransform = networkSubCharacter.GetSendData();
                    if (jsonSubTransform.Count > 0)
                        jsonBody01_Array01.Add(jsonSubTransform);

                    networkSubCharacter.ClearSendData();
                }
            }
        }

        // 5명 모두 조작을 못하게 되었을 때 
        // 공격을 할 수 없어 서버의 EXP의 UUID값이 새로운 값으로 들어오지 않아 잘못된 경험치가 오름.
        // 따라서 전부 0일 때는 packet 추가하지 않도록 함.
        if (jsonBody01_Array01.Count > 0)
        {
            isValidOperation = true;
            jsonBody01.Add("TRANSFORM", jsonBody01_Array01);
        }

        // Example: with no pending operations and every character's send data empty,
        // isValidOperation stays false, no section is added and the method returns false; one
        // non-empty transform alone is enough to add the section, holding only TRANSFORM.
        if (isValidOperation)
            body.Add(ePacket_BodyType_Client.ROOM_MANY_SYNC.ToString("F"), jsonBody01);

        return isValidOperation;
    }

    /// <summary>
    /// Wraps the stone item's UUID as ITEM_UUID under the STONE_UUID key; a null item adds nothing.
    /// </summary>
    public static void SetStoneUUID(JSONNode body, ItemInstanceInfo stoneItem)
    {
        if (body == null || stoneItem == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("ITEM_UUID", stoneItem.UUID);

        body.Add(ePacket_BodyType_Client.STONE_UUID.ToString("F"), jsonBody01);
    }

    public static void SetTicketUUID(JSONNode body, ItemInstanceInfo ticketItem)
    {
        if (body == null || ticketItem == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("TICKET_UUID", ticketItem.UUID);

        body.Add(ePacket_BodyType_Client.TICKET_UUID.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Builds an object that maps each item's UUID to its Count rather than an array; e.g. stones
    /// with UUIDs a and b and counts 3 and 1 give {"a":3,"b":1}.
    /// </summary>
    public static void SetStoneUUIDList(JSONNode body, List<ItemInstanceInfo> listMaterialItem)
    {
        if (body == null || listMaterialItem == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();

        foreach (ItemInstanceInfo oItemInfo in listMaterialItem)
        {
            jsonBody01.Add(oItemInfo.UUID, oItemInfo.Count);
        }

        body.Add(ePacket_BodyType_Client.STONE_UUID_ARRAY.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Sends the skill tag string together with its upgrade count; only the body is null-checked.
    /// </summary>
    public static void SetSkillTag(JSONNode body, string strSkillTag, int upgradeCount)
    {
        if (body == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("SKILL_TAG", strSkillTag);
        jsonBody01.Add("UPGRADE_COUNT", upgradeCount);

        body.Add(ePacket_BodyType_Client.SKILL_TAG.ToString("F"), jsonBody01);
    }

    public static void SetSkillDataID(JSONNode body, int nDataID)
    {
        if (body == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("SKILL_DATA_ID", nDataID);

        body.Add(ePacket_BodyType_Client.SKILL_DATA_ID.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// The converted list is nested one level down, under LIST_SKILL_DATA_ID inside the section of
    /// the same name, unlike SetItemCountList, which puts its list directly under its key.
    /// </summary>
    public static void SetListSkillDataID(JSONNode body, List<int> listSkillDataID)
    {
        if (body == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("LIST_SKILL_DATA_ID", JSONDataStruct.ListToJSON(listSkillDataID));

        body.Add(ePacket_BodyType_Client.LIST_SKILL_DATA_ID.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Same UUID-only array shape as SetItemUUIDList, but under MATERIAL_ITEM_ARRAY.
    /// </summary>
    public static void SetMaterialItemList(JSONNode body, List<ItemInstanceInfo> listMaterialItem)
    {
        if (body == null || listMaterialItem == null)
            return;

        JSONArray jsonBody01 = JSONDataStruct.MakeArray();

        foreach (ItemInstanceInfo itemInfo in listMaterialItem)
        {
            jsonBody01.Add(itemInfo.UUID);
        }

        body.Add(ePacket_BodyType_Client.MATERIAL_ITEM_ARRAY.ToString("F"), jsonBody01);
    }

    public static void SetMaterialItem(JSONNode body, ItemInstanceInfo materialItem)
    {
        if (body == null || materialItem == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("ITEM_UUID", materialItem.UUID);

        body.Add(ePacket_BodyType_Client.MATERIAL_ITEM.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Converts the dictionary with JSONDataStruct.DicToJSON and puts it directly under the key;
    /// only the body is checked.
    /// </summary>
    public static void SetAdminItemTemplateID(JSONNode body, Dictionary<int, int> dicItem)
    {
        if (body == null)
            return;

        body.Add(ePacket_BodyType_Client.ADMIN_ITEM_TEMPLATEID_ARRAY.ToString("F"), JSONDataStruct.DicToJSON(dicItem));
    }

    public static void SetAdminAddExp(JSONNode body, int nAddExp)
    {
        if (body == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("ADD_EXP", nAddExp);

        body.Add(ePacket_BodyType_Client.ADMIN_ADD_EXP.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// CAMP_INDEX and ARRAY_MAIN are always written; ARRAY_SUB is written only when sub slots
    /// exist, and DEFENCE_TOWER only for the arena defence camp when it has tower slots.
    /// </summary>
    public static void SetCampData(JSONNode body, CampDataInfo campInfo)
    {
        if (body == null || campInfo == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();

        jsonBody01.Add("CAMP_INDEX", (int)campInfo.CampIndex);

        List<string> listCampMainChar = campInfo.GetMainCharacter();
        jsonBody01.Add("ARRAY_MAIN", JSONDataStruct.ListToJSON(listCampMainChar));

        int[] subCharSlots = campInfo.GetSubSlots();
        if (subCharSlots != null)
            jsonBody01.Add("ARRAY_SUB", JSONDataStruct.ArrayToJSON(subCharSlots));

        if (campInfo.CampIndex == eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM)
        {
            int[] slots = campInfo.GetTowerSlots();

            if (slots != null)
                jsonBody01.Add("DEFENCE_TOWER", JSONDataStruct.ArrayToJSON(slots));
        }

        body.Add(ePacket_BodyType_Client.CAMP_INFO.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Adds an empty object under STAGE_START_INFO once all four arguments are non-null; none of
    /// their contents are read here.
    /// </summary>
    public static void SetStageStartInfo(JSONNode body, List<object> arrayCharacter, List<object> arraySubChar, StageBaseTemplateData stageTemplate)
    {
        if (body == null || arrayCharacter == null || arraySubChar == null || stageTemplate == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();

        body.Add(ePacket_BodyType_Client.STAGE_START_INFO.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Returns without writing when m_listStageitem is null. DIE_COUNT is the number of entries in
    /// m_listDieCharacterTreeIndex, so three tree indexes give 3.
    /// </summary>
    public static void SetGoblinEndInfo(JSONNode body, stPlayStageInfo playStageInfo)
    {
        if (body == null || playStageInfo.m_listStageitem == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();

        jsonBody01.Add("ELAPSED_TIME", playStageInfo.fElapsedTime);
        jsonBody01.Add("CLEAR", playStageInfo.m_bStageClear);
        jsonBody01.Add("START_GOBLIN_HP", playStageInfo.m_fStartGoblinHP);
        jsonBody01.Add("END_GOBLIN_HP", playStageInfo.m_fEndGoblinHP);
        jsonBody01.Add("DIE_COUNT", playStageInfo.m_listDieCharacterTreeIndex.Count);
        jsonBody01.Add("FIXED_TUTORIAL_STAGE_REWARD", playStageInfo.m_nFixedTutorialStageReward);
        jsonBody01.Add("HAVANA_USE_COUNT", playStageInfo.m_nHavanaSkillUseCount);

        // 몬스터 정보
        JSONObject jsonBody02 = JSONDataStruct.MakeDictionary();

        // MONSTER_KILL copies every key and kill count from m_dicMonsterKill into a nested object,
        // keeping the same string keys.
        foreach (KeyValuePair<string, int> itemData in playStageInfo.m_dicMonsterKill)
        {
            jsonBody02.Add(itemData.Key, itemData.Value);
        }

        jsonBody01.Add("MONSTER_KILL", jsonBody02);

        body.Add(ePacket_BodyType_Client.STAGE_GOBLIN_END_INFO.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Same layout as SetGoblinEndInfo, except that KILLED_GOBLIN replaces the start and end goblin
    /// HP fields and the section key is STAGE_END_INFO.
    /// </summary>
    public static void SetStageEndInfo(JSONNode body, stPlayStageInfo playStageInfo)
    {
        if (body == null || playStageInfo.m_listStageitem == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();

        jsonBody01.Add("ELAPSED_TIME", playStageInfo.fElapsedTime);
        jsonBody01.Add("CLEAR", playStageInfo.m_bStageClear);
        jsonBody01.Add("KILLED_GOBLIN", playStageInfo.m_bKilledGoblin);
        jsonBody01.Add("DIE_COUNT", playStageInfo.m_listDieCharacterTreeIndex.Count);
        jsonBody01.Add("FIXED_TUTORIAL_STAGE_REWARD", playStageInfo.m_nFixedTutorialStageReward);
        jsonBody01.Add("HAVANA_USE_COUNT", playStageInfo.m_nHavanaSkillUseCount);

        // 몬스터 정보
        JSONObject jsonBody02 = JSONDataStruct.MakeDictionary();

        foreach (KeyValuePair<string, int> itemData in playStageInfo.m_dicMonsterKill)
        {
            jsonBody02.Add(itemData.Key, itemData.Value);
        }

        jsonBody01.Add("MONSTER_KILL", jsonBody02);

        body.Add(ePacket_BodyType_Client.STAGE_END_INFO.ToString("F"), jsonBody01);
    }

    /// <summary>
    /// Puts the already split cheat code parts directly under the key as an array, in the order
    /// given.
    /// </summary>
    public static void SetCheatMessage(JSONNode body, string[] parsedStr)
    {
        if (body == null)
            return;

        body.Add(ePacket_BodyType_Client.ADMIN_CHEATCODE.ToString("F"), JSONDataStruct.ArrayToJSON(parsedStr));
    }

	/// <summary>
	/// The flag is written directly under the key, and false is sent as well as true.
	/// </summary>
	public static void SetChangeEnemyListUseCost(JSONNode dicBody, bool bUseCost)
	{
        if (null == dicBody)
            return;

		dicBody.Add(ePacket_BodyType_Client.ARENA_ENEMY_LIST_USE_COST.ToString("F"), bUseCost);
	}

	/// <summary>
	/// A null or empty target UUID writes nothing.
	/// </summary>
	public static void SetArenaBattleTarget(JSONNode body, string strEnemyArenaUUID)
	{
		if (null == body || string.IsNullOrEmpty(strEnemyArenaUUID))
			return;

		body.Add(ePacket_BodyType_Client.ARENA_BATTLE_TARGET.ToString("F"), strEnemyArenaUUID);
	}

    /// <summary>
    /// NONE is never sent; other results go out as the enum member's name string rather than its
    /// number, unlike STAGE_TYPE in SetStageRevival.
    /// </summary>
    public static void SetArenaBattleResult(JSONNode body, eArenaBattleResult eBattleResult)
	{
		if (null == body || eArenaBattleResult.NONE == eBattleResult)
			return;

		body.Add(ePacket_BodyType_Client.ARENA_BATTLE_RESULT.ToString("F"), eBattleResult.ToString());
	}
    

    /// <summary>
    /// The fields are written in a different order from the parameters, but keys rather than
    /// positions carry the values: EPISODE_ID holds nEpisode.
    /// </summary>
    public static void SetWorldBossInfinityEnd(JSONNode body, int nStageGrade, int nEpisode, int nWave, float fDamageRatio)
    {
        if (null == body)
            return;

        JSONObject infinityEnd = JSONDataStruct.MakeDictionary();
        infinityEnd.Add("STAGE_GRADE", nStageGrade);        
        infinityEnd.Add("WAVE", nWave);
        infinityEnd.Add("DAMAGE_RATIO", fDamageRatio);
        infinityEnd.Add("EPISODE_ID", nEpisode);

        body.Add(ePacket_BodyType_Client.WORLD_BOSS_INFINITY_SCORE.ToString("F"), infinityEnd);
    }

    public static void SetCharacterTreeIndexList(JSONNode body, List<int> listCharacterTreeIndex)
    {
        if (body == null || listCharacterTreeIndex == null)
            return;

        body.Add(ePacket_BodyType_Client.CHARACTER_TREE_INDEX_LIST.ToString("F"), JSONDataStruct.ListToJSON(listCharacterTreeIndex));
    }

    public static void SetTempInteger_List(JSONNode body, List<int> listInteger)
    {
        if (body == null || listInteger == null)
            return;

        body.Add(ePacket_BodyType_Client.TEMP_INTEGER_LIST.ToString("F"), JSONDataStruct.ListToJSON(listInteger));
    }

    public static void SetTempString_List(JSONNode body, List<string> listString)
    {
        if (body == null || listString == null)
            return;

        body.Add(ePacket_BodyType_Client.TEMP_STRING_LIST.ToString("F"), JSONDataStruct.ListToJSON(listString));
    }

    /// <summary>
    /// SetExEnhanceGroupCount writes the identical GROUP/COUNT shape under TROOP_EX_ENHANCE_DATA,
    /// so the section key alone tells the two apart.
    /// </summary>
    public static void SetEnhanceGroupCount(JSONNode body, int enhanceGroup, int enhanceCount)
    {
        if (null == body)
            return;

        JSONObject postBoxGroup = JSONDataStruct.MakeDictionary();
        postBoxGroup.Add("GROUP", enhanceGroup);
        postBoxGroup.Add("COUNT", enhanceCount);

        body.Add(ePacket_BodyType_Client.TROOP_ENHANCE_DATA.ToString("F"), postBoxGroup);
    }

    public static void SetExEnhanceGroupCount(JSONNode body, int exEnhanceGroup, int exEnhanceCount)
    {
        if (null == body)
            return;

        JSONObject postBoxGroup = JSONDataStruct.MakeDictionary();
        postBoxGroup.Add("GROUP", exEnhanceGroup);
        postBoxGroup.Add("COUNT", exEnhanceCount);

        body.Add(ePacket_BodyType_Client.TROOP_EX_ENHANCE_DATA.ToString("F"), postBoxGroup);
    }

   /// <summary>
   /// Puts the wave, the boss HP as REMAIN_BOSS_HP_PER, and the sub-character dictionary converted
   /// with DicToJSON into one object.
   /// </summary>
   public static void SetWorldBossEndState(JSONNode body, int nwave, float fBossHp, Dictionary<int, float> dicsubCharacterHP)
    {
        if (null == body)
            return;

        JSONObject jsondata = JSONDataStruct.MakeDictionary();

        jsondata.Add("WAVE", nwave);
        jsondata.Add("REMAIN_BOSS_HP_PER", fBossHp);
        jsondata.Add("DIC_REMAIN_SUBCHARACTER_HP_PER", JSONDataStruct.DicToJSON(dicsubCharacterHP));       

        body.Add(ePacket_BodyType_Client.WORLD_BOSS_END_STATE.ToString("F"), jsondata);
    }

    /// <summary>
    /// Converts the whole dictionary into one value under DIC_CHANGE_RUNE rather than writing one
    /// entry per rune.
    /// </summary>
    public static void SetEquipRuneDic(JSONNode body, Dictionary<int, string> _dicRuneAll)
    {
        if (null == body)
            return;

        JSONObject jsonRune = JSONDataStruct.MakeDictionary();

        jsonRune.Add("DIC_CHANGE_RUNE", JSONDataStruct.DicToJSON(_dicRuneAll));
        body.Add(ePacket_BodyType_Client.EQUIP_RUNE_ALL.ToString("F"), jsonRune);
    }

    /// <summary>
    /// Returns null for a null item and otherwise the item's own ToDictionary result, so a caller
    /// must handle a null return.
    /// </summary>
    static JSONObject _GetItemDic(ItemInstanceInfo itemInstance)
    {
        JSONObject itemDic = null;
        if (null != itemInstance)
            itemDic = itemInstance.ToDictionary();
        return itemDic;

    }

    /// <summary>
    /// Copies the currency, price, country name and OS name from the log entry as given; a null log
    /// adds nothing.
    /// </summary>
    public static void SetPurchaseData(JSONNode body, PurchaseLogData logData)
    {
        if (body == null || logData == null)
            return;

        JSONObject jsonBody01 = JSONDataStruct.MakeDictionary();
        jsonBody01.Add("CURRENCY", logData.Currency);
        jsonBody01.Add("PRICE", logData.Price);
        jsonBody01.Add("COUNTRY_NAME", logData.CountryName);
        jsonBody01.Add("OS_NAME", logData.OsName);

        body.Add(ePacket_BodyType_Client.SET_PURCHASE_DATA.ToString("F"), jsonBody01);
    }

}
