using UnityEngine;

/// <summary>
/// Keeps orthographicSize in step with the screen aspect, measured against 1280x720.
/// </summary>
public class AdjustUICamera : MonoBehaviour
{
    public Camera m_UICamera;

    private int nPrevWidth = 0;
    private int nPrevHeight = 0;

    // Start is called before the first frame update
    void Start() 
	{
        Calc();
    }

	// Update is called once per frame
	void Update() 
	{
        Calc();
	}

    void Calc()
    {
        // Only recomputes when the resolution changes.
        if (nPrevWidth == Screen.width && nPrevHeight == Screen.height)
        {
            return;
        }

        // The size is stored before the camera check, so a camera assigned later keeps no value
        // until the resolution changes again.
        nPrevWidth = Screen.width;
        nPrevHeight = Screen.height;

        if (m_UICamera == null)
        {
            return;
        }

        // 1280x720 gives 1; 1280x1024 gives 1.4222 / 1 = 1.42; 2560x1080 gives 1.5 / 2 = 0.75.
        m_UICamera.orthographicSize = (Screen.height / 720.0f) / (Screen.width / 1280.0f);
    }
}
