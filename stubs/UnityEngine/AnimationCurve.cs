// Stand-in for the Unity engine: animation curve (only held in fields)
namespace UnityEngine
{
    public class AnimationCurve
    {
    }
}
