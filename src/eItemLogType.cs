/// <summary>
/// Add starts at 1 and Remove follows as 2, so zero is never a valid log type.
/// </summary>
public enum eItemLogType
{
    Add = 1, //획득
    Remove, //소모
}
