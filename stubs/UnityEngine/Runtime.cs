// Stand-in for the Unity engine (not a rebuild): time, input, application, resources, logging,
// inspector attributes and the Android bridge. There is no browser, device or ad network:
// OpenURL, Quit and the AndroidJava calls print what was asked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode { Space, Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool held, down, up;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked; other buttons always read false here, while Unity reports
        /// them.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        internal static void Press(KeyCode key) { keysDown.Add(key); }

        internal static void Pointer(bool pressed, Vector3 position)
        {
            down = pressed && !held;
            up = !pressed && held;
            held = pressed;
            mousePosition = position;
        }

        internal static void EndFrame() { keysDown.Clear(); down = up = false; }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public static int targetFrameRate;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath { get; set; } = ".";
        public static event Action quitting;

        public static void OpenURL(string url) { Console.WriteLine("[Application.OpenURL] " + url); }

        public static void Quit()
        {
            Console.WriteLine("[Application.Quit]");
            // The quitting event is raised at once and control returns to the caller, where a
            // Unity player would close.
            if (quitting != null) quitting();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[Debug.Log] " + message); }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object found;
            return Engine.resources.TryGetValue(path, out found) ? found : null;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string description;
        public AndroidJavaObject(string description) { this.description = description; }

        public T GetStatic<T>(string fieldName)
        {
            Console.WriteLine("[Android] " + description + "." + fieldName);
            // No Java field is read: a new T is built from the joined description text, so only
            // types with a constructor taking one string work, such as AndroidJavaObject.
            return (T)Activator.CreateInstance(typeof(T), description + "." + fieldName);
        }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("[Android] " + description + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Takes effect at the start of the next frame.
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}

namespace UnityEngine.Events
{
    using System.Reflection;

    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    // A listener set in the inspector: it is kept by Instantiate, pointing at the copy's objects.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();

        internal void AddPersistent(Object target, string methodName)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
                foreach (MethodInfo m in call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                    if (m.Name == call.methodName && (m.GetParameters().Length == 0 || m.GetParameters().Length == args.Length))
                    {
                        Engine.Call(m, call.target, m.GetParameters().Length == 0 ? new object[0] : args);
                        break;
                    }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> call) { listeners.Add(call); }

        public void Invoke(T arg)
        {
            InvokePersistent(new object[] { arg });
            foreach (UnityAction<T> a in listeners.ToArray()) a(arg);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// minValue and maxValue are plain fields, so changing them does not re-clamp the current
        /// value, unlike Unity's setters.
        /// </summary>
        public float minValue;
        public float maxValue = 1f;
        float current;

        // Like Unity's slider, a new value is clamped to the range and reported to the listeners.
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
