using UnityEngine;

/// <summary>
/// UI_Hero_ItemSpecial_EventHandler.
/// </summary>
public class UI_Hero_ItemSpecial_EventHandler : CacheObject 
{
}
