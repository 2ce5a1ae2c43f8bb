/*
 * Makes the attached camera render a depth texture, setting Depth only when no depth texture mode
 * is already requested.
 */
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{

    void Start()
    {
        Set();
    }

    void Set()
    {
        // DepthTextureMode is a set of flags, so a camera that already requests any mode keeps its
        // setting.
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
        {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }

}
