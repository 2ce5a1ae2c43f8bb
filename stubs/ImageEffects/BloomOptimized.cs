// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): the bloom
// camera effect, with nothing to draw.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour
    {
    }
}
