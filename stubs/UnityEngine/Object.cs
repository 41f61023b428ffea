// Stand-in for the Unity engine: the base of engine objects (name, destroyed objects equal null, Instantiate/Destroy)
namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool IsDead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool deadA = IsDead(a), deadB = IsDead(b);
            return deadA || deadB ? deadA && deadB : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsDead(o); }

        public override bool Equals(object other) { return other == null ? destroyed : other is Object && this == (Object)other; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            return copy;
        }

        /// <summary>Copies the object; for a GameObject or Component the whole GameObject tree.</summary>
        public static Object Instantiate(Object original) { return Engine.Clone(original, null, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
        public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }
        public static void DestroyObject(Object obj) { Engine.Destroy(obj, false); }

        /// <summary>The first component of that type on an active object in the scene (or an active GameObject).</summary>
        public static Object FindObjectOfType(System.Type type)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.Live)
                {
                    Object found = type.IsInstanceOfType(go) ? go : go.GetComponent(type);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>Keeps the object's GameObject when a scene is loaded.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go != null)
            {
                go.keep = true;
            }
        }
    }
}
