/// <summary>
/// Seven template destination kinds, E_DEST_TYPE_SELF = 0 through E_DEST_TYPE_ALLY_TARGET = 6.
/// </summary>
public enum eSkillTemplateDestType
{
    E_DEST_TYPE_SELF,
    E_DEST_TYPE_SELF_AND_LEADER,
    E_DEST_TYPE_ALLY,
    E_DEST_TYPE_IGNORE_DISTANCE_ALLY,
    E_DEST_TYPE_ENEMY,
    E_DEST_TYPE_LEADER,
    E_DEST_TYPE_ALLY_TARGET
}
