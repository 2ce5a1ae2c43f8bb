/// <summary>
/// Three string kinds, KOR, ENG and THAI, numbered zero to two.
/// </summary>
public enum eHavanaStringType
{
	KOR = 0,
	ENG = 1,
	THAI = 2,
}
