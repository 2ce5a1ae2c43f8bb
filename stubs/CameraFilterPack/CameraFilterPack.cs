// Stand-in for Camera Filter Pack's filters (CameraFilterPack_*): camera effects with nothing to
// draw. Each keeps the settings it is given; its shader is whatever it was given (none at first).
using UnityEngine;

public class CameraFilterPack_Blur_Focus : MonoBehaviour
{
    public Shader SCShader;
    public float CenterX;
    public float CenterY;
    public float _Size;
    public float _Eyes;
}

public class CameraFilterPack_Color_RGB : MonoBehaviour
{
    public Shader SCShader;
    public Color ColorRGB;
}
