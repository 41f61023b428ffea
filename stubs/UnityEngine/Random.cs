// Stand-in for the Unity engine: global random numbers
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        /// <summary>An int in [min, max); min when max is not above it.</summary>
        public static int Range(int min, int max)
        {
            return max > min ? rng.Next(min, max) : min;
        }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (rng.Next(0x1000001) / (float)0x1000000);
        }
    }
}
