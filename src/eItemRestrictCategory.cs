/// <summary>
/// Restriction values are grouped by thousands, with character-only entries offset by 100 inside a
/// group.
/// </summary>
public enum eItemRestrictCategory
{
    COMMON_MATERIAL = 0, //검사,크루세이더,요리사 장착
    ONLY_KEI = 1, //검사 
    ONLY_IRENE = 101, // 크루세이더 
    ONLY_LEAH = 201, //요리사 
    COMMON_ACCESSORY = 1000, // 검사 , 크루세이더 장착 도구
    COMMON_RUNE = 2000, //룬
    COMMON_WEALTH = 3000, //재화
    /// <summary>
    /// Costume entries are the character entries plus 4000, for example 1 becomes 4001 and 101
    /// becomes 4101.
    /// </summary>
    COSTUME_ONLY_KEI = 4001, // 검사 코스튬
    COSTUME_ONLY_IRENE = 4101, // 크루세이더 코스튬
    COSTUME_ONLY_LEAH = 4201, // 요리사 코스튬
    ONLY_MASTER = 5000, // 용병 전용
}
