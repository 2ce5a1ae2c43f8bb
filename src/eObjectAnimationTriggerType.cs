using UnityEngine;

/// <summary>
/// 이벤트/연출 관련 주요 이벤트  || eObjectAnimationTriggerType
/// 등장/퇴장 연출 이벤트
/// </summary>
public enum eObjectAnimationTriggerType
{
    /// <summary>
    /// Values follow declaration order from 0; inserting a member shifts every later value.
    /// </summary>
    E_TYPE_WARP = 0,
    E_TYPE_WARP_MANY,
    E_TYPE_SPAWN,
    E_TYPE_PLAY,
    E_TYPE_PLAY_MANY,
    E_TYPE_DELAY,
    E_TYPE_SET_DEACTIVATE,
    E_TYPE_SET_ACTIVATE,
    E_TYPE_HIDE,
    E_TYPE_SHOW,
    E_TYPE_OUTRO,
    E_TYPE_OUTRO_END,
}
