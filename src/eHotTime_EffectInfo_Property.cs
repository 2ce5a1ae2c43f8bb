/// <summary>
/// Four effect info properties numbered zero to three in declaration order.
/// </summary>
public enum eHotTime_EffectInfo_Property
{
	HOT_TIME_TYPE = 0,
	HOT_TIME_EFFECT = 1,
	HOT_TIME_STAGE_TYPE = 2,
	HOT_TIME_UI_KEY = 3,
}
