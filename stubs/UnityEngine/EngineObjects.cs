// Stand-in for the Unity engine: copying object trees (Instantiate) and building what scene and prefab files would hold
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Engine
    {
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        const int BuildDepth = 4;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>A non-abstract class of that name (or full name) deriving from baseType, in any loaded assembly.</summary>
        internal static Type FindType(string name, Type baseType)
        {
            string key = baseType.Name + ":" + name;
            Type found;
            if (types.TryGetValue(key, out found))
            {
                return found;
            }
            string game = Path.Combine(AppContext.BaseDirectory, "Assembly-CSharp.dll");
            if (File.Exists(game) && !AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "Assembly-CSharp"))
            {
                Assembly.Load(AssemblyName.GetAssemblyName(game));
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try
                {
                    all = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    all = e.Types.Where(t => t != null).ToArray();
                }
                found = all.FirstOrDefault(t => (t.Name == name || t.FullName == name) && !t.IsAbstract && baseType.IsAssignableFrom(t));
                if (found != null)
                {
                    break;
                }
            }
            if (found != null)
            {
                types[key] = found;
            }
            return found;
        }

        /// <summary>
        /// A GameObject named name with the component type, not yet in the scene. Each of the component's
        /// serialized reference fields gets a new child object, as a scene or prefab file would give it;
        /// a field whose type is already built higher up (a cycle) gets that object instead.
        /// </summary>
        internal static GameObject Build(string name, Type type)
        {
            GameObject go = new GameObject(name, false);
            Component c = go.AddComponent(type);
            Fill(c, new List<Component> { c });
            return go;
        }

        static void Fill(Component c, List<Component> chain)
        {
            for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields).Where(Serialized))
                {
                    Type ft = f.FieldType;
                    object value = f.GetValue(c);
                    if (ft == typeof(string) && value == null)
                    {
                        f.SetValue(c, "");
                    }
                    else if ((ft.IsArray || ft.IsGenericType) && value == null)
                    {
                        f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                    }
                    else if ((ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) && Object.IsDead(value as Object))
                    {
                        Component above = chain.LastOrDefault(a => a.GetType() == ft || (ft.IsAbstract && ft.IsInstanceOfType(a)));
                        if (above != null)
                        {
                            f.SetValue(c, above);
                        }
                        else if (chain.Count <= BuildDepth && !ft.IsAbstract)
                        {
                            // Unity never creates objects for reference fields, so a field that a
                            // scene or prefab file leaves unset stays null there. This stub
                            // instead makes a child object named after the field, and for a
                            // component type it fills that component's fields the same way, up to
                            // BuildDepth.
                            GameObject child = new GameObject(f.Name, false);
                            child.transform.Hang(c.transform);
                            Component part = ft == typeof(GameObject) ? null : ft == typeof(Transform) ? child.transform : child.AddComponent(ft);
                            f.SetValue(c, part ?? (object)child);
                            if (part != null && !(part is Transform))
                            {
                                chain.Add(part);
                                Fill(part, chain);
                                chain.RemoveAt(chain.Count - 1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Fields the engine saves: public or [SerializeField], not static, readonly or [NonSerialized], of a type it can save.</summary>
        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && CanSave(f.FieldType, true);
        }

        static bool CanSave(Type t, bool allowList)
        {
            if (allowList && t.IsArray)
            {
                return t.GetArrayRank() == 1 && CanSave(t.GetElementType(), false);
            }
            if (allowList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return CanSave(t.GetGenericArguments()[0], false);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.Assembly == typeof(Object).Assembly && !t.IsArray)
                || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t)
                    && !(t.Namespace ?? "").StartsWith("System"));
        }

        /// <summary>Instantiate: a copy of a GameObject's whole tree (or of any other object), placed in the scene.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            if (Object.IsDead(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation;
            }
            Place(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, false) { active = source.active, layer = source.layer, tag = source.tag };
            Transform from = source.transform, to = go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.Hang(parent);
            map[source] = go;
            map[from] = to;
            foreach (Component c in source.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour)
                {
                    ((Behaviour)copy).on = ((Behaviour)c).on;
                }
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in from.children)
            {
                CopyTree(child.gameObject, to, map);
            }
            return go;
        }

        /// <summary>Engine components copy all their state; scripts copy their serialized fields.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (engineType || Serialized(f))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map, engineType, depth));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool engineType, int depth)
        {
            Object o = value as Object;
            if (value == null || o != null)
            {
                Object mapped;
                return o != null && map.TryGetValue(o, out mapped) ? mapped : value;
            }
            Type t = value.GetType();
            if (t.IsArray)
            {
                Array from = (Array)value, to = Array.CreateInstance(t.GetElementType(), from.Length);
                for (int i = 0; i < from.Length; i++)
                {
                    to.SetValue(CopyValue(from.GetValue(i), map, engineType, depth), i);
                }
                return to;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList to = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    to.Add(CopyValue(item, map, engineType, depth));
                }
                return to;
            }
            IDictionary table = value as IDictionary;
            if (engineType && table != null)
            {
                IDictionary to = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in table)
                {
                    to[e.Key] = e.Value;
                }
                return to;
            }
            if (engineType || t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == typeof(Object).Assembly || !CanSave(t, false) || depth > 7)
            {
                return value;
            }
            // A [Serializable] class or struct of the game is saved by value (nested at most 7 deep, as Unity does).
            object copy;
            try
            {
                copy = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                copy = RuntimeHelpers.GetUninitializedObject(t);
            }
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}
