/*
 * Its objects are found and destroyed by WorldMap_MiniIcon_EventHandler.Init.
 */
using UnityEngine;

public class WorldMap_MiniIcon_Item_EventHandler : BaseObject
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
