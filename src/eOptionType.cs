/*
 * An option is either left to a custom setting or forced on or forced off.
 */
using UnityEngine;

public enum eOptionType
{
    CUSTOM,
    FORCE_ENABLE,
    FORCE_DISABLE
}
