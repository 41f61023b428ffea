// Stand-in for the Unity engine: textures, materials, shaders, meshes and asset bundles (state only, nothing is drawn or loaded)
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Texture2D keeps its pixels in a managed array that is copied in and out, while materials,
    /// meshes and bundles keep plain properties.
    /// </summary>
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public TextureWrapMode wrapMode { get; set; }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }

        /// <summary>There is no screen: the pixels stay as they are.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }

        /// <summary>Nothing is rendered, so there is no image to encode.</summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Shader shader { get; set; }

        public void SetTextureOffset(string propertyName, Vector2 offset) { if (propertyName == "_MainTex") mainTextureOffset = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { }
    }

    public class Mesh : Object
    {
        public int subMeshCount { get; private set; } = 1;
        public int[] triangles { get; private set; } = new int[0];

        public void Clear()
        {
            subMeshCount = 1;
            triangles = new int[0];
        }

        /// <summary>Without merging, each part becomes one submesh.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
            triangles = combine.Where(c => c.mesh != null).SelectMany(c => c.mesh.triangles).ToArray();
        }
    }

    public class AssetBundle : Object
    {
        /// <summary>
        /// This stub's bundle holds nothing: Contains always gives false and Load gives null,
        /// unlike Unity, where a bundle returns the assets it holds.
        /// </summary>
        public bool Contains(string name) { return false; }
        public Object Load(string name) { return null; }
        public Object Load(string name, System.Type type) { return null; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
