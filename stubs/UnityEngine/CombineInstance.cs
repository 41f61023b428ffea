// Stand-in for the Unity engine: one mesh part for Mesh.CombineMeshes
namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
    }
}
