// Stand-in for the Unity engine: position, rotation and scale in the parent-child hierarchy
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform above;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return above == null ? localPosition : above.TransformPoint(localPosition); }
            set { localPosition = above == null ? value : Scale(above.lossyScale, Quaternion.Inverse(above.rotation) * (value - above.position), true); }
        }

        public Quaternion rotation
        {
            get { return above == null ? localRotation : above.rotation * localRotation; }
            set { localRotation = above == null ? value : Quaternion.Inverse(above.rotation) * value; }
        }

        /// <summary>World scale (rotation ignored).</summary>
        public Vector3 lossyScale { get { return above == null ? localScale : Scale(above.lossyScale, localScale, false); } }

        public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }

        /// <summary>A point in this transform's space, in world space.</summary>
        public Vector3 TransformPoint(Vector3 point) { return position + rotation * Scale(lossyScale, point, false); }

        static Vector3 Scale(Vector3 s, Vector3 v, bool divide)
        {
            return divide
                ? new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z)
                : new Vector3(v.x * s.x, v.y * s.y, v.z * s.z);
        }

        public Transform parent
        {
            get { return above; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == above)
            {
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = go.Live;
            Hang(parent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = above == null ? scale : Scale(above.lossyScale, scale, true);
            }
            Engine.ActivationChanged(go, was);
        }

        /// <summary>Moves this under parent without keeping the world position or sending messages.</summary>
        internal void Hang(Transform parent)
        {
            if (above != null)
            {
                above.children.Remove(this);
            }
            above = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, while Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// This walks a copy of the child list, so moving children during a loop still visits each
        /// one, while Unity's enumerator reads the live list by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        /// <summary>A descendant by name or by path "a/b", active or not.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

        public void LookAt(Transform target)
        {
            Vector3 dir = target.position - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir);
            }
        }
    }
}
