/// <summary>
/// Two effect invoke kinds: animation key event = 0 and animation time = 1.
/// </summary>
public enum eSkillEffectIvokeType
{
    E_SKILL_EFFECT_INVOKE_TYPE_ANIMATION_KEY_EVENT,
    E_SKILL_EFFECT_INVOKE_TYPE_ANIMATION_TIME
}
