/*
 * Item template reference with a count for a tray entry.
 */
using UnityEngine;

public struct stTrayItemData
{
    public BaseItemTemplate ItemTemplate;
    public int Count;
}
