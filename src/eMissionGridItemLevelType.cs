/*
 * A mission grid item's level is set in one of two ways: automatically or custom.
 */
using UnityEngine;

public enum eMissionGridItemLevelType
{
    E_LEVEL_AUTO,
    E_LEVEL_CUSTOM,
}
