/*
 * Selected game object and the hit position of a touch.
 */
using UnityEngine;

public struct stTouchEventData
{
    public GameObject SELECT_OBJECT;
    public Vector3 HIT_POSITION;
}
