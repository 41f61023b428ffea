// Stand-in for the Unity engine: on-screen keyboard layouts
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        NumberPad = 4
    }
}
