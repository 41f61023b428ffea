// Stand-in for the Unity engine: what a physics ray cast hit
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; }

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
