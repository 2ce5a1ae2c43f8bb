/*
 * Fills a character stat page with localized titles and formatted numbers for the hero held in
 * INSTANCE_DATA. Refresh is the entry point. It returns early when INSTANCE_DATA is null;
 * otherwise it writes the name, the level and four summary stats, then calls InitDetailStat to set
 * every detail title and blank the detail values, and then RefreshDetailStat to compute each value
 * from FACTOR_TABLE through FormulaTableManager.CalcStat and to draw the experience bar. Numeric
 * values pass through _RefreshValue, which either truncates to a grouped whole number or keeps one
 * decimal and adds a percent sign. Every label is a serialized reference that the code checks for
 * null before writing, so a prefab can leave any of them unassigned.
 */
using System;
using UnityEngine;

/// <summary>
/// Stat page handler built on UI_Hero_BasePage_EventHandler. INSTANCE_DATA is not declared in this
/// class, and the code below reads CharacterTemplate, LEVEL, EXP, LEVEL_DATA and FACTOR_TABLE from
/// it. Label fields come in title/value pairs: the title gets text from the string table, and the
/// value gets a formatted CalcStat result.
/// </summary>
public class UI_Hero_CharInfo_EventHandler : UI_Hero_BasePage_EventHandler
{
    #region GUI
    /// <summary>
    /// Summary block. Refresh fills these four pairs (combat, life, defence, total power) directly
    /// and does not go through InitDetailStat or RefreshDetailStat for them.
    /// </summary>
    [SerializeField]
    UILabel m_Combat_TitleLabel;
    [SerializeField]
    UILabel m_CombatLabel;

    /// <summary>
    /// Life shows the same stat type, DEFENCE_MAX_HP_VIEW, as the detail m_HP_Label, so both labels
    /// end up with the same number.
    /// </summary>
    [SerializeField]
    UILabel m_Life_TitleLabel;
    [SerializeField]
    UILabel m_LifeLabel;

    /// <summary>
    /// These are the summary defence labels, distinct from m_Defence_Title_Label and
    /// m_Defence_Label in the detail group further down, although both titles use the same menu
    /// key.
    /// </summary>
    [SerializeField]
    UILabel m_Defence_TitleLabel;
    [SerializeField]
    UILabel m_DefenceLabel;

    /// <summary>
    /// The total power value is not a single CalcStat result. Refresh adds an attack weight from
    /// GetAttackValueWeight to TOTAL_DAMAGE before formatting.
    /// </summary>
    [SerializeField]
    UILabel m_TotalPower_TitleLabel;
    [SerializeField]
    UILabel m_TotalPowerLabel;

    /// <summary>
    /// The name comes from the character template through the string table, and the level is
    /// printed as a plain integer with no grouping.
    /// </summary>
    [SerializeField]
    UILabel m_NameLabel;
    [SerializeField]
    UILabel m_LevelLabel;

    /// <summary>
    /// Only the tail of RefreshDetailStat writes these. The sprite's fillAmount receives the
    /// progress ratio within the current level, and the label receives either the text MAX or a
    /// current/total count with a percentage.
    /// </summary>
    [SerializeField]
    UILabel m_ExpLabel;
    [SerializeField]
    UISprite m_ExpSprite;

    /// <summary>
    /// Detail attack rows. The first pair repeats the summary attack stat, and the character and
    /// weapon rows are also whole numbers. The remaining seven value labels in this group are
    /// formatted as percentages because RefreshDetailStat calls _RefreshValue with its default
    /// argument for them.
    /// </summary>
    [Header("[Attack]")]
    [SerializeField]
    UILabel m_AttackTitle_Label;
    [SerializeField]
    UILabel m_Attack_Label;
    [SerializeField]
    UILabel m_Character_Attack_Title_Label;
    [SerializeField]
    UILabel m_Character_Attack_Label;
    [SerializeField]
    UILabel m_WeaponAttack_Title_Label;
    [SerializeField]
    UILabel m_WeaponAttack_Label;
    [SerializeField]
    UILabel m_Attack_Per_Title_Increase_Label;
    [SerializeField]
    UILabel m_Attack_Per_Increase_Label;
    [SerializeField]
    UILabel m_NormalAttack_Per_Title_Increase_Label;
    [SerializeField]
    UILabel m_NormalAttack_Per_Increase_Label;
    [SerializeField]
    UILabel m_SkillAttack_Per_Title_Increase;
    [SerializeField]
    UILabel m_SkillAttack_Per_Increase;
    [SerializeField]
    UILabel m_AttackSpeed_Per_Title_Label;
    [SerializeField]
    UILabel m_AttackSpeed_Per_Label;
    [SerializeField]
    UILabel m_Critical_Per_Title_Label;
    [SerializeField]
    UILabel m_Critical_Per_Label;
    [SerializeField]
    UILabel m_CriticalDamage_Per_Title_Label;
    [SerializeField]
    UILabel m_CriticalDamage_Per_Label;
    [SerializeField]
    UILabel m_EliteMonsterDamage_Per_Increase_Title_Label;
    [SerializeField]
    UILabel m_EliteMonsterDamage_Per_Increase_Label;

    /// <summary>
    /// Detail HP rows. Total, character and item HP are whole numbers. Increase, drain, recovery
    /// and the skill cooldown decrease, which is kept in this group, are shown as percentages.
    /// </summary>
    [Header("[HP]")]
    [SerializeField]
    UILabel m_HP_Title_Label;
    [SerializeField]
    UILabel m_HP_Label;
    [SerializeField]
    UILabel m_Character_HP_Title_Label;
    [SerializeField]
    UILabel m_Character_HP_Label;
    [SerializeField]
    UILabel m_ITEM_HP_Title_Label;
    [SerializeField]
    UILabel m_ITEM_HP_Label;
    [SerializeField]
    UILabel m_HP_Per_Increase_Title_Label;
    [SerializeField]
    UILabel m_HP_Per_Increase_Label;
    [SerializeField]
    UILabel m_HP_Per_Drain_Title_Label;
    [SerializeField]
    UILabel m_HP_Per_Drain_Label;
    [SerializeField]
    UILabel m_HP_Per_Recovery_Title_Label;
    [SerializeField]
    UILabel m_HP_Per_Recovery_Label;
    [SerializeField]
    UILabel m_Skill_CoolTime_Decrease_Title_Label;
    [SerializeField]
    UILabel m_Skill_CoolTime_Decrease_Label;

    /// <summary>
    /// The PVP header title has no matching value label. Only the two damage rows below it get
    /// numbers, both as percentages.
    /// </summary>
    [Header("[PVP]")]
    [SerializeField]
    UILabel m_PVP_Title_Label;
    [SerializeField]
    UILabel m_PVP_Damage_Increase_Title_Label;
    [SerializeField]
    UILabel m_PVP_Damage_Increase_Label;
    [SerializeField]
    UILabel m_PVP_Damage_Decrease_Title_Label;
    [SerializeField]
    UILabel m_PVP_Damage_Decrease_Label;

    /// <summary>
    /// Detail defence rows. Total, character and item defence are whole numbers, and the eight rows
    /// from the defence increase onward are percentages. The fire, ice and nature rows here use
    /// different stat types than the resist rows in the next group.
    /// </summary>
    [Header("[Defence]")]
    [SerializeField]
    UILabel m_Defence_Title_Label;
    [SerializeField]
    UILabel m_Defence_Label;
    [SerializeField]
    UILabel m_Character_Defence_Title_Label;
    [SerializeField]
    UILabel m_Character_Defence_Label;
    [SerializeField]
    UILabel m_Character_Item_Defence_Title_Label;
    [SerializeField]
    UILabel m_Character_Item_Defence_Label;
    [SerializeField]
    UILabel m_Character_Item_Defence_Per_Title_Label;
    [SerializeField]
    UILabel m_Character_Item_Defence_Per_Label;
    [SerializeField]
    UILabel m_Evade_Title_Label;
    [SerializeField]
    UILabel m_Evade_Label;
    [SerializeField]
    UILabel m_Melee_Damage_Decrease_Title_Label;
    [SerializeField]
    UILabel m_Melee_Damage_Decrease_Label;
    [SerializeField]
    UILabel m_Range_Damage_Decrease_Title_Label;
    [SerializeField]
    UILabel m_Range_Damage_Decrease_Label;
    [SerializeField]
    UILabel m_Elite_Dmage_Decrease_Title_Label;
    [SerializeField]
    UILabel m_Elite_Dmage_Decrease_Label;
    [SerializeField]
    UILabel m_Fire_Dmage_Decrease_Per_Title_Label;
    [SerializeField]
    UILabel m_Fire_Dmage_Decrease_Per_Label;
    [SerializeField]
    UILabel m_Ice_Dmage_Decrease_Per_Title_Label;
    [SerializeField]
    UILabel m_Ice_Dmage_Decrease_Per_Label;
    [SerializeField]
    UILabel m_Nature_Dmage_Decrease_Per_Title_Label;
    [SerializeField]
    UILabel m_Nature_Dmage_Decrease_Per_Label;

    /// <summary>
    /// The resist header is a title only. All eight resist value labels are formatted as
    /// percentages from DEFENCE_*_RESIST stat types.
    /// </summary>
    [Header("[Resist]")]
    [SerializeField]
    UILabel m_Resist_Title_Label;
    [SerializeField]
    UILabel m_Fire_Resist_Title_Label;
    [SerializeField]
    UILabel m_Fire_Resist_Label;
    [SerializeField]
    UILabel m_Ice_Resist_Title_Label;
    [SerializeField]
    UILabel m_Ice_Resist_Label;
    [SerializeField]
    UILabel m_Poison_Resist_Title_Label;
    [SerializeField]
    UILabel m_Poison_Resist_Label;
    [SerializeField]
    UILabel m_Stun_Resist_Title_Label;
    [SerializeField]
    UILabel m_Stun_Resist_Label;
    [SerializeField]
    UILabel m_Down_Resist_Title_Label;
    [SerializeField]
    UILabel m_Down_Resist_Label;
    [SerializeField]
    UILabel m_Curse_Resist_Title_Label;
    [SerializeField]
    UILabel m_Curse_Resist_Label;
    [SerializeField]
    UILabel m_Silence_Resist_Title_Label;
    [SerializeField]
    UILabel m_Silence_Resist_Label;
    [SerializeField]
    UILabel m_Bondage_Resist_Title_Label;
    [SerializeField]
    UILabel m_Bondage_Resist_Label;

    /// <summary>
    /// Special boss header and its two percentage rows. The header text comes from the
    /// DETAIL_MENU_RAID_WORLDBOSS menu key.
    /// </summary>
    [Header("[SpecialBoss]")]
    [SerializeField]
    UILabel m_SpecialBoss_Title_Label;
    [SerializeField]
    UILabel m_SpecialBoss_Damage_Per_Increase_Title_Label;
    [SerializeField]
    UILabel m_SpecialBoss_Damage_Per_Increase_Label;
    [SerializeField]
    UILabel m_SpecialBoss_Damage_Per_Decrease_Title_Label;
    [SerializeField]
    UILabel m_SpecialBoss_Damage_Per_Decrease_Label;
    #endregion

    /// <summary>
    /// Redraws the whole page. When INSTANCE_DATA is null it returns before writing any label, so
    /// the labels keep whatever text they had. Otherwise the summary rows are written first and the
    /// detail rows last. The order of InitDetailStat then RefreshDetailStat at the end matters:
    /// InitDetailStat sets detail value labels to empty text, so if they were swapped, most detail
    /// values would stay blank.
    /// </summary>
    public override void Refresh()
    {
        //기본 스텟 초기화 및 갱신
        if (INSTANCE_DATA == null)
            return;

        //이름, 레벨
        string charNameID = BaseManager<CharacterManager>.Instance.GetCharacterInfo(INSTANCE_DATA.CharacterTemplate, eCharacterInfoDataType.NAME);
        // GetCharacterInfo returns a string id for the NAME field of the template, which GetString
        // then turns into display text. The id lookup runs even when the label is missing; only
        // the write is skipped.
        if (m_NameLabel != null)
            m_NameLabel.text = BaseManager<StringTable>.Instance.GetString(charNameID);

        // LEVEL is converted with ToString, so no thousands separator is applied, unlike the stat
        // values.
        if (m_LevelLabel != null)
            m_LevelLabel.text = INSTANCE_DATA.LEVEL.ToString();

        // This is a scratch value shared by every title block in this method. Each block
        // overwrites it before reading it, so no value carries over between blocks.
        string stringId = string.Empty;

        //공격력
        if (m_Combat_TitleLabel != null)
        {
            // Title text takes two string table steps. GameSetting maps the menu enum to a value,
            // GetString turns that value into stringId, and a second GetString on stringId yields
            // the label text. Every title assignment in this class follows this same chain.
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_ATTACK));

            m_Combat_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        // Passing false selects the whole-number branch of _RefreshValue. For example, an
        // ATTACK_DAMAGE of 15234.8 is truncated to 15234 and shown as 15,234, using the current
        // culture's group separator.
        if (m_CombatLabel != null)
            m_CombatLabel.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, INSTANCE_DATA.FACTOR_TABLE), false);

        //수비력
        if (m_Defence_TitleLabel != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_DEFENCE));
            m_Defence_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }


        // TOTAL_DEFENCE is shown as a whole number. The detail defence label recomputes the same
        // stat type later, so both labels show the same number after a full Refresh.
        if (m_DefenceLabel != null)
            m_DefenceLabel.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, INSTANCE_DATA.FACTOR_TABLE), false);

        //생명력

        if (m_Life_TitleLabel != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_HP));
            m_Life_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        // The life summary uses DEFENCE_MAX_HP_VIEW rather than a plain HP stat type. Any change
        // to which HP value is shown here should also be made for m_HP_Label to keep the two
        // labels in agreement.
        if (m_LifeLabel != null)
            m_LifeLabel.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP_VIEW, INSTANCE_DATA.FACTOR_TABLE), false);

        //종합 전투력
        if (m_TotalPower_TitleLabel != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_COMBAT_POWER));
            m_TotalPower_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_TotalPowerLabel != null)
        {
            // The weight is computed from the whole INSTANCE_DATA rather than from FACTOR_TABLE.
            // It is fetched only when the total power label exists.
            int attackWeight = BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(INSTANCE_DATA);

            // The int weight is added to the float stat before truncation. For example, 1234.7 +
            // 50 gives 1284.7, which is displayed as 1,284.
            m_TotalPowerLabel.text = _RefreshValue((BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, INSTANCE_DATA.FACTOR_TABLE) + attackWeight), false);
        }

        // InitDetailStat does not check INSTANCE_DATA itself. Calling it here, after the null
        // return at the top of Refresh, is what keeps its CalcStat calls from dereferencing a null
        // INSTANCE_DATA.
        InitDetailStat();
        RefreshDetailStat();
    }

    /// <summary>
    /// Sets every detail title and resets most detail value labels to empty text. The three total
    /// rows (attack, HP, defence) instead get a number here from StringUtils.AsCurrency on the
    /// int-cast stat. RefreshDetailStat rewrites those same three labels with _RefreshValue, so
    /// after Refresh their final text comes from _RefreshValue.
    /// </summary>
    private void InitDetailStat()
    {
        // This is scratch text for the title lookups, reused and overwritten by each block in
        // turn, the same as in Refresh.
        string stringId = string.Empty;
        if (m_AttackTitle_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_ATTACK));

            m_AttackTitle_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        // The cast to int truncates the float toward zero before AsCurrency formats it. For
        // example, 999.9 becomes 999.
        if (m_Attack_Label != null)
            m_Attack_Label.text = StringUtils.AsCurrency((int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, INSTANCE_DATA.FACTOR_TABLE));

        //기본 공격력
        if (m_Character_Attack_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_CHA_DAMAGE));
            m_Character_Attack_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        // Empty text clears whatever an earlier refresh left in this value label until
        // RefreshDetailStat writes the new number.
        if (m_Character_Attack_Label != null)
            m_Character_Attack_Label.text = string.Empty;

        //장비 공격력
        if (m_WeaponAttack_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_BASE_DAMAGE));
            m_WeaponAttack_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_WeaponAttack_Label != null)
            m_WeaponAttack_Label.text = string.Empty;

        //~증가
        if (m_Attack_Per_Title_Increase_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_DAMAGE));
            m_Attack_Per_Title_Increase_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Attack_Per_Increase_Label != null)
            m_Attack_Per_Increase_Label.text = string.Empty;

        //일반 공격 상승
        if (m_NormalAttack_Per_Title_Increase_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_NORMAL_ATTACK_DAMAGE));
            m_NormalAttack_Per_Title_Increase_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_NormalAttack_Per_Increase_Label != null)
            m_NormalAttack_Per_Increase_Label.text = string.Empty;

        //스킬 공격 상승
        if (m_SkillAttack_Per_Title_Increase != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_SKILL_ATTACK_DAMAGE));
            m_SkillAttack_Per_Title_Increase.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_SkillAttack_Per_Increase != null)
            m_SkillAttack_Per_Increase.text = string.Empty;

        //공격 속도 상승
        if (m_AttackSpeed_Per_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_BASE_PER_ATK_SPEED));
            m_AttackSpeed_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_AttackSpeed_Per_Label != null)
            m_AttackSpeed_Per_Label.text = string.Empty;

        //치명타 확률
        if (m_Critical_Per_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_CHA_PER_CRITICAL));
            m_Critical_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Critical_Per_Label != null)
            m_Critical_Per_Label.text = string.Empty;

        //치명타 공격 상승
        if (m_CriticalDamage_Per_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_BASE_PER_CRITICAL_DAMAGE));
            m_CriticalDamage_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_CriticalDamage_Per_Label != null)
            m_CriticalDamage_Per_Label.text = string.Empty;

        //정영 공격 상승
        if (m_EliteMonsterDamage_Per_Increase_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_ELITE_DAMAGE));
            m_EliteMonsterDamage_Per_Increase_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_EliteMonsterDamage_Per_Increase_Label != null)
            m_EliteMonsterDamage_Per_Increase_Label.text = string.Empty;

        //생명력
        if (m_HP_Title_Label != null)
        {
            // The detail HP title reuses DETAIL_MENU_HP, the same key as the summary life title,
            // so both headings read the same.
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_HP));
            m_HP_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        // DEFENCE_MAX_HP_VIEW is the same stat type used for the summary life value, so this row
        // and m_LifeLabel show the same figure.
        if (m_HP_Label != null)
            m_HP_Label.text = StringUtils.AsCurrency((int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP_VIEW, INSTANCE_DATA.FACTOR_TABLE));

        //기본 체력
        if (m_Character_HP_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_CHA_HP));
            m_Character_HP_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Character_HP_Label != null)
            m_Character_HP_Label.text = string.Empty;

        //추가 체력
        if (m_ITEM_HP_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_BASE_HP));
            m_ITEM_HP_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_ITEM_HP_Label != null)
            m_ITEM_HP_Label.text = string.Empty;

        //HP 증가
        if (m_HP_Per_Increase_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_HP));
            m_HP_Per_Increase_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_HP_Per_Increase_Label != null)
            m_HP_Per_Increase_Label.text = string.Empty;

        //피해량 일부 생명력으로 전환 획득
        if (m_HP_Per_Drain_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_PER_ATTACK_DRAIN));
            m_HP_Per_Drain_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_HP_Per_Drain_Label != null)
            m_HP_Per_Drain_Label.text = string.Empty;

        //생명력 회복 효과 증가
        if (m_HP_Per_Recovery_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_PER_HP_RECOVERY));
            m_HP_Per_Recovery_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_HP_Per_Recovery_Label != null)
            m_HP_Per_Recovery_Label.text = string.Empty;

        //스킬 쿨타임 감소
        if (m_Skill_CoolTime_Decrease_Title_Label != null)
        {
            // The cooldown decrease row sits among the HP fields, and its value is later formatted
            // as a percentage.
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_PER_COOLTIME_DECREASE));
            m_Skill_CoolTime_Decrease_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Skill_CoolTime_Decrease_Label != null)
            m_Skill_CoolTime_Decrease_Label.text = string.Empty;

        //PVP
        if (m_PVP_Title_Label != null)
        {
            // Only the PVP header title is set here. The PVP group has no total value label to
            // clear.
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_PVP));
            m_PVP_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        //공격 시 PVP 피해량
        if (m_PVP_Damage_Increase_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_PVP_DAMAGE));
            m_PVP_Damage_Increase_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_PVP_Damage_Increase_Label != null)
            m_PVP_Damage_Increase_Label.text = string.Empty;

        //피격 시 PVP 피해량
        if (m_PVP_Damage_Decrease_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_PVP_DEFENSE));
            m_PVP_Damage_Decrease_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_PVP_Damage_Decrease_Label != null)
            m_PVP_Damage_Decrease_Label.text = string.Empty;

        //수비력
        if (m_Defence_Title_Label != null)
        {
            // This title belongs to the detail defence pair, not the summary m_Defence_TitleLabel,
            // but it is read from the same DETAIL_MENU_DEFENCE key.
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_DEFENCE));
            m_Defence_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        // This row gets the same int cast and AsCurrency treatment as the attack and HP totals
        // above. RefreshDetailStat later replaces the text with the _RefreshValue form of
        // TOTAL_DEFENCE.
        if (m_Defence_Label != null)
            m_Defence_Label.text = StringUtils.AsCurrency((int)BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, INSTANCE_DATA.FACTOR_TABLE));

        //기본 수비력
        if (m_Character_Defence_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_CHA_DEFENSE));
            m_Character_Defence_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Character_Defence_Label != null)
            m_Character_Defence_Label.text = string.Empty;

        //추가 수비력
        if (m_Character_Item_Defence_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_BASE_DEFENSE));
            m_Character_Item_Defence_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Character_Item_Defence_Label != null)
            m_Character_Item_Defence_Label.text = string.Empty;

        //수비력 증가
        if (m_Character_Item_Defence_Per_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_DEFENCE));
            m_Character_Item_Defence_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Character_Item_Defence_Per_Label != null)
            m_Character_Item_Defence_Per_Label.text = string.Empty;

        //회피 확률
        if (m_Evade_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_CHA_PER_EVADE));
            m_Evade_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Evade_Label != null)
            m_Evade_Label.text = string.Empty;

        //근접 피해 감소
        if (m_Melee_Damage_Decrease_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_MELEE_DEFENSE));
            m_Melee_Damage_Decrease_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Melee_Damage_Decrease_Label != null)
            m_Melee_Damage_Decrease_Label.text = string.Empty;

        //원거리 피해 감소
        if (m_Range_Damage_Decrease_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_RANGE_DEFENSE));
            m_Range_Damage_Decrease_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Range_Damage_Decrease_Label != null)
            m_Range_Damage_Decrease_Label.text = string.Empty;

        //정영 몬스터 피해 감소
        if (m_Elite_Dmage_Decrease_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_ELITE_DEFENSE));
            m_Elite_Dmage_Decrease_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Elite_Dmage_Decrease_Label != null)
            m_Elite_Dmage_Decrease_Label.text = string.Empty;

        //불속성 피해 감소
        if (m_Fire_Dmage_Decrease_Per_Title_Label != null)
        {
            // The elemental damage decrease titles use DETAIL_STAT_PER_*_ATTACK_RESIST keys, while
            // the resist group below uses DETAIL_STAT_ITEM_OPTION_PER_*_RESIST keys. The two
            // groups therefore show different strings and different stat values.
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_PER_FIRE_ATTACK_RESIST));
            m_Fire_Dmage_Decrease_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Fire_Dmage_Decrease_Per_Label != null)
            m_Fire_Dmage_Decrease_Per_Label.text = string.Empty;

        //물속성 피해 감소
        if (m_Ice_Dmage_Decrease_Per_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_PER_ICE_ATTACK_RESIST));
            m_Ice_Dmage_Decrease_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Ice_Dmage_Decrease_Per_Label != null)
            m_Ice_Dmage_Decrease_Per_Label.text = string.Empty;

        //자연 피해 감소
        if (m_Nature_Dmage_Decrease_Per_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_PER_NATURE_ATTACK_RESIST));
            m_Nature_Dmage_Decrease_Per_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Nature_Dmage_Decrease_Per_Label != null)
            m_Nature_Dmage_Decrease_Per_Label.text = string.Empty;

        //저항력
        if (m_Resist_Title_Label != null)
        {
            // The resist header title has no value label of its own. Only the eight resist rows
            // that follow get cleared and later filled.
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_RESIST));
            m_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        //화염 저항
        if (m_Fire_Resist_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_FIRE_RESIST));
            m_Fire_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Fire_Resist_Label != null)
            m_Fire_Resist_Label.text = string.Empty;

        //빙결 저항
        if (m_Ice_Resist_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_ICE_RESIST));
            m_Ice_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Ice_Resist_Label != null)
            m_Ice_Resist_Label.text = string.Empty;

        //독 저항
        if (m_Poison_Resist_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_POISON_RESIST));
            m_Poison_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Poison_Resist_Label != null)
            m_Poison_Resist_Label.text = string.Empty;

        //기절 저항
        if (m_Stun_Resist_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_STUN_RESIST));
            m_Stun_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Stun_Resist_Label != null)
            m_Stun_Resist_Label.text = string.Empty;

        //다운 저항
        if (m_Down_Resist_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_DOWN_RESIST));
            m_Down_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Down_Resist_Label != null)
            m_Down_Resist_Label.text = string.Empty;

        //저주 저항
        if (m_Curse_Resist_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_CURSE_RESIST));
            m_Curse_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Curse_Resist_Label != null)
            m_Curse_Resist_Label.text = string.Empty;

        //침묵 저항
        if (m_Silence_Resist_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_SILENCE_RESIST));
            m_Silence_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Silence_Resist_Label != null)
            m_Silence_Resist_Label.text = string.Empty;

        //속박 저항
        if (m_Bondage_Resist_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_BONDAGE_RESIST));
            m_Bondage_Resist_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_Bondage_Resist_Label != null)
            m_Bondage_Resist_Label.text = string.Empty;

        //특수 보스
        if (m_SpecialBoss_Title_Label != null)
        {
            // The special boss header reads its text from the raid/world boss menu key rather than
            // a special boss key.
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_RAID_WORLDBOSS));
            m_SpecialBoss_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        //특수 보스 피해량 증가
        if (m_SpecialBoss_Damage_Per_Increase_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_RAID_DAMAGE));
            m_SpecialBoss_Damage_Per_Increase_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        if (m_SpecialBoss_Damage_Per_Increase_Label != null)
            m_SpecialBoss_Damage_Per_Increase_Label.text = string.Empty;

        //특수 보스 받는 피해량 감소
        if (m_SpecialBoss_Damage_Per_Decrease_Title_Label != null)
        {
            stringId = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_STAT_ITEM_OPTION_PER_RAID_DEFENSE));
            m_SpecialBoss_Damage_Per_Decrease_Title_Label.text = BaseManager<StringTable>.Instance.GetString(stringId);
        }

        // This is the last value reset. After this line, every detail value label except the three
        // totals holds empty text until RefreshDetailStat runs.
        if (m_SpecialBoss_Damage_Per_Decrease_Label != null)
            m_SpecialBoss_Damage_Per_Decrease_Label.text = string.Empty;

    }

    /// <summary>
    /// Formats a stat for display. The default, bPercent = true, keeps one decimal place and
    /// appends %, and every detail call that omits the second argument uses that path. Passing
    /// false drops the fraction and inserts thousands separators. The input is not checked, so
    /// negative or very large floats go through the same steps unchanged.
    /// </summary>
    private string _RefreshValue(float fvalue, bool bPercent = true)
    {
        // Both branches assign this before the return, so the empty initial value is never what
        // gets returned.
        string returnString = string.Empty;

        // Percent path: scaling by ten, rounding to an int with the rounding helper, and scaling
        // back keeps one decimal place. For example, 12.5 becomes 125, then 12.5 again, and prints
        // as 12.5%.
        if (bPercent)
        {
            fvalue = HavanaGlobal.RoundToInt(fvalue * 10, eRoundingType.OFF);
            // Multiplying by 0.1f can leave a tiny binary remainder such as 12.500001. The
            // one-place format on the next line hides it.
            fvalue = fvalue * 0.1f;

            // The "0.#" format drops a zero decimal, so 7 prints as 7% and 0 prints as 0%. A value
            // like 3.4 keeps its decimal and prints as 3.4%.
            returnString = StringUtils.Append(fvalue.ToString("0.#"), "%");
        }
        else
        {
            // Math.Truncate cuts toward zero rather than rounding. For example, 99.99 shows as 99
            // and -3.7 shows as -3. The float is widened to double for the call and narrowed back.
            fvalue = (float)Math.Truncate(fvalue);
            // The "#,##0" format always prints at least one digit and groups thousands with the
            // current culture's separator. For example, 1284 prints as 1,284 and 0 prints as 0.
            returnString = fvalue.ToString("#,##0");
        }

        return returnString;
    }

    /// <summary>
    /// Computes and writes every detail value and then the experience display. Each label makes its
    /// own CalcStat call on FACTOR_TABLE. ATTACK_DAMAGE, DEFENCE_MAX_HP_VIEW and TOTAL_DEFENCE are
    /// computed again here after Refresh already computed them, and these results replace the
    /// AsCurrency text that InitDetailStat wrote.
    /// </summary>
    private void RefreshDetailStat()
    {
        // This check is repeated here so the method can also run without Refresh. Calls that pass
        // false (total, character and item attack; total, character and item HP; total, character
        // and item defence) get whole numbers, and all other rows get one-decimal percentages.
        if (INSTANCE_DATA == null)
            return;

        //공격력
        if (m_Attack_Label != null)
            m_Attack_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, INSTANCE_DATA.FACTOR_TABLE), false);

        //캐릭터 기본 공격력
        if (m_Character_Attack_Label != null)
            m_Character_Attack_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_ATTACK, INSTANCE_DATA.FACTOR_TABLE), false);

        //장비 공격력
        if (m_WeaponAttack_Label != null)
            m_WeaponAttack_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.WEAPON_ATTACK, INSTANCE_DATA.FACTOR_TABLE), false);

        //~증가
        if (m_Attack_Per_Increase_Label != null)
            m_Attack_Per_Increase_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //일반 공격 상승
        if (m_NormalAttack_Per_Increase_Label != null)
            m_NormalAttack_Per_Increase_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_NORMAL_DAMAGE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //스킬 공격 상승
        if (m_SkillAttack_Per_Increase != null)
            m_SkillAttack_Per_Increase.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_SKILL_DAMAGE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //공격 속도 상승
        if (m_AttackSpeed_Per_Label != null)
            m_AttackSpeed_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_SPEED_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //치명타 확률
        if (m_Critical_Per_Label != null)
            m_Critical_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_RATE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //치명타 공격 상승
        if (m_CriticalDamage_Per_Label != null)
            m_CriticalDamage_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_CRITICAL_DAMAGE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //정영 공격 상승
        if (m_EliteMonsterDamage_Per_Increase_Label != null)
            m_EliteMonsterDamage_Per_Increase_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ELITE_MONSTER_DAMAGE_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE));


        //생명력
        if (m_HP_Label != null)
            m_HP_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP_VIEW, INSTANCE_DATA.FACTOR_TABLE), false);

        //기본 체력
        if (m_Character_HP_Label != null)
            m_Character_HP_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_HP, INSTANCE_DATA.FACTOR_TABLE), false);

        //추가 체력
        if (m_ITEM_HP_Label != null)
            m_ITEM_HP_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_HP, INSTANCE_DATA.FACTOR_TABLE), false);

        //HP 증가
        if (m_HP_Per_Increase_Label != null)
            m_HP_Per_Increase_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.HP_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //피해량 일부 생명력으로 전환 획득
        if (m_HP_Per_Drain_Label != null)
            m_HP_Per_Drain_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.HP_DRAIN_PER, INSTANCE_DATA.FACTOR_TABLE));

        //생명력 회복 효과 증가
        if (m_HP_Per_Recovery_Label != null)
            m_HP_Per_Recovery_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.HP_RECOVERY_PER, INSTANCE_DATA.FACTOR_TABLE));

        //스킬 쿨타임 감소
        if (m_Skill_CoolTime_Decrease_Label != null)
            m_Skill_CoolTime_Decrease_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.SKILL_COOLTIME_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));


        //PVP

        //공격 시 PVP 피해량
        if (m_PVP_Damage_Increase_Label != null)
            m_PVP_Damage_Increase_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_PVP_DAMAGE_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //피격 시 PVP 피해량
        if (m_PVP_Damage_Decrease_Label != null)
            m_PVP_Damage_Decrease_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_PVP_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));


        //수비력
        if (m_Defence_Label != null)
            m_Defence_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, INSTANCE_DATA.FACTOR_TABLE), false);

        //기본 수비력
        if (m_Character_Defence_Label != null)
            m_Character_Defence_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.CHARACTER_DEFENCE, INSTANCE_DATA.FACTOR_TABLE), false);

        //추가 수비력
        if (m_Character_Item_Defence_Label != null)
            m_Character_Item_Defence_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ITEM_DEFENCE, INSTANCE_DATA.FACTOR_TABLE), false);

        //수비력 증가
        if (m_Character_Item_Defence_Per_Label != null)
            m_Character_Item_Defence_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //회피 확률
        if (m_Evade_Label != null)
            m_Evade_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_EVADE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //근접 피해 감소
        if (m_Melee_Damage_Decrease_Label != null)
            m_Melee_Damage_Decrease_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MELEE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //원거리 피해 감소
        if (m_Range_Damage_Decrease_Label != null)
            m_Range_Damage_Decrease_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_RANGE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //정영 몬스터 피해 감소
        if (m_Elite_Dmage_Decrease_Label != null)
            m_Elite_Dmage_Decrease_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_ELITE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //불속성 피해 감소
        if (m_Fire_Dmage_Decrease_Per_Label != null)
            m_Fire_Dmage_Decrease_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_FIRE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //물속성 피해 감소
        if (m_Ice_Dmage_Decrease_Per_Label != null)
            m_Ice_Dmage_Decrease_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_ICE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //자연 피해 감소
        if (m_Nature_Dmage_Decrease_Per_Label != null)
            m_Nature_Dmage_Decrease_Per_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_NATURE_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));


        //화염 저항
        if (m_Fire_Resist_Label != null)
            m_Fire_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_FIRE_RESIST, INSTANCE_DATA.FACTOR_TABLE));

        //빙결 저항
        if (m_Ice_Resist_Label != null)
            m_Ice_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_ICE_RESIST, INSTANCE_DATA.FACTOR_TABLE));

        //독 저항
        if (m_Poison_Resist_Label != null)
            m_Poison_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_POISON_RESIST, INSTANCE_DATA.FACTOR_TABLE));

        //기절 저항
        if (m_Stun_Resist_Label != null)
            m_Stun_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_STUN_RESIST, INSTANCE_DATA.FACTOR_TABLE));

        //다운 저항
        if (m_Down_Resist_Label != null)
            m_Down_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_DOWN_RESIST, INSTANCE_DATA.FACTOR_TABLE));

        //저주 저항
        if (m_Curse_Resist_Label != null)
            m_Curse_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_CURSE_RESIST, INSTANCE_DATA.FACTOR_TABLE));

        //침묵 저항
        if (m_Silence_Resist_Label != null)
            m_Silence_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_SILENCE_RESIST, INSTANCE_DATA.FACTOR_TABLE));

        //속박 저항
        if (m_Bondage_Resist_Label != null)
            m_Bondage_Resist_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_BONDAGE_RESIST, INSTANCE_DATA.FACTOR_TABLE));



        //특수 보스 피해량 증가
        if (m_SpecialBoss_Damage_Per_Increase_Label != null)
            m_SpecialBoss_Damage_Per_Increase_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.SPECIAL_BOSS_DAMAGE_INCREASE_PER, INSTANCE_DATA.FACTOR_TABLE));

        //특수 보스 받는 피해량 감소
        if (m_SpecialBoss_Damage_Per_Decrease_Label != null)
            m_SpecialBoss_Damage_Per_Decrease_Label.text = _RefreshValue(BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.SPECIAL_BOSS_DAMAGE_DECREASE_PER, INSTANCE_DATA.FACTOR_TABLE));



        //경험치
        long restExp = INSTANCE_DATA.LEVEL_DATA.GetNextLevelRestExp(INSTANCE_DATA.EXP);
        // The ratio below treats totalExp as the experience span of the current level and restExp,
        // computed from EXP on the line above, as the part still missing.
        long totalExp = INSTANCE_DATA.LEVEL_DATA.GetNextLevelRestExpByLevel(INSTANCE_DATA.LEVEL);

        // Both operands are cast to double, so integer division cannot cut the ratio to zero. For
        // example, totalExp 1000 and restExp 250 give 0.75. A totalExp of zero produces NaN or
        // infinity rather than an exception, because floating-point division does not throw.
        double expPer = (double)(totalExp - restExp) / (double)(totalExp);

        // The fill is set from expPer even at max level. Only the label text switches to MAX
        // below.
        if (m_ExpSprite != null)
            m_ExpSprite.fillAmount = (float)expPer;

        // The label branch is independent of the sprite branch, so either one can be missing
        // without affecting the other.
        if (m_ExpLabel != null)
        {
            string textString = string.Empty;

            // At max level the text reads MAX instead of a count. The ratio computed above is
            // still applied to the sprite.
            if (INSTANCE_DATA.LEVEL_DATA.IsMaxLevel(INSTANCE_DATA.LEVEL))
            {
                textString = "MAX";
            }
            else
            {
                // This is experience gained within the current level. With the numbers above, 1000
                // - 250 gives 750.
                long current = totalExp - restExp;
                // With the numbers above this prints 750/1000 (75.0%). The counts use plain
                // ToString with no separators, and "F1" always shows exactly one decimal place in
                // the percentage.
                textString = StringUtils.Append(current.ToString(), "/", totalExp.ToString(), " (", (expPer * 100).ToString("F1"), "%)");
            }

            // The text is assigned once, after the branch, so both the MAX and count cases go
            // through the same write.
            m_ExpLabel.text = textString;
        }
    }

    public void OnClickDetailStat()
    {
    }
}
