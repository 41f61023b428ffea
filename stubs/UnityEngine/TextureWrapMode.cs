// Stand-in for the Unity engine: texture wrap modes
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Clamp = 1
    }
}
