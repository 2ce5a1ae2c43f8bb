/// <summary>
/// Two spawner create shapes: cylinder = 0 and sphere = 1.
/// </summary>
public enum eSpawnerCreateBoxType
{
    E_CREATE_CYLINDER,
    E_CREATE_SPHERE
}
