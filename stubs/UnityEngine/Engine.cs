// Stand-in for the Unity engine (not available here): the scene's objects, components, frames and coroutines,
// only as far as the game's scripts call them. MonoBehaviour.RunFrame does the engine's frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void DontDestroyOnLoad(Object target)
        {
            // There is one scene and it is never unloaded.
        }
    }

    public class GameObject : Object
    {
        static readonly List<GameObject> s_all = new List<GameObject>();
        readonly List<Component> m_components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            s_all.Add(this);
        }

        /// <summary>Finds an object by name, active or not.</summary>
        public static GameObject Find(string name)
        {
            // Unity's GameObject.Find skips inactive objects; this one returns the first object of
            // that name even when it is inactive.
            return s_all.FirstOrDefault(go => go.name == name);
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            component.name = name;
            m_components.Add(component);
            // Awake runs at once even on an inactive object, whereas Unity waits until the object
            // becomes active.
            Call(component, "Awake");
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>() where T : class
        {
            return GetComponent(typeof(T)) as T;
        }

        public T[] GetComponents<T>() where T : class
        {
            return m_components.OfType<T>().ToArray();
        }

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity's SetActive also calls OnEnable or OnDisable, which
            // this stub never does.
            activeSelf = value;
        }

        /// <summary>Calls the method of that name, with one argument, on each component that has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A method name that no component has is skipped silently, whereas Unity's default
            // SendMessage logs an error when there is no receiver.
            foreach (Component component in m_components.ToArray())
                Call(component, methodName, value);
        }

        internal static IEnumerable<MonoBehaviour> ActiveBehaviours()
        {
            return s_all.Where(go => go.activeSelf).SelectMany(go => go.m_components).OfType<MonoBehaviour>().ToArray();
        }

        internal static void Call(object target, string method, params object[] args)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == method && mi.GetParameters().Length == args.Length);
                if (m != null)
                {
                    m.Invoke(target, args);
                    return;
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so setting it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        class Routine
        {
            public IEnumerator body;
            public Func<bool> ready;
        }

        readonly List<Routine> m_routines = new List<Routine>();
        bool m_started;

        /// <summary>Runs the routine to its first yield now; the frames resume it.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { body = routine };
            m_routines.Add(r);
            Step(r);
        }

        public void StopAllCoroutines()
        {
            m_routines.Clear();
        }

        void Step(Routine r)
        {
            if (!r.body.MoveNext())
            {
                m_routines.Remove(r);
                return;
            }
            object wait = r.body.Current;
            int frame = Time.frameCount;
            float start = Time.time;
            if (wait is WaitForSeconds)
                r.ready = () => Time.time >= start + ((WaitForSeconds)wait).seconds;
            else if (wait is WWW)
                r.ready = () => ((WWW)wait).isDone;
            else if (wait is WaitForEndOfFrame)
                r.ready = () => true;
            else
                r.ready = () => Time.frameCount > frame;
        }

        /// <summary>
        /// The engine's frame: advances Time, calls Start once and then Update on each enabled behaviour of an
        /// active object, then resumes the coroutines whose wait is over.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.unscaledDeltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour b in GameObject.ActiveBehaviours())
            {
                if (!b.enabled || !b.gameObject.activeSelf)
                    continue;
                if (!b.m_started)
                {
                    b.m_started = true;
                    GameObject.Call(b, "Start");
                }
                GameObject.Call(b, "Update");
            }
            foreach (MonoBehaviour b in GameObject.ActiveBehaviours())
            {
                foreach (Routine r in b.m_routines.ToArray())
                {
                    if (b.m_routines.Contains(r) && r.ready())
                        b.Step(r);
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        internal static int frameCount;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace()
        {
            return Environment.StackTrace;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// AddComponent here never reads this attribute, so the required component is not added as
        /// Unity adds it.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}
