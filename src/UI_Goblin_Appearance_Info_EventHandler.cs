/*
 * Fills the boss panel of the gold dungeon deck setting screen. After the base refresh it writes
 * the encourage value and the tip text, blanks every boss field, and then refills them from the
 * first boss id and level on the stage template. Boss stats come from a growth factor table built
 * for that template and level, and are passed through the stat formulas.
 */
using System.Collections.Generic;
using UnityEngine;
public class UI_Goblin_Appearance_Info_EventHandler : BaseDeckSetting_AppearanceMonster_EventHandler
{
	/// <summary>
	/// The member's name doubles as the string table key for the tip text.
	/// </summary>
	private enum eEncourageProperty
	{
		GOLDDUNGEON_TIP_SENTENCE
	}

	[SerializeField]
	private UILabel m_EncourageATKLabel;

	[SerializeField]
	private UILabel m_EncouragePropertyLabel;

	[SerializeField]
	private UISprite m_GoblinSprite;

	[SerializeField]
	private UILabel m_GoblinName_Label;

	[SerializeField]
	private UILabel m_GoblinLv_Label;

	[SerializeField]
	private UILabel m_GoblinState_HP_Label;

	[SerializeField]
	private UILabel m_GoblinState_Attack_Label;

	[SerializeField]
	private UILabel m_GoblinState_Deffence_Label;

	private CharacterTemplateData m_CharTemplate;

	private CharacterFactorTable m_CharacterFactorTable;

	protected override void _Refresh()
	{
		// Without a stage template nothing is refreshed, not even the base class.
		if (m_StageTemplate == null)
		{
			return;
		}
		base._Refresh();
		if (m_EncourageATKLabel != null)
		{
			int encourageProperty = GetEncourageProperty();
			// The value is formatted with digit grouping and no decimals, so 12345 shows as
			// "12,345".
			m_EncourageATKLabel.text = encourageProperty.ToString("#,##0");
		}
		if (m_EncouragePropertyLabel != null)
		{
			m_EncouragePropertyLabel.text = BaseManager<StringTable>.Instance.GetString(eEncourageProperty.GOLDDUNGEON_TIP_SENTENCE.ToString());
		}
		// Fields are blanked first, so a stage without boss data shows empty labels rather than
		// the previous boss.
		if (m_GoblinSprite != null)
		{
			m_GoblinSprite.spriteName = string.Empty;
		}
		if (m_GoblinName_Label != null)
		{
			m_GoblinName_Label.text = string.Empty;
		}
		if (m_GoblinLv_Label != null)
		{
			m_GoblinLv_Label.text = string.Empty;
		}
		if (m_GoblinState_HP_Label != null)
		{
			m_GoblinState_HP_Label.text = string.Empty;
		}
		if (m_GoblinState_Attack_Label != null)
		{
			m_GoblinState_Attack_Label.text = string.Empty;
		}
		if (m_GoblinState_Deffence_Label != null)
		{
			m_GoblinState_Deffence_Label.text = string.Empty;
		}
		RefreshBossInfo(m_StageTemplate.VIEW_BOSS_TID, m_StageTemplate.VIEW_BOSS_LV);
	}

	private void RefreshBossInfo(List<int> MonsterID, List<int> MonsterLV)
	{
		// Only the first entry of each list is used; if either list is empty, the labels stay
		// blank.
		if (MonsterID.Count == 0 || MonsterLV.Count == 0)
		{
			return;
		}
		m_CharTemplate = BaseManager<CharacterManager>.Instance.GetTemplate(MonsterID[0]);
		m_CharacterFactorTable = BaseManager<CharacterManager>.Instance.GetGrowFactor(m_CharTemplate, MonsterLV[0], 0, 1, null, null, 0, 0);
		if (m_GoblinLv_Label != null)
		{
			// The level label is written before the template is checked, so it shows even when the
			// template lookup fails.
			m_GoblinLv_Label.text = MonsterLV[0].ToString();
		}
		if (m_CharTemplate != null)
		{
			eCharacterProperty property = (eCharacterProperty)m_CharTemplate.GetInteger(eCharacterTemplateDataType.PROPERTY);
			eCharacterSoldier soldier = (eCharacterSoldier)m_CharTemplate.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);
			CharacterPropertyInfo propertyInfo = BaseManager<CharacterManager>.Instance.GetPropertyInfo(property.ToString());
			CharacterSoldierInfo soldierInfo = BaseManager<CharacterManager>.Instance.GetSoldierInfo(soldier.ToString());
			// A missing property or soldier entry leaves the icon and name blank and also skips
			// the stats below.
			if (propertyInfo == null || soldierInfo == null)
			{
				return;
			}
			if (m_GoblinSprite != null)
			{
				string iconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharTemplate, eCharacterInfoDataType.ICON);
				if (m_GoblinSprite != null)
				{
					m_GoblinSprite.spriteName = iconName;
				}
			}
			if (m_GoblinName_Label != null)
			{
				string nameKey = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharTemplate, eCharacterInfoDataType.NAME);
				m_GoblinName_Label.text = BaseManager<StringTable>.Instance.GetString(nameKey);
			}
		}
		if (m_CharacterFactorTable != null)
		{
			// Float stats are rounded by the "#,##0" format, so an HP of 1234.6 shows as "1,235".
			float maxHp = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, m_CharacterFactorTable);
			float attack = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, m_CharacterFactorTable);
			float defence = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, m_CharacterFactorTable);
			if (m_GoblinState_HP_Label != null)
			{
				m_GoblinState_HP_Label.text = maxHp.ToString("#,##0");
			}
			if (m_GoblinState_Attack_Label != null)
			{
				m_GoblinState_Attack_Label.text = attack.ToString("#,##0");
			}
			if (m_GoblinState_Deffence_Label != null)
			{
				m_GoblinState_Deffence_Label.text = defence.ToString("#,##0");
			}
		}
	}
}
