/*
 * Which currency a not-enough popup is about; E_POPUP_TYPE_MAX is 4, the count of the types before
 * it.
 */
using UnityEngine;

public enum eNotEnoughWealthPopupType
{
    E_POPUP_TYPE_TICKET,
    E_POPUP_TYPE_GOLD,
    E_POPUP_TYPE_CRYSTAL,
    E_POPUP_TYPE_ARENA_CRYSTAL,

    E_POPUP_TYPE_MAX
}
