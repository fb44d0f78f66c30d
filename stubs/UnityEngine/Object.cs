// Unity engine stand-in: the base of every engine object. Destroy and Instantiate hand on to the
// Engine, which runs the scene; `if (obj)` is false for null or destroyed objects.
namespace UnityEngine
{
    public class Object
    {
        [System.NonSerialized]
        internal bool destroyed;

        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.persistent = true;
        }

        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            return Engine.Clone(source, source.transform.position, source.transform.rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            return Engine.Clone(source, position, rotation);
        }

        public override string ToString()
        {
            // Gives only the name; Unity's Object.ToString adds the type in parentheses.
            return name;
        }
    }

    public class HideInInspector : System.Attribute
    {
    }
}
