/*
 * Builds the data and UI for a character's skill slots and stat lines. stNormalSkill and
 * stOpenSkill each turn a skill index into its data set, a computed SkillInstance, the enhance
 * entry for the current level and a summed grow template, using SkillNode.SetGrowTemplate.
 * SkillNode is a MonoBehaviour: RefreshSkill reads the current character from TroopManager,
 * chooses the open or normal path from its serialized node type, builds the matching skill object
 * and fills labels and the icon. An upgrade click sends a network request whose callback calls
 * RefreshSkill again on success. StatNode recomputes the character's factor table and shows one
 * calculated stat.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resolves one tagged skill slot of the current character: which skill it is, whether its unlock
/// condition holds, and its level-dependent enhance and grow values.
/// </summary>
public class stNormalSkill
{
    private int m_nSkillIndex;
    private SkillDataSet? m_dataSet;
    private string m_name;
    private string m_icon;
    private string m_ToolTip;
    private GrowTemplateData m_growTemplate = new GrowTemplateData();
    private List<Skill_TemplateData> m_listSkillTempData = new List<Skill_TemplateData>();
    private SkillInstanceData m_skillInstData;
    private SkillInstance m_skillInstance;
    private SkillEnhanceSkillData.stEnhanceSkillData m_enhanceData = new SkillEnhanceSkillData.stEnhanceSkillData();
    /// <summary>
    /// Set true by any of three routes: the two lists differ in length, the condition ID is 0, or
    /// ConditionManager reports the condition as met.
    /// </summary>
    private bool m_bIsUnlocked;
    private stConditionData m_conditionData;
    private int m_conditionID;

    public stNormalSkill(CharacterSkillData skillData, eCharacterSkillProperty skillProperty, eCharacterSkillProperty conditionProperty, int nTagIndex, SkillInstanceData skillInstData)
    {
        // CAMP_PASSIVE stores a single integer per property. Every other property stores parallel
        // string lists with one entry per tag slot.
        if (skillProperty != eCharacterSkillProperty.CAMP_PASSIVE)
        {
            List<string> skillList = skillData.GetListString(skillProperty);
            List<string> conditionList = skillData.GetListString(conditionProperty);

            if (skillList != null && conditionList != null)
            {
                // Lists of different lengths mark the slot unlocked before the condition is
                // checked. The condition check below can only set the flag to true, so it cannot
                // undo this.
                if (skillList.Count != conditionList.Count)
                    m_bIsUnlocked = true;

                // nTagIndex counts from 1. For example, tag index 2 reads the second entry of both
                // the skill list and the condition list.
                if (skillList.Count >= nTagIndex && conditionList.Count >= nTagIndex)
                {
                    // If the text does not parse, int.TryParse leaves m_conditionID at 0, and the
                    // slot then counts as unlocked below.
                    int.TryParse(conditionList[nTagIndex - 1], out m_conditionID);
                    string skilllndex = string.Empty;
                    skilllndex = skillList[nTagIndex - 1];
                    int.TryParse(skilllndex, out m_nSkillIndex);
                }
            }
        }
        else
        {
            m_nSkillIndex = skillData.GetInteger(skillProperty);
            m_conditionID = skillData.GetInteger(conditionProperty);
        }

        // A condition ID of 0 means the slot has no unlock condition.
        if (m_conditionID == 0)
        {
            m_bIsUnlocked = true;
        }
        else
        {
            // The condition is checked against the tree index of the character TroopManager has
            // selected, so the result depends on which character is current at construction time.
            if (BaseManager<ConditionManager>.Instance.CheckCondition(m_conditionID, null, BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TreeIndex))
                m_bIsUnlocked = true;
        }
        // Runs even when the ID is 0. UpdatSkillUI reads nConRank from this value only when the
        // slot is locked.
        m_conditionData = BaseManager<ConditionManager>.Instance.GetConditionData(m_conditionID);

        m_dataSet = null;
        SkillDataSet snd;
        if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(m_nSkillIndex, out snd))
            m_dataSet = snd;

        // With no data set, the name, icon, tooltip and instance stay null.
        // UpdatSkillUI(stNormalSkill) then returns before touching any label.
        if (m_dataSet == null)
            return;

        m_icon = m_dataSet.Value.ICON;
        m_name = m_dataSet.Value.NAME;
        m_ToolTip = m_dataSet.Value.TOOLTIP;
        m_skillInstData = skillInstData;
        // The instance must exist and CalcSkill must run before SetGrowTemplate and the enhance
        // lookup, which both use it.
        m_skillInstance = BaseManager<SkillManager>.Instance.MakeInstanceSkill(m_nSkillIndex, null, false);
        if (m_skillInstance == null)
            return;

        m_skillInstance.CalcSkill();

        // SKILL_LEVEL is read from skillInstData here, so with no instance data the grow template
        // and enhance data keep their defaults.
        if (m_skillInstData == null)
            return;
        // Adds into m_growTemplate and m_listSkillTempData at the level stored in the instance
        // data.
        SkillNode.SetGrowTemplate(m_dataSet, m_growTemplate, m_listSkillTempData, m_skillInstance, m_skillInstData.SKILL_LEVEL);

        SkillEnhanceSkillData enhanceData = BaseManager<SkillEnhanceManager>.Instance.GetEnhanceData(m_skillInstance.SkillDataIndex);
        SkillEnhanceSkillData.stEnhanceSkillData data;
        // If GetEnhance finds no entry for this level, m_enhanceData keeps its default-constructed
        // value.
        if (enhanceData.GetEnhance(m_skillInstData.SKILL_LEVEL, out data))
            m_enhanceData = data;
    }

    public stConditionData CONDITION_DATA { get { return m_conditionData; } }
    public bool IS_UNLOCKED { get { return m_bIsUnlocked; } }
    public SkillEnhanceSkillData.stEnhanceSkillData ENHANCE_DATA { get { return m_enhanceData; } }
    public SkillDataSet? DATA_SET { get { return m_dataSet; } }
    public GrowTemplateData GROW_TEMPLATE_DATA { get { return m_growTemplate; } }
    public string NAME { get { return m_name; } }
    public string ICON { get { return m_icon; } }
    public string TOOLTIP { get { return m_ToolTip; } }
    public SkillInstanceData SKILL_INST_DATA { get { return m_skillInstData; } }
    public SkillInstance SKILL_INSTANCE { get { return m_skillInstance; } }
}

/// <summary>
/// Describes the character's open skill from a condition index and a skill index. Its level comes
/// from the character's skill instance tagged "RESERVE".
/// </summary>
public class stOpenSkill
{
    private int m_nSkillConditionIndex;
    private int m_nSkillIndex;
    private SkillDataSet? m_dataSet;
    private string m_name;
    private string m_icon;
    private string m_ToolTip;
    private GrowTemplateData m_growTempData = new GrowTemplateData();
    private List<Skill_TemplateData> m_listSkillTempData = new List<Skill_TemplateData>();
    private SkillInstance m_skillInstance;
    private SkillInstanceData m_skillInstData;
    private SkillEnhanceSkillData.stEnhanceSkillData m_enhanceData = new SkillEnhanceSkillData.stEnhanceSkillData();
    private int m_nSkillLvl;

    public int SKILL_LEVEL { get { return m_nSkillLvl; } }
    public GrowTemplateData GROW_TEMPLATE_DATA { get { return m_growTempData; } }
    public SkillEnhanceSkillData.stEnhanceSkillData ENHANCE_DATA { get { return m_enhanceData; } }
    public SkillInstance SKILL_INSTANCE { get { return m_skillInstance; } }
    public string NAME { get { return m_name; } }
    public string ICON { get { return m_icon; } }
    public string TOOLTIP { get { return m_ToolTip; } }
    public SkillDataSet? DATA_SET { get { return m_dataSet; } }
    public int CONDITION_INDEX { get { return m_nSkillConditionIndex; } }
    public int SKILL_INDEX { get { return m_nSkillIndex; } }

    public stOpenSkill(int nConditionIndex, int nSkillIndex)
    {
        m_nSkillConditionIndex = nConditionIndex;
        m_nSkillIndex = nSkillIndex;
        m_dataSet = null;
        SkillDataSet snd;
        if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nSkillIndex, out snd))
            m_dataSet = snd;

        if (m_dataSet != null)
        {
            m_name = m_dataSet.Value.NAME;
            m_icon = m_dataSet.Value.ICON;
            m_ToolTip = m_dataSet.Value.TOOLTIP;
        }

        // The instance is created and computed before the enhance lookup, because that lookup uses
        // its SkillDataIndex.
        m_skillInstance = BaseManager<SkillManager>.Instance.MakeInstanceSkill(m_nSkillIndex, null, false);
        m_skillInstance.CalcSkill();

        SkillEnhanceSkillData enhanceData = BaseManager<SkillEnhanceManager>.Instance.GetEnhanceData(m_skillInstance.SkillDataIndex);

        // Falls back to level 1 when the character has no "RESERVE" instance data. That level then
        // drives both the enhance entry and the grow template.
        m_skillInstData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataBySkillTag(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.UUID, "RESERVE");
        m_nSkillLvl = 1;

        if (m_skillInstData != null)
            m_nSkillLvl = m_skillInstData.SKILL_LEVEL;

        SkillEnhanceSkillData.stEnhanceSkillData data;
        if (enhanceData.GetEnhance(m_nSkillLvl, out data))
            m_enhanceData = data;

        SkillNode.SetGrowTemplate(m_dataSet, m_growTempData, m_listSkillTempData, m_skillInstance, m_nSkillLvl);
    }
}

/// <summary>
/// One skill slot in the UI. The serialized node type, tag and property pair set in the inspector
/// decide which skill it shows.
/// </summary>
public class SkillNode : MonoBehaviour
{
    [SerializeField]
    private UISprite m_spriteIcon;
    [SerializeField]
    private UILabel m_labelName;
    [SerializeField]
    private UILabel m_labelLvl;
    [SerializeField]
    private UILabel m_labelMaxLvl;
    [SerializeField]
    private UILabel m_labelUpgrdCost;
    [SerializeField]
    private UILabel m_labelType;
    [SerializeField]
    private GameObject m_objLock;
    [SerializeField]
    private UILabel m_labelConditionLvl;
    /// <summary>
    /// The COUNT default matches neither branch in RefreshSkill, so a node left unset never
    /// updates.
    /// </summary>
    [SerializeField]
    private eSkillNodeType m_skillNodeType = eSkillNodeType.COUNT;
    [SerializeField]
    private eSkillTag m_skillTag = eSkillTag.COUNT;
    [SerializeField]
    private eCharacterSkillProperty m_eSkillProperty = eCharacterSkillProperty.SKILL;
    [SerializeField]
    private eCharacterSkillProperty m_eSkillConditionType = eCharacterSkillProperty.SKILL;

    private stNormalSkill m_normalSkill;
    private stOpenSkill m_openSkill;

    /// <summary>
    /// Rebuilds the node's skill object from the currently selected character each time it is
    /// called. The UI is filled only if CharacterManager knows that character's skill set.
    /// </summary>
    public void RefreshSkill()
    {
        List<SkillInstanceData> listSkillInstData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataList(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.UUID);
        string skillName = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(skillName);
        if (skillData == null)
            return;

        if (m_skillNodeType == eSkillNodeType.OPEN_SKILL)
            UpdateOpenSkill(skillData);
        else if (m_skillNodeType == eSkillNodeType.NORMAL_SKILL)
            UpdateNormalSkill(skillData, listSkillInstData);
    }

    /// <summary>
    /// Only the first entry of each MAIN_OPEN_SKILL list is used. Missing lists, empty lists, a 0
    /// value or unparsable text all leave the previous m_openSkill and UI unchanged.
    /// </summary>
    private void UpdateOpenSkill(CharacterSkillData skillData)
    {
        List<string> conditionList = skillData.GetListString(eCharacterSkillProperty.MAIN_OPEN_SKILL_CONDITION);
        List<string> defaultList = skillData.GetListString(eCharacterSkillProperty.MAIN_OPEN_SKILL);
        if (conditionList == null)
            return;
        if (defaultList == null)
            return;
        if (conditionList.Count < 1)
            return;
        if (defaultList.Count < 1)
            return;

        int condition = 0;
        int defaultSkill = 0;
        int.TryParse(conditionList[0], out condition);
        int.TryParse(defaultList[0], out defaultSkill);

        if (condition == 0 || defaultSkill == 0)
            return;

        m_openSkill = new stOpenSkill(condition, defaultSkill);

        UpdatSkillUI(m_openSkill);
    }

    private void UpdateNormalSkill(CharacterSkillData skillData, List<SkillInstanceData> listSkillInstData)
    {
        if (listSkillInstData == null)
            return;

        int nTagIndex = 0;
        // Maps the enum name's last digit to a 1-based slot. For example, a tag whose name ends in
        // "3" gives 3. Any other name leaves 0.
        if (m_skillTag.ToString().EndsWith("1"))
            nTagIndex = 1;
        else if (m_skillTag.ToString().EndsWith("2"))
            nTagIndex = 2;
        else if (m_skillTag.ToString().EndsWith("3"))
            nTagIndex = 3;

        SkillInstanceData skillInstData = null;
        // Instance data is matched to this node by the tag's enum name. The first match wins, and
        // skillInstData stays null if there is none.
        for (int i = 0; i < listSkillInstData.Count; ++i)
        {
            if (listSkillInstData[i].SKILL_TAG == m_skillTag.ToString())
            {
                skillInstData = listSkillInstData[i];
                break;
            }
        }

        m_normalSkill = new stNormalSkill(skillData, m_eSkillProperty, m_eSkillConditionType, nTagIndex, skillInstData);

        UpdatSkillUI(m_normalSkill);
    }

    /// <summary>
    /// Max level is looked up by SKILL_INDEX. The normal overload uses the instance's
    /// SkillDataIndex instead. The upgrade cost is read from m_openSkill, which is the same object
    /// when this is called from UpdateOpenSkill. The lock icon is always hidden.
    /// </summary>
    private void UpdatSkillUI(stOpenSkill skill)
    {
        SkillEnhanceSkillData enhanceData = BaseManager<SkillEnhanceManager>.Instance.GetEnhanceData(skill.SKILL_INDEX);

        Toggler.SetLabel(m_labelName, BaseManager<StringTable>.Instance.GetString(skill.NAME));
        Toggler.SetSprite(m_spriteIcon, skill.ICON);
        Toggler.SetLabel(m_labelLvl, skill.SKILL_LEVEL.ToString());
        Toggler.SetLabel(m_labelMaxLvl, string.Format("/{0}", enhanceData.MaxLevel().ToString()));
        Toggler.SetLabel(m_labelUpgrdCost, m_openSkill.ENHANCE_DATA.nRequireCount.ToString());
        Toggler.SetLabel(m_labelType, BaseManager<StringTable>.Instance.GetStatApply(skill.TOOLTIP, skill.SKILL_INSTANCE));
        Toggler.ToggleObject(m_objLock, false);
    }

    /// <summary>
    /// Without an instance or instance data the method returns and the labels keep whatever they
    /// showed before.
    /// </summary>
    private void UpdatSkillUI(stNormalSkill skill)
    {
        if (skill.SKILL_INSTANCE == null || skill.SKILL_INST_DATA == null)
            return;
        SkillEnhanceSkillData enhanceData = BaseManager<SkillEnhanceManager>.Instance.GetEnhanceData(skill.SKILL_INSTANCE.SkillDataIndex);

        Toggler.SetLabel(m_labelName, BaseManager<StringTable>.Instance.GetString(skill.NAME));
        Toggler.SetSprite(m_spriteIcon, skill.ICON);
        Toggler.SetLabel(m_labelLvl, skill.SKILL_INST_DATA.SKILL_LEVEL.ToString());
        Toggler.SetLabel(m_labelMaxLvl, string.Format("/{0}", enhanceData.MaxLevel().ToString()));
        Toggler.SetLabel(m_labelUpgrdCost, m_normalSkill.ENHANCE_DATA.nRequireCount.ToString());
        Toggler.SetLabel(m_labelType, BaseManager<StringTable>.Instance.GetStatApply(skill.TOOLTIP, skill.SKILL_INSTANCE));

        if (skill.IS_UNLOCKED)
        {
            Toggler.ToggleObject(m_objLock, false);
        }
        else
        {
            Toggler.ToggleObject(m_objLock, true);
            // The condition's rank is shown as the requirement for unlocking this slot.
            Toggler.SetLabel(m_labelConditionLvl, skill.CONDITION_DATA.nConRank.ToString());
        }
    }

    public void OnClick_SkillIcon()
    {
    }

    /// <summary>
    /// Asks the server to upgrade by 1. A normal slot sends its own tag and only does so once
    /// unlocked; an open slot sends "RESERVE". The reply is routed by the method name string
    /// "_OnReceivedUpgrade", so renaming that method means updating these calls too.
    /// </summary>
    public void OnClick_SkillUpgrade()
    {
        SkillInstanceData skillData = null;
        string szUUID = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.UUID;

        if (IsNormalSkill())
        {
            if (!m_normalSkill.IS_UNLOCKED)
                return;
            skillData = m_normalSkill.SKILL_INST_DATA;
            BaseManager<NetworkManager>.Instance.SendSkillUpgrade(szUUID, skillData.SKILL_TAG, 1, this, "_OnReceivedUpgrade");
        }
        else
        {
            BaseManager<NetworkManager>.Instance.SendSkillUpgrade(szUUID, "RESERVE", 1, this, "_OnReceivedUpgrade");
        }
    }

    /// <summary>
    /// Success is judged by the user's last packet result, not by the body. On success the node is
    /// rebuilt, so the new level and cost are shown.
    /// </summary>
    void _OnReceivedUpgrade(object body)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult != ePacketResult.PACKET_RESULT_SUCCESSED)
            return;

        this.RefreshSkill();
    }

    public bool IsNormalSkill()
    {
        if (m_skillNodeType == eSkillNodeType.NORMAL_SKILL)
            return true;
        return false;
    }

    /// <summary>
    /// Collects template indices from SKILL_START, SKILL_START_B, SKILL_START_C and
    /// SKILL_CONDITION, in that order. It resolves each index to a template and adds every
    /// template's ability values at skillLvl into growTemplateData. The list passed in is appended
    /// to, not cleared, and indices that do not resolve are skipped.
    /// </summary>
    public static void SetGrowTemplate(SkillDataSet? dataSet, GrowTemplateData growTemplateData, List<Skill_TemplateData> listSkillTempData, SkillInstance skillInstance, int skillLvl)
    {
        if (dataSet == null)
            return;

        List<int> listN = null;
        List<int> listM = null;
        List<int> listU = null;
        List<int> listCondition = null;
        List<int> listTempIndex = new List<int>();

        listN = dataSet.Value.SKILL_START;
        listM = dataSet.Value.SKILL_START_B;
        listU = dataSet.Value.SKILL_START_C;
        listCondition = dataSet.Value.SKILL_CONDITION;

        if (listN != null)
        {
            foreach (int n in listN)
                listTempIndex.Add(n);
        }
        if (listM != null)
        {
            foreach (int m in listM)
                listTempIndex.Add(m);
        }
        if (listU != null)
        {
            foreach (int u in listU)
                listTempIndex.Add(u);
        }

        if (listCondition != null)
        {
            foreach (int i in listCondition)
                listTempIndex.Add(i);
        }

        foreach (int data in listTempIndex)
        {
            Skill_TemplateData skillTemp = BaseManager<SkillManager>.Instance.GetTemplateData(data);
            if (skillTemp == null)
                continue;
            listSkillTempData.Add(skillTemp);

            int nMissileEndSkill = skillTemp.GetInteger(eSkillTemplateProperty.MISSILE_SKILL_END);
            // A template with a missile end skill also pulls in a copy of the end skill's
            // template, so its values are added as well.
            if (nMissileEndSkill != 0)
            {
                Skill_TemplateData endSkillTemp = BaseManager<SkillManager>.Instance.GetTemplateData(nMissileEndSkill);
                Skill_TemplateData calcFactorSkill = new Skill_TemplateData(endSkillTemp, false);
                listSkillTempData.Add(calcFactorSkill);
            }
        }

        foreach (Skill_TemplateData data in listSkillTempData)
        {
            // Values are computed at the given level, using the caller's already-calculated
            // instance.
            GrowTemplateData sklGrowTempData = BaseManager<SkillManager>.Instance.GetInstanceSkillAbility(skillInstance, data, skillLvl);

            foreach (stGrowValue sklGrowValue in sklGrowTempData.VALUES)
            {
                // Stat types whose enum name contains "PER_" get 100 added before they are
                // accumulated. For example, an fValue of 20 is added as 120. All other types are
                // added unchanged.
                if (sklGrowValue.statusType.ToString().Contains("PER_"))
                    growTemplateData.AddValue(sklGrowValue.statusType, sklGrowValue.fValue + 100f);

                else
                    growTemplateData.AddValue(sklGrowValue);
            }
        }
    }
}

/// <summary>
/// Shows one calculated character stat, chosen by m_statCalcType, together with its localized name.
/// </summary>
public class StatNode : MonoBehaviour
{
    [SerializeField]
    private UILabel m_labelName;
    [SerializeField]
    private UILabel m_labelData;
    [SerializeField]
    private eStatCalcType m_statCalcType = eStatCalcType.TOTAL_DAMAGE;

    public void RefreshStat()
    {
        int nLvl = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.LEVEL;
        int nReinforce = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Reinforce;
        int nRank = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank;
        int nAwakeningRank = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.AwakeningRank;

        // Brings the factor table up to the character's current level, reinforce, rank, enhance
        // groups and awakening rank before CalcStat reads it.
        BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.FACTOR_TABLE.ChangeLevel(nLvl, nReinforce, nRank, BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_GROUP, BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.EX_ENHANCE_GROUP, true, nAwakeningRank);

        int nWeight = 0;
        // Only TOTAL_DAMAGE adds the attack value weight. Every other stat type adds 0.
        if (m_statCalcType == eStatCalcType.TOTAL_DAMAGE)
            nWeight = BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA);

        float fData = BaseManager<FormulaTableManager>.Instance.CalcStat(m_statCalcType, BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.FACTOR_TABLE) + nWeight;

        // "F0" rounds to a whole number. For example, 1234.6 is shown as "1235".
        Toggler.SetLabel(m_labelData, fData.ToString("F0"));

        // The string-table key is "STRING_" followed by the enum name. For example, TOTAL_DAMAGE
        // gives "STRING_TOTAL_DAMAGE".
        string strTableKey = StringUtils.Append("STRING_", m_statCalcType.ToString());

        Toggler.SetLabel(m_labelName, BaseManager<StringTable>.Instance.GetString(strTableKey));
    }
}
