// Stand-in for the Unity engine: touch phases
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Ended = 3,
        Canceled = 4
    }
}
