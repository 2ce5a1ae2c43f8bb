/// <summary>
/// How an animation effect is placed (the attach field of an animation effect entry; HaObject's
/// SetAnimationEffect): at the bone without following it, or at the bone as its child.
/// </summary>
public enum eHavanaAnimationEffectAttach
{
	HAVANA_ANI_EFFECT_ATTACH_NONE = 0,
	HAVANA_ANI_EFFECT_ATTACH_POS = 1,
}
