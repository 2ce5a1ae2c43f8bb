/*
 * An empty popup type that adds no members of its own to PopupWindow.
 */
using UnityEngine;


public class CharInfo_EventHandler : PopupWindow
{
}
