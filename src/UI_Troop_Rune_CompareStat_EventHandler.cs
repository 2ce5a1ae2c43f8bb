/*
 * Fills a stat comparison page where each stat row has a title label, a value label for the
 * current character (INSTANCE_DATA) and a compare label showing how a second character,
 * CompareInstanceData, differs from it. Refresh first runs InitDetailStat, which writes localized
 * titles, clears the value labels and seeds attack, HP and defence. It then runs
 * RefreshDetailStat, which recomputes every stat through FormulaTableManager.CalcStat on each
 * character's FACTOR_TABLE and formats it with _RefreshValue and _CompareValue. The rune set label
 * is built from the compare character's equipped runes, grouped by set ID in GetRuneDicSet and
 * resolved through SetItemManager templates. CompareInstanceData must be assigned before Refresh
 * for any recomputed values or differences to appear.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every label here is an optional Inspector reference. Each write is guarded by a null check, or
/// for compare labels by the check at the top of _CompareValue, so a prefab may leave any row
/// unassigned. The current character is INSTANCE_DATA and the other side of the comparison is
/// CompareInstanceData.
/// </summary>
public class UI_Troop_Rune_CompareStat_EventHandler : UI_Hero_BasePage_EventHandler
{
	#region Inspector

	/// <summary>
	/// Each stat below is a triple of title, value and compare label. InitDetailStat fills the
	/// title, both passes write the value, and only RefreshDetailStat writes the compare label.
	/// </summary>
	[Header("[Attack]")]
	[SerializeField]
	private UILabel m_AttackTitle_Label = null;
	[SerializeField]
	private UILabel m_Attack_Label = null;
	[SerializeField]
	private UILabel m_Attack_Compare_Label = null;

	/// <summary>
	/// Character attack and weapon attack, like total attack, are whole-number rows, formatted and
	/// compared with bPercent false.
	/// </summary>
	[SerializeField]
	private UILabel m_Character_Attack_Title_Label = null;
	[SerializeField]
	private UILabel m_Character_Attack_Label = null;
	[SerializeField]
	private UILabel m_Character_Attack_Compare_Label = null;

	[SerializeField]
	private UILabel m_WeaponAttack_Title_Label = null;
	[SerializeField]
	private UILabel m_WeaponAttack_Label = null;
	[SerializeField]
	private UILabel m_WeaponAttack_Compare_Label = null;

	/// <summary>
	/// From here through elite monster damage, the attack rows are percentage stats shown with one
	/// decimal and a percent sign.
	/// </summary>
	[SerializeField]
	private UILabel m_Attack_Per_Title_Increase_Label = null;
	[SerializeField]
	private UILabel m_Attack_Per_Increase_Label = null;
	[SerializeField]
	private UILabel m_Attack_Per_IncreaseCompare_Label = null;

	[SerializeField]
	private UILabel m_NormalAttack_Per_Title_Increase_Label = null;
	[SerializeField]
	private UILabel m_NormalAttack_Per_Increase_Label = null;
	[SerializeField]
	private UILabel m_NormalAttack_Per_IncreaseCompare_Label = null;

	[SerializeField]
	private UILabel m_SkillAttack_Per_Title_Increase = null;
	[SerializeField]
	private UILabel m_SkillAttack_Per_Increase = null;
	[SerializeField]
	private UILabel m_SkillAttack_Per_Increase_Compare = null;

	[SerializeField]
	private UILabel m_AttackSpeed_Per_Title_Label = null;
	[SerializeField]
	private UILabel m_AttackSpeed_Per_Label = null;
	[SerializeField]
	private UILabel m_AttackSpeed_Per_CompareLabel = null;

	[SerializeField]
	private UILabel m_Critical_Per_Title_Label = null;
	[SerializeField]
	private UILabel m_Critical_Per_Label = null;
	[SerializeField]
	private UILabel m_Critical_Per_CompareLabel = null;

	[SerializeField]
	private UILabel m_CriticalDamage_Per_Title_Label = null;
	[SerializeField]
	private UILabel m_CriticalDamage_Per_Label = null;
	[SerializeField]
	private UILabel m_CriticalDamage_Per_CompareLabel = null;

	[SerializeField]
	private UILabel m_EliteMonsterDamage_Per_Increase_Title_Label = null;
	[SerializeField]
	private UILabel m_EliteMonsterDamage_Per_Increase_Label = null;
	[SerializeField]
	private UILabel m_EliteMonsterDamage_Per_Increase_CompareLabel = null;

	/// <summary>
	/// Of the HP rows, total, character and item HP are whole numbers. Increase, drain, recovery
	/// and skill cooldown decrease are percentages.
	/// </summary>
	[Header("[HP]")]
	[SerializeField]
	private UILabel m_HP_Title_Label = null;
	[SerializeField]
	private UILabel m_HP_Label = null;
	[SerializeField]
	private UILabel m_HP_Label_Compare = null;

	[SerializeField]
	private UILabel m_Character_HP_Title_Label = null;
	[SerializeField]
	private UILabel m_Character_HP_Label = null;
	[SerializeField]
	private UILabel m_Character_HP_CompareLabel = null;

	/// <summary>
	/// Item HP is compared from the ITEM_HP stat and shown as a whole number.
	/// </summary>
	[SerializeField]
	private UILabel m_ITEM_HP_Title_Label = null;
	[SerializeField]
	private UILabel m_ITEM_HP_Label = null;
	[SerializeField]
	private UILabel m_ITEM_HP_CompareLabel = null;

	[SerializeField]
	private UILabel m_HP_Per_Increase_Title_Label = null;
	[SerializeField]
	private UILabel m_HP_Per_Increase_Label = null;
	[SerializeField]
	private UILabel m_HP_Per_Increase_CompareLabel = null;

	[SerializeField]
	private UILabel m_HP_Per_Drain_Title_Label = null;
	[SerializeField]
	private UILabel m_HP_Per_Drain_Label = null;
	[SerializeField]
	private UILabel m_HP_Per_Drain_CompareLabel = null;

	[SerializeField]
	private UILabel m_HP_Per_Recovery_Title_Label = null;
	[SerializeField]
	private UILabel m_HP_Per_Recovery_Label = null;
	[SerializeField]
	private UILabel m_HP_Per_Recovery_CompareLabel = null;

	[SerializeField]
	private UILabel m_Skill_CoolTime_Decrease_Title_Label = null;
	[SerializeField]
	private UILabel m_Skill_CoolTime_Decrease_Label = null;
	[SerializeField]
	private UILabel m_Skill_CoolTime_Decrease_CompareLabel = null;

	/// <summary>
	/// Total, character and item defence are whole numbers. Every row from defence increase onward
	/// in this section is a percentage.
	/// </summary>
	[Header("[Defence]")]
	[SerializeField]
	private UILabel m_Defence_Title_Label = null;
	[SerializeField]
	private UILabel m_Defence_Label = null;
	[SerializeField]
	private UILabel m_Defence_CompareLabel = null;

	[SerializeField]
	private UILabel m_Character_Defence_Title_Label = null;
	[SerializeField]
	private UILabel m_Character_Defence_Label = null;
	[SerializeField]
	private UILabel m_Character_Defence_CompareLabel = null;

	[SerializeField]
	private UILabel m_Character_Item_Defence_Title_Label = null;
	[SerializeField]
	private UILabel m_Character_Item_Defence_Label = null;
	[SerializeField]
	private UILabel m_Character_Item_Defence_CompareLabel = null;

	[SerializeField]
	private UILabel m_Character_Item_Defence_Per_Title_Label = null;
	[SerializeField]
	private UILabel m_Character_Item_Defence_Per_Label = null;
	[SerializeField]
	private UILabel m_Character_Item_Defence_Per_CompareLabel = null;

	[SerializeField]
	private UILabel m_Evade_Title_Label = null;
	[SerializeField]
	private UILabel m_Evade_Label = null;
	[SerializeField]
	private UILabel m_Evade_CompareLabel = null;

	[SerializeField]
	private UILabel m_Melee_Damage_Decrease_Title_Label = null;
	[SerializeField]
	private UILabel m_Melee_Damage_Decrease_Label = null;
	[SerializeField]
	private UILabel m_Melee_Damage_Decrease_CompareLabel = null;

	[SerializeField]
	private UILabel m_Range_Damage_Decrease_Title_Label = null;
	[SerializeField]
	private UILabel m_Range_Damage_Decrease_Label = null;
	[SerializeField]
	private UILabel m_Range_Damage_Decrease_CompareLabel = null;

	[SerializeField]
	private UILabel m_Elite_Dmage_Decrease_Title_Label = null;
	[SerializeField]
	private UILabel m_Elite_Dmage_Decrease_Label = null;
	[SerializeField]
	private UILabel m_Elite_Dmage_Decrease_CompareLabel = null;

	[SerializeField]
	private UILabel m_Fire_Dmage_Decrease_Per_Title_Label = null;
	[SerializeField]
	private UILabel m_Fire_Dmage_Decrease_Per_Label = null;
	[SerializeField]
	private UILabel m_Fire_Dmage_Decrease_Per_CompareLabel = null;

	[SerializeField]
	private UILabel m_Ice_Dmage_Decrease_Per_Title_Label = null;
	[SerializeField]
	private UILabel m_Ice_Dmage_Decrease_Per_Label = null;
	[SerializeField]
	private UILabel m_Ice_Dmage_Decrease_Per_CompareLabel = null;

	[SerializeField]
	private UILabel m_Nature_Dmage_Decrease_Per_Title_Label = null;
	[SerializeField]
	private UILabel m_Nature_Dmage_Decrease_Per_Label = null;
	[SerializeField]
	private UILabel m_Nature_Dmage_Decrease_Per_CompareLabel = null;

	/// <summary>
	/// The resist section has a heading label with no value or compare partner. It is written once,
	/// by InitDetailStat.
	/// </summary>
	[Header("[Resist]")]
	[SerializeField]
	private UILabel m_Resist_Title_Label = null;

	/// <summary>
	/// Each resist row is a percentage. The value label relies on _RefreshValue's default of
	/// bPercent true, and the compare label passes true explicitly.
	/// </summary>
	[SerializeField]
	private UILabel m_Fire_Resist_Title_Label = null;
	[SerializeField]
	private UILabel m_Fire_Resist_Label = null;
	[SerializeField]
	private UILabel m_Fire_Resist_Label_Compare = null;

	[SerializeField]
	private UILabel m_Ice_Resist_Title_Label = null;
	[SerializeField]
	private UILabel m_Ice_Resist_Label = null;
	[SerializeField]
	private UILabel m_Ice_Resist_CompareLabel = null;

	[SerializeField]
	private UILabel m_Poison_Resist_Title_Label = null;
	[SerializeField]
	private UILabel m_Poison_Resist_Label = null;
	[SerializeField]
	private UILabel m_Poison_Resist_CompareLabel = null;

	[SerializeField]
	private UILabel m_Stun_Resist_Title_Label = null;
	[SerializeField]
	private UILabel m_Stun_Resist_Label = null;
	[SerializeField]
	private UILabel m_Stun_Resist_CompareLabel = null;

	[SerializeField]
	private UILabel m_Down_Resist_Title_Label = null;
	[SerializeField]
	private UILabel m_Down_Resist_Label = null;
	[SerializeField]
	private UILabel m_Down_Resist_CompareLabel = null;

	[SerializeField]
	private UILabel m_Curse_Resist_Title_Label = null;
	[SerializeField]
	private UILabel m_Curse_Resist_Label = null;
	[SerializeField]
	private UILabel m_Curse_Resist_CompareLabel = null;

	[SerializeField]
	private UILabel m_Silence_Resist_Title_Label = null;
	[SerializeField]
	private UILabel m_Silence_Resist_Label = null;
	[SerializeField]
	private UILabel m_Silence_Resist_CompareLabel = null;

	[SerializeField]
	private UILabel m_Bondage_Resist_Title_Label = null;
	[SerializeField]
	private UILabel m_Bondage_Resist_Label = null;
	[SerializeField]
	private UILabel m_Bondage_Resist_CompareLabel = null;

	/// <summary>
	/// Filled only by RefreshDetailStat, from the compare character's rune sets, as "set name :
	/// stat name". It is emptied when no set yields a grow value, and InitDetailStat does not touch
	/// it.
	/// </summary>
	[SerializeField] //룬 세트에 의한 특수 내용
	private UILabel m_RuneSetTitle_Label = null;
	#endregion

	//비교하려는 캐릭터 인스턴스
	private CharacterInstanceData m_CompareInstanceData = null;

	#region inspector
	/// <summary>
	/// These colors are applied to compare labels: m_UpColor when the compare character's value is
	/// higher, m_DownColor when it is lower. A zero difference gets new Color() along with empty
	/// text.
	/// </summary>
	[Header("[Color]")]
	[SerializeField]
	private Color m_UpColor = new Color();
	[SerializeField]
	private Color m_DownColor = new Color();
	#endregion
	/// <summary>
	/// Holds the second character for the comparison. Setting it does not redraw anything, so
	/// Refresh must be called afterwards. While it is null, RefreshDetailStat returns at once and
	/// only InitDetailStat's titles and seeded values appear.
	/// </summary>
	public CharacterInstanceData CompareInstanceData
	{
		get
		{
			return m_CompareInstanceData;
		}
		set
		{
			m_CompareInstanceData = value;
		}
	}

	/// <summary>
	/// The order matters. InitDetailStat clears value labels and seeds three of them, then
	/// RefreshDetailStat overwrites them. Run in reverse, the clearing would wipe the computed
	/// values.
	/// </summary>
	public override void Refresh()
	{
		InitDetailStat();
		RefreshDetailStat();
	}

	private void InitDetailStat()
	{
		// Reused as the intermediate string-table result for every title block. Each block assigns
		// it before reading it.
		string ProString = string.Empty;

		if (m_AttackTitle_Label != null)
		{
			// Each title goes through StringTable twice. The GameSetting entry for the menu key is
			// looked up, and the result of that lookup is looked up again to form the label text.
			// Every title block below follows the same two-step pattern.
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_ATTACK));
			m_AttackTitle_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Attack_Label != null)
		{
			// Seeds total attack from INSTANCE_DATA. The float is cast to int before currency
			// formatting, so 1234.9 becomes 1234. This text remains only if RefreshDetailStat
			// returns early; otherwise _RefreshValue's text replaces it.
			m_Attack_Label.text = StringUtils.AsCurrency((int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, INSTANCE_DATA.FACTOR_TABLE));
		}

		if (m_Character_Attack_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_CHA_DAMAGE));
			m_Character_Attack_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Character_Attack_Label != null)
		{
			// Value labels other than attack, HP and defence start empty, so if the comparison
			// never runs, these rows show a title with a blank value. Compare labels are not
			// touched in this method.
			m_Character_Attack_Label.text = string.Empty;
		}

		if (m_WeaponAttack_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_BASE_DAMAGE));
			m_WeaponAttack_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_WeaponAttack_Label != null)
		{
			m_WeaponAttack_Label.text = string.Empty;
		}

		if (m_Attack_Per_Title_Increase_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_DAMAGE));
			m_Attack_Per_Title_Increase_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Attack_Per_Increase_Label != null)
		{
			m_Attack_Per_Increase_Label.text = string.Empty;
		}

		if (m_NormalAttack_Per_Title_Increase_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_NORMAL_ATTACK_DAMAGE));
			m_NormalAttack_Per_Title_Increase_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_NormalAttack_Per_Increase_Label != null)
		{
			m_NormalAttack_Per_Increase_Label.text = string.Empty;
		}

		if (m_SkillAttack_Per_Title_Increase != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_SKILL_ATTACK_DAMAGE));
			m_SkillAttack_Per_Title_Increase.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_SkillAttack_Per_Increase != null)
		{
			m_SkillAttack_Per_Increase.text = string.Empty;
		}

		if (m_AttackSpeed_Per_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_BASE_PER_ATK_SPEED));
			m_AttackSpeed_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_AttackSpeed_Per_Label != null)
		{
			m_AttackSpeed_Per_Label.text = string.Empty;
		}

		if (m_Critical_Per_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_CHA_PER_CRITICAL));
			m_Critical_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Critical_Per_Label != null)
		{
			m_Critical_Per_Label.text = string.Empty;
		}

		if (m_CriticalDamage_Per_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_BASE_PER_CRITICAL_DAMAGE));
			m_CriticalDamage_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_CriticalDamage_Per_Label != null)
		{
			m_CriticalDamage_Per_Label.text = string.Empty;
		}

		if (m_EliteMonsterDamage_Per_Increase_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_ELITE_DAMAGE));
			m_EliteMonsterDamage_Per_Increase_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_EliteMonsterDamage_Per_Increase_Label != null)
		{
			m_EliteMonsterDamage_Per_Increase_Label.text = string.Empty;
		}

		// The HP heading uses the DETAIL_MENU_HP key with the same double string-table lookup as
		// the other titles.
		if (m_HP_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_HP));
			m_HP_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_HP_Label != null)
		{
			// Seeds the HP value from DEFENCE_MAX_HP_VIEW in the same int-and-currency form as
			// attack, so the HP row shows a number even when no compare character is set.
			m_HP_Label.text = StringUtils.AsCurrency((int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP_VIEW, INSTANCE_DATA.FACTOR_TABLE));
		}

		if (m_Character_HP_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_CHA_HP));
			m_Character_HP_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Character_HP_Label != null)
		{
			m_Character_HP_Label.text = string.Empty;
		}

		if (m_ITEM_HP_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_BASE_HP));
			m_ITEM_HP_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_ITEM_HP_Label != null)
		{
			m_ITEM_HP_Label.text = string.Empty;
		}

		if (m_HP_Per_Increase_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_HP));
			m_HP_Per_Increase_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_HP_Per_Increase_Label != null)
		{
			m_HP_Per_Increase_Label.text = string.Empty;
		}

		if (m_HP_Per_Drain_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_PER_ATTACK_DRAIN));
			m_HP_Per_Drain_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_HP_Per_Drain_Label != null)
		{
			m_HP_Per_Drain_Label.text = string.Empty;
		}

		if (m_HP_Per_Recovery_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_PER_HP_RECOVERY));
			m_HP_Per_Recovery_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_HP_Per_Recovery_Label != null)
		{
			m_HP_Per_Recovery_Label.text = string.Empty;
		}

		if (m_Skill_CoolTime_Decrease_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_PER_COOLTIME_DECREASE));
			m_Skill_CoolTime_Decrease_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Skill_CoolTime_Decrease_Label != null)
		{
			m_Skill_CoolTime_Decrease_Label.text = string.Empty;
		}

		// The defence heading comes from DETAIL_MENU_DEFENCE, looked up twice like the other
		// titles.
		if (m_Defence_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_DEFENCE));
			m_Defence_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Defence_Label != null)
		{
			// This is the third and last seeded value. Every other value label in the Defence
			// section starts blank.
			m_Defence_Label.text = StringUtils.AsCurrency((int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, INSTANCE_DATA.FACTOR_TABLE));
		}

		if (m_Character_Defence_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_CHA_DEFENSE));
			m_Character_Defence_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Character_Defence_Label != null)
		{
			m_Character_Defence_Label.text = string.Empty;
		}

		if (m_Character_Item_Defence_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_BASE_DEFENSE));
			m_Character_Item_Defence_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Character_Item_Defence_Label != null)
		{
			m_Character_Item_Defence_Label.text = string.Empty;
		}

		if (m_Character_Item_Defence_Per_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_DEFENCE));
			m_Character_Item_Defence_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Character_Item_Defence_Per_Label != null)
		{
			m_Character_Item_Defence_Per_Label.text = string.Empty;
		}

		if (m_Evade_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_CHA_PER_EVADE));
			m_Evade_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Evade_Label != null)
		{
			m_Evade_Label.text = string.Empty;
		}

		if (m_Melee_Damage_Decrease_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_MELEE_DEFENSE));
			m_Melee_Damage_Decrease_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Melee_Damage_Decrease_Label != null)
		{
			m_Melee_Damage_Decrease_Label.text = string.Empty;
		}

		if (m_Range_Damage_Decrease_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_RANGE_DEFENSE));
			m_Range_Damage_Decrease_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Range_Damage_Decrease_Label != null)
		{
			m_Range_Damage_Decrease_Label.text = string.Empty;
		}

		if (m_Elite_Dmage_Decrease_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_ELITE_DEFENSE));
			m_Elite_Dmage_Decrease_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Elite_Dmage_Decrease_Label != null)
		{
			m_Elite_Dmage_Decrease_Label.text = string.Empty;
		}

		if (m_Fire_Dmage_Decrease_Per_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_PER_FIRE_ATTACK_RESIST));
			m_Fire_Dmage_Decrease_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Fire_Dmage_Decrease_Per_Label != null)
		{
			m_Fire_Dmage_Decrease_Per_Label.text = string.Empty;
		}

		if (m_Ice_Dmage_Decrease_Per_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_PER_ICE_ATTACK_RESIST));
			m_Ice_Dmage_Decrease_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Ice_Dmage_Decrease_Per_Label != null)
		{
			m_Ice_Dmage_Decrease_Per_Label.text = string.Empty;
		}

		if (m_Nature_Dmage_Decrease_Per_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_PER_NATURE_ATTACK_RESIST));
			m_Nature_Dmage_Decrease_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Nature_Dmage_Decrease_Per_Label != null)
		{
			m_Nature_Dmage_Decrease_Per_Label.text = string.Empty;
		}

		// Writes the resist section heading. It has no value label to clear.
		if (m_Resist_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_RESIST));
			m_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Fire_Resist_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_FIRE_RESIST));
			m_Fire_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Fire_Resist_Label != null)
		{
			m_Fire_Resist_Label.text = string.Empty;
		}

		if (m_Ice_Resist_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_ICE_RESIST));
			m_Ice_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Ice_Resist_Label != null)
		{
			m_Ice_Resist_Label.text = string.Empty;
		}

		if (m_Poison_Resist_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_POISON_RESIST));
			m_Poison_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Poison_Resist_Label != null)
		{
			m_Poison_Resist_Label.text = string.Empty;
		}

		if (m_Stun_Resist_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_STUN_RESIST));
			m_Stun_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Stun_Resist_Label != null)
		{
			m_Stun_Resist_Label.text = string.Empty;
		}

		if (m_Down_Resist_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_DOWN_RESIST));
			m_Down_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Down_Resist_Label != null)
		{
			m_Down_Resist_Label.text = string.Empty;
		}

		if (m_Curse_Resist_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_CURSE_RESIST));
			m_Curse_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Curse_Resist_Label != null)
		{
			m_Curse_Resist_Label.text = string.Empty;
		}

		if (m_Silence_Resist_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_SILENCE_RESIST));
			m_Silence_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Silence_Resist_Label != null)
		{
			m_Silence_Resist_Label.text = string.Empty;
		}

		if (m_Bondage_Resist_Title_Label != null)
		{
			ProString = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_BONDAGE_RESIST));
			m_Bondage_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(ProString);
		}

		if (m_Bondage_Resist_Label != null)
		{
			m_Bondage_Resist_Label.text = string.Empty;
		}
	}

	/// <summary>
	/// Formats one stat value. Percent mode keeps one decimal: the value is multiplied by 10,
	/// rounded to an integer by HavanaGlobal.RoundToInt in its OFF mode, multiplied by 0.1, then
	/// written with "0.#" plus "%". For example, 12.5 becomes 125, then 12.5, then "12.5%", while
	/// 20 gives "20%" because "0.#" drops a zero decimal. Whole mode truncates toward zero and
	/// groups thousands with the current culture's separators, so 12345.9 gives "12,345" and -3.7
	/// gives "-3".
	/// </summary>
	private string _RefreshValue(float fvalue, bool bPercent = true)
	{
		string Value = string.Empty;

		if (bPercent)
		{
			// Scaling by 10 before rounding keeps exactly one decimal place. The 0.1 multiply
			// returns the value to its original scale; the float result may not be exact, but
			// "0.#" hides the trailing digits.
			fvalue = HavanaGlobal.RoundToInt(fvalue * 10.0f, eRoundingType.OFF);
			fvalue *= 0.1f;

			Value = StringUtils.Append(fvalue.ToString("0.#"), "%");
		}
		else
		{
			// Truncation, not rounding, is used here, so 99.99 shows as 99.
			fvalue = (float)System.Math.Truncate(fvalue);

			Value = fvalue.ToString("#,##0");
		}

		return Value;
	}

	/// <summary>
	/// Writes the difference between two values into a compare label. Callers pass the compare
	/// character's value as fAfterValue and INSTANCE_DATA's as fBeforeValue, and the sign is shown
	/// from the compare character's point of view. For example, before 1200 and after 1500 gives
	/// 1200 - 1500 = -300, so the label shows m_UpColor and "+300". Before 12.3 and after 10 in
	/// percent mode gives 2.3, so it shows m_DownColor and "-2.3%". A null label returns before any
	/// work, which is why RefreshDetailStat calls this without its own check.
	/// </summary>
	private void _CompareValue(UILabel _CompareLabel,float fAfterValue, float fBeforeValue,bool bPercent = true)
	{
		if(_CompareLabel == null)
		{
			return;
		}

		string CompareResult = string.Empty;
		// Stays at new Color() when the difference is zero, and Add stays empty. Both are set only
		// for non-zero differences.
		Color ResultColor = new Color();
		float fResultValue = 0.0f;
		string Add = string.Empty;

		if (bPercent)
		{
			// Both sides are rounded to tenths the same way _RefreshValue rounds them before
			// subtracting. The shown difference therefore matches the gap between the displayed
			// numbers, not the raw floats. For example, 12.34 and 12.31 both become 12.3 and
			// compare as no change.
			fAfterValue = HavanaGlobal.RoundToInt(fAfterValue * 10.0f, eRoundingType.OFF);
			fAfterValue *= 0.1f;

			fBeforeValue = HavanaGlobal.RoundToInt(fBeforeValue * 10.0f, eRoundingType.OFF);
			fBeforeValue *= 0.1f;

			// Subtracting after from before means a positive result is a loss for the compare
			// character, and a negative result is a gain.
			fResultValue = fBeforeValue - fAfterValue;

			if (fResultValue > 0.0f)
			{
				ResultColor = m_DownColor;
				Add = "-";
			}
			else if(fResultValue < 0.0f)
			{
				ResultColor = m_UpColor;
				Add = "+";
			}
		
			// The sign is already captured in Add, so only the magnitude is formatted. With "0.#",
			// a float tail such as 2.3000002 prints as "2.3".
			fResultValue = System.Math.Abs(fResultValue);

			CompareResult = StringUtils.Append(Add, fResultValue.ToString("0.#"), "%");
		}
		else
		{		
			// Whole-number mode truncates both sides before subtracting. For example, 100.9 and
			// 100.2 both become 100, so no difference is shown.
			fAfterValue = (float)System.Math.Truncate(fAfterValue);
			fBeforeValue = (float)System.Math.Truncate(fBeforeValue);

			fResultValue = fBeforeValue - fAfterValue;

			if (fResultValue > 0.0f)
			{
				ResultColor = m_DownColor;
				Add = "-";
			}
			else if (fResultValue < 0.0f)
			{
				ResultColor = m_UpColor;
				Add = "+";
			}
			
			fResultValue = System.Math.Abs(fResultValue);

			// Thousands are grouped as in _RefreshValue, so a gain of 1500 prints as "+1,500" in
			// m_UpColor.
			CompareResult = StringUtils.Append(Add, fResultValue.ToString("#,##0"));
		}

		// A zero difference clears the text, and the color applied below is then the all-zero
		// default, so unchanged stats show nothing.
		if(fResultValue == 0.0f)
		{
			CompareResult = string.Empty;
		}

		// Color and text are written on every call, so a label that earlier showed a change is
		// reset when the two values become equal.
		_CompareLabel.color = ResultColor;
		_CompareLabel.text = CompareResult;
	}

	/// <summary>
	/// Recomputes every row in the same order as the Inspector sections. Each row calls CalcStat
	/// for INSTANCE_DATA to fill the value label, then calls it again for both characters to fill
	/// the compare label, so CalcStat runs three times per stat. The bPercent flag given to
	/// _RefreshValue and _CompareValue must match within a row; otherwise the value and its
	/// difference would use different rounding.
	/// </summary>
	private void RefreshDetailStat()
	{
		// Without both characters nothing is recomputed. Value labels keep what InitDetailStat
		// wrote, and compare labels keep whatever text and color an earlier refresh left.
		if(INSTANCE_DATA == null || CompareInstanceData == null)
		{
			return;
		}

		//공격력
		if (m_Attack_Label != null)
		{
			// Replaces the currency text seeded by InitDetailStat with _RefreshValue's
			// whole-number form, which truncates the float directly.
			m_Attack_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, INSTANCE_DATA.FACTOR_TABLE), false);
		}
		// The compare character goes first and the current character second. Swapping them would
		// invert every plus or minus sign and every color.
		_CompareValue(m_Attack_Compare_Label,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, INSTANCE_DATA.FACTOR_TABLE),false);

		if (m_Character_Attack_Label != null)
		{
			m_Character_Attack_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_ATTACK, INSTANCE_DATA.FACTOR_TABLE),false);
		}
		_CompareValue(m_Character_Attack_Compare_Label,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_ATTACK, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_ATTACK, INSTANCE_DATA.FACTOR_TABLE), false);
		
		// Weapon attack is the last whole-number row of the attack section.
		if (m_WeaponAttack_Label != null)
		{
			m_WeaponAttack_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, INSTANCE_DATA.FACTOR_TABLE),false);
		}
		_CompareValue(m_WeaponAttack_Compare_Label,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, INSTANCE_DATA.FACTOR_TABLE), false);
		
		// This is the first percentage row. From here through elite monster damage, each call uses
		// bPercent true: the value label relies on the default and the compare label passes true
		// explicitly.
		if (m_Attack_Per_Increase_Label != null)
		{
			m_Attack_Per_Increase_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Attack_Per_IncreaseCompare_Label,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_INCREASE_PER, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE), true);
	
		if (m_NormalAttack_Per_Increase_Label != null)
		{
			m_NormalAttack_Per_Increase_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_NORMAL_DAMAGE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_NormalAttack_Per_IncreaseCompare_Label,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_NORMAL_DAMAGE_PER, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_NORMAL_DAMAGE_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_SkillAttack_Per_Increase != null)
		{
			m_SkillAttack_Per_Increase.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_SKILL_DAMAGE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_SkillAttack_Per_Increase_Compare,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_SKILL_DAMAGE_PER, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_SKILL_DAMAGE_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_AttackSpeed_Per_Label != null)
		{
			m_AttackSpeed_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_SPEED_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_AttackSpeed_Per_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_SPEED_INCREASE_PER, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_SPEED_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Critical_Per_Label != null)
		{
			m_Critical_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_RATE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Critical_Per_CompareLabel,
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_RATE_PER, CompareInstanceData.FACTOR_TABLE),
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_RATE_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_CriticalDamage_Per_Label != null)
		{
			m_CriticalDamage_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_DAMAGE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_CriticalDamage_Per_CompareLabel,
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_DAMAGE_PER, CompareInstanceData.FACTOR_TABLE),
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_DAMAGE_PER, INSTANCE_DATA.FACTOR_TABLE), true);
		
		if (m_EliteMonsterDamage_Per_Increase_Label != null)
		{
			m_EliteMonsterDamage_Per_Increase_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ELITE_MONSTER_DAMAGE_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_EliteMonsterDamage_Per_Increase_CompareLabel,
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ELITE_MONSTER_DAMAGE_INCREASE_PER, CompareInstanceData.FACTOR_TABLE),
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ELITE_MONSTER_DAMAGE_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE), true);
		
		//체력
		if (m_HP_Label != null)
		{
			// Total HP comes from DEFENCE_MAX_HP_VIEW, the same stat InitDetailStat seeded, now in
			// whole-number form.
			m_HP_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP_VIEW, INSTANCE_DATA.FACTOR_TABLE),false);
		}
		_CompareValue(m_HP_Label_Compare,
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP_VIEW, CompareInstanceData.FACTOR_TABLE),
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP_VIEW, INSTANCE_DATA.FACTOR_TABLE),false);
		
		if (m_Character_HP_Label != null)
		{
			m_Character_HP_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_HP, INSTANCE_DATA.FACTOR_TABLE),false);
		}
		_CompareValue(m_Character_HP_CompareLabel,
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_HP, CompareInstanceData.FACTOR_TABLE),
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_HP, INSTANCE_DATA.FACTOR_TABLE), false);

		// Item HP is read from the ITEM_HP stat and shown as a whole number, like character HP
		// above.
		if (m_ITEM_HP_Label != null)
		{
			m_ITEM_HP_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_HP, INSTANCE_DATA.FACTOR_TABLE),false);
		}
		_CompareValue(m_ITEM_HP_CompareLabel,
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_HP, CompareInstanceData.FACTOR_TABLE),
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_HP, INSTANCE_DATA.FACTOR_TABLE), false);

		// HP increase, drain, recovery and cooldown decrease are percentage rows, rounded to one
		// decimal in both the value and the difference.
		if (m_HP_Per_Increase_Label != null)
		{
			m_HP_Per_Increase_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.HP_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_HP_Per_Increase_CompareLabel,
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.HP_INCREASE_PER, CompareInstanceData.FACTOR_TABLE),
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.HP_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_HP_Per_Drain_Label != null)
		{
			m_HP_Per_Drain_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.HP_DRAIN_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_HP_Per_Drain_CompareLabel,
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.HP_DRAIN_PER, CompareInstanceData.FACTOR_TABLE),
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.HP_DRAIN_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_HP_Per_Recovery_Label != null)
		{
			m_HP_Per_Recovery_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.HP_RECOVERY_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_HP_Per_Recovery_CompareLabel,
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.HP_RECOVERY_PER, CompareInstanceData.FACTOR_TABLE),
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.HP_RECOVERY_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Skill_CoolTime_Decrease_Label != null)
		{
			m_Skill_CoolTime_Decrease_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.SKILL_COOLTIME_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Skill_CoolTime_Decrease_CompareLabel,
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.SKILL_COOLTIME_DECREASE_PER, CompareInstanceData.FACTOR_TABLE),
							BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.SKILL_COOLTIME_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE), true);
		
		//방어력
		if (m_Defence_Label != null)
		{
			// Total defence replaces the value InitDetailStat seeded for this section, using the
			// whole-number format.
			m_Defence_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, INSTANCE_DATA.FACTOR_TABLE), false);
		}
		_CompareValue(m_Defence_CompareLabel,BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, CompareInstanceData.FACTOR_TABLE),
											BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, INSTANCE_DATA.FACTOR_TABLE),false);
		
		if (m_Character_Defence_Label != null)
		{
			m_Character_Defence_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_DEFENCE, INSTANCE_DATA.FACTOR_TABLE),false);
		}
		_CompareValue(m_Character_Defence_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_DEFENCE, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_DEFENCE, INSTANCE_DATA.FACTOR_TABLE),false);

		if (m_Character_Item_Defence_Label != null)
		{
			m_Character_Item_Defence_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, INSTANCE_DATA.FACTOR_TABLE),false);
		}
		_CompareValue(m_Character_Item_Defence_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, INSTANCE_DATA.FACTOR_TABLE), false);

		// Defence increase is the first percentage row of the Defence section. Evade and the
		// melee, range, elite, fire, ice and nature decreases follow with bPercent true.
		if (m_Character_Item_Defence_Per_Label != null)
		{
			m_Character_Item_Defence_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Character_Item_Defence_Per_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_INCREASE_PER, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Evade_Label != null)
		{
			m_Evade_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_EVADE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Evade_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_EVADE_PER, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_EVADE_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Melee_Damage_Decrease_Label != null)
		{
			m_Melee_Damage_Decrease_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MELEE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Melee_Damage_Decrease_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MELEE_DAMAGE_DECREASE_PER, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MELEE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Range_Damage_Decrease_Label != null)
		{
			m_Range_Damage_Decrease_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_RANGE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Range_Damage_Decrease_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_RANGE_DAMAGE_DECREASE_PER, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_RANGE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Elite_Dmage_Decrease_Label != null)
		{
			m_Elite_Dmage_Decrease_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_ELITE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Elite_Dmage_Decrease_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_ELITE_DAMAGE_DECREASE_PER, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_ELITE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Fire_Dmage_Decrease_Per_Label != null)
		{
			m_Fire_Dmage_Decrease_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_FIRE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Fire_Dmage_Decrease_Per_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_FIRE_DAMAGE_DECREASE_PER, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_FIRE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Ice_Dmage_Decrease_Per_Label != null)
		{
			m_Ice_Dmage_Decrease_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_ICE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Ice_Dmage_Decrease_Per_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_ICE_DAMAGE_DECREASE_PER, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_ICE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Nature_Dmage_Decrease_Per_Label != null)
		{
			m_Nature_Dmage_Decrease_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_NATURE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Nature_Dmage_Decrease_Per_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_NATURE_DAMAGE_DECREASE_PER, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_NATURE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE), true);

		//저항력
		if (m_Fire_Resist_Label != null)
		{
			// The resist rows read the DEFENCE_*_RESIST stats and are all shown as percentages
			// with one decimal.
			m_Fire_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_FIRE_RESIST, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Fire_Resist_Label_Compare,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_FIRE_RESIST, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_FIRE_RESIST, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Ice_Resist_Label != null)
		{
			m_Ice_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_ICE_RESIST, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Ice_Resist_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_ICE_RESIST, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_ICE_RESIST, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Poison_Resist_Label != null)
		{
			m_Poison_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_POISON_RESIST, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Poison_Resist_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_POISON_RESIST, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_POISON_RESIST, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Stun_Resist_Label != null)
		{
			m_Stun_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_STUN_RESIST, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Stun_Resist_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_STUN_RESIST, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_STUN_RESIST, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Down_Resist_Label != null)
		{
			m_Down_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_DOWN_RESIST, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Down_Resist_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_DOWN_RESIST, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_DOWN_RESIST, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Curse_Resist_Label != null)
		{
			m_Curse_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_CURSE_RESIST, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Curse_Resist_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_CURSE_RESIST, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_CURSE_RESIST, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Silence_Resist_Label != null)
		{
			m_Silence_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_SILENCE_RESIST, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Silence_Resist_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_SILENCE_RESIST, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_SILENCE_RESIST, INSTANCE_DATA.FACTOR_TABLE), true);

		if (m_Bondage_Resist_Label != null)
		{
			m_Bondage_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_BONDAGE_RESIST, INSTANCE_DATA.FACTOR_TABLE));
		}
		_CompareValue(m_Bondage_Resist_CompareLabel,
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_BONDAGE_RESIST, CompareInstanceData.FACTOR_TABLE),
						BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_BONDAGE_RESIST, INSTANCE_DATA.FACTOR_TABLE), true);

		//룬 세트 스탯
		if (m_RuneSetTitle_Label != null)
		{
			// This row describes CompareInstanceData, not INSTANCE_DATA, so it shows the set bonus
			// of the character being compared.
			stGrowValue? templateData = GetSetStatGrowValue(CompareInstanceData);
			// No grow value means no set qualified, and the label is emptied. A title is only
			// built when a grow value exists.
			if (templateData.HasValue)
			{
				// The text has the form "set name : stat name". The set name from GetSetStatTitle
				// is looked up in StringTable, and the stat name key is StringTable.str followed
				// by the enum name of statusType. GetSetStatTitle and GetSetStatGrowValue scan the
				// sets separately with different skip rules, so when more than one set is
				// equipped, the two halves can come from different sets.
				m_RuneSetTitle_Label.text = StringUtils.Append(BaseManager<StringTable>.Instance.GetString(GetSetStatTitle(CompareInstanceData)), " : ", BaseManager<StringTable>.Instance.GetString(StringUtils.Append(StringTable.str, templateData.Value.statusType.ToString())));
			}
			else
			{
				m_RuneSetTitle_Label.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Returns the set name of the first rune set, in the dictionary's enumeration order, whose
	/// template is a RuneSetItemTemplate and whose GetRuneSetItemData for the equipped template IDs
	/// is non-empty. It takes setName from element 0. Sets with no template, a non-rune template or
	/// no data are skipped. string.Empty is returned when none qualify, including when no rune with
	/// a set ID is equipped.
	/// </summary>
	public string GetSetStatTitle(CharacterInstanceData _instanceData)
	{
		Dictionary<string, List<int>> runeDic = GetRuneDicSet(_instanceData);

		foreach (KeyValuePair<string, List<int>> item in runeDic)
		{
			// Set templates are looked up by the set ID key, and a missing template skips the set.
			SetItemTemplate setTemplate = BaseManager<SetItemManager>.Instance.GetSetItemTemplate(item.Key);
			if (setTemplate == null)
			{
				continue;
			}

			RuneSetItemTemplate runeSetItem = setTemplate as RuneSetItemTemplate;
			if (runeSetItem != null)
			{

				// GetRuneSetItemData is called here and again on the next line with the same list
				// of template IDs. Only the first entry of the result is used.
				if (runeSetItem.GetRuneSetItemData(item.Value).Count <= 0)
				{
					continue;
				}

				RuneSetItemTemplate.stRuneSetItemData setData = runeSetItem.GetRuneSetItemData(item.Value)[0];
				return setData.setName;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Unlike GetSetStatTitle, this accepts any set template, not only rune set templates. It stops
	/// at the first set whose CreateGrowTemplateData returns non-null, whether or not that data
	/// holds values. It returns VALUES[0] from that set, or null when its VALUES list is empty,
	/// even if a later set has values. Sets with no template or null grow data are skipped.
	/// </summary>
	public stGrowValue? GetSetStatGrowValue(CharacterInstanceData _instanceData)
	{
		stGrowValue? templateData = null;
		Dictionary<string, List<int>> runeDic = GetRuneDicSet(_instanceData);
		foreach (KeyValuePair<string, List<int>> item in runeDic)
		{
			SetItemTemplate setTemplate = BaseManager<SetItemManager>.Instance.GetSetItemTemplate(item.Key);
			if (setTemplate == null)
			{
				continue;
			}

			// The grow data is built from the equipped template IDs grouped under this set.
			GrowTemplateData setStatData = setTemplate.CreateGrowTemplateData(item.Value);
			if (setStatData == null)
			{
				continue;
			}

			// An empty VALUES list leaves templateData null, yet the break below still ends the
			// search.
			if (setStatData.VALUES.Count > 0)
			{
				templateData = new stGrowValue();
				// Only the first grow value is kept, and any further entries in VALUES are not
				// shown.
				templateData = setStatData.VALUES[0];
			}

			// The loop ends after the first set that produced grow data, so later sets are never
			// examined.
			break;
		}

		return templateData;
	}

	/// <summary>
	/// Groups the character's rune items by set ID. Each key is a non-empty SetID, and each value
	/// lists the ItemTemplateID of every rune in that set, in ListItemInfo order. Non-rune items
	/// and runes with a null or empty SetID are left out, and two runes with the same template ID
	/// are added twice. For example, runes A (set S, id 10), B (set S, id 11) and C (no set) give
	/// {S: [10, 11]}. _instanceData must be non-null; within this page it is reached only after
	/// RefreshDetailStat's null check.
	/// </summary>
	private Dictionary<string, List<int>> GetRuneDicSet(CharacterInstanceData _instanceData)
	{
		Dictionary<string, List<int>> setRuneDic = new Dictionary<string, List<int>>();

		for (int i = 0; i < _instanceData.ListItemInfo.Count; ++i)
		{
			// Membership is decided from the template's ItemSubType through ItemManager, so only
			// items it reports as runes are grouped.
			if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(_instanceData.ListItemInfo[i].Template.ItemSubType) == false)
			{
				continue;
			}

			string setID = _instanceData.ListItemInfo[i].Template.SetID;
			if (string.IsNullOrEmpty(setID) == false)
			{
				List<int> setData = null;
				// The first item of a set creates its list, and later items fetch that same list
				// through TryGetValue. The list stored in the dictionary is therefore the one that
				// keeps growing.
				if (setRuneDic.ContainsKey(setID) == false)
				{
					setData = new List<int>();
					setRuneDic.Add(setID, setData);
				}
				else
				{
					setRuneDic.TryGetValue(setID, out setData);
				}

				// Template IDs are appended in item order, so their order in each list follows
				// ListItemInfo.
				setData.Add(_instanceData.ListItemInfo[i].Template.ItemTemplateID);
			}
		}

		return setRuneDic;
	}
}
