/// <summary>
/// Value of a resist column of the combat formula table that makes a character immune to the
/// condition; an empty column (0) leaves the roll to the resist percentages.
/// </summary>
public enum eConditionStateResist
{
    E_CONDITION_STATE_RESIST_IMUNE = 1,
}
