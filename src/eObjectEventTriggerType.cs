using UnityEngine;

/// <summary>
/// 모든 이벤트 오브젝트들의 이벤트 구조체
/// </summary>
public enum eObjectEventTriggerType
{
    /// <summary>
    /// Values follow declaration order from 0; the comment under each member describes that member.
    /// </summary>
    E_OBJECT_EVENT_TRIGGER_TYPE_SPAWN = 0,
    //소환되었음
    E_OBJECT_EVENT_TRIGGER_TYPE_ANIMATION,
    //등장/퇴장 팅기는 이벤트

    E_OBJECT_EVENT_TRIGGER_TYPE_UI,
    //해당 연출에서 사용하기 위한 UI제어 및 기타 이벤트
    E_OBJECT_EVENT_TRIGGER_TYPE_SPAWN_AUTO_DELETE,
    //웨이브 등장을 하지 않고 처리되었을때 알린다.

    E_OBJECT_EVNET_TRIGGER_TYPE_WAVE_ICON_CALL,
}
