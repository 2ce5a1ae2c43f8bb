/// <summary>
/// Unknown is 0 and therefore the default, while Success is 1, not 0.
/// </summary>
public enum eDBErrorCode
{
	Unknown,
	Success,
	Failed,
    Rollback,
    NotResponsed,
}
