// Stand-in for the Unity engine: one finger touch
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }
}
