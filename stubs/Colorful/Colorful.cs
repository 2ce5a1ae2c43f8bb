// Stand-in for the Colorful image effects (namespace Colorful): camera effects with nothing to draw.
// Each keeps the settings it is given.
using UnityEngine;

namespace Colorful
{
    public class HueSaturationValue : MonoBehaviour
    {
        public Shader Shader;
        public float MasterHue;
        public float MasterSaturation;
        public float MasterValue;
    }

    public class BrightnessContrastGamma : MonoBehaviour
    {
        public float Brightness;
    }

    /// <summary>Black bars that bring the picture to an aspect ratio.</summary>
    public class Letterbox : MonoBehaviour
    {
        public float Aspect;
    }
}
