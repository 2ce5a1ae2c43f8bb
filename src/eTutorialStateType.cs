/// <summary>
/// Tutorial states from none through end; E_TUTORIAL_COUNT equals five, the number of states before
/// it.
/// </summary>
public enum eTutorialStateType
{
	E_TUTORIAL_NONE,
	E_TUTORIAL_WAIT,
	E_TUTORIAL_PLAY,
	E_TUTORIAL_NEXT_TUTORIAL_PLAY,
	E_TUTORIAL_END,
	E_TUTORIAL_COUNT
}
