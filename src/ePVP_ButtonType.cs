/*
 * Two PVP button kinds: attack at 0 and victory at 1.
 */
using UnityEngine;

public enum ePVP_ButtonType
{
    PVP_BUTTON_ATTACK,
    PVP_BUTTON_VICTORY,
}
