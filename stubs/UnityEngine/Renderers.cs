// Stand-in for the Unity engine: cameras, renderers, colliders and particles (state holders, nothing is drawn or simulated)
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object.</summary>
        public static Camera main
        {
            get { return Engine.objects.Where(o => o.Live).SelectMany(o => o.components.OfType<Camera>()).FirstOrDefault(c => c.enabled); }
        }

        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // Without a projection, screen, viewport and world points are the same numbers.
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, new Vector3(0f, 0f, 1f)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 ViewportToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
        public Vector3 WorldToViewportPoint(Vector3 position) { return position; }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];

        /// <summary>The first material, made on first use when there is none.</summary>
        public Material material
        {
            get
            {
                if (mats.Length == 0)
                {
                    mats = new[] { new Material() };
                }
                return mats[0];
            }
        }

        public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
        public Material[] sharedMaterials { get { return mats; } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
        public Mesh sharedMesh { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public float time { get; set; }
        public void Play() { }
        public void Stop() { }
        public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
    }
}
