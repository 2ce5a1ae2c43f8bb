/*
 * Shows a troop's state before and after a rank change side by side. Each side has icon sprites, a
 * star grid and six stat labels, and a panel shows the skill tied to the new rank. Init
 * recalculates the backup's factor table, builds the shared sprite names from the current
 * template, then refreshes the previous side, the new side and the skill, in that order. Both
 * sides use the same type, line and star-back names, so only rank, awakening rank, portrait and
 * stats differ. The stats come from FormulaTableManager, using the backup's CharFactorTable for
 * the previous side and the live FACTOR_TABLE for the new side.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Troop_RankUp_EventHandler : CacheObject
{
    [Header("ICON_Prev")]
    [SerializeField]
    private UISprite            m_Prev_Line_Sprite              = null;
    [SerializeField]
    private UISprite            m_Prev_TypeIcon_Sprite          = null;
    [SerializeField]
    private UISprite            m_Prev_StarBack_Sprite          = null;
    [SerializeField]
    private UISprite            m_Prev_Icon_Sprite              = null;
    [SerializeField]
    private UIGrid              m_PrevStarGrid                  = null;
    /// <summary>
    /// One star prefab serves both the previous and the new star grid.
    /// </summary>
    [SerializeField]
    private GameObject          m_StarPrefab                    = null;

    [Header("ICON_After")]
    [SerializeField]
    private UISprite            m_After_Line_Sprite             = null;
    [SerializeField]
    private UISprite            m_After_TypeIcon_Sprite         = null;
    [SerializeField]
    private UISprite            m_After_StarBack_Sprite         = null;
    [SerializeField]
    private UISprite            m_After_Icon_Sprite             = null;
    [SerializeField]
    private UIGrid              m_AfterStarGrid                 = null;

    [Header("Stat_Prev")]
    [SerializeField]
    private UILabel             m_PrevAttack_Label              = null;
    [SerializeField]
    private UILabel             m_PrevCri_Per_Label             = null;
    [SerializeField]
    private UILabel             m_PrevCri_Dmg_Label             = null;
    [SerializeField]
    private UILabel             m_PrevDefence_Label             = null;
    [SerializeField]
    private UILabel             m_PrevEvedance_Label            = null;
    [SerializeField]
    private UILabel             m_PrevHP_Label                  = null;

    [Header("Stat_After")]
    [SerializeField]
    private UILabel             m_AfterAttack_Label             = null;
    [SerializeField]
    private UILabel             m_AfterCri_Per_Label            = null;
    [SerializeField]
    private UILabel             m_AfterCri_Dmg_Label            = null;
    [SerializeField]
    private UILabel             m_AfterDefence_Label            = null;
    [SerializeField]
    private UILabel             m_AfterEvedance_Label           = null;
    [SerializeField]
    private UILabel             m_AfterHP_Label                 = null;

    [Header("Skill")]
    [SerializeField]
    private GameObject          m_SkillObject                   = null;
    [SerializeField]
    private UISprite            m_SkillIcon_Sprite              = null;
    [SerializeField]
    private UILabel             m_SkillName_Label               = null;

    /// <summary>
    /// Snapshot taken before the rank change, while m_AfterInfo is the live character data after
    /// it.
    /// </summary>
    private stTroopBackup       m_PrevInfo                      = null;
    private CharacterInstanceData m_AfterInfo                   = null;

    /// <summary>
    /// Sprite name parts built once in Init from the new template and shared by both sides.
    /// </summary>
    private string              m_strType                       = string.Empty;
    private string              m_strLine                       = string.Empty;
    private string              m_strStarBack                   = string.Empty;
    private string              m_strGrade                      = string.Empty;

    /// <summary>
    /// Set to null before each skill lookup and stays null when the lookup fails.
    /// </summary>
    private SkillDataSet?       SkillDataNode                   = null;

    public void Init(stTroopBackup prevInfo , CharacterInstanceData AfterInfo)
    {
        // prevInfo is used before any null check, so Init needs a non-null backup. The status is
        // recalculated first so the stat formulas read current values from its factor table.
        prevInfo.CharFactorTable.RecalcStatus();

        m_PrevInfo = prevInfo;
        m_AfterInfo = AfterInfo; 
        
        // With no new data, Init returns and every label keeps its earlier content.
        if(m_AfterInfo == null) 
            return;

        // The template stores property and soldier type as integers. Their enum member names
        // become the lookup keys for the info tables.
        eCharacterProperty      eProperty   = (eCharacterProperty)m_AfterInfo.CharacterTemplate.GetInteger(eCharacterTemplateDataType.PROPERTY);
        eCharacterSoldier       eSoldier    = (eCharacterSoldier)m_AfterInfo.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);
        CharacterPropertyInfo   PropertyInfo= BaseManager<CharacterManager>.Instance.GetPropertyInfo(eProperty.ToString());  
        CharacterSoldierInfo    SoldierInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(eSoldier.ToString());   
        // If either info entry is missing, Init returns before any refresh, so no part of the view
        // is updated.
        if(PropertyInfo == null || SoldierInfo == null) 
            return;

        string                  strLine     = PropertyInfo.GetString(eCharacterPropertyInfo.GRID_IMAGE); //라인
        string                  strTypeIcon = PropertyInfo.GetString(eCharacterPropertyInfo.ICON_2);    //속성
        string                  strTypeBase = SoldierInfo.GetString(eCharacterSoldierInfo.ICON_1);      //바탕
        string                  strStarBack = PropertyInfo.GetString(eCharacterPropertyInfo.STAR_BACK); //별바탕
        m_strGrade = PropertyInfo.GetString(eCharacterPropertyInfo.STAR_GRADE);

        // Concatenation: a soldier base icon "A" and property icon "B" give type sprite "AB". The
        // star back is built the same way from STAR_BACK plus the property icon.
        m_strType       = StringUtils.Append(strTypeBase , strTypeIcon);
        m_strStarBack   = StringUtils.Append(strStarBack , strTypeIcon);
        m_strLine       = strLine;
                
        _RefreshPrevInfo();
        _RefreshAfterInfo();
        _RefreshSkillInfo();
    }

    private void _RefreshSkillInfo()
    {
        if(m_AfterInfo == null)
            return;

        // Only a skill whose condition resolves to exactly the new rank is shown. Ranks between
        // thresholds show none.
        int nRank = m_AfterInfo.Rank;
        string strSkilIndex = string.Empty;

        string strCharacterSkill = m_AfterInfo.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData CharacterSkillData  = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(strCharacterSkill);

        List<string> listCondition  = CharacterSkillData.GetListString(eCharacterSkillProperty.SKILL_CONDITION);
        List<string> listSkill      = CharacterSkillData.GetListString(eCharacterSkillProperty.SKILL);

        // Skills pair by index with their conditions. If the two lists differ in length, the loop
        // exits before checking any pair. Each condition string goes through Convert.ToInt32,
        // which throws on non-numeric text. Example: rank 5 with conditions resolving to 3, 5 and
        // 7 picks the skill at index 1.
        for (int i = 0; i < listSkill.Count; i++)
        {
            if (listSkill.Count != listCondition.Count)
                break;

            int nValue = BaseManager<ConditionManager>.Instance.GetConditionValue(System.Convert.ToInt32(listCondition[i]));
            if (nRank == nValue)
                strSkilIndex = listSkill[i];
        }

        // This pass runs after the active skills, so a passive match replaces an active one.
        // Within each list, a later match replaces an earlier one.
        List<string> passiveCondition   = CharacterSkillData.GetListString(eCharacterSkillProperty.PASSIVE_CONDITION);
        List<string> passive            = CharacterSkillData.GetListString(eCharacterSkillProperty.PASSIVE);

        for (int i = 0; i < passive.Count; i++)
        {
            if(passive.Count != passiveCondition.Count)
                break;

            int nValue = BaseManager<ConditionManager>.Instance.GetConditionValue(System.Convert.ToInt32(passiveCondition[i]));
            if(nRank == nValue)
                strSkilIndex = passive[i];
        }

        // The skill panel is hidden when no skill matches, and shown again when one is found.
        if (string.IsNullOrEmpty(strSkilIndex))
        {
            if (m_SkillObject != null)
            {
                m_SkillObject.SetActive(false);
            }
        }
        else
        {
            if (m_SkillObject != null)
            {
                m_SkillObject.SetActive(true);
            }
            int nSkilIndex = System.Convert.ToInt32(strSkilIndex);
            // If TryGetSkillDataSet fails, the panel is still shown, but the icon and name keep
            // whatever they held before.
            SkillDataNode       = null;
            SkillDataSet? _node;
            SkillDataSet sData = new SkillDataSet();
            if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nSkilIndex , out sData))
            {
                SkillDataNode   = sData;
            }

            _node = SkillDataNode;
            if (_node.HasValue)
            {
                if (m_SkillIcon_Sprite != null)
                {
                    m_SkillIcon_Sprite.spriteName = SkillDataNode.Value.ICON;
                }
                if (m_SkillName_Label != null)
                {
                    string strKey = SkillDataNode.Value.NAME;                    
                    m_SkillName_Label.text = BaseManager<StringTable>.Instance.GetString(strKey);
                }
            }
        }
    }

    private void _RefreshPrevInfo()
    {
        if(m_PrevInfo == null)
            return;

        if(m_AfterInfo == null)
            return;

        int nPrevRank           = m_PrevInfo.Rank;
        int nPrevAwakeningRank  = m_PrevInfo.AwakeningRank;

        string strIcon          = string.Empty;
        // Ranks below 4 use ICON and ranks 4 and up use ICON2. A change from 3 to 4 therefore
        // shows different portraits on the two sides, even though both come from the new template.
        if (nPrevRank < 4)
        {
            strIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_AfterInfo.CharacterTemplate , eCharacterInfoDataType.ICON);
        }
        else
        {
            strIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_AfterInfo.CharacterTemplate , eCharacterInfoDataType.ICON2);
        }

        if(m_Prev_Line_Sprite != null)
        {   
            // The line sprite is the line name, then StringTable.Star, then the rank digits.
            m_Prev_Line_Sprite.spriteName       = StringUtils.Append(m_strLine , StringTable.Star , nPrevRank.ToString());
        }
        if(m_Prev_TypeIcon_Sprite != null)
        {
            m_Prev_TypeIcon_Sprite.spriteName   = m_strType;
        }
        if(m_Prev_StarBack_Sprite != null)
        {
            m_Prev_StarBack_Sprite.spriteName   = m_strStarBack;
        }
        if(m_Prev_Icon_Sprite != null)
        {
            m_Prev_Icon_Sprite.spriteName       = strIcon;
        }
        if(m_PrevStarGrid != null)
        {
            // Builds the star row from the rank and awakening rank with the shared star prefab.
            BaseManager<UIManager>.Instance.SetCharacterStarRank(nPrevRank , nPrevAwakeningRank, m_PrevStarGrid , m_StarPrefab, true);
        }

        if(m_PrevAttack_Label != null)
        {
            // The int cast drops the fraction, and "{0:n0}" adds group separators in the current
            // culture, so 12345.9 shows as "12,345" in en-US.
            int nAttack = (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_ATTACK , m_PrevInfo.CharFactorTable);
            m_PrevAttack_Label.text = string.Format("{0:n0}", nAttack);
        }
        if(m_PrevCri_Per_Label != null)
        {
            float fCri_Per = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_RATE_PER , m_PrevInfo.CharFactorTable);
            // "F1" keeps one decimal place before the percent sign, so 12.34 shows as "12.3%".
            m_PrevCri_Per_Label.text = StringUtils.Append(fCri_Per.ToString("F1"), "%");
        }
        if(m_PrevCri_Dmg_Label != null)
        {            
            float fCri_Dmg = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_DAMAGE_PER , m_PrevInfo.CharFactorTable);
            m_PrevCri_Dmg_Label.text = StringUtils.Append(fCri_Dmg.ToString("F1") , "%");
        }
        if(m_PrevDefence_Label != null)
        {
            int nDefence = (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_DEFENCE , m_PrevInfo.CharFactorTable);
            m_PrevDefence_Label.text = string.Format("{0:n0}", nDefence);
        }
        if(m_PrevEvedance_Label != null)
        {
            float fEva = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_EVADE_PER , m_PrevInfo.CharFactorTable);
            m_PrevEvedance_Label.text = StringUtils.Append(fEva.ToString("F1") , "%");
        }
        if(m_PrevHP_Label != null)
        {
            int nHp = (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_HP , m_PrevInfo.CharFactorTable);
            m_PrevHP_Label.text = string.Format("{0:n0}", nHp);
        }
    }
    /// <summary>
    /// Mirrors _RefreshPrevInfo with the live data, and it runs even when no backup was given.
    /// FACTOR_TABLE is read as it is, without the recalculation done for the backup.
    /// </summary>
    private void _RefreshAfterInfo()
    {
        if(m_AfterInfo == null)
            return;
        
        int nAfterRank          = m_AfterInfo.Rank;
        int nAfterAwakeningRank = m_AfterInfo.AwakeningRank;

        string strIcon          = string.Empty;
        if (nAfterRank < 4)
        {
            strIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_AfterInfo.CharacterTemplate , eCharacterInfoDataType.ICON);
        }
        else
        {
            strIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_AfterInfo.CharacterTemplate , eCharacterInfoDataType.ICON2);
        }

        if(m_After_Line_Sprite != null)
        {   
            m_After_Line_Sprite.spriteName       = StringUtils.Append(m_strLine , StringTable.Star , nAfterRank.ToString());
        }
        if(m_After_TypeIcon_Sprite != null)
        {
            m_After_TypeIcon_Sprite.spriteName   = m_strType;
        }
        if(m_After_StarBack_Sprite != null)
        {
            m_After_StarBack_Sprite.spriteName   = m_strStarBack;
        }
        if(m_After_Icon_Sprite != null)
        {
            m_After_Icon_Sprite.spriteName       = strIcon;
        }
        if(m_AfterStarGrid != null)
        {
            BaseManager<UIManager>.Instance.SetCharacterStarRank(nAfterRank , nAfterAwakeningRank, m_AfterStarGrid , m_StarPrefab, true);
        }

        if(m_AfterAttack_Label != null)
        {
            int nAttack = (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_ATTACK, m_AfterInfo.FACTOR_TABLE);
            m_AfterAttack_Label.text = string.Format("{0:n0}", nAttack);            
        }
        if(m_AfterCri_Per_Label != null)
        {
            float fCri_Per = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_RATE_PER, m_AfterInfo.FACTOR_TABLE);
            m_AfterCri_Per_Label.text = StringUtils.Append(fCri_Per.ToString("F1"), "%");
        }
        if(m_AfterCri_Dmg_Label != null)
        {            
            float fCri_Dmg = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_DAMAGE_PER, m_AfterInfo.FACTOR_TABLE);
            m_AfterCri_Dmg_Label.text = StringUtils.Append(fCri_Dmg.ToString("F1"), "%");
        }
        if(m_AfterDefence_Label != null)
        {
            int nDefence = (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_DEFENCE, m_AfterInfo.FACTOR_TABLE);
            m_AfterDefence_Label.text = string.Format("{0:n0}", nDefence);
        }
        if(m_AfterEvedance_Label != null)
        {
            float fEva = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_EVADE_PER, m_AfterInfo.FACTOR_TABLE);
            m_AfterEvedance_Label.text = StringUtils.Append(fEva.ToString("F1"), "%");
        }
        if(m_AfterHP_Label != null)
        {
            int nHp = (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_HP, m_AfterInfo.FACTOR_TABLE);
            m_AfterHP_Label.text = string.Format("{0:n0}", nHp);
        }
    }

}
