/*
 * Fills a stage monster-info popup from a character template and a level. Init blanks the bound
 * widgets, stores the level and template, zeroes the cached stats and calls Refresh. Refresh draws
 * the grade, class and property icons, the class name, level and localized name, HP, attack and
 * defence from the level's growth factors, and the monster's skills in the skill slots. Refresh
 * returns early at several failed lookups, and each early return also skips every step after it.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageInfo_MonsterPopupInfo_EventHandler : BasePopup
{
	[SerializeField]
	private UISprite m_MonsterSprite;
	
	[SerializeField]
	private UISprite m_PropertyIconSprite;
	
	[SerializeField]
	private UISprite m_BackGroundSprite;

	[SerializeField]
	private UISprite m_LineSprite;
	
	[SerializeField]
	private UISprite m_GradeSprite;
	
	[SerializeField]
	private UILabel m_PropertyLabel;

	[SerializeField]
	private UILabel m_MonsterLvLabel;
	
	[SerializeField]
	private UILabel m_MonsterNameLabel;

	[SerializeField]
	private UILabel m_MonsterState_HP;
	[SerializeField]
	private UILabel m_MonsterState_Attack;
	[SerializeField]
	private UILabel m_MonsterState_Deffence;
	
	[SerializeField]
	private CharacterSkillInfo_Popup_EventHandler[] m_arrCharacterSkillInfo;

	private StageBaseTemplateData m_StageTemplate;
	private CharacterTemplateData m_MonsterTemplateData;

    /// <summary>
    /// Last computed stats, kept on the popup; Init resets them to zero before each Refresh.
    /// </summary>
    private float m_fCharAttackValue = 0;
    private float m_fCharDeffenceValue = 0;
    private float m_fCharHP = 0;
    private int m_nMonsterLV = 0;
    /// <summary>
    /// Reused between refreshes and cleared at the start of the skill step, so it holds only the
    /// current monster's skills.
    /// </summary>
    List<SkillDataSet> m_listReserveSkill = new List<SkillDataSet>();


    /// <summary>
    /// nMonsterLV defaults to 0, which is shown as-is and also passed to the growth-factor lookup.
    /// </summary>
    public void Init( CharacterTemplateData MonsterTemplateData, int nMonsterLV = 0)
	{
		if (null != m_MonsterSprite)
		{
			m_MonsterSprite.spriteName = string.Empty;
		}
		if (null != m_LineSprite)
		{
			m_LineSprite.spriteName = string.Empty;
		}
		if (null != m_PropertyIconSprite)
		{
			m_PropertyIconSprite.spriteName = string.Empty;
		}
		if (null != m_GradeSprite)
		{
			m_GradeSprite.spriteName = string.Empty;
		}

		if (null != m_PropertyLabel)
		{
			m_PropertyLabel.text = string.Empty;
		}
		if (null != m_MonsterLvLabel)
		{
			m_MonsterLvLabel.text = string.Empty;
		}
		if (null != m_MonsterNameLabel)
		{
			m_MonsterNameLabel.text = string.Empty;
		}
		if (null != m_MonsterState_HP)
		{
			m_MonsterState_HP.text = string.Empty;
		}
		if (null != m_MonsterState_Attack)
		{
			m_MonsterState_Attack.text = string.Empty;
		}
		if (null != m_MonsterState_Deffence)
		{
			m_MonsterState_Deffence.text = string.Empty;
		}

        m_nMonsterLV = nMonsterLV;
        m_MonsterTemplateData = MonsterTemplateData;
        m_fCharAttackValue = 0;
        m_fCharDeffenceValue = 0;
        m_fCharHP = 0;
		Refresh();
	}

	/// <summary>
	/// Grade, property and soldier type are stored as integers on the template and cast straight to
	/// their enums.
	/// </summary>
	protected override void Refresh()
	{
		if (null == m_MonsterTemplateData)
			return;

		//캐릭터 이미지
		if (null != m_MonsterSprite)
		{
			string MonsterIconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_MonsterTemplateData, eCharacterInfoDataType.ICON);
			m_MonsterSprite.spriteName = MonsterIconName;
		}

		//몬스터 등급
		eMonsterGradeSprieName gradeSpriteName = (eMonsterGradeSprieName)m_MonsterTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);
		//속성
		eCharacterProperty eProperty = (eCharacterProperty)m_MonsterTemplateData.GetInteger(eCharacterTemplateDataType.PROPERTY);
		//병종
		eCharacterSoldier eSoldierType = (eCharacterSoldier)m_MonsterTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);

		CharacterPropertyInfo PropertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(eProperty.ToString());
		CharacterSoldierInfo SoldierInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(eSoldierType.ToString());

		// Normal monsters show no grade sprite, boss and elite read GRADE_IMAGE from their grade
		// info, and any other grade value leaves the sprite empty from Init.
		if (null != m_GradeSprite)
		{
			if (gradeSpriteName == eMonsterGradeSprieName.E_MONSTER_GRADE_NORMAL)
			{
				m_GradeSprite.spriteName = string.Empty;
			}
			else if (gradeSpriteName == eMonsterGradeSprieName.E_MONSTER_GRADE_BOSS)
			{
				//보스 등급이미지 가져오기
				MonsterGradeInfo GradeInfo = BaseManager<CharacterManager>.Instance.GetMonsterGradeInfo(gradeSpriteName.ToString());
				string BossGradeImage = GradeInfo.GetPropertyString(eMonsterGradeInfoPropertyType.GRADE_IMAGE);
				m_GradeSprite.spriteName = BossGradeImage;
			}
			else if (gradeSpriteName == eMonsterGradeSprieName.E_MONSTER_GRADE_ELITE)
			{
				//엘리트 등급이미지 가져오기
				MonsterGradeInfo GradeInfo = BaseManager<CharacterManager>.Instance.GetMonsterGradeInfo(gradeSpriteName.ToString());
				string EliteGradeImage = GradeInfo.GetPropertyString(eMonsterGradeInfoPropertyType.GRADE_IMAGE);
				m_GradeSprite.spriteName = EliteGradeImage;
			}
		}

		//속성 아이콘
		if (null != m_PropertyIconSprite)
		{
			// Missing property or soldier info returns from Refresh, so the class label, level,
			// name, stats and skills stay as Init or the previous refresh left them.
			if (null == PropertyInfo || null == SoldierInfo)
				return;

			string propertyIcon = PropertyInfo.GetString(eCharacterPropertyInfo.ICON_2);
			string soldierIcon = SoldierInfo.GetString(eCharacterSoldierInfo.ICON_1);

			// Sprite names are built by concatenation: the soldier icon plus the property icon for
			// the class icon, and the property grid image plus the property icon for the frame
			// line.
			string strPropertyIconName = StringUtils.Append(soldierIcon, propertyIcon);

			if (null != m_LineSprite)
			{
				string propertyGridIcon = PropertyInfo.GetString(eCharacterPropertyInfo.GRID_IMAGE);
				string strLineIconName = string.Empty;

				strLineIconName = StringUtils.Append(propertyGridIcon, propertyIcon);

				m_LineSprite.spriteName = strLineIconName;		
			}

			m_PropertyIconSprite.spriteName = strPropertyIconName;
		}

		//병종 문자열
		if (null != m_PropertyLabel)
		{
			if (null == PropertyInfo || null == SoldierInfo)
				return;

			string soldierNameKey = SoldierInfo.GetString(eCharacterSoldierInfo.SOLDIER_TYPENAME);

			string propertyLabel = string.Empty;

			propertyLabel = BaseManager<StringTable>.Instance.GetString(soldierNameKey);
			m_PropertyLabel.text = propertyLabel;
		}

		//몬스터 레벨
		if (null != m_MonsterLvLabel)
		{
			m_MonsterLvLabel.text = m_nMonsterLV.ToString();
		}

		//몬스터 이름
		if (null != m_MonsterNameLabel)
		{
			string MonsterName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_MonsterTemplateData, eCharacterInfoDataType.NAME);
			string MonsterNameString = BaseManager<StringTable>.Instance.GetString(MonsterName);
			m_MonsterNameLabel.text = MonsterNameString;
		}
		
		//HP, Attack, Deffence
        CharacterFactorTable LastFactorTable = BaseManager<CharacterManager>.Instance.GetGrowFactor(m_MonsterTemplateData,
																															m_nMonsterLV, 
																															0, 
																															1, 
																															null,
																															null, 
																															0, 0);
        // Stats are written only when a factor table is found; "N0" rounds to a whole number with
        // group separators, so 12345.6 shows as "12,346" in an English culture.
        if (null != LastFactorTable)
        {
			m_fCharHP = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, LastFactorTable);
			m_fCharAttackValue = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, LastFactorTable);
			m_fCharDeffenceValue = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, LastFactorTable);

			if (null != m_MonsterState_HP)
			{
				m_MonsterState_HP.text = m_fCharHP.ToString("N0");
			}
			if (null != m_MonsterState_Attack)
			{
				m_MonsterState_Attack.text = m_fCharAttackValue.ToString("N0");
			}
			if (null != m_MonsterState_Deffence)
			{
				m_MonsterState_Deffence.text = m_fCharDeffenceValue.ToString("N0");
			}
		}

        //캐릭터 스킬
        // 스킬 리스트 값 세팅
        m_listReserveSkill.Clear();
        // All slots are hidden first, so slots filled for a monster with more skills do not stay
        // visible.
        if (null != m_arrCharacterSkillInfo)
        {
            for (int i = 0; i < m_arrCharacterSkillInfo.Length; ++i)
            {
                m_arrCharacterSkillInfo[i].gameObject.SetActive(false);
            }

            string SkillInfoTableID = m_MonsterTemplateData.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
            CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(SkillInfoTableID);

            if (null == skillData)
                return;

            List<string> arrSkill = skillData.GetListString(eCharacterSkillProperty.SKILL);

			if (arrSkill.Count != 0)
			{
				for (int j = 0; j < arrSkill.Count; j++)
				{
					int nArrSkillID;
					// An ID that fails to parse becomes 0 and is still looked up; only IDs that
					// resolve to a skill data set are kept.
					int.TryParse(arrSkill[j], out nArrSkillID);

					SkillDataSet skillDataSet;
					if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nArrSkillID, out skillDataSet))
					{
						m_listReserveSkill.Add(skillDataSet);
					}
				}
			}

            for (int j = 0; j < m_listReserveSkill.Count; ++j)
            {
                // Slots are filled only when the slot array can hold the whole list: with 3 slots
                // and 4 skills the loop exits at once and every slot stays hidden.
                if (m_arrCharacterSkillInfo.Length < m_listReserveSkill.Count)
                    break;

                m_arrCharacterSkillInfo[j].gameObject.SetActive(true);
                m_arrCharacterSkillInfo[j].SkillDataNode = m_listReserveSkill[j];//j 는 skillTable 에서 스킬 인덱스
                m_arrCharacterSkillInfo[j].Init(false);
            }
        }
	}

	#region Event
	/// <summary>
	/// Adds nothing to the base close handling.
	/// </summary>
	public override void OnCancleClick()
	{
		base.OnCancleClick();
	}
	#endregion
}
