// Stand-in for the Unity engine: screen size (a fixed portrait phone screen)
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
    }
}
