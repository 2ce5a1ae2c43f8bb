/*
 * States of a mission reward box, running from E_NONE at 0 to E_CLEAR at 3.
 */
using UnityEngine;

public enum eMssionRewardBoxState
{
    E_NONE,
    E_NORMAL,
    E_COMPLATE,
    E_CLEAR,
}
