/// <summary>
/// Four stun animation types valued 0 to 3, with idle at zero.
/// </summary>
public enum eStunAniType
{
	E_STUN_ANI_TYPE_IDLE,
	E_STUN_ANI_TYPE_IN,
	E_STUN_ANI_TYPE_COUNTDOWN,
	E_STUN_ANI_TYPE_OUT
}
