// Stand-in for the Unity engine: a text or binary file asset
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(byte[] data) { this.data = data; }

        public byte[] bytes { get { return data; } }

        public string text { get { return new StreamReader(new MemoryStream(data)).ReadToEnd(); } }
    }
}
