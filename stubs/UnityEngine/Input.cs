// Stand-in for the Unity engine: input devices (there are none: no keys, buttons or touches)
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        public static Touch GetTouch(int index) { return default(Touch); }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }
}
