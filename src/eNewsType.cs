using UnityEngine;

public enum eNewsType
{
    POST, // 알림
    LOBBY, // 뉴스
    /// <summary>
    /// COUNT is the number of news kinds, not a kind itself.
    /// </summary>
    COUNT,
}
