/*
 * Declares an empty MonoBehaviour for world map gestures that adds no behavior.
 */
using UnityEngine;

public class WorldMapGesture_EventHandler : MonoBehaviour
{
}
