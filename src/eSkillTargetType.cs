/// <summary>
/// Who was struck, by the target's TreeIndex: 0 is a master (main character).
/// </summary>
public enum eSkillTargetType
{
    MASTER = 0,
}
