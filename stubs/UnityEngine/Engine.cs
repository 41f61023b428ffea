// Stand-in for the Unity engine: the runtime (frame loop, MonoBehaviour messages, coroutines, Invoke, Destroy, scene loading)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// What the Unity player does around the scripts. Boot, load a scene, then call Frame repeatedly:
    /// each frame runs pending Destroy and scene loads, Start for new behaviours, FixedUpdate, Update,
    /// Invoke timers, coroutines, LateUpdate and WaitForEndOfFrame coroutines.
    /// </summary>
    public static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingScene;
        static AsyncOperation pendingLoad;
        static float fixedTime;
        internal static string sceneName = "";
        internal static int pendingWww;

        /// <summary>Called with each loaded scene's root object before it wakes: where a test gives what the scene file would.</summary>
        public static Action<GameObject> Wiring;

        /// <summary>The last URL the game handed to the device's browser (Application.OpenURL).</summary>
        public static string OpenedUrl;
        internal static readonly AutoResetEvent wwwDone = new AutoResetEvent(false);

        /// <summary>Every GameObject in the scene, active or not.</summary>
        public static IEnumerable<GameObject> AllObjects { get { return objects.ToArray(); } }

        /// <summary>The GameObjects in the scene that have no parent.</summary>
        public static IEnumerable<GameObject> RootObjects { get { return objects.Where(o => o.transform.parent == null).ToArray(); } }

        /// <summary>Resets everything: destroys all objects, clears time, coroutines and the pending scene.</summary>
        public static void Boot()
        {
            foreach (GameObject go in RootObjects)
            {
                DestroyNow(go);
            }
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            pendingScene = null;
            pendingLoad = null;
            sceneName = "";
            fixedTime = 0f;
            Time.Reset();
            Resources.cache.Clear();
            Wiring = null;
            OpenedUrl = null;
        }

        /// <summary>Loads the scene now, as Application.LoadLevel does at the end of a frame.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in RootObjects.Where(o => !o.keep))
            {
                DestroyNow(go);
            }
            sceneName = name;
            Type type = FindType(name, typeof(MonoBehaviour));
            if (type == null)
            {
                Debug.LogError("Scene '" + name + "': no MonoBehaviour class of that name; the scene is empty.");
                return;
            }
            // The scenes' root object is the one the game's code finds as "SceneState".
            GameObject root = Build("SceneState", type);
            Wiring?.Invoke(root);
            // Unlike Unity's LoadLevel, no OnLevelWasLoaded message goes to the new or kept
            // behaviours here.
            Place(root);
        }

        /// <summary>One frame of deltaTime seconds (scaled by Time.timeScale).</summary>
        public static void Frame(float deltaTime = 1f / 30f)
        {
            if (pendingWww > 0)
            {
                // Lets a download catch up: waits until one finishes, at most one frame of real time.
                wwwDone.WaitOne(TimeSpan.FromSeconds(deltaTime));
            }
            Flush();
            Time.Advance(deltaTime);
            RunStarts();
            // Fixed steps build up in fixedTime, but that store is capped at five steps, so a long
            // frame runs at most five FixedUpdates and drops the rest. For example, deltaTime 1
            // with fixedDeltaTime 0.02 gives min(1, 0.1) = 0.1, so at most five calls. A remainder
            // under one step carries over to the next frame. Unity instead caps a frame's time at
            // Time.maximumDeltaTime.
            for (fixedTime = Math.Min(fixedTime + Time.deltaTime, Time.fixedDeltaTime * 5f); Time.fixedDeltaTime > 0f && fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Each("FixedUpdate");
            }
            Each("Update");
            RunInvokes();
            RunCoroutines(false);
            Each("LateUpdate");
            RunCoroutines(true);
            Flush();
        }

        /// <summary>Runs frames until done() holds (true) or maxFrames have run (false).</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done())
                {
                    return true;
                }
                Frame();
            }
            return done();
        }

        internal static void QueueScene(string name, AsyncOperation load)
        {
            pendingScene = name;
            pendingLoad = load;
        }

        static void Flush()
        {
            while (doomed.Count > 0)
            {
                Object[] batch = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation load = pendingLoad;
                pendingScene = null;
                pendingLoad = null;
                LoadScene(name);
                if (load != null)
                {
                    load.isDone = true;
                }
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
                }
                methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls a script method; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static object Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        static object Send(MonoBehaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message, 0);
            return m == null ? null : Call(b, m, null);
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.on && !b.destroyed && b.go.Live)
                {
                    Send(b, message);
                }
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                MonoBehaviour[] due = behaviours.Where(b => !b.started && b.awoken && b.on && b.go.Live).ToArray();
                if (due.Length == 0)
                {
                    return;
                }
                foreach (MonoBehaviour b in due)
                {
                    if (!b.started && b.on && !b.destroyed && b.go.Live)
                    {
                        b.started = true;
                        IEnumerator routine = Send(b, "Start") as IEnumerator;
                        if (routine != null)
                        {
                            StartCoroutine(b, routine, null);
                        }
                    }
                }
            }
        }

        // ---- life cycle ----

        /// <summary>Puts a built tree into the scene and wakes it if it is active.</summary>
        internal static void Place(GameObject root)
        {
            foreach (GameObject go in root.Tree(true).ToArray())
            {
                go.inScene = true;
                objects.Add(go);
                behaviours.AddRange(go.components.OfType<MonoBehaviour>());
            }
            if (root.Live)
            {
                Wake(root);
            }
        }

        internal static void Added(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && c.go.inScene)
            {
                behaviours.Add(b);
                if (c.go.Live)
                {
                    WakeOne(b);
                }
            }
        }

        static void WakeOne(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.on && !b.destroyed && b.go.Live)
            {
                Send(b, "OnEnable");
            }
        }

        static void Wake(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!go.Live)
                {
                    return;
                }
                if (!b.destroyed)
                {
                    WakeOne(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.active && go.Live)
                {
                    Wake(child.gameObject);
                }
            }
        }

        static void Sleep(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.awoken && b.on)
                {
                    Send(b, "OnDisable");
                }
                StopCoroutines(b, c => true);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.active)
                {
                    Sleep(child.gameObject);
                }
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasLive)
        {
            if (go.Live && !wasLive)
            {
                Wake(go);
            }
            else if (wasLive && !go.Live)
            {
                Sleep(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour m = b as MonoBehaviour;
            if (m != null && m.awoken && m.go.Live)
            {
                Send(m, m.on ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Destroy(Object o, bool now)
        {
            if (Object.IsDead(o))
            {
                return;
            }
            if (o is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the GameObject instead.");
            }
            else if (now)
            {
                DestroyNow(o);
            }
            else if (!doomed.Contains(o))
            {
                doomed.Add(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            GameObject go = o as GameObject;
            Component c = o as Component;
            if (go != null)
            {
                bool live = go.Live;
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (live && b.awoken && b.on)
                    {
                        Send(b, "OnDisable");
                    }
                }
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component part in go.components.ToArray())
                {
                    Forget(part);
                }
                go.transform.Hang(null);
                objects.RemoveAll(x => ReferenceEquals(x, go));
                go.destroyed = true;
            }
            else if (c != null)
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.awoken && b.on && c.go.Live)
                {
                    Send(b, "OnDisable");
                }
                Forget(c);
                c.go.components.RemoveAll(x => ReferenceEquals(x, c));
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void Forget(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                if (b.awoken)
                {
                    Send(b, "OnDestroy");
                }
                behaviours.Remove(b);
                StopCoroutines(b, r => true);
                invokes.RemoveAll(i => i.target == b);
            }
            c.destroyed = true;
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (c.done)
            {
                return;
            }
            if (!more)
            {
                // Finished: a coroutine waiting on this one goes on at once.
                c.done = true;
                routines.Remove(c);
                foreach (Coroutine waiter in routines.Where(r => r.wait == c).ToArray())
                {
                    if (!waiter.done)
                    {
                        Step(waiter);
                    }
                }
                return;
            }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            WaitForSeconds seconds = c.wait as WaitForSeconds;
            if (seconds != null)
            {
                c.until = Time.time + seconds.seconds;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.wait;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || c.frame == Time.frameCount)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= c.until;
            }
            if (w is WWW)
            {
                return ((WWW)w).isDone;
            }
            if (w is AsyncOperation)
            {
                return ((AsyncOperation)w).isDone;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).done;
            }
            return true;   // null or any other value: the next frame
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.go.Live)
                {
                    c.done = true;
                    routines.Remove(c);
                }
                else if (Ready(c, endOfFrame))
                {
                    Step(c);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in routines.Where(r => r.owner == owner && which(r)).ToArray())
            {
                c.done = true;
                routines.Remove(c);
            }
        }

        sealed class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal float time;
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float delay)
        {
            invokes.Add(new Invocation { target = b, method = method, time = Time.time + delay });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (Time.time < i.time || !invokes.Remove(i) || i.target.destroyed)
                {
                    continue;
                }
                MethodInfo m = FindMethod(i.target.GetType(), i.method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                }
                else
                {
                    Call(i.target, m, null);
                }
            }
        }
    }
}
