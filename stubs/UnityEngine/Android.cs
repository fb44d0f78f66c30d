// Unity engine stand-in: the Java bridge. Static fields are kept per Java class name. It also
// stands for the device's push service: after "enablePush", on a later frame it sends
// OnRegistered with a new APID to the object named in that class's static gameObjectName.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private static readonly Dictionary<string, Dictionary<string, object>> statics = new Dictionary<string, Dictionary<string, object>>();

        public AndroidJavaClass(string className) : base(className)
        {
            if (!statics.ContainsKey(className))
                statics[className] = new Dictionary<string, object>();
        }

        /// <summary>
        /// A field never set reads as its default; an object field as an object of its name.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            object value;
            if (statics[className].TryGetValue(fieldName, out value))
                return (T)value;
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(T);
        }

        public void SetStatic<T>(string fieldName, T val)
        {
            statics[className][fieldName] = val;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            if (methodName != "enablePush")
                return;
            string receiver = GetStatic<string>("gameObjectName");
            Engine.Later(() =>
            {
                GameObject go = GameObject.Find(receiver);
                if (go)
                    go.SendMessage("OnRegistered", Guid.NewGuid().ToString());
            });
        }
    }
}
