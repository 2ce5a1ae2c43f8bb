/// <summary>
/// Six implicit keys, OPEN_IMAGE 0 to TITLE_SIDE_IMAGE 5, for episode display data.
/// </summary>
public enum eDailyEpisodeDetailInfoProperty
{
	OPEN_IMAGE,
	CLOSE_IMAGE,
	NAME,
	TOOLTIP,
	TITLE_IMAGE,
	TITLE_SIDE_IMAGE,
}
