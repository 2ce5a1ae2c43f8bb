/// <summary>
/// Eighteen skill kinds valued 0 to 17. NORMAL, MISSILE and AREA each sit just before their
/// *_TARGET variant; for example, MISSILE = 3 and MISSILE_TARGET = 4. The two RUSH members close
/// the list at 16 and 17.
/// </summary>
public enum eSkillType
{
    E_SKILL_TYPE_NONE,
    E_SKILL_TYPE_NORMAL,
    E_SKILL_TYPE_NORMAL_TARGET,
    E_SKILL_TYPE_MISSILE,
    E_SKILL_TYPE_MISSILE_TARGET,
    E_SKILL_TYPE_AREA,
    E_SKILL_TYPE_AREA_TARGET,
    E_SKILL_TYPE_ALONE_BUFF,
    E_SKILL_TYPE_PARTY_BUFF,
    E_SKILL_TYPE_HEAL,
    E_SKILL_TYPE_PASSIVE,
    E_SKILL_TYPE_INSTANCE,
    E_SKILL_TYPE_SPAWN,
    E_SKILL_TYPE_MOVE_AREA,
    E_SKILL_TYPE_BARRIER,
    E_SKILL_TYPE_ARROW,
    E_SKILL_D_SUMARISE_RUSH,
    E_SKILL_LOOP_RUSH
}
