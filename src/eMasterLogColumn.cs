//========= Log Scheme.
public enum eMasterLogColumn
{
    /// <summary>
    /// Columns take values 0 to 28 in declared order, from EventDate to Etc, so inserting one
    /// renumbers every column after it.
    /// </summary>
    EventDate,
    LogType,
    PlayerKey,
    NickName,
    MasterName,
    ReasonCode,
    BeforeGrade,
    AfterGrade,
    GetExp,
    BeforeLevel,
    AfterLevel,
    BeforeSLevel,
    AfterSLevel,
    UseGold,
    AfterGold,
    UseSoulstone,
    AfterSoulstone,
    EssenceName,
    UseEssence,
    AfterEssence,
    Potion,
    UsePotion,
    AfterPotion,
    GetPotionExp,
    AfterExp,
    SkillName,
    SkillLevelUp,
    AfterSkillLevel,
    Etc
}
