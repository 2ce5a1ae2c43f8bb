/// <summary>
/// NORMAL_GRID is 0, so it is the mode when nothing is set.
/// </summary>
public enum eChatGridMode
{
	NORMAL_GRID, // 원래의 그리드
	ANNOUNCE_GRID, // 공지 그리드, 위에서 밑으로 간다.
}
