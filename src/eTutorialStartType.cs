/// <summary>
/// Tutorial start triggers: on awake, at a level, or on a condition; awake is zero.
/// </summary>
public enum eTutorialStartType
{
	E_TUTORIAL_START_AWAKE,
	E_TUTORIAL_START_LEVEL,
	E_TOTURIAL_START_CONDITION
}
