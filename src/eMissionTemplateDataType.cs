/*
 * Column indices 0 to 30 of a mission template record. Type and sub type come first, then the CON_
 * situation fields, then the REQ_ requirement fields.
 */
using UnityEngine;

[System.Serializable]
public enum eMissionTemplateDataType
{
    //SHARED      
    TYPE = 0,
    SUB_TYPE = 1,
    //상황 
    //공통
    CON_GRADE = 2,
    CON_EPISODE = 3,
    CON_STAGE = 4,
    CON_STAGE_TYPE = 5,
    CON_MONSTER_GROUP_ID = 6,
    CON_TID = 7,
    CON_RANK = 8,
    CON_AWAKENING_RANK = 9,
    CON_ENHANCE = 10,
    CON_EX_ENHANCE = 11,
    CON_REINFORCE = 12,
    CON_SKILL_INDEX = 13,
    CON_CHARACTER_GROUP_ID = 14,
    CON_ITEM_TYPE = 15,
    CON_ITEM_SUB_TYPE = 16,
    CON_TREEINDEX = 17,
    CON_GACHA_TYPE = 18,
    CON_MISSION_INFO_TYPE = 19,
    CON_MISSION_TEMPLATE_TYPE = 20,
    CON_MISSION_TEMPLATE_SUB_TYPE = 21,
    CON_MISSION_DATA_ID = 22,
    CON_SHOP_TYPE = 23,

    //조건 
    REQ_COUNT = 24,
    REQ_REINFORCE = 25,
    REQ_ENHANCE = 26,
    REQ_EX_ENHANCE = 27,
    REQ_RANK = 28,
    REQ_AWAKENING_RANK = 29,
    REQ_STAR_COUNT = 30
}
