using UnityEngine;

//미션 보상 계승 타입
public enum eMissionSuccessionType
{
    /// <summary>
    /// How mission reward progress carries over: kept, reset, or set to a custom count.
    /// </summary>
    E_SUCCESSION_TYPE_CONTINUE,
    E_SUCCESSION_TYPE_RESET,
    E_SUCCESSION_TYPE_CUSTOM_COUNT,
}
