// Stand-in for the Unity engine: the few engine types that the plug-in stand-ins (stubs/*) name and
// the engine stand-in did not have yet (Shader, Texture, Texture2D); only what those stand-ins need.

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Texture2D : Texture
    {
    }
}
