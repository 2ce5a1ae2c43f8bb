/*
 * Animation phase of a mission quick message: none, opening or closing.
 */
using UnityEngine;

public enum eMissionQuickMessageAniType
{
    E_QUICK_MESSAGE_ANI_TYPE_NONE,
    E_QUICK_MESSAGE_ANI_TYPE_OPEN,
    E_QUICK_MESSAGE_ANI_TYPE_CLOSE,
}
