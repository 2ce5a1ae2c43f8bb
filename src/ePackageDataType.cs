/*
 * Two kinds of package data: an item at 0 or a resolution at 1.
 */
using UnityEngine;

public enum ePackageDataType
{
    E_ITEM_PACKAGE_DATA_ITEM = 0,
    E_ITEM_PACKAGE_DATA_RESOLUTION
}
