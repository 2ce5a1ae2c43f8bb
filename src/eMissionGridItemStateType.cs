/*
 * Progress states of a mission grid item; E_DOING is 0 and so is the default.
 */
using UnityEngine;

public enum eMissionGridItemStateType
{
    E_DOING,
    E_CLEAR,
    E_CLOSE,
}
