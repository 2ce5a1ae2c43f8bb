/*
 * Fills a character detail popup from one CharacterInstanceData. Init blanks every sprite and
 * label and hides the skill widgets, then Refresh picks the player's or the enemy's skill instance
 * list and runs the header, stat and skill sections in that order. The header resolves sprite and
 * text keys through the character, property and soldier tables, and the stat section asks
 * FormulaTableManager for each value from the instance's factor table. The skill section walks the
 * social, active and passive skill lists and hands each widget its data, level and lock state,
 * with ArrayConditionCheck deciding the lock.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class DeckSetting_MasterPopupInfo_EventHandler : BasePopup
{

    #region Serialize 변수

    [SerializeField]
    UISprite m_MasterIcon;
	[SerializeField]
	UISprite m_LineSprite;
    [SerializeField]
    UISprite m_starGrade;
    [SerializeField]
    UISprite m_starBack;
	[SerializeField]
	UISprite m_PropertyIcon; // 속성 아이콘

    [SerializeField]
    UILabel m_SoldierTypeLabel;
    [SerializeField]
    UILabel m_LevelLabel;
    [SerializeField]
    UILabel m_MasterNameLabel;

    [SerializeField]
    UILabel m_FightingPowerLabel;
    [SerializeField]
    UILabel m_TotalDamageLabel;
    [SerializeField]
    UILabel m_TotalDefanceLabel;
    [SerializeField]
    UILabel m_HPLabel;
    [SerializeField]
    UILabel m_EvasionLabel;
    [SerializeField]
    UILabel m_AttackSpeedLabel;
    [SerializeField]
    UILabel m_CriticalPercentageLabel;
    [SerializeField]
    UILabel m_CriticalDamageLabel;

    [SerializeField]
    CharacterSkillInfo_Popup_EventHandler m_SocialSkillInfo;

    [SerializeField]
    CharacterSkillInfo_Popup_EventHandler m_ActiveSkillInfo;

    [SerializeField]
    CharacterSkillInfo_Popup_EventHandler[] m_arrPassiveSkillInfo;
    
    #endregion

    #region 내부 사용 변수

    /// <summary>
    /// Set by Init; every refresh step reads these two, and the template is always taken from the
    /// instance's CharacterTemplate.
    /// </summary>
    CharacterInstanceData m_CharacterInstanceData = null;
    CharacterTemplateData m_CharacterTemplateData = null;
    /// <summary>
    /// Skill instances owned by the shown character, replaced on each Refresh from either the
    /// player's or the enemy's data; the skill widgets read their levels from it.
    /// </summary>
    List<SkillInstanceData> m_listSkillInstData = new List<SkillInstanceData>();

    #endregion

    #region Unity API

    private SimpleJSON.JSONNode SkillDataNode;

    #endregion

    #region 외부 사용 함수

    /// <summary>
    /// Init must run before anything is shown: it stores the character, clears every field and then
    /// refreshes. The argument is dereferenced right away, so null throws. Pass bEnemyInfo as true
    /// when the character belongs to the enemy, so skill levels come from the enemy's data.
    /// </summary>
    public void Init(CharacterInstanceData _CharacterInstanceData, bool bEnemyInfo = false)
    {
        m_CharacterInstanceData = _CharacterInstanceData;
        m_CharacterTemplateData = m_CharacterInstanceData.CharacterTemplate;

        // Clearing everything first means that any refresh step which returns early leaves blanks
        // instead of values from the previously shown character.
        if (m_MasterIcon != null)
        {
            m_MasterIcon.spriteName = string.Empty;
        }

        if (m_LineSprite != null)
        {
            m_LineSprite.spriteName = string.Empty;
        }

        if (m_starGrade != null)
        {
            m_starGrade.spriteName = string.Empty;
        }

        if (m_starBack != null)
        {
            m_starBack.spriteName = string.Empty;
        }

		if (m_PropertyIcon != null)
		{
			m_PropertyIcon.spriteName = string.Empty;
		}

        if (m_SoldierTypeLabel != null)
        {
            m_SoldierTypeLabel.text = string.Empty;
        }

        if (m_LevelLabel != null)
        {
            m_LevelLabel.text = string.Empty;
        }

        if (m_MasterNameLabel != null)
        {
            m_MasterNameLabel.text = string.Empty;
        }

        if (m_FightingPowerLabel != null)
        {
            m_FightingPowerLabel.text = string.Empty;
        }

        if (m_TotalDamageLabel != null)
        {
            m_TotalDamageLabel.text = string.Empty;
        }

        if (m_TotalDefanceLabel != null)
        {
            m_TotalDefanceLabel.text = string.Empty;
        }

        if (m_HPLabel != null)
        {
            m_HPLabel.text = string.Empty;
        }

        if (m_EvasionLabel != null)
        {
            m_EvasionLabel.text = string.Empty;
        }

        if (m_AttackSpeedLabel != null)
        {
            m_AttackSpeedLabel.text = string.Empty;
        }

        if (m_CriticalPercentageLabel != null)
        {
            m_CriticalPercentageLabel.text = string.Empty;
        }

        if (m_CriticalDamageLabel != null)
        {
            m_CriticalDamageLabel.text = string.Empty;
        }

        if (m_SocialSkillInfo != null)
        {
            m_SocialSkillInfo.gameObject.SetActive(false);
        }

        if (m_ActiveSkillInfo != null)
        {
            m_ActiveSkillInfo.gameObject.SetActive(false);
        }

        // All skill widgets start hidden, and the skill section decides which ones are filled
        // again.
        if (m_arrPassiveSkillInfo != null)
        {
            for (int i = 0; i < m_arrPassiveSkillInfo.Length; i++)
            {
                m_arrPassiveSkillInfo[i].gameObject.SetActive(false);
            }
        }

        // Calls the bool overload, not the parameterless override.
        Refresh(bEnemyInfo);
    }
    
    #endregion

    #region 내부 사용 함수

    protected override void Refresh()
    {
    }

    void Refresh(bool bEnemyInfo = false)
    {
        // Both fields are set by Init, so nothing is drawn if Init has not run.
        if (m_CharacterInstanceData == null || m_CharacterTemplateData == null)
        {
            return;
        }

        // Skill levels are keyed by the character's UUID and looked up in the player's own data
        // or, when bEnemyInfo is set, in the enemy's data.
        if (!bEnemyInfo)
        {
            m_listSkillInstData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataList(m_CharacterInstanceData.UUID);
        }
        else {
            m_listSkillInstData = BaseManager<UserManager>.Instance.GetEnemy().Skill_Instance.GetSkillDataList(m_CharacterInstanceData.UUID);
        }

        // The three sections run in this order, and the skill section relies on
        // m_listSkillInstData being set just above.
        TopPartRefresh();
        StatePartRefresh();
        SkillPartRefresh();
    }

    void RefreshHeartSprite()
    {
    }

    void TopPartRefresh()
    {
        if (m_CharacterInstanceData == null)
        {
            return;
        }

        // Property and soldier type are stored as integers in the template and turned into enum
        // names, which are the keys for the info tables. If either table has no entry, the whole
        // header stays blank.
        eCharacterProperty eProperty = (eCharacterProperty)m_CharacterTemplateData.GetInteger(eCharacterTemplateDataType.PROPERTY);
        eCharacterSoldier eSoldier = (eCharacterSoldier)m_CharacterTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);
        CharacterPropertyInfo _PropertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(eProperty.ToString());
        CharacterSoldierInfo _SoldierInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(eSoldier.ToString());
        if (_PropertyInfo == null || _SoldierInfo == null)
        {
            return;
        }

        // All keys are read before any sprite is set; ICON_2 serves both the property sprite and
        // the star background.
        string strGridImage = _PropertyInfo.GetString(eCharacterPropertyInfo.GRID_IMAGE);
        string strProPertyIcon = _PropertyInfo.GetString(eCharacterPropertyInfo.ICON_2);
        string strSoldierIcon = _SoldierInfo.GetString(eCharacterSoldierInfo.ICON_1);
        string strLevelBack = _PropertyInfo.GetString(eCharacterPropertyInfo.STAR_BACK);
        string strLevelIcon = _PropertyInfo.GetString(eCharacterPropertyInfo.STAR_GRADE);
        string strSoldierType = _SoldierInfo.GetString(eCharacterSoldierInfo.SOLDIER_TYPENAME);
        // Rarity becomes its enum member name through ToString and is combined with the property's
        // grid image key to name the frame sprite.
        string strRarity = ((eCharacterRarity)m_CharacterTemplateData.GetInteger(eCharacterTemplateDataType.RARITY)).ToString();

        string strLine = string.Empty;
        strLine = StringUtils.Append(strGridImage, strRarity);

        if (m_LineSprite != null)
        {
            m_LineSprite.spriteName = strLine;
        }

        // The soldier icon key combined with the property icon key names the property sprite.
        string strPropertyIcon = StringUtils.Append(strSoldierIcon, strProPertyIcon);

        if (m_PropertyIcon != null)
        {
            m_PropertyIcon.spriteName = strPropertyIcon;
        }

        if (m_SoldierTypeLabel != null)
        {
            m_SoldierTypeLabel.text = BaseManager<StringTable>.Instance.GetString(strSoldierType);
        }

        string iconName = string.Empty;


        // Rank decides the portrait: ranks below 4 use the ICON entry, so rank 3 gives ICON and
        // rank 4 or above gives ICON2.
        if (m_CharacterInstanceData.Rank < 4)
        {
            iconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharacterTemplateData, eCharacterInfoDataType.ICON);
        }
        else
        {
            iconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharacterTemplateData, eCharacterInfoDataType.ICON2);
        }
        if (m_MasterIcon != null)
        {
            m_MasterIcon.spriteName = iconName;
        }

        if (m_LevelLabel != null)
        {
            // At max level the label reads MAX instead of the number.
            if (m_CharacterInstanceData.IsMaxLvl())
            {
                m_LevelLabel.text = "MAX";
            }
            else
            {
                m_LevelLabel.text = m_CharacterInstanceData.LEVEL.ToString();
            }
        }

        if (m_MasterNameLabel != null)
        {
            // The character table yields a string key, which StringTable turns into the displayed
            // name.
            string strName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharacterTemplateData, eCharacterInfoDataType.NAME);
            string strText = BaseManager<StringTable>.Instance.GetString(strName);
            m_MasterNameLabel.text = strText;
        }

        // The star background also takes the property icon key as its suffix.
        string strLevelBackgroundSprite = StringUtils.Append(strLevelBack, strProPertyIcon);
        if (m_starBack != null)
        {
            m_starBack.spriteName = strLevelBackgroundSprite;
        }

        // The star sprite name is built from the star grade key, Rank, an underscore and
        // AwakeningRank, in that order. With Rank 5 and AwakeningRank 2, the parts appended after
        // the key are 5, _ and 2.
        string strLevelSprite = StringUtils.Append(strLevelIcon, m_CharacterInstanceData.Rank.ToString(), "_", m_CharacterInstanceData.AwakeningRank.ToString());
        if (m_starGrade != null)
        {
            m_starGrade.spriteName = strLevelSprite;
        }
    }

    /// <summary>
    /// Each label is filled from FormulaTableManager.CalcStat on the instance's FACTOR_TABLE, and
    /// labels that are not assigned are skipped.
    /// </summary>
    void StatePartRefresh()
    {

        if (m_FightingPowerLabel != null)
        {
            // Fighting power is the TOTAL_DAMAGE stat plus the attack weight for this instance.
            // The #,##0 format rounds to a whole number with group separators, so 12345.6 shows as
            // 12,346 under a culture that uses commas.
            float fResult = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, m_CharacterInstanceData.FACTOR_TABLE) + BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(m_CharacterInstanceData);
            m_FightingPowerLabel.text = fResult.ToString("#,##0");
        }

        if (m_TotalDamageLabel != null)
        {
            float fResult = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, m_CharacterInstanceData.FACTOR_TABLE);
            m_TotalDamageLabel.text = fResult.ToString("#,##0");
        }

        if (m_TotalDefanceLabel != null)
        {
            // The cast to int drops the fraction before formatting, so 987.9 shows as 987, unlike
            // the float labels above, which round.
            int iResult = (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, m_CharacterInstanceData.FACTOR_TABLE);
            m_TotalDefanceLabel.text = iResult.ToString("#,##0");
        }

        if (m_HPLabel != null)
        {
            int iResult = (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP_VIEW, m_CharacterInstanceData.FACTOR_TABLE);
            m_HPLabel.text = iResult.ToString("#,##0");
        }

        if (m_EvasionLabel != null)
        {
            int iResult = (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_EVADE_PER, m_CharacterInstanceData.FACTOR_TABLE);
            // Percent stats are truncated to whole numbers and get a % suffix, so 12.7 shows as
            // 12%.
            m_EvasionLabel.text = iResult.ToString() + "%";
        }

        if (m_AttackSpeedLabel != null)
        {
            int iResult = (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_SPEED_INCREASE_PER, m_CharacterInstanceData.FACTOR_TABLE);
            m_AttackSpeedLabel.text = iResult.ToString() + "%";
        }



        if (m_CriticalPercentageLabel != null)
        {
            int iResult = (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_RATE_PER, m_CharacterInstanceData.FACTOR_TABLE);
            m_CriticalPercentageLabel.text = iResult.ToString() + "%";
        }

        if (m_CriticalDamageLabel != null)
        {
            int iResult = (int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_DAMAGE_PER, m_CharacterInstanceData.FACTOR_TABLE);
            m_CriticalDamageLabel.text = iResult.ToString() + "%";
        }
    }

    /// <summary>
    /// Fills the social, active and passive skill widgets in three loops that share one pattern.
    /// Each loop parses the skill ID, fetches its SkillDataSet and stops at the first missing one,
    /// then marks the widget locked or unlocked and calls its Init.
    /// </summary>
    void SkillPartRefresh()
    {
        if (null == m_listSkillInstData)
        {
            return;
        }

        // The template names a skill list entry; without it, nothing in the skill section is
        // filled.
        string strSkillListIndex = m_CharacterTemplateData.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(strSkillListIndex);
        if (null == skillData)
        {
            return;
        }

        // socialskill
        List<string> listSocialSkillCondition = skillData.GetListString(eCharacterSkillProperty.SOCIAL_SKILL_OPEN_CONDITION);
        List<string> listSocialSkill = skillData.GetListString(eCharacterSkillProperty.SOCIAL_SKILL);

        // Every pass writes to the same m_SocialSkillInfo, so with several social skills the
        // widget ends up holding the last one processed.
        for (int i = 0; i < listSocialSkill.Count; i++)
        {
            int iSkillID = 0;
            // A non-numeric entry leaves iSkillID at 0, and ID 0 is then looked up.
            int.TryParse(listSocialSkill[i], out iSkillID);
            SkillDataSet _skillData;
            if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(iSkillID, out _skillData))
            {
                break;
            }
            else
            {
                m_SocialSkillInfo.SkillDataNode = _skillData;
            }

            // Skill and condition lists must pair up by index. When their lengths differ, the loop
            // stops after the data node is assigned but before Init.
            if( listSocialSkill.Count != listSocialSkillCondition.Count )
            {
                break;
            }

            bool bLock = false;

            // A failed condition locks the skill: the level becomes -1 and the widget gets the
            // condition's required value to display. An unlocked skill gets -1 as its required
            // value instead.
            if (!ArrayConditionCheck(listSocialSkill, listSocialSkillCondition, i))
            {
                bLock = true;
                int iValue = BaseManager<ConditionManager>.Instance.GetConditionValue(System.Convert.ToInt32(listSocialSkillCondition[i]));
                m_SocialSkillInfo.SkillLevel = -1;

                m_SocialSkillInfo.RequireRankValue = iValue;
            }
            else
            {
                // The level comes from the instance whose SKILL_TAG equals the widget's own
                // m_SkillTag, and if several match, the last one wins.
                for (int k = 0; k < m_listSkillInstData.Count; k++)
                {
                    if (m_listSkillInstData[k].SKILL_TAG == m_SocialSkillInfo.m_SkillTag.ToString())
                    {
                        m_SocialSkillInfo.SkillLevel = m_listSkillInstData[k].SKILL_LEVEL;
                    }
                }
                m_SocialSkillInfo.RequireRankValue = -1;
            }

            // Convert.ToInt32 throws on a non-numeric entry, unlike the TryParse above.
            m_SocialSkillInfo.SKILL_DATA_ID = System.Convert.ToInt32(listSocialSkill[i]);

            m_SocialSkillInfo.Init(bLock);
        }


        // ActiveSkill
        List<string> listActiveSkillCondition = skillData.GetListString(eCharacterSkillProperty.SKILL_CONDITION);
        List<string> listActiveSkill = skillData.GetListString(eCharacterSkillProperty.SKILL);

        for (int i = 0; i < listActiveSkill.Count; i++)
        {
            int iSkillID = 0;
            int.TryParse(listActiveSkill[i], out iSkillID);
            SkillDataSet _skillData;

            if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(iSkillID, out _skillData))
            {
                break;
            }
            else
            {
                m_ActiveSkillInfo.SkillDataNode = _skillData;
            }

            if (listActiveSkill.Count != listActiveSkillCondition.Count)
            {
                break;
            }

            bool bLock = false;

            if (!ArrayConditionCheck(listActiveSkill, listActiveSkillCondition, i))
            {
                bLock = true;
                int iValue = BaseManager<ConditionManager>.Instance.GetConditionValue(System.Convert.ToInt32(listActiveSkillCondition[i]));
                m_ActiveSkillInfo.SkillLevel = -1;

                // Only the active skill widget also receives the matching SkillInstanceData, and
                // it is set to null when the skill is locked.
                m_ActiveSkillInfo.SkillInstanceInfo = null;
                m_ActiveSkillInfo.RequireRankValue = iValue;
            }
            else
            {
                for (int k = 0; k < m_listSkillInstData.Count; k++)
                {
                    if (m_listSkillInstData[k].SKILL_TAG == m_ActiveSkillInfo.m_SkillTag.ToString())
                    {
                        m_ActiveSkillInfo.SkillLevel = m_listSkillInstData[k].SKILL_LEVEL;
                        m_ActiveSkillInfo.SkillInstanceInfo = m_listSkillInstData[k];
                    }
                }
                m_ActiveSkillInfo.RequireRankValue = -1;
            }

            m_ActiveSkillInfo.SKILL_DATA_ID = System.Convert.ToInt32(listActiveSkill[i]);

            m_ActiveSkillInfo.Init(bLock);
        }



        List<string> listPassiveSkillCondition = skillData.GetListString(eCharacterSkillProperty.PASSIVE_CONDITION);
        List<string> listPassiveSkill = skillData.GetListString(eCharacterSkillProperty.PASSIVE);

        // Passive entries map to widgets by index: the i-th passive skill goes to
        // m_arrPassiveSkillInfo[i].
        for (int i = 0; i < listPassiveSkill.Count; i++)
        {
            int iSkillID = 0;
            int.TryParse(listPassiveSkill[i], out iSkillID);
            SkillDataSet _skillData;

            if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(iSkillID, out _skillData))
            {
                break;
            }
            else
            {
                m_arrPassiveSkillInfo[i].SkillDataNode = _skillData;
            }

            if (listPassiveSkill.Count != listPassiveSkillCondition.Count)
            {
                break;
            }

            bool bLock = false;

            if (!ArrayConditionCheck(listPassiveSkill, listPassiveSkillCondition, i))
            {
                bLock = true;
                int iValue = BaseManager<ConditionManager>.Instance.GetConditionValue(System.Convert.ToInt32(listPassiveSkillCondition[i]));
                m_arrPassiveSkillInfo[i].SkillLevel = -1;

                m_arrPassiveSkillInfo[i].RequireRankValue = iValue;
            }
            else
            {
                for (int k = 0; k < m_listSkillInstData.Count; k++)
                {
                    if (m_listSkillInstData[k].SKILL_TAG == m_arrPassiveSkillInfo[i].m_SkillTag.ToString())
                    {
                        m_arrPassiveSkillInfo[i].SkillLevel = m_listSkillInstData[k].SKILL_LEVEL;
                    }
                }
                m_arrPassiveSkillInfo[i].RequireRankValue = -1;
            }

            m_arrPassiveSkillInfo[i].SKILL_DATA_ID = System.Convert.ToInt32(listPassiveSkill[i]);

            m_arrPassiveSkillInfo[i].Init(bLock);
        }
    }

    /// <summary>
    /// Returns true for unlocked and false for locked. Missing or mismatched input (null lists,
    /// different lengths, a null condition entry, an empty template index) counts as unlocked. A
    /// missing character tree node or a failed condition counts as locked.
    /// </summary>
    bool ArrayConditionCheck(List<string> skillArray, List<string> conditionArray, int _i)
    {
        if (skillArray == null)
            return true;

        if (conditionArray == null)
            return true;

        if (skillArray.Count != conditionArray.Count)
            return true;

        //각 어레이별 몇번째 인덱스인지 확인,
        int index = _i;

        //index검사하고 잠금보여주기 / 해금처리
        if (conditionArray[index] == null)
            return true;


        // For conditions "0" and "105" with _i equal to 1, the condition ID checked is 105.
        int iCondition = System.Convert.ToInt32(conditionArray[index]);

        string strTemplateIndex = m_CharacterTemplateData.TEMPLATE_INDEX;
        if (strTemplateIndex == string.Empty)
        {
            return true;
        }
        // The template index must parse as an int here, because int.Parse throws otherwise.
        int iTemplateIndex = int.Parse(strTemplateIndex);

        CharTreeNode _node = BaseManager<CharTreeManager>.Instance.GetCharTreeByTemplateID(iTemplateIndex);
        if (_node == null)
        {
            return false;
        }
        // The tree node's m_nIndex is the value handed to CheckCondition along with the condition
        // ID.
        int iCharSocialRank = _node.m_nIndex;

        if (!BaseManager<ConditionManager>.Instance.CheckCondition(iCondition, null, iCharSocialRank))
        {
            return false;
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Closing adds nothing to the base popup behaviour.
    /// </summary>
    public override void OnCancleClick()
    {
        base.OnCancleClick();
    }
}
