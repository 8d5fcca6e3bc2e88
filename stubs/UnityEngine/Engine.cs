// Stand-in for the Unity engine (not a rebuild): the player loop. It sends the messages that
// Unity sends by name, runs Invoke and coroutines in game time, copies objects for Instantiate,
// destroys at the end of the frame and loads scenes that the host registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static string activeScene = "";
        internal static string pendingScene;
        internal static int frame;

        class Timed { public MonoBehaviour owner; public string method; public float due, repeat; }
        class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public float due; public int frame; }
        class Doomed { public Object target; public float due; }

        static readonly List<Timed> invokes = new List<Timed>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Doomed> doomed = new List<Doomed>();
        static readonly List<MonoBehaviour> toWake = new List<MonoBehaviour>();
        static int deferWake;

        // ---- messages -------------------------------------------------------------------------

        internal static void Send(Component target, string method, params object[] args)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != method || m.GetParameters().Length != args.Length) continue;
                    Call(m, target, args);
                    return;
                }
            }
        }

        internal static void Call(MethodInfo method, object target, object[] args)
        {
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (deferWake > 0) { toWake.Add(b); return; }
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>()) Wake(b);
        }

        static void Deferred(Action build)
        {
            deferWake++;
            try { build(); }
            finally { deferWake--; }
            if (deferWake == 0)
            {
                MonoBehaviour[] pending = toWake.ToArray();
                toWake.Clear();
                foreach (MonoBehaviour b in pending) Wake(b);
            }
        }

        // ---- Instantiate ----------------------------------------------------------------------

        internal static GameObject Clone(GameObject original, Pose? pose)
        {
            GameObject copy = null;
            Deferred(() =>
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var pairs = new List<KeyValuePair<Component, Component>>();
                copy = CloneTree(original, map, pairs);
                foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
                copy.name = original.name + "(Clone)";
                copy.isAsset = false;
                if (pose.HasValue)
                {
                    copy.transform.position = pose.Value.position;
                    copy.transform.rotation = pose.Value.rotation;
                }
                if (copy.activeInHierarchy) Activate(copy);
            });
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            dst.tag = src.tag;
            dst.activeSelfValue = src.activeSelfValue;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.gameObject = dst;
                dst.components.Add(d);
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map, pairs);
                childCopy.transform.SetParent(dst.transform, false);
            }
            return dst;
        }

        static IEnumerable<FieldInfo> Fields(Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Engine types keep their state in private fields; the game's scripts are
                    // copied through their public fields, as Unity serializes them.
                    bool engineType = t.Assembly == typeof(Engine).Assembly;
                    // Private fields marked SerializeField are skipped here, unlike Unity, which
                    // copies them on Instantiate.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || (!engineType && !f.IsPublic)) continue;
                    yield return f;
                }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType(), typeof(Component)))
            {
                bool copied;
                object value = Map(f.GetValue(src), map, out copied);
                if (copied) f.SetValue(dst, value);
            }
        }

        static object Map(object value, Dictionary<object, object> map, out bool copied)
        {
            copied = true;
            // Every value type is copied whole, including structs that Unity would not serialize
            // because they lack the Serializable attribute.
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (value is Array a)
            {
                Array b = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(Map(a.GetValue(i), map, out _), i);
                return b;
            }
            Type type = value.GetType();
            // Any generic list type is copied here, where Unity serializes only List<T> and
            // arrays.
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(Map(item, map, out _));
                return copy;
            }
            if (Serializable(type) && !typeof(Delegate).IsAssignableFrom(type))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            copied = false;
            return null;
        }

        static bool Serializable(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

        // Serialized fields are never null in Unity: lists, arrays, strings and serializable
        // classes start empty.
        internal static void FillSerializedDefaults(object target)
        {
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (Serializable(t) && t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object inner = Activator.CreateInstance(t);
                    FillSerializedDefaults(inner);
                    f.SetValue(target, inner);
                }
            }
        }

        // ---- Invoke and coroutines ------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new Timed { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // The coroutine starts even when its object is inactive, unlike Unity, which refuses
            // and logs an error.
            Routine r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        static void Advance(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                if (!top.MoveNext()) { r.stack.Pop(); continue; }
                r.frame = frame;
                r.due = top.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
                if (top.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
                return;
            }
            routines.Remove(r);
        }

        internal static void StopCoroutines(MonoBehaviour owner) { routines.RemoveAll(r => r.owner == owner); }

        internal static void StopInactiveCoroutines()
        {
            routines.RemoveAll(r => r.owner.destroyed || !r.owner.gameObject.activeInHierarchy);
        }

        // ---- Destroy --------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target != null) doomed.Add(new Doomed { target = target, due = Time.time + delay });
        }

        internal static void DestroyNow(Object target)
        {
            if (target is null || target.destroyed) return;
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                // No component receives OnDisable or OnDestroy, unlike Unity, which sends them
                // before the object goes.
                foreach (Component c in go.components) c.destroyed = true;
                go.components.Clear();
                go.transform.SetParent(null, false);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (target is Component c)
            {
                // Destroying a Transform is silently ignored, where Unity logs an error.
                if (c is Transform) return;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else target.destroyed = true;
        }

        // ---- the frame ------------------------------------------------------------------------

        internal static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.isAsset && !go.keepOnLoad) DestroyNow(go);
            activeScene = name;
            StopInactiveCoroutines();
            if (scenes.TryGetValue(name, out Action build)) Deferred(build);
            else Debug.Log("Scene '" + name + "' is not registered with the host");
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour b && b.enabled && b.awoken) live.Add(b);
            return live;
        }

        static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        internal static void Step(float seconds)
        {
            frame++;
            // What the host's input destroyed goes first, as it would at the end of the frame
            // that handled the input.
            DestroyDue();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;

            List<MonoBehaviour> live = Live();
            foreach (MonoBehaviour b in live)
                if (!b.started && Alive(b)) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in live)
                if (b.started && Alive(b)) Send(b, "Update");

            foreach (Timed t in invokes.ToArray())
            {
                if (t.owner.destroyed) { invokes.Remove(t); continue; }
                if (t.due > Time.time || !invokes.Contains(t)) continue;
                if (t.repeat > 0f) t.due += t.repeat; else invokes.Remove(t);
                Send(t.owner, t.method);
            }

            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r) || r.frame >= frame || r.due > Time.time) continue;
                // Deactivation is noticed only here and on scene load, so a routine whose object
                // is deactivated and reactivated between two steps carries on, whereas Unity stops
                // it at deactivation.
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                Advance(r);
            }
            foreach (MonoBehaviour b in live)
                if (b.started && Alive(b)) Send(b, "LateUpdate");

            DestroyDue();
            Input.EndFrame();
        }

        static void DestroyDue()
        {
            foreach (Doomed d in doomed.ToArray())
                if (d.due <= Time.time) { doomed.Remove(d); DestroyNow(d.target); }
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.isAsset) DestroyNow(go);
            invokes.Clear();
            routines.Clear();
            doomed.Clear();
            toWake.Clear();
            pendingScene = null;
            activeScene = "";
            Time.time = 0f;
            Time.timeScale = 1f;
            Input.EndFrame();
        }
    }
}
