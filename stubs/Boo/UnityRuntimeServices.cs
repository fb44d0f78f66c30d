// Stand-in for UnityScript.Lang.UnityRuntimeServices, the UnityScript runtime's loop helpers.
// GetEnumerator walks any IEnumerable; Update writes a loop variable back, which changes nothing
// for lists of classes.
using System.Collections;

namespace UnityScript.Lang
{
    public static class UnityRuntimeServices
    {
        public static IEnumerator GetEnumerator(object value)
        {
            return ((IEnumerable)value).GetEnumerator();
        }

        public static void Update(IEnumerator enumerator, object value)
        {
        }
    }
}
