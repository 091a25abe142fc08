// Stand-in for Unity's Android bridge (UnityEngine): a device that holds no signed build of the game. Its activity
// answers with the stand-in's own package name and a package info with no signatures, so a signature check fails.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string kind;
        internal AndroidJavaObject(string kind, bool device) { this.kind = kind; }
        public AndroidJavaObject(string className, params object[] args) { kind = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            object result = null;
            switch (kind + "." + methodName)
            {
                case "activity.getPackageName": result = "com.unity3d.standin"; break;
                case "activity.getPackageManager": result = new AndroidJavaObject("packageManager", true); break;
                case "packageManager.getPackageInfo": result = new AndroidJavaObject("packageInfo", true); break;
                default: if (methodName == "hashCode") result = kind.GetHashCode(); break;
            }
            return (T)result;
        }

        public T Get<T>(string fieldName)
        {
            if (kind == "packageInfo" && fieldName == "signatures") return (T)(object)new AndroidJavaObject[0];
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName)
        {
            return fieldName == "currentActivity" ? (T)(object)new AndroidJavaObject("activity", true) : default(T);
        }
    }
}
