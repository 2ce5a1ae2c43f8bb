/// <summary>
/// A single member, TYPE_CREATE 0, which is also the default value.
/// </summary>
public enum eCheckType
{
	TYPE_CREATE,
}
