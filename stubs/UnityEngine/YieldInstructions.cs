// Stand-in for the Unity engine: what a coroutine can yield (the Engine frame loop decides when it resumes)
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A running coroutine; yielding it waits until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;   // set when started by name
        internal object wait;     // what it last yielded
        internal int frame;       // frame of the last yield
        internal float until;     // game time a WaitForSeconds ends
        internal bool done;
    }

    /// <summary>Waits this many seconds of game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Resumes at the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A scene load in progress (Application.LoadLevelAsync).</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
