/// <summary>
/// Four implicit zoom modes, USE_ALL 0 through USE_NONE 3.
/// </summary>
public enum eCharacterZoomType
{
	USE_ALL,
	USE_ZOOM,
	USE_TARGET,
	USE_NONE,
}
