/// <summary>
/// A single stage difficulty field, STAGE_DIFFICULTY_ICON, with value 0.
/// </summary>
public enum eStageDifficultyData
{
    STAGE_DIFFICULTY_ICON
}
