/// <summary>
/// Role codes 1 to 4 are explicit, with 0 meaning no soldier role.
/// </summary>
public enum eCharacterSoldier
{
    E_CHARACTER_SOLDIER_NONE = 0,// 공통코드	
    E_CHARACTER_SOLDIER_ATTACK = 1,// 공통코드	
    E_CHARACTER_SOLDIER_DEFENCE = 2,// 공통코드	
    E_CHARACTER_SOLDIER_RANGE = 3,// 공통코드	
    E_CHARACTER_SOLDIER_SUPPORT = 4,// 공통코드
}
