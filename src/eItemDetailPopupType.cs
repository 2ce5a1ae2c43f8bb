/// <summary>
/// Four popup kinds numbered zero to three; NONE comes last at three, not zero.
/// </summary>
public enum eItemDetailPopupType
{
	RIGHT_POPUP = 0,
	LEFT_POPUP = 1,
	DOUBLE_POPUP = 2,
	NONE = 3,
}
