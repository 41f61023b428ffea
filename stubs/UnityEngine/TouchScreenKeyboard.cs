// Stand-in for the Unity engine: on-screen keyboard (there is no screen keyboard: it never shows nor finishes)
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public static bool visible { get { return false; } }

        public string text { get; set; }
        public bool done { get; }
        public bool wasCanceled { get; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            return new TouchScreenKeyboard { text = text };
        }
    }
}
