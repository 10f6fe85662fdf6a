// Stand-in for the native Android activity and its SDKs (Facebook sign-in, Google billing, analytics), which need
// a device. UnityPlayer.currentActivity prints and records each call and keeps its static fields, empty until
// set; it never calls back by itself, so billing answers unpaid: only a test's own call sets a receipt.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Dictionary<string, object>> s_classStatics = new Dictionary<string, Dictionary<string, object>>();
        readonly Dictionary<string, object> m_statics;

        /// <summary>Each call as "method(arg, ...)", in order.</summary>
        public readonly List<string> calls = new List<string>();

        static AndroidJavaObject()
        {
            new AndroidJavaClass("com.unity3d.player.UnityPlayer").SetStatic("currentActivity", new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity"));
        }

        public AndroidJavaObject(string className)
        {
            if (!s_classStatics.TryGetValue(className, out m_statics))
                s_classStatics[className] = m_statics = new Dictionary<string, object>();
        }

        public void Call(string methodName, params object[] args)
        {
            string call = methodName + "(" + string.Join(", ", args) + ")";
            calls.Add(call);
            Console.WriteLine("[activity] " + call);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            object value;
            m_statics.TryGetValue(fieldName, out value);
            if (value == null && typeof(T) == typeof(string))
                value = string.Empty;
            return value is T ? (T)value : default(T);
        }

        public void SetStatic<T>(string fieldName, T value)
        {
            m_statics[fieldName] = value;
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
