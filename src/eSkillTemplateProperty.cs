/// <summary>
/// Thirty-seven skill template properties with implicit values 0 to 36. RANGE_TYPE = 0 is followed
/// by its three RANGE_DATA members at 1 to 3. Inserting a member shifts the value of every later
/// one; SECOND_SKILL_INSTANCE_EFFECT, for example, is now 36.
/// </summary>
public enum eSkillTemplateProperty
{
    RANGE_TYPE,
    RANGE_DATA_1,
    RANGE_DATA_2,
    RANGE_DATA_3,
    DEST,
    DEST_TYPE,
    NAME,
    TYPE,
    RADIUS,
    COMBO,
    KNOCK_BACK_DISTANCE,
    PULL,
    PULL_DISTANCE,
    DAMAGE_TYPE,
    DOT_TIME,
    DOT_INTERVAL,
    DAMAGE_DELAY_TIME,
    ATTACH_TYPE,
    ATTACH_BONE_NAME,
    ABILITY,
    MAX_TARGET,
    DUPLICATE,
    DUMMY_COUNT,
    DUMMY_ATTACH_BONE_NAME,
    MISSILE_PASS,
    MISSILE_SPEED,
    MISSILE_DISTANCE,
    MISSILE_SKILL,
    MISSILE_SKILL_END,
    LEVEL_UP_TABLE,
    SKILL_BUFF_ICON,
    SUMMON_ID,
    SUMMON_TIME,
    KEY,
    PASSIVE_CONDITION,
    COOLTIME_SKILL,
    SECOND_SKILL_INSTANCE_EFFECT
}
