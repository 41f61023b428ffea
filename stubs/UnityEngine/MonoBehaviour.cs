// Stand-in for the Unity engine: the base of script components (messages are called by Engine; coroutines, Invoke)
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        /// <summary>Starts the IEnumerator method of that name; StopCoroutine(string) can stop it.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.method == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        /// <summary>Calls the named method after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
    }
}
