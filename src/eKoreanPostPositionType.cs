/// <summary>
/// Korean particle choice: odd values are used after a final consonant, even values when there is
/// none.
/// </summary>
public enum eKoreanPostPositionType
{
    // 주격
    SUBJ_1 = 0, // 받침이 없으면 '가' 사용
    SUBJ_2 = 1, // 받침이 있으면 '이' 사용

    // 목적격
    OBJ_1 = 2, // 받침이 없으면 '를' 사용
    OBJ_2 = 3, // 받침이 있으면 '을' 사용

    /// <summary>
    /// Number of particle kinds; use as an array size, not as a particle.
    /// </summary>
    COUNT = 4,
}
