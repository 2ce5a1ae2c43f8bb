/*
 * PVP deck buttons: defence at 0 and attack at 1.
 */
using UnityEngine;

public enum ePVP_DeckButtonType
{
    PVP_DECK_BUTTON_DEFENCE,
    PVP_DECK_BUTTON_ATTACK,
}
