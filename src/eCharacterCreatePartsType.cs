/// <summary>
/// DEFAULT is 0, then SET_1 to SET_3 follow implicitly as 1 to 3.
/// </summary>
public enum eCharacterCreatePartsType
{
	DEFAULT,
	SET_1,SET_2,SET_3
}
