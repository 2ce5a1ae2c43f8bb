/// <summary>
/// None is explicitly 0, followed by Normal as 1 and Inspection as 2.
/// </summary>
public enum eLobbyFirstContactType
{
    None = 0,
    Normal,
    Inspection,
}
