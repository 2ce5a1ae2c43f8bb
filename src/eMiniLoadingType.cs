using UnityEngine;


//로딩 이펙트 시작및 종료
public enum eMiniLoadingType
{
    UI,
    Packet,

    /// <summary>
    /// COUNT is not a loading type; it holds the number of entries above and must stay last.
    /// </summary>
    COUNT
}
