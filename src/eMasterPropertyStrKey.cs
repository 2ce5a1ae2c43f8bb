///< 용병 속성관련 Sprite 경로 string 값으로 곱하여 사용하기 때문에 enum 순서를 바꾸시면 아니됩니다.
public enum eMasterPropertyStrKey
{
    ///< 값이 없는 NONE도 무조건 존재해야 Sprite의 Index와 Enum의 값을 일치시킬수있습니다.
    NONE,
    /// <summary>
    /// Element keys start at 1 because NONE takes index zero.
    /// </summary>
    STRING_CHARACTER_PROPERTY_FIRE,
    STRING_CHARACTER_PROPERTY_WATER,
    STRING_CHARACTER_PROPERTY_NATURE,
}
