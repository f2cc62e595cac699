// Stand-in for Unity's bridge to an Android Java class: its static objects are stand-in objects
// (the current activity shows each call on the console), and the two Intent constants the scripts
// read have Android's values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        private static readonly Dictionary<string, object> constants = new Dictionary<string, object>
        {
            { "ACTION_VIEW", "android.intent.action.VIEW" },
            { "FLAG_ACTIVITY_NEW_TASK", 0x10000000 },
        };
        private readonly string className;

        public AndroidJavaClass(string className) : base(className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(className + "." + fieldName);
            }
            return (T)constants[fieldName];
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)(object)new AndroidJavaObject(className + "." + methodName, args);
        }
    }
}
