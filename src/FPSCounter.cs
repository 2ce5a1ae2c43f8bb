/*
 * Declares a MonoBehaviour holding only a private delta-time field.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    private float deltaTime = 0.0f;

}
