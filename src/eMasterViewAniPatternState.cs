/*
 * IDLE is explicitly 0 and the default, then SOCIAL is 1 and TOUCH 2.
 */
using UnityEngine;

public enum eMasterViewAniPatternState
{
    IDLE = 0,
    SOCIAL,
    TOUCH,
}
