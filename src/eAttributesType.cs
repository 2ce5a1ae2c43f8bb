/// <summary>
/// Columns of a row of the combat formula table (CombatFormula.TableData reads the column named by
/// the number): a resist row (CharacterTemplateData PROPERTY_RESIST_ID) or a level row.
/// </summary>
public enum eAttributesType
{
    RESIST_FIRE = 1,
    RESIST_ICE,
    RESIST_NATURE,
    LEVEL_RESIST_FIRE,
    RESIST_STUN,
    RESIST_HOLD,
    RESIST_KNOCKBACK_A,
    RESIST_FLASH,
    RESIST_SLEEP,
    RESIST_BLIND,
    RESIST_POISON,
    RESIST_CURSE,
}
