/*
 * NONE is explicitly 0; READY through SELECT_PUBLISHER run from 1 to 6.
 */
using UnityEngine;

public enum eMainTitle_WaitingType
{
    NONE = 0,
    READY,
    WAIT,
    RECEIVED,
    DELAYING,
    FINISHED,
    SELECT_PUBLISHER,
}
