using UnityEngine;

/// <summary>
/// A crystal object of the world map that a stage tile keeps a reference to
/// (DetailMapGrid_EventHandler.CRYSTAL).
/// </summary>
public class Crystal : CacheObject
{
}
