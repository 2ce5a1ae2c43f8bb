using UnityEngine;

/// <summary>
///  이벤트 이펙트 관련 주요 이벤트  || eObjectEffectEvent
/// </summary>
public enum eObjectEffectEvent
{
    /// <summary>
    /// The attach/detach events pass one effect on to another; NONE is 0 and means no event.
    /// </summary>
    E_OBJECT_EFFECT_EVENT_NONE = 0,
    E_OBJECT_EFFECT_EVENT_ATTACH_START, // 이어 받을 순간 이벤트
    E_OBJECT_EFFECT_EVENT_DETACH_START, // 다른 이펙트 이어 받을 준비 되었다는 이벤트
    E_OBJECT_EFFECT_EVENT_ATTACH_END, // 이어 받아졌다 이벤트
    E_OBJECT_EFFECT_EVENT_DETACH_END, //끝나는 이벤트
}
