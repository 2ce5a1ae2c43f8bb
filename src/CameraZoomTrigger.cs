/*
 * A camera zoom trigger type that adds nothing to HavanaTrigger.
 */
using UnityEngine;

public class CameraZoomTrigger : HavanaTrigger
{
}
