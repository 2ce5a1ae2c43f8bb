/// <summary>
/// Four hit animation values numbered zero to three, with IDLE as the default zero.
/// </summary>
public enum eHitAnimationType
{
	E_HIT_ANIMATION_IDLE = 0,
	E_HIT_ANIMATION_IN = 1,
	E_HIT_ANIMATION_HIT_COUNT = 2,
	E_HIT_ANIMATION_OUT = 3,
}
