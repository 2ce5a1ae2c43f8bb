/*
 * Marker component; its transform marks the far end of the spawn line.
 */
using UnityEngine;

public class SpawnEnd : MonoBehaviour
{
}
