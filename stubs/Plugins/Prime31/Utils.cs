// Stand-in for the Prime31 plug-in helpers: logging an object
using System.Collections;
using System.Linq;

namespace Prime31
{
    public static class Utils
    {
        public static void logObject(object obj)
        {
            IEnumerable items = obj as IEnumerable;
            UnityEngine.Debug.Log(items != null && !(obj is string) ? string.Join(", ", items.Cast<object>()) : obj);
        }
    }
}
