/*
 * Evaluates the JSON condition entries on a SkillInstance's condition nodes. It decides whether
 * follow-up condition skills fire, which state value a skill triggers, and which ally an active
 * skill should target. Each public check walks skillInstance.ListConditionNode and treats each
 * node's nodeData as a JSON array of entries. It parses each entry's per-index string lists (type,
 * type value, state, class, probability and others) into member lists and requires every index of
 * the TYPE list to pass. IsConditionTagSkill and IsConditionSkill turn a passing entry into
 * stConditionData records built from the SKILL_CONDITION and CONDITION_COOLTIME lists of a
 * DataSet. IsConditionActiveSkill writes the chosen ally to m_skillInstance.m_Target and sets
 * m_soliderType before GetAlly_BySoldierType and _SortComparer read it.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Holds no condition data of its own: every check reads the nodes of the SkillInstance assigned
/// through skillInstance. That instance must be set before any check except CheckConditionSkill,
/// which is the only one that returns early on null.
/// </summary>
public class SkillConditionSkill
{
    private SkillInstance m_skillInstance = null;

    // ŪģĢƒŅÉš¸”ßŅåąī, ŅÉš¸”ß
    private eSocialConditionState m_eSocialConditionState;
    /// <summary>
    /// Role whose allies are being ranked. IsConditionActiveSkill sets it just before calling
    /// GetAlly_BySoldierType, and both that method and _SortComparer branch on it, so it must be
    /// set first.
    /// </summary>
    private eCharacterSoldier m_soliderType;
    //-------------------------------------------------------------------------
    // ŅÉš¸”ß
    private List<string> arrayType = new List<string>();
    private List<string> arrayTypeData = new List<string>();
    private List<string> arrayState = new List<string>();

    // įŨŪÅģģ ”ßŽģĮš
    private List<string> Is_arrayType = new List<string>();
    private List<string> Is_arrayTypeData = new List<string>();
    private List<string> Is_arrayHpPer = new List<string>();
    private List<string> Is_arraySkillTemplate = new List<string>();
    private List<string> Is_arrayState = new List<string>();
    private List<string> Is_arrayUserCondition = new List<string>();
    private List<string> Is_arrayClass = new List<string>();
    private List<string> Is_arraySubClass = new List<string>();
    private List<string> Is_arrayProbability = new List<string>();
    private List<string> Is_arraySocialType = new List<string>();
    private List<string> Is_arraySkillCheck = new List<string>();
    private List<string> Is_arraySkillTargetType = new List<string>();
    private List<string> Is_arrayHealOrderType = new List<string>();
    /// <summary>
    /// IsConditionActiveSkill replaces this field with the list returned by
    /// HaObjectManager.GetAllyHP rather than filling it.
    /// </summary>
    private List<BaseObject> ListAllyMinHP = new List<BaseObject>();
    private List<BaseObject> ListAllyHP = new List<BaseObject>();
    private List<BaseObject> ListSoldierType_Attack = new List<BaseObject>();
    private List<BaseObject> ListSoldierType_Defence = new List<BaseObject>();
    private List<BaseObject> ListSoldierType_Range = new List<BaseObject>();
    private List<BaseObject> ListSoldierType_Support = new List<BaseObject>();
    // ŅšÁĪÁŪŪŪĢντ°įž
    //-------------------------------------------------------------------------
    public struct stConditionData
    {
        /// <summary>
        /// One condition skill to fire. nTemplateID is an entry of a DataSet's SKILL_CONDITION,
        /// fCoolTime is the CONDITION_COOLTIME at the same index (or 0 when that list is shorter),
        /// and TemplateNode is looked up from SkillManager. The methods here never set
        /// TargetObject.
        /// </summary>
        public int nTemplateID;
        public float fCoolTime;
        public Skill_TemplateData TemplateNode;
        /// <summary>
        /// In IsConditionSkill, the first nonzero STATE of the passing entry that passed
        /// CheckStateData; IsConditionTagSkill always leaves it 0.
        /// </summary>
        public int nApplyState;     // ĘÐŪÅ»óŋ”ņ ·đěíŅš¸”ß
        public BaseObject TargetObject;
    }

    public struct stConditionCheck
    {
        public bool bConditionOn;
        public bool bSelfCondition;
        public eSocialEffectType eEffectType;
    }

    //=========================================================================
    // Property
    //=========================================================================
    public SkillInstance skillInstance
    {
        get { return m_skillInstance; }
        set { m_skillInstance = value; }
    }

    public eSocialConditionState SocialSkill_State
    {
        get { return m_eSocialConditionState; }
        set { m_eSocialConditionState = value; }
    }

    /// <summary>
    /// Scans nodes, then entries, then requirement indexes in order, and returns the first nonzero
    /// STATE whose requirement has a TYPE_VALUE of 0 or equal to nSkillIndex; returns 0 if there is
    /// none. Example: TYPE_VALUE ["0","1203"] and STATE ["0","5"] with nSkillIndex 1203. At j=0 the
    /// id passes but state 0 is not returned; at j=1 the id matches and 5 is returned.
    /// </summary>
    public int CheckConditionSkillState(int nSkillIndex, bool bLinkCheck)
    {
        // ĩç¸ēĩų ĩŋÁĄĘģ ”ůĩķ·ļ ŅÉš¸”ßŅš¸”ß
        for (int lt1 = 0; lt1 < skillInstance.ListConditionNode.Count; lt1++)
        {
            SkillInstance.stConditionNodeData ConditionNode = skillInstance.ListConditionNode[lt1];

            JSONArray jsonConditionArray = ConditionNode.nodeData as JSONArray;
            // A node whose data is not a JSON array carries no entries and is skipped.
            if (jsonConditionArray == null)
                continue;

            bool lcheck_condition = false;
            JSONNode pConditionData = null;
            for (int i = 0; i < jsonConditionArray.Count; i++)
            {
                pConditionData = jsonConditionArray[i];

                if (lcheck_condition)
                    break;

                arrayType.Clear();
                arrayTypeData.Clear();
                arrayState.Clear();

                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.TYPE), ref arrayType);
                JSONDataStruct.GetDataArrayString(pConditionData, eSkillConditionProperty.TYPE_VALUE.ToString("F"), ref arrayTypeData);
                JSONDataStruct.GetDataArrayString(pConditionData, eSkillConditionProperty.STATE.ToString("F"), ref arrayState);
                // LINK is one int for the whole entry, not a per-index list.
                int nLink = JSONDataStruct.GetDataInt(pConditionData, eSkillConditionProperty.LINK.ToString("F"));

                // With bLinkCheck set, entries whose LINK is 0 are ignored entirely.
                if (bLinkCheck && nLink == 0)
                    continue;

                // ŅšÁĪÁŪŧŠ¸Þĩå ŧŦŧęŅš¸”ß
                for (int j = 0; j < arrayType.Count; j++)
                {
                    // A requirement with no TYPE_VALUE at this index is not filtered by skill and
                    // goes straight to the state check; a value of 0 matches any skill.
                    if (arrayTypeData.Count > j)
                    {
                        int nTempId = System.Convert.ToInt32(arrayTypeData[j]);

                        if (nTempId != 0 && nTempId != nSkillIndex)
                            continue;
                    }

                    if (arrayState.Count > j)
                    {
                        int nChkState = System.Convert.ToInt32(arrayState[j]);

                        // A zero state counts as no state, so the scan continues with the next
                        // index.
                        if(nChkState != 0)
                            return nChkState;
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns true as soon as one node has an entry in which every TYPE index passes. Each index
    /// needs LINK nonzero when bLinkCheck is set, a TYPE_VALUE that is present and either 0 or
    /// nSkillIndex, and a STATE that is present and contained in listState. Unlike
    /// CheckConditionSkillState, a missing TYPE_VALUE or STATE fails the requirement. Returns false
    /// for a null skillInstance or when no node passes.
    /// </summary>
    public bool CheckConditionSkill(int nSkillIndex, List<int> listState, bool bLinkCheck)
    {
        int check_count = 0;

        if (skillInstance == null)
            return false;

        // ĩç¸ēĩų ĩŋÁĄĘģ ”ůĩķ·ļ ŅÉš¸”ßŅš¸”ß
        for (int lt1 = 0; lt1 < skillInstance.ListConditionNode.Count; lt1++)
        {
            SkillInstance.stConditionNodeData ConditionNode = skillInstance.ListConditionNode[lt1];

            JSONArray jsonConditionArray = ConditionNode.nodeData as JSONArray;
            if (jsonConditionArray == null)
            {
                check_count++;
                continue;
            }

            bool lcheck_condition = false;
            JSONNode pConditionData = null;
            for (int i = 0; i < jsonConditionArray.Count; i++)
            {
                pConditionData = jsonConditionArray[i];

                // Once an entry has passed, the node's remaining entries are not examined.
                if (lcheck_condition)
                    break;

                // The entry starts as passing and any failed requirement clears the flag. An entry
                // with an empty TYPE list therefore passes without any check, including the LINK
                // check, which sits inside the index loop.
                lcheck_condition = true;

                arrayType.Clear();
                arrayTypeData.Clear();
                arrayState.Clear();

                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.TYPE), ref arrayType);
                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.TYPE_VALUE), ref arrayTypeData);
                JSONDataStruct.GetDataArrayString(pConditionData, eSkillConditionProperty.STATE.ToString("F"), ref arrayState);
                int nLink = JSONDataStruct.GetDataInt(pConditionData, eSkillConditionProperty.LINK.ToString("F"));

                // ŅšÁĪÁŪŧŠ¸Þĩå ŧŦŧęŅš¸”ß
                for (int j = 0; j < arrayType.Count; j++)
                {
                    if (bLinkCheck && nLink == 0)
                    {
                        lcheck_condition = false;
                        break;
                    }

                    if (arrayTypeData.Count > j)
                    {
                        int nTempId = System.Convert.ToInt32(arrayTypeData[j]);

                        if (nTempId != 0 && nTempId != nSkillIndex)
                        {
                            lcheck_condition = false;
                            break;
                        }
                    }
                    else
                    {
                        lcheck_condition = false;
                        break;
                    }

                    if (arrayState.Count > j)
                    {
                        int nChkState = System.Convert.ToInt32(arrayState[j]);

                        // Example: with listState {2, 4}, STATE "4" passes and STATE "3" fails the
                        // entry.
                        if (!listState.Contains(nChkState))
                        {
                            lcheck_condition = false;
                            break;
                        }
                    }
                    else
                    {
                        lcheck_condition = false;
                        break;
                    }
                }
            }

            if (lcheck_condition)
                return true;

            check_count++;
        }

        return false;
    }

    /// <summary>
    /// For each node, looks up the self character's own SkillInstance whose index equals the node's
    /// nIndex, and skips the node when there is none. An entry passes when every TYPE is
    /// E_CONDITION_SKILL_TAG, each nonzero TYPE_VALUE equals nIndex, each USER_CONDITION passes
    /// ConditionManager.CheckCondition, and each probability roll succeeds. Every passing node adds
    /// records from its tag skill's DataSet, so the result combines all passing nodes.
    /// </summary>
    public List<stConditionData> IsConditionTagSkill(BaseObject selfObject)
    {
        List<stConditionData> listData = new List<stConditionData>();
        int check_count = 0;

        // ĩç¸ēĩų ĩŋÁĄĘģ ”ůĩķ·ļ ŅÉš¸”ßŅš¸”ß
        for (int lt1 = 0; lt1 < skillInstance.ListConditionNode.Count; lt1++)
        {
            SkillInstance.stConditionNodeData ConditionNode = skillInstance.ListConditionNode[lt1];

            GameCharacter gameCharacter = selfObject as GameCharacter;
            SkillInstance tagSkill = gameCharacter.GetSkillInstanceBySkillIndex(ConditionNode.nIndex);
            if (tagSkill == null)
                continue;

            JSONArray jsonConditionArray = ConditionNode.nodeData as JSONArray;
            if (jsonConditionArray == null)
            {
                check_count++;
                continue;
            }

            bool lcheck_condition = false;
            int nApplyState = 0;
            JSONNode pConditionData = null;
            for (int i = 0; i < jsonConditionArray.Count; i++)
            {
                pConditionData = jsonConditionArray[i];

                if (lcheck_condition)
                    break;

                lcheck_condition = true;

                nApplyState = 0;

                Is_arrayType.Clear();
                Is_arrayTypeData.Clear();
                Is_arraySkillTemplate.Clear();
                Is_arrayUserCondition.Clear();
                Is_arrayProbability.Clear();

                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.TYPE), ref Is_arrayType, true);
                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.TYPE_VALUE), ref Is_arrayTypeData, true);
                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.SKILL_TEMPLATE), ref Is_arraySkillTemplate, true);
                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.USER_CONDITION), ref Is_arrayUserCondition, true);
                // USER_CONDITION and PROBABILITY are read at index j without a length check, so an
                // entry whose lists are shorter than TYPE throws ArgumentOutOfRangeException.
                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.PROBABILITY), ref Is_arrayProbability, true);
                int nLink = JSONDataStruct.GetDataInt(pConditionData, eSkillConditionProperty.LINK.ToString("F"));

                for (int j = 0; j < Is_arrayType.Count; j++)
                {
                    // ŧ§Ŧš¸éĩų °üđŦĩĮą¸Į­ ĩ―ĮŦ”ß!!!
                    int nType = System.Convert.ToInt32(Is_arrayType[j]);
                    // A non-tag type fails the entry at once, so the switch below only ever sees
                    // the tag case.
                    if (nType != (int)eConditionSkillCheckData.E_CONDITION_SKILL_TAG)
                    {
                        lcheck_condition = false;
                        break;
                    }

                    if (Is_arrayTypeData.Count > j)
                    {
                        eConditionSkillCheckData eCheck = (eConditionSkillCheckData)nType;

                        switch (eCheck)
                        {
                            case eConditionSkillCheckData.E_CONDITION_SKILL_TAG:
                                {
                                    int nTempId = System.Convert.ToInt32(Is_arrayTypeData[j]);

                                    // A mismatching TYPE_VALUE clears the flag without leaving the
                                    // loop. The user condition and probability of this and later
                                    // indexes are still evaluated, but the entry can no longer
                                    // pass.
                                    if (nTempId != 0 && pConditionData != null && nTempId != ConditionNode.nIndex)
                                    {
                                        lcheck_condition = false;
                                    }
                                }
                                break;
                        }
                    }

                    // ĩĩ¸Þ·đĘĶ Ŋš¸”ß
                    int nUserCondition = System.Convert.ToInt32(Is_arrayUserCondition[j]);
                    // A failed user condition ends the entry before its probability is rolled.
                    bool bConditionResult = BaseManager<ConditionManager>.Instance.CheckCondition(nUserCondition);
                    if (!bConditionResult)
                    {
                        lcheck_condition = false;
                        break;
                    }

                    int nProbability = System.Convert.ToInt32(Is_arrayProbability[j]);
                    // Random.Range with int arguments returns 0 to 9999, and the roll fails only
                    // when it exceeds the probability. A probability p therefore passes with
                    // chance (p+1)/10000: 5000 passes on 5001 of 10000 rolls, and 9999 or more
                    // always passes.
                    int nRand = UnityEngine.Random.Range(0, 10000);
                    if (nRand > nProbability)
                    {
                        lcheck_condition = false;
                        break;
                    }
                }

                if (lcheck_condition)
                {
                    // A tag skill without a DataSet passes the check but adds no records.
                    if (tagSkill.DataSet.HasValue)
                    {
                        List<int> arrCondition = tagSkill.DataSet.Value.SKILL_CONDITION;
                        List<float> arrCoolTime = tagSkill.DataSet.Value.CONDITION_COOLTIME;

                        for (int k = 0; k < arrCondition.Count; k++)
                        {
                            int nSkillCondition = arrCondition[k];
                            float fCoolTime = 0.0f;

                            // Cool times pair with conditions by index; when CONDITION_COOLTIME is
                            // shorter, the extra conditions get 0.
                            if (arrCoolTime.Count > k)
                                fCoolTime = arrCoolTime[k];

                            stConditionData Data = new stConditionData();
                            Data.fCoolTime = fCoolTime;
                            Data.nTemplateID = nSkillCondition;
                            Data.TemplateNode = BaseManager<SkillManager>.Instance.GetTemplateData(nSkillCondition);
                            Data.nApplyState = nApplyState;
                            listData.Add(Data);
                        }
                    }
                }
            }
        }

        return listData;
    }

    /// <summary>
    /// Checks this skill's condition entries against one trigger event of type ConditionCheckType
    /// between selfObject and targetObject. skill_instance and skillTemplateData describe the skill
    /// involved in the event. Per requirement index it checks LINK (when bLinkCheck), the exact
    /// TYPE, and a TYPE_VALUE whose meaning depends on the type. It also checks the entry's
    /// SKILL_TEMPLATE string, STATE via CheckStateData, CLASS and SUB_CLASS via CheckClassData, and
    /// a probability roll. A passing entry produces records from this skill's own DataSet, gated by
    /// check_count.
    /// </summary>
    public List<stConditionData> IsConditionSkill(GameCharacter selfObject, GameCharacter targetObject, eConditionSkillCheckData ConditionCheckType, SkillInstance skill_instance, Skill_TemplateData skillTemplateData, bool bLinkCheck = false)
    {
        List<stConditionData> listData = new List<stConditionData>();
        int check_count = 0;

        // ĩç¸ēĩų ĩŋÁĄĘģ ”ůĩķ·ļ ŅÉš¸”ßŅš¸”ß
        for (int lt1 = 0; lt1 < skillInstance.ListConditionNode.Count; lt1++)
        {
            SkillInstance.stConditionNodeData ConditionNode = skillInstance.ListConditionNode[lt1];

            JSONArray jsonConditionArray = ConditionNode.nodeData as JSONArray;
            if (jsonConditionArray == null)
            {
                // Only nodes without array data increase check_count before results are gathered;
                // nodes that fail the checks leave it unchanged.
                check_count++;
                continue;
            }

            bool lcheck_condition = false;
            int nApplyState = 0;
            JSONNode pConditionData = null;
            for (int i = 0; i < jsonConditionArray.Count; i++)
            {
                pConditionData = jsonConditionArray[i];

                if (lcheck_condition)
                    break;

                lcheck_condition = true;

                nApplyState = 0;

                Is_arrayType.Clear();
                Is_arrayTypeData.Clear();
                Is_arraySkillTemplate.Clear();
                Is_arrayState.Clear();
                Is_arrayClass.Clear();
                Is_arraySubClass.Clear();
                Is_arrayProbability.Clear();

                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.TYPE), ref Is_arrayType, true);
                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.TYPE_VALUE), ref Is_arrayTypeData, true);
                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.SKILL_TEMPLATE), ref Is_arraySkillTemplate, true);
                JSONDataStruct.GetDataArrayString(pConditionData, eSkillConditionProperty.STATE.ToString("F"), ref Is_arrayState, true);
                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.CLASS), ref Is_arrayClass, true);
                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.SUB_CLASS), ref Is_arraySubClass, true);
                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.PROBABILITY), ref Is_arrayProbability, true);
                int nLink = JSONDataStruct.GetDataInt(pConditionData, eSkillConditionProperty.LINK.ToString("F"));
                // SKILL_TEMPLATE is also read here as one string for the whole entry, separately
                // from the per-index list above, and compared as text with TEMPLATE_INDEX.
                string strSkillTemplateID = JSONDataStruct.GetDataString(pConditionData, eSkillConditionProperty.SKILL_TEMPLATE.ToString("F"));

                for (int j = 0; j < Is_arrayType.Count; j++)
                {
                    if (bLinkCheck && nLink == 0)
                    {
                        lcheck_condition = false;
                        break;
                    }

                    // ŧ§Ŧš¸éĩų °üđŦĩĮą¸Į­ ĩ―ĮŦ”ß!!!
                    int nType = System.Convert.ToInt32(Is_arrayType[j]);
                    // Every index must carry exactly the requested trigger type, so one entry
                    // cannot mix trigger types.
                    if (nType != (int)ConditionCheckType)
                    {
                        lcheck_condition = false;
                        break;
                    }

                    if (Is_arrayTypeData.Count > j)
                    {
                        eConditionSkillCheckData eCheck = (eConditionSkillCheckData)nType;

                        switch (eCheck)
                        {
                            case eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_HIT_AND_ENEMY_HP:
                            case eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_CRITICAL_HIT_AND_ENEMY_HP:
                            case eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_SKILL_HIT_AND_ENEMY_HP:
                            case eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_SKILL_CRITICAL_HIT_AND_ENEMY_HP:
                                {
                                    int nNeed = System.Convert.ToInt32(Is_arrayTypeData[j]);
                                    CharacterFactorTable factorTable = targetObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;
                                    float defMaxHp = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, targetObject);
                                    float HP = factorTable.GetValue(eGrowStatusType.CURRENT_HP);

                                    // For these HP types, TYPE_VALUE is a ceiling on the target's
                                    // HP percent: CURRENT_HP over DEFENCE_MAX_HP, truncated to an
                                    // int percent, must not exceed it. Example: 450 of 1000 gives
                                    // 45, which passes a value of 50 and fails 40. A max HP of 0
                                    // or less skips the test and passes.
                                    if (defMaxHp > 0.0f && (int)(HP / defMaxHp * 100) > nNeed)
                                    {
                                        lcheck_condition = false;
                                    }
                                }
                                break;

                            case eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_SKILL_HIT:
                            case eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_SKILL_CRITICAL_HIT:
                            case eConditionSkillCheckData.E_CONDITION_SKILL_SELF_SKILL_HIT:
                            case eConditionSkillCheckData.E_CONDITION_SKILL_SELF_SKILL_CRITICAL_HIT:
                            case eConditionSkillCheckData.E_CONDITION_SKILL_TAG:
                                {
                                    int nTempId = System.Convert.ToInt32(Is_arrayTypeData[j]);

                                    // For hit and tag types, a nonzero TYPE_VALUE must equal
                                    // skill_instance.SkillDataIndex; with no skill_instance the
                                    // value is not checked.
                                    if (nTempId != 0 && skill_instance != null && nTempId != skill_instance.SkillDataIndex)
                                    {
                                        lcheck_condition = false;
                                    }
                                }
                                break;
                        }
                    }

                    if (!string.IsNullOrEmpty(strSkillTemplateID))
                    {
                        switch ((eConditionSkillCheckData)nType)
                        {
                            case eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_SKILL_HIT:
                            case eConditionSkillCheckData.E_CONDITION_SKILL_ENEMY_SKILL_CRITICAL_HIT:
                            case eConditionSkillCheckData.E_CONDITION_SKILL_SELF_SKILL_HIT:
                            case eConditionSkillCheckData.E_CONDITION_SKILL_SELF_SKILL_CRITICAL_HIT:
                                {
                                    // With no skillTemplateData the template string is not
                                    // checked; other trigger types ignore it.
                                    if (skillTemplateData != null && strSkillTemplateID != skillTemplateData.TEMPLATE_INDEX)
                                    {
                                        lcheck_condition = false;
                                    }
                                }
                                break;
                        }
                    }

                    if (Is_arrayState.Count > j)
                    {
                        // ŪģĢƒŅÉš¸”ßŅš¸”ß
                        int nState = System.Convert.ToInt32(Is_arrayState[j]);
                        // State 0 always passes. After a pass, the first nonzero state becomes
                        // nApplyState for every record from this entry, while a passing 0 leaves
                        // it unset so a later index can fill it.
                        if (!CheckStateData(selfObject, targetObject, nState))
                        {
                            lcheck_condition = false;
                            break;
                        }

                        // ĘÐŪÅĩī·Ï
                        if (nApplyState == 0)
                            nApplyState = nState;
                    }

                    // The class test runs only when both CLASS and SUB_CLASS have a value at this
                    // index; otherwise the requirement has no class test.
                    if (Is_arrayClass.Count > j && Is_arraySubClass.Count > j )
                    {
                        // ŪÃ·đĀĖūîĩé ĩĩ”ĩ ŅšÁĪÁŪ
                        int nClass = System.Convert.ToInt32(Is_arrayClass[j]);
                        int nSubClass = System.Convert.ToInt32(Is_arraySubClass[j]);
                        if (!CheckClassData(selfObject, targetObject, (eConditionSkillClassCheckData)nClass, nSubClass))
                        {
                            lcheck_condition = false;
                            break;
                        }
                    }

                    int nProbability = System.Convert.ToInt32(Is_arrayProbability[j]);
                    // Same roll as in IsConditionTagSkill, made once per requirement index, so two
                    // indexes of 5000 each pass together only about a quarter of the time.
                    int nRand = UnityEngine.Random.Range(0, 10000);
                    if(nRand > nProbability)
                    {
                        lcheck_condition = false;
                        break;
                    }
                }

                if (lcheck_condition)
                {
                    // Records are added only while check_count equals nLoop, and the two rise
                    // together only if they start equal. If check_count is 0 here, every
                    // SKILL_CONDITION is added and check_count ends at the list's length; if it is
                    // above 0, nothing is added. So records come only from the first passing node,
                    // and only when no earlier node lacked array data. Example: SKILL_CONDITION
                    // [7001, 7002] with CONDITION_COOLTIME [3.5] adds 7001 with 3.5 and 7002 with
                    // 0.
                    int nLoop = 0;
                    if (skillInstance.DataSet.HasValue)
                    {
                        List<int> arrCondition = skillInstance.DataSet.Value.SKILL_CONDITION;
                        List<float> arrCoolTime = skillInstance.DataSet.Value.CONDITION_COOLTIME;
                        
                        for (int k = 0; k < arrCondition.Count; k++)
                        {
                            int nSkillCondition = arrCondition[k];
                            float fCoolTime = 0.0f;

                            if (arrCoolTime.Count > k)
                                fCoolTime = arrCoolTime[k];

                            if(check_count == nLoop)
                            {
                                stConditionData Data = new stConditionData();
                                Data.fCoolTime = fCoolTime;
                                Data.nTemplateID = nSkillCondition;
                                Data.TemplateNode = BaseManager<SkillManager>.Instance.GetTemplateData(nSkillCondition);
                                Data.nApplyState = nApplyState;
                                listData.Add(Data);

                                nLoop++;
                            }
                            
                            check_count++;
                        }
                    }
                }
            }
        }

        return listData;
    }

    /// <summary>
    /// Picks an ally on the caster's team to target and stores it in m_skillInstance.m_Target. For
    /// each entry, every TYPE must equal ConditionCheckType. After that, the SOLDIER_TYPE order
    /// list is walked, asking HaObjectManager for allies of each role under that role's
    /// HEAL_CONDITION_PER threshold and ranking them with GetAlly_BySoldierType; the first role
    /// that yields an ally wins. The flag is reset for each node with array data, so the return
    /// value reflects the last such node, while m_Target may already have been set by an earlier
    /// one.
    /// </summary>
    public bool IsConditionActiveSkill(GameCharacter selfObject, eConditionSkillCheckData ConditionCheckType, SkillInstance skill_instance)
    {
        bool lcheck_condition = false;
        GameCharacter targetObject = null;
        ListAllyMinHP.Clear();
        ListAllyHP.Clear();

        // ĩç¸ēĩų ĩŋÁĄĘģ ”ůĩķ·ļ ŅÉš¸”ßŅš¸”ß
        eHavanaTeamType teamType = (selfObject.Parent as HaObject).TeamType;

        for (int lt1 = 0; lt1 < skillInstance.ListConditionNode.Count; lt1++)
        {
            SkillInstance.stConditionNodeData ConditionNode = skillInstance.ListConditionNode[lt1];

            JSONArray jsonConditionArray = ConditionNode.nodeData as JSONArray;
            if (jsonConditionArray == null)            
                continue;
            
            lcheck_condition = false;

            JSONNode pConditionData = null;
            for (int i = 0; i < jsonConditionArray.Count; i++)
            {
                pConditionData = jsonConditionArray[i];

                if (lcheck_condition)
                    break;

                Is_arrayType.Clear();
                Is_arrayHealOrderType.Clear();
                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.TYPE), ref Is_arrayType, true);
                JSONDataStruct.GetDataArrayString(pConditionData, SkillBase.GetString(eSkillConditionProperty.SOLDIER_TYPE), ref Is_arrayHealOrderType, true);
                // One HP threshold per role, passed unchanged to
                // HaObjectManager.GetAlly_BySoldierType when that role is tried.
                int defHp = JSONDataStruct.GetDataInt(pConditionData, eSkillConditionProperty.HEAL_CONDITION_PER_DEFENCE.ToString("F"));
                int attackHp = JSONDataStruct.GetDataInt(pConditionData, eSkillConditionProperty.HEAL_CONDITION_PER_ATTACK.ToString("F"));
                int rangeHp = JSONDataStruct.GetDataInt(pConditionData, eSkillConditionProperty.HEAL_CONDITION_PER_RANGE.ToString("F"));
                int supportHp = JSONDataStruct.GetDataInt(pConditionData, eSkillConditionProperty.HEAL_CONDITION_PER_SUPPORT.ToString("F"));

                // ČúĘĶÅļ”ŋ 1~4 
                if (Is_arrayHealOrderType.Count == 0)
                {
                    // With no SOLDIER_TYPE list, the role order defaults to the strings "1"
                    // through "4" in that order.
                    for (int k = 1; k < 5; k++)
                    {
                        if(!Is_arrayHealOrderType.Contains(k.ToString()))
                            Is_arrayHealOrderType.Add(k.ToString());
                    }
                }

                for (int n = 0; n < Is_arrayType.Count; n++)
                {
                    int nType = System.Convert.ToInt32(Is_arrayType[n]);
                    // A wrong trigger type fails the entry before any ally search is made.
                    if (nType != (int)ConditionCheckType)
                    {
                        lcheck_condition = false;
                        break;
                    }

                    // Allies from GetAllyHP with the argument 30 are checked before any role. If
                    // it returns any, the first is healed and the role order below is not used.
                    ListAllyMinHP = BaseManager<HaObjectManager>.Instance.GetAllyHP(teamType, 30);

                    // ĩŋ·đļé ŧýđŦ
                    if(ListAllyMinHP.Count > 0)
                    {
                        // Both branches pick the first ally. Only the single-ally case checks it
                        // for null, and a null single entry falls through to the role order.
                        if (ListAllyMinHP.Count == 1)
                        {
                            if ((ListAllyMinHP[0] as BaseObject) != null)
                            {
                                targetObject = ListAllyMinHP[0].GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
                                lcheck_condition = true;
                                break;
                            }
                        }
                        else
                        {
                            targetObject = ListAllyMinHP[0].GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
                            lcheck_condition = true;
                            break;
                        }
                    }

                    for (int j = 0; j < Is_arrayHealOrderType.Count; j++)
                    {
                        // Order values are cast straight to eCharacterSoldier. A value matching
                        // none of the four roles leaves listAlly null, and the loop moves on to
                        // the next role.
                        int OrderType = System.Convert.ToInt32(Is_arrayHealOrderType[j]);
                        bool IsConditionOn = true;
                        List<BaseObject> listAlly = null;
                        BaseObject HpMin = null;

                        switch ((eCharacterSoldier)OrderType)
                        {
                            case eCharacterSoldier.E_CHARACTER_SOLDIER_DEFENCE:
                                {
                                    // ĩķ·ÂņåČĢąđļ°ŠđŦ Ã§Ēéģŧ£”ĪĖÔ.
                                    listAlly = BaseManager<HaObjectManager>.Instance.GetAlly_BySoldierType(eCharacterSoldier.E_CHARACTER_SOLDIER_DEFENCE, defHp);
                                    // Set before the ranking call below, which reads this field to
                                    // choose its ordering.
                                    m_soliderType = (eCharacterSoldier)OrderType;
                                }
                                break;

                            case eCharacterSoldier.E_CHARACTER_SOLDIER_ATTACK:
                                {
                                    // ĩķ·ÂņåČĢąđļ°ŠđŦ Ã§Ēéģŧ£”ĪĖÔ.
                                    listAlly = BaseManager<HaObjectManager>.Instance.GetAlly_BySoldierType(eCharacterSoldier.E_CHARACTER_SOLDIER_ATTACK, attackHp);
                                    m_soliderType = (eCharacterSoldier)OrderType;
                                }
                                break;
                            case eCharacterSoldier.E_CHARACTER_SOLDIER_RANGE:
                                {
                                    // ĩķ·ÂņåČĢąđļ°ŠđŦ Ã§Ēéģŧ£”ĪĖÔ.
                                    listAlly = BaseManager<HaObjectManager>.Instance.GetAlly_BySoldierType(eCharacterSoldier.E_CHARACTER_SOLDIER_RANGE, rangeHp);
                                    m_soliderType = (eCharacterSoldier)OrderType;
                                }
                                break;

                            case eCharacterSoldier.E_CHARACTER_SOLDIER_SUPPORT:
                                {
                                    // ĩķ·ÂņåČĢąđļ°ŠđŦ Ã§Ēéģŧ£”ĪĖÔ.
                                    listAlly = BaseManager<HaObjectManager>.Instance.GetAlly_BySoldierType(eCharacterSoldier.E_CHARACTER_SOLDIER_SUPPORT, supportHp);
                                    m_soliderType = (eCharacterSoldier)OrderType;
                                }
                                break;
                        }
                        if (listAlly !=null && listAlly.Count > 0)
                        {
                            HpMin = GetAlly_BySoldierType(listAlly);                            
                        }

                        if (HpMin != null)
                        {
                            targetObject = HpMin.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
                            lcheck_condition = true;
                            // This break leaves only the role loop; any further TYPE indexes
                            // repeat the search and can replace targetObject.
                            break;
                        }
                    }
                }

                // Only a found character is stored; if the ally's custom data is not a
                // GameCharacter, the flag is true but m_Target is left unchanged.
                if(lcheck_condition && targetObject != null)
                {
                    m_skillInstance.m_Target = targetObject;
                }
            }
        }

        return lcheck_condition;
    }

    // ĩĩ·đÄŦ ŅÉš¸”ß ÃģļŪ
    BaseObject GetAlly_BySoldierType(List<BaseObject> listCheckAlly)
    {
        // Sorts the given list in place with _SortComparer and returns its first element, the
        // best-ranked ally for the role in m_soliderType. All four roles do the same; any other
        // m_soliderType, or a null or empty list, returns null. The caller's list is reordered as
        // a side effect.
        BaseObject _Target = null;

        if (listCheckAlly == null || listCheckAlly.Count == 0)
            return _Target;

        switch (m_soliderType)
        {
            case eCharacterSoldier.E_CHARACTER_SOLDIER_DEFENCE:
                {
                    listCheckAlly.Sort(_SortComparer);
                    if (listCheckAlly[0] != null)
                        _Target = listCheckAlly[0];
                }
                break;

            case eCharacterSoldier.E_CHARACTER_SOLDIER_ATTACK:
                {
                    listCheckAlly.Sort(_SortComparer);
                    if (listCheckAlly[0] != null)
                        _Target = listCheckAlly[0];
                }
                break;

            case eCharacterSoldier.E_CHARACTER_SOLDIER_RANGE:
                {
                    listCheckAlly.Sort(_SortComparer);
                    if (listCheckAlly[0] != null)
                        _Target = listCheckAlly[0];
                }
                break;

            case eCharacterSoldier.E_CHARACTER_SOLDIER_SUPPORT:
                {
                    listCheckAlly.Sort(_SortComparer);
                    if (listCheckAlly[0] != null)
                        _Target = listCheckAlly[0];
                }
                break;
        }

        return _Target;
    }

    /// <summary>
    /// Orders allies best-first for List.Sort: nOrder is -1, so the character with the larger value
    /// compares as smaller and comes first. Defence ranks by TOTAL_DEFENCE, attack and range by
    /// TOTAL_DAMAGE plus GetAttackValueWeight, and support by the factor table's CURRENT_HP.
    /// Example: defence 120 against 80 returns -1, putting the first character ahead. Equal values
    /// or the NONE role return 0, and List.Sort does not keep the input order of equal elements.
    /// </summary>
    private int _SortComparer(BaseObject Character1, BaseObject Character2)
    {
        int nOrder = (1) * -1;

        // Each BaseObject must carry a GameCharacter as its character-object custom data, or the
        // stat lookups below throw a NullReferenceException. All stats are computed for both
        // characters whatever the role.
        GameCharacter Char1 = Character1.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
        GameCharacter Char2 = Character2.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
        CharacterInstanceData data1 = Char1.CHAR_INSTANCE_DATA;
        CharacterInstanceData data2 = Char2.CHAR_INSTANCE_DATA;

        float fAd1 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, data1.FACTOR_TABLE) + BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(data1);
        float fAd2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, data2.FACTOR_TABLE) + BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(data2);

        float fDef1 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, data1.FACTOR_TABLE);
        float fDef2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, data2.FACTOR_TABLE);

        CharacterFactorTable factorTable1 = Char1.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;
        CharacterFactorTable factorTable2 = Char2.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;

        float defMaxHp1 = factorTable1.GetValue(eGrowStatusType.CURRENT_HP);
        float defMaxHp2 = factorTable2.GetValue(eGrowStatusType.CURRENT_HP);

        switch (m_soliderType)
        {
            case eCharacterSoldier.E_CHARACTER_SOLDIER_NONE:
                break;
            case eCharacterSoldier.E_CHARACTER_SOLDIER_DEFENCE:
                if (fDef1 > fDef2) return nOrder;
                else if (fDef1 < fDef2) return -nOrder;
                break;

            case eCharacterSoldier.E_CHARACTER_SOLDIER_ATTACK:
            case eCharacterSoldier.E_CHARACTER_SOLDIER_RANGE:
                if (fAd1 > fAd2) return nOrder;
                else if (fAd1 < fAd2) return -nOrder;
                break;

            case eCharacterSoldier.E_CHARACTER_SOLDIER_SUPPORT:
                if (defMaxHp1 > defMaxHp2) return nOrder;
                else if (defMaxHp1 < defMaxHp2) return -nOrder;
                break;
        }

        return 0;
    }

    /// <summary>
    /// Tests only the target; selfObject is not read. State 0 always passes, and values below 100,
    /// including negative ones, must equal the target's object state custom data. Values of 100 and
    /// above ask whether dot state nState - 100 is active on the target, so 105 checks dot state 5.
    /// </summary>
    bool CheckStateData(GameCharacter selfObject, GameCharacter targetObject, int nState)
    {
        // ĩðŧŠĮØŽ­
        if (nState == 0)
            return true;

        // ĘÐŪÅ Ãž§ļŪ
        if(nState < 100)
        {
            eHavanaObjectState CondState = (eHavanaObjectState)targetObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_STATE);
            if (CondState == (eHavanaObjectState)nState)
                return true;
        }
        // DotĘÐŪÅ Ãž§ļŪ
        else
        {
            stGetCustomData tmData = new stGetCustomData();
            tmData.Temp_Int1 = nState - 100;

            bool IsDotState = targetObject.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, tmData);
            if (IsDotState)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Compares subClassCheckData with the grade, race or category of the target in the ENEMY
    /// cases, or of the caster in the SELF cases, after casting that enum to int. CLASS_NONE always
    /// passes. A null character, a mismatch or any other class value returns false. Example:
    /// ENEMY_RACE with subclass 3 passes only when the target's RaceType is 3.
    /// </summary>
    bool CheckClassData(GameCharacter selfObject, GameCharacter targetObject, eConditionSkillClassCheckData classCheckData, int subClassCheckData)
    {
        switch (classCheckData)
        {
            case eConditionSkillClassCheckData.E_CONDITION_SKILL_CLASS_NONE:
                return true;
            case eConditionSkillClassCheckData.E_CONDITION_SKILL_CLASS_ENEMY_GRADE:
                {
                    if (targetObject == null)
                        return false;

                    if (subClassCheckData == (int)targetObject.GradeType)
                        return true;
                }
                break;
            case eConditionSkillClassCheckData.E_CONDITION_SKILL_CLASS_ENEMY_RACE:
                {
                    if (targetObject == null)
                        return false;

                    if (subClassCheckData == (int)targetObject.RaceType)
                        return true;
                }
                break;
            case eConditionSkillClassCheckData.E_CONDITION_SKILL_CLASS_ENEMY_CATEGORY:
                {
                    if (targetObject == null)
                        return false;

                    if (subClassCheckData == (int)targetObject.CategoryType)
                        return true;
                }
                break;
            case eConditionSkillClassCheckData.E_CONDITION_SKILL_CLASS_SELF_GRADE:
                {
                    if (selfObject == null)
                        return false;

                    if (subClassCheckData == (int)selfObject.GradeType)
                        return true;
                }
                break;
            case eConditionSkillClassCheckData.E_CONDITION_SKILL_CLASS_SELF_RACE:
                {
                    if (selfObject == null)
                        return false;

                    if (subClassCheckData == (int)selfObject.RaceType)
                        return true;
                }
                break;
            case eConditionSkillClassCheckData.E_CONDITION_SKILL_CLASS_SELF_CATEGORY:
                {
                    if (selfObject == null)
                        return false;

                    if (subClassCheckData == (int)selfObject.CategoryType)
                        return true;
                }
                break;
        }

        return false;
    }
}
