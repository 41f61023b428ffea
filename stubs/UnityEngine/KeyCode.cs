// Stand-in for the Unity engine: key codes
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        R = 114,
        Y = 121
    }
}
