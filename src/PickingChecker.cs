/*
 * Caches the camera taken from the camera controller singleton and this component's own game
 * object once, when the component starts.
 */
using UnityEngine;

public class PickingChecker : UnityEngine.MonoBehaviour
{
    private Camera              m_camera;
    private GameObject          m_gameObject;
    private long                m_lastClickTime = 0;
    private Vector3             m_clickedPos = Vector3.zero;

    /// <summary>
    /// 초기화
    /// </summary>
    void Start()
    {
        m_camera        = CameraController.Instance.GetCamera();
        m_gameObject    = gameObject;
    }

    void OnPress(bool isDown)
    {
    }
}
