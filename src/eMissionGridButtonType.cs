/*
 * Button kinds on a mission grid entry; E_BUTTON_NONE comes first, so the default value 0 means no
 * button.
 */
using UnityEngine;


public enum eMissionGridButtonType
{
    E_BUTTON_NONE,
    E_BUTTON_CLOSE,
    E_BUTTON_SHORT_CUT,
    E_BUTTON_COMPLATE,
    E_BUTTON_ALL_COMPATE,
}
