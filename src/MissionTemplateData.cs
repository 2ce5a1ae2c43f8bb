/*
 * Holds one mission template read from JSON. Load records the key and reads the type and subtype,
 * then builds at most one struct for that type, which is kept boxed in m_Data. The typed accessors
 * unbox that payload and return a default struct when a different struct, or nothing, is stored.
 * REQUIRE_COUNT and CON_TREE_INDEX pick the accessor that matches MISSION_TYPE, so callers need
 * not know which struct is stored. Until Load runs, m_Data is null and every accessor returns
 * defaults.
 */
using SimpleJSON;
using System.Collections.Generic;

public class MissionTemplateData : BaseData
{
    string m_strID;
    eMissionTemplateType m_MissionType;
    eMissionTemplateSubType m_MissionSubType;
    /// <summary>
    /// A boxed copy of the struct built by the matching _Load helper. It is null before Load and
    /// stays unchanged when the type has no case in Load. A later Load with a handled type replaces
    /// it.
    /// </summary>
    object m_Data;

    public MissionTemplateData() { }

    //monster
    public stMissionTemplateMonster MONSTER_DATA
    {
        get
        {
            // Casting with as to a nullable struct gives null instead of throwing when m_Data is
            // null or holds a different struct. In that case the accessor returns a zeroed struct
            // whose reference fields are null. Unboxing gives a copy, so changing the returned
            // struct's fields does not change the stored payload.
            stMissionTemplateMonster? dataCast = m_Data as stMissionTemplateMonster?;
            if (dataCast != null)
                return (stMissionTemplateMonster)dataCast;
            else
                return default(stMissionTemplateMonster);
        }
    }

    //item
    public stMissionTemplateItem ITEM_DATA
    {
        get
        {
            stMissionTemplateItem? dataCast = m_Data as stMissionTemplateItem?;
            if (dataCast != null)
                return (stMissionTemplateItem)dataCast;
            else
                return default(stMissionTemplateItem);
        }
    }

    //character
    public stMissionTemplateCharacter CHARACTER_DATA
    {
        get
        {
            stMissionTemplateCharacter? dataCast = m_Data as stMissionTemplateCharacter?;
            if (dataCast != null)
                return (stMissionTemplateCharacter)dataCast;
            else
                return default(stMissionTemplateCharacter);
        }
    }

    //stage
    public stMissionTemplateStage STAGE_DATA
    {
        get
        {
            stMissionTemplateStage? dataCast = m_Data as stMissionTemplateStage?;
            if (dataCast != null)
                return (stMissionTemplateStage)dataCast;
            else
                return default(stMissionTemplateStage);
        }
    }

    //etc
    public stMissionTemplateETC ETC_DATA
    {
        get
        {
            stMissionTemplateETC? dataCast = m_Data as stMissionTemplateETC?;
            if (dataCast != null)
                return (stMissionTemplateETC)dataCast;
            else
                return default(stMissionTemplateETC);
        }
    }

    //gacha
    public stMissionTemplateGacha GACHA_DATA
    {
        get
        {
            stMissionTemplateGacha? dataCast = m_Data as stMissionTemplateGacha?;
            if (dataCast != null)
                return (stMissionTemplateGacha)dataCast;
            else
                return default(stMissionTemplateGacha);
        }
    }

    //mission
    public stMissionTemplateMission MISSION_DATA
    {
        get
        {
            stMissionTemplateMission? dataCast = m_Data as stMissionTemplateMission?;
            if (dataCast != null)
                return (stMissionTemplateMission)dataCast;
            else
                return default(stMissionTemplateMission);
        }
    }

    //shop
    public stMissionTemplateShop SHOP_DATA
    {
        get
        {
            stMissionTemplateShop? dataCast = m_Data as stMissionTemplateShop?;
            if (dataCast != null)
                return (stMissionTemplateShop)dataCast;
            else
                return default(stMissionTemplateShop);
        }
    }

    /// <summary>
    /// Reads m_nReqCount from the payload chosen by MISSION_TYPE. An unhandled type returns 0. So
    /// does a payload of another type, because the accessor then returns a default struct.
    /// </summary>
    public int REQUIRE_COUNT  // 각 템플릿의 개개 완료 조건 수치 (예를들면, 장비를 2개 구매하기 미션의 장비 2개) 
    {
        get
        {
            switch (MISSION_TYPE)
            {
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM:
                    return ITEM_DATA.m_nReqCount;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_CHARACTER:
                    return CHARACTER_DATA.m_nReqCount;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_STAGE:
                    return STAGE_DATA.m_nReqCount;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ETC:
                    return ETC_DATA.m_nReqCount;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_GACHA:
                    return GACHA_DATA.m_nReqCount;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_MONSTER:
                    return MONSTER_DATA.m_nReqCount;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_MISSION:
                    return MISSION_DATA.m_nReqCount;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_SHOP:
                    return SHOP_DATA.m_nReqCount;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Uses the same dispatch as REQUIRE_COUNT, reading m_nConTreeIndex instead. It also gives 0
    /// when no payload of the matching type is stored.
    /// </summary>
    public int CON_TREE_INDEX // 현제 템플릿 다음으로 넘어가는 조건 (현제 템플릿 미션 캐이스트 1으로 완료되면 CON_TREEINDEX 2번 조건을 찾아가서 진행함.... 이하 동문)
    {
        get
        {
            switch (MISSION_TYPE)
            {
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM:
                    return ITEM_DATA.m_nConTreeIndex;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_CHARACTER:
                    return CHARACTER_DATA.m_nConTreeIndex;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_STAGE:
                    return STAGE_DATA.m_nConTreeIndex;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ETC:
                    return ETC_DATA.m_nConTreeIndex;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_GACHA:
                    return GACHA_DATA.m_nConTreeIndex;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_MONSTER:
                    return MONSTER_DATA.m_nConTreeIndex;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_MISSION:
                    return MISSION_DATA.m_nConTreeIndex;
                case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_SHOP:
                    return SHOP_DATA.m_nConTreeIndex;
                default:
                    return 0;
            }
        }
    }

    //get, set
    public string TEMPLATE_ID { get { return m_strID; } set { m_strID = value; } }
    /// <summary>
    /// The setter changes only the enum and leaves m_Data as it is. Setting a type that differs
    /// from the stored payload makes REQUIRE_COUNT and CON_TREE_INDEX return 0.
    /// </summary>
    public eMissionTemplateType MISSION_TYPE { get { return m_MissionType; } set { m_MissionType = value; } }
    public eMissionTemplateSubType MISSION_SUB_TYPE { get { return m_MissionSubType; } set { m_MissionSubType = value; } }

    /// <summary>
    /// The type has to be read before the switch because it decides which helper builds the
    /// payload. A type with no case leaves m_Data untouched, so a new object keeps it null.
    /// </summary>
    public void Load(string strKeyname, JSONNode nodeData)
    {
        TEMPLATE_ID = strKeyname;
        // The integer is cast to the enum without a range check. An unknown number simply matches
        // no case in the switch below.
        MISSION_TYPE = (eMissionTemplateType)JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.TYPE);
        MISSION_SUB_TYPE = (eMissionTemplateSubType)JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.SUB_TYPE);

        switch (MISSION_TYPE)
        {
            case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM:
                _LoadItem(nodeData);
                break;

            case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_CHARACTER:
                _LoadCharacter(nodeData);
                break;

            case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_STAGE:
                _LoadStage(nodeData);
                break;

            case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ETC:
                _LoadETC(nodeData);
                break;

            case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_GACHA:
                _LoadGhacha(nodeData);
                break;

            case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_MONSTER:
                _LoadMonster(nodeData);
                break;

            case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_MISSION:
                _LoadMission(nodeData);
                break;

            case eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_SHOP:
                _LoadShop(nodeData);
                break;

        }
    }

    /// <summary>
    /// Monster templates read grade, episode, stage and monster group ID as conditions, plus the
    /// required count and the tree index.
    /// </summary>
    void _LoadMonster(JSONNode nodeData)
    {
        stMissionTemplateMonster data = new stMissionTemplateMonster();
        data.m_nConGrade = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_GRADE);
        data.m_nConEpisode = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_EPISODE);
        data.m_nConStage = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_STAGE);
        data.m_ConMonsterGroupID = JSONDataStruct.GetDataString(nodeData, eMissionTemplateDataType.CON_MONSTER_GROUP_ID); ;
        data.m_nReqCount = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_COUNT);
        data.m_nConTreeIndex = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_TREEINDEX);

        m_Data = data;
    }

    /// <summary>
    /// Item templates read the most conditions and requirements: TID, rank, enhance, extra enhance
    /// and item type as conditions, and count, enhance, extra enhance and rank as requirements.
    /// </summary>
    void _LoadItem(JSONNode nodeData)
    {
        stMissionTemplateItem data = new stMissionTemplateItem();
        data.m_nConTID = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_TID);
        data.m_nConRank = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_RANK);
        data.m_nConEnhance = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_ENHANCE);
        data.m_nConExEnhance = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_EX_ENHANCE);
        data.m_nConItemType = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_ITEM_TYPE);
        data.m_nConTreeIndex = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_TREEINDEX);
        data.m_nReqCount = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_COUNT);
        data.m_nReqEnhance = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_ENHANCE);
        data.m_nReqExEnhance = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_EX_ENHANCE);
        data.m_nReqRank = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_RANK);

        // ToString("F") on the enum gives the member's name, and that name is the JSON key. This
        // helper uses the overload that returns a list of strings and converts each entry with
        // HavanaGlobal.GetInteger.
        List<string> list = JSONDataStruct.GetDataArrayString(nodeData, eMissionTemplateDataType.CON_ITEM_SUB_TYPE.ToString("F"));
        // When the array call returns null, m_listConItemSubType stays null rather than empty, so
        // code reading it has to allow for null.
        if (list != null)
        {
            data.m_listConItemSubType = new List<int>();
            for (int i = 0; i < list.Count; i++)
                data.m_listConItemSubType.Add(HavanaGlobal.GetInteger(list[i]));
        }

        m_Data = data;
    }

    void _LoadCharacter(JSONNode nodeData)
    {
        stMissionTemplateCharacter data = new stMissionTemplateCharacter();
        data.m_listConTID = new List<string>();
        // Each list is created before the ref call, which fills it in place. Character templates
        // read CON_TID as strings, while gacha templates read the same key as integers into
        // m_listConItemId.
        JSONDataStruct.GetDataArrayString(nodeData, eMissionTemplateDataType.CON_TID.ToString("F"), ref data.m_listConTID, true);
        data.m_listSkillIndex = new List<int>();
        JSONDataStruct.GetDataArrayInt(nodeData, eMissionTemplateDataType.CON_SKILL_INDEX.ToString("F"), ref data.m_listSkillIndex, true);
        data.m_nConRank = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_RANK);
        data.m_nConTreeIndex = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_TREEINDEX);
        data.m_nConAwakeningRank = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_AWAKENING_RANK);
        data.m_nConCharacterGroupID = JSONDataStruct.GetDataString(nodeData, eMissionTemplateDataType.CON_CHARACTER_GROUP_ID);
        data.m_nReqCount = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_COUNT);
        data.m_nReqRank = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_RANK);
        data.m_nReqAwakeningRank = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_AWAKENING_RANK);

        m_Data = data;
    }

    /// <summary>
    /// Stage templates use the same grade, episode and stage conditions as monster templates, and
    /// add a stage-type condition and a required star count.
    /// </summary>
    void _LoadStage(JSONNode nodeData)
    {
        stMissionTemplateStage data = new stMissionTemplateStage();
        data.m_nConGrade = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_GRADE);
        data.m_nConEpisode = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_EPISODE);
        data.m_nConStage = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_STAGE);
        data.m_nConStageType = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_STAGE_TYPE);
        data.m_nConTreeIndex = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_TREEINDEX);
        data.m_nReqCount = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_COUNT);
        data.m_nReqStarCount = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_STAR_COUNT);

        m_Data = data;
    }

    /// <summary>
    /// ETC templates carry only the tree index and the required count.
    /// </summary>
    void _LoadETC(JSONNode nodeData)
    {
        stMissionTemplateETC data = new stMissionTemplateETC();
        data.m_nConTreeIndex = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_TREEINDEX);
        data.m_nReqCount = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_COUNT);

        m_Data = data;
    }

    /// <summary>
    /// Gacha templates read CON_TID as integer item IDs and CON_GACHA_TYPE as a list of gacha
    /// types, each into a list created just before the call.
    /// </summary>
    void _LoadGhacha(JSONNode nodeData)
    {
        stMissionTemplateGacha data = new stMissionTemplateGacha();
        data.m_nConTreeIndex = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_TREEINDEX);
        data.m_listConItemId = new List<int>();
        JSONDataStruct.GetDataArrayInt(nodeData, eMissionTemplateDataType.CON_TID.ToString("F"), ref data.m_listConItemId, true);
        data.m_listConGachaType = new List<int>();
        JSONDataStruct.GetDataArrayInt(nodeData, eMissionTemplateDataType.CON_GACHA_TYPE.ToString("F"), ref data.m_listConGachaType, true);
        data.m_nReqCount = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_COUNT);

        m_Data = data;
    }

    /// <summary>
    /// Mission templates set conditions on other missions: an info type, a template type and
    /// subtype, and a list of mission data IDs.
    /// </summary>
    void _LoadMission(JSONNode nodeData)
    {
        stMissionTemplateMission data = new stMissionTemplateMission();
        data.m_nConTreeIndex = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_TREEINDEX);
        data.m_nConMissionInfoType = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_MISSION_INFO_TYPE);
        data.m_nConMissionTemplateType = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_MISSION_TEMPLATE_TYPE);
        data.m_nConMissionTemplateSubType = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_MISSION_TEMPLATE_SUB_TYPE);
        data.m_listConMissionDataID = new List<string>();
        // This is the only ref array read in this class that passes false as the final argument.
        // All the others pass true.
        JSONDataStruct.GetDataArrayString(nodeData, eMissionTemplateDataType.CON_MISSION_DATA_ID.ToString("F"), ref data.m_listConMissionDataID, false);
        data.m_nReqCount = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_COUNT);

        m_Data = data;
    }

    /// <summary>
    /// Shop templates keep the accepted shop types in m_listShopType, along with the tree index and
    /// the required count.
    /// </summary>
    void _LoadShop(JSONNode nodeData)
    {
        stMissionTemplateShop data = new stMissionTemplateShop();
        data.m_nConTreeIndex = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.CON_TREEINDEX);
        data.m_listShopType = new List<int>();
        JSONDataStruct.GetDataArrayInt(nodeData, eMissionTemplateDataType.CON_SHOP_TYPE.ToString("F"), ref data.m_listShopType, true);
        data.m_nReqCount = JSONDataStruct.GetDataInt(nodeData, eMissionTemplateDataType.REQ_COUNT);

        m_Data = data;
    }
}
