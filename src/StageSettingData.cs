/*
 * Turns one stage's entry in a JSON settings table into a typed object. The constructor reads each
 * value by the name of the matching eStageSettingData member and converts it to a float, int or
 * string. It also copies four JSON arrays of integers into lists. Callers read the scalar values
 * through settable properties. They read the lists through getter-only properties that hand out
 * the same list instances, so a change one caller makes to a list is seen by every other holder of
 * this object.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;


public class StageSettingData
{
    /// <summary>
    /// Backing lists for the four advantage and disadvantage properties below. Each is created
    /// empty in the constructor and filled from JSON only there.
    /// </summary>
    List<int> m_arrAdvantage_Character_Property;
    List<int> m_arrAdvantage_Character_Soldier;
    List<int> m_arrDisadvantage_Character_Property;
    List<int> m_arrDisadvantage_Character_Soldier;
    /// <summary>
    /// strKey is stored unchanged as KEY, and nodeData should be the object holding this stage's
    /// fields. Every lookup uses the ToString of an eStageSettingData member, so renaming an enum
    /// member changes which JSON field is read.
    /// </summary>
    public StageSettingData( string strKey, JSONNode nodeData)
    {
        // The lists must exist before the loops further down, because those loops add to them
        // through the getter properties rather than the fields.
        m_arrAdvantage_Character_Property   = new List<int>();
        m_arrAdvantage_Character_Soldier    = new List<int>();
        m_arrDisadvantage_Character_Property    = new List<int>();
        m_arrDisadvantage_Character_Soldier     = new List<int>();

        KEY                                 = strKey;
        TIME_LIMIT                          = nodeData[eStageSettingData.TIME_LIMIT.ToString()].AsFloat;
        GOLD_GOBLIN_STUN_HIT_COUNT          = nodeData[eStageSettingData.GOLD_GOBLIN_STUN_HIT_COUNT.ToString()].AsInt;
        // The JSON field read here is named by CRITICAL_HIT_FACTOR, which is spelled differently
        // from the property it fills. STUN_LIFE_TIME below likewise reads the STUN_LIFETIME field.
        CRITCAL_HIT_FACTOR                  = nodeData[eStageSettingData.CRITICAL_HIT_FACTOR.ToString()].AsFloat;
        NORMAL_HIT_FACTOR                   = nodeData[eStageSettingData.NORMAL_HIT_FACTOR.ToString()].AsFloat;
        DOT_HIT_FACTOR                      = nodeData[eStageSettingData.DOT_HIT_FACTOR.ToString()].AsFloat;
        STUN_LIFE_TIME                      = nodeData[eStageSettingData.STUN_LIFETIME.ToString()].AsFloat;
        STUN_DAMAGE_FACTOR                  = nodeData[eStageSettingData.STUN_DAMAGE_FACTOR.ToString()].AsFloat;
        DAMAGE_GOLD_FACTOR                  = nodeData[eStageSettingData.DAMAGE_GOLD_FACTOR.ToString()].AsFloat;
        TIME_GOLD_FACTOR                    = nodeData[eStageSettingData.TIME_GOLD_FACTOR.ToString()].AsFloat;
        MAX_ANGER_FACTOR                    = nodeData[eStageSettingData.MAX_ANGER_FACTOR.ToString()].AsFloat;
        DAMAGE_ANGER_GAUGE_FACTOR           = nodeData[eStageSettingData.DAMAGE_ANGER_GAUGE_FACTOR.ToString()].AsFloat;
        // String values take the node's text through SimpleJSON's implicit string conversion
        // rather than an As accessor.
        DAMAGE_FACTOR_ID                    = nodeData[eStageSettingData.DAMAGE_FACTOR_ID.ToString()];
        STUN_GOLD_REWARD                    = nodeData[eStageSettingData.STUN_GOLD_REWARD.ToString()].AsFloat;
        OPEN_CONDITION_TOOLTIP              = nodeData[eStageSettingData.OPEN_CONDITION_TOOLTIP.ToString()];
        CLEAR_CONDITION_ICON                = nodeData[eStageSettingData.CLEAR_CONDITION_ICON.ToString()];
        CLEAR_CONDITION_TITLE               = nodeData[eStageSettingData.CLEAR_CONDITION_TITLE.ToString()];
        CLEAR_CONDITION_INGAME_UI           = nodeData[eStageSettingData.CLEAR_CONDITION_INGAME_UI.ToString()];

        ADVANTAGE_TYPE                      = nodeData[eStageSettingData.ADVANTAGE_TYPE.ToString()].AsInt;
        // The as cast yields null when the field's node is not a JSONArray. The null checks below
        // rely on this to leave the matching list empty.
        JSONArray arrAdvantageProperty      = nodeData[eStageSettingData.ADVANTAGE_CHARACTER_PROPERTY.ToString()] as JSONArray;
        JSONArray arrAdvantageSoldier       = nodeData[eStageSettingData.ADVANTAGE_CHARACTER_TYPE_SOLDIER.ToString()] as JSONArray;

        ADVANTAGE_DAMAGE_FACTOR             = nodeData[eStageSettingData.ADVANTAGE_DAMAGE_FACTOR.ToString()].AsFloat;

        DISADVANTAGE_TYPE                   = nodeData[eStageSettingData.DISADVANTAGE_TYPE.ToString()].AsInt;
        JSONArray arrDisAdvantageProperty   = nodeData[eStageSettingData.DISADVANTAGE_CHARACTER_PROPERTY.ToString()] as JSONArray;
        JSONArray arrDisAdvantageSoldier    = nodeData[eStageSettingData.DISADVANTAGE_CHARACTER_TYPE_SOLDIER.ToString()] as JSONArray;
        DISADVANTAGE_DAMAGE_FACTOR          = nodeData[eStageSettingData.DISADVANTAGE_DAMAGE_FACTOR.ToString()].AsFloat;

        // Advatage Property
        if (arrAdvantageProperty != null)
        {
            // Each element is converted with AsInt and appended in array order, with duplicates
            // kept. For example, [2, 5, 2] gives the list 2, 5, 2.
            foreach (JSONNode kvAdvantageProperty in arrAdvantageProperty)
            {
                ADVANTAGE_CHARACTER_PROPERTY.Add(kvAdvantageProperty.AsInt);
            }
        }

        // Advantage Soldier
        if (arrAdvantageSoldier != null)
        {
            foreach (JSONNode kvAdvantageSoldier in arrAdvantageSoldier)
            {
                ADVANTAGE_CHARACTER_TYPE_SOLDIER.Add(kvAdvantageSoldier.AsInt);
            }
        }

        // DisAdavatage Property
        if (arrDisAdvantageProperty != null)
        {
            // The disadvantage side follows the same pattern, so a value can appear in both an
            // advantage list and a disadvantage list. Nothing here checks for overlap.
            foreach (JSONNode kvDisAdvantageProperty in arrDisAdvantageProperty)
            {
                DISADVANTAGE_CHARACTER_PROPERTY.Add(kvDisAdvantageProperty.AsInt);
            }
        }

        // DisAdvatage Soldier
        if (arrDisAdvantageSoldier != null)
        {
            foreach (JSONNode kvDisAdvantageSoldier in arrDisAdvantageSoldier)
            {
                DISADVANTAGE_CHARACTER_TYPE_SOLDIER.Add(kvDisAdvantageSoldier.AsInt);
            }
        }

        RESULT_RECEIVE_TIME_LIMIT = nodeData[eStageSettingData.RESULT_RECEIVE_TIME_LIMIT.ToString()].AsFloat;
    }

    /// <summary>
    /// All scalar properties have public setters, so values loaded from JSON can be overwritten
    /// after construction.
    /// </summary>
    public string KEY { get; set; }
    public float TIME_LIMIT { get; set; }
    public int GOLD_GOBLIN_STUN_HIT_COUNT { get; set; }
    public float CRITCAL_HIT_FACTOR { get; set; }
    public float NORMAL_HIT_FACTOR { get; set; }
    public float DOT_HIT_FACTOR { get; set; }
    public float STUN_LIFE_TIME { get; set; }
    public float STUN_DAMAGE_FACTOR { get; set; }
    public float DAMAGE_GOLD_FACTOR { get; set; }
    public float TIME_GOLD_FACTOR { get; set; }
    public float MAX_ANGER_FACTOR { get; set; }

    public float DAMAGE_ANGER_GAUGE_FACTOR { get; set;}

    public string DAMAGE_FACTOR_ID { get; set; }

    public float STUN_GOLD_REWARD { get; set; }

    public string OPEN_CONDITION_TOOLTIP { get; set; }

    // Advantage property
    public int ADVANTAGE_TYPE { get; set; }
    /// <summary>
    /// Returns the live list, not a copy, so an Add or Clear by a caller changes this stage's data
    /// for everyone holding it. With no setter, the list instance itself cannot be replaced.
    /// </summary>
    public List<int> ADVANTAGE_CHARACTER_PROPERTY { get { return m_arrAdvantage_Character_Property; } }
    public List<int> ADVANTAGE_CHARACTER_TYPE_SOLDIER { get { return m_arrAdvantage_Character_Soldier; } }
    public float ADVANTAGE_DAMAGE_FACTOR { get; set; }

    public int DISADVANTAGE_TYPE { get; set; }
    public List<int> DISADVANTAGE_CHARACTER_PROPERTY { get { return m_arrDisadvantage_Character_Property; } }
    public List<int> DISADVANTAGE_CHARACTER_TYPE_SOLDIER { get { return  m_arrDisadvantage_Character_Soldier; } }
    public float DISADVANTAGE_DAMAGE_FACTOR { get; set; }

    public string CLEAR_CONDITION_ICON { get; set; }
    public string CLEAR_CONDITION_TITLE { get; set; }
    public string CLEAR_CONDITION_INGAME_UI { get; set; }
    /// <summary>
    /// 보스 처치 후 보상을 받을 수 있는 제한 시간
    /// </summary>
    public float RESULT_RECEIVE_TIME_LIMIT { get; set; }
        
}
