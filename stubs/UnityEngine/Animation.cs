// Stand-in for the Unity engine: legacy Animation and Mecanim Animator (which state plays, for how long; nothing moves)
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object { }

    public class RuntimeAnimatorController : Object { }

    public class AnimationState
    {
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> clips = new Dictionary<string, AnimationState>();

        internal string playing;

        public AnimationState this[string name] { get { AnimationState s; return clips.TryGetValue(name, out s) ? s : null; } }

        /// <summary>
        /// The clip is ignored; only a speed-1 state is stored.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName) { clips[newName] = new AnimationState(); }
        public void RemoveClip(string clipName) { clips.Remove(clipName); }
        public int GetClipCount() { return clips.Count; }

        /// <summary>
        /// With none playing, this plays the first added clip, not Unity's default clip.
        /// </summary>
        public bool Play() { return Play(playing ?? (clips.Count > 0 ? new List<string>(clips.Keys)[0] : null)); }

        public bool Play(string animation)
        {
            if (animation == null || !clips.ContainsKey(animation))
            {
                return false;
            }
            playing = animation;
            return true;
        }

        public void Stop() { playing = null; }
    }

    /// <summary>The state an Animator is in: its name and how many clip lengths (of one second) have played.</summary>
    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }

        public bool IsName(string name) { return this.name == name; }
    }

    /// <summary>Holds the state named by Play/CrossFade and the parameters; without a controller no transition happens.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state;
        float entered;

        public bool applyRootMotion { get; set; }
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            entered = Time.time - normalizedTime;
        }

        /// <summary>
        /// Switches at once; Unity blends over transitionDuration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, 0, 0f); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { name = state, normalizedTime = (Time.time - entered) * speed };
        }

        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        /// <summary>
        /// Stays true; Unity resets a trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
    }
}
