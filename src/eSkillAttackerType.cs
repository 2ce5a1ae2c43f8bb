/// <summary>
/// Who struck, by the attacker's TreeIndex: 0 is the player's own main character.
/// </summary>
public enum eSkillAttackerType
{
    ME = 0,
}
