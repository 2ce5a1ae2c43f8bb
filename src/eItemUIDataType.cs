/// <summary>
/// Ten explicitly numbered UI data kinds, 0 to 9; values 7 to 9 are the INGAME variants.
/// </summary>
public enum eItemUIDataType
{
    FONT_COLOR = 0,
    FONT_OUTLINE_COLOR = 1,
    BACK_IMAGE = 2,
    GRADE_OUTLINE = 3,
    GRADE_OUTLINE_BIG = 4,
    NAME_BAR_IMAGE = 5,
    GRADE_ICON = 6,
    GRADE_ICON_INGAME = 7,
    BACK_IMAGE_INGAME = 8,
    GRADE_OUTLINE_INGAME = 9,
}
