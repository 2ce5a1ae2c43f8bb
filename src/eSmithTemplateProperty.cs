/// <summary>
/// Seven smith template fields valued 0 to 6, TYPE first and LOTTERY_ID last.
/// </summary>
public enum eSmithTemplateProperty
{
    TYPE,
    TITLE,
    TEXT,
    ROW,
    COLUMN,
    COMMENT,
    LOTTERY_ID
}
