// Stand-in for the Unity engine (not a rebuild): what a host program uses in place of the Unity
// editor and player. It registers scenes and Resources entries, makes prefab assets, runs
// frames, and passes on keys, the pointer and physics contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }
        public static void RegisterResource(string path, Object asset) { Engine.resources[path] = asset; }

        // A prefab: its objects get no messages until they are instantiated.
        public static GameObject Asset(string name, params Type[] components)
        {
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.isAsset = true;
            foreach (Type t in components)
                if (t != typeof(RectTransform)) go.AddComponent(t);
            return go;
        }

        public static IEnumerable<GameObject> Objects { get { return Engine.objects.ToArray(); } }

        public static void Step() { Engine.Step(FrameTime); }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Engine.Step(FrameTime);
        }

        public static void Key(KeyCode key) { Input.Press(key); }
        public static void Pointer(bool pressed, Vector3 position) { Input.Pointer(pressed, position); }

        // A contact between two colliders: OnTriggerEnter when either is a trigger, else
        // OnCollisionEnter, sent to both objects. Disabled or inactive colliders do not touch.
        public static bool Contact(Collider a, Collider b)
        {
            if (a == null || b == null || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) return false;
            bool trigger = a.isTrigger || b.isTrigger;
            Deliver(a, b, trigger);
            Deliver(b, a, trigger);
            return true;
        }

        static void Deliver(Collider self, Collider other, bool trigger)
        {
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour b && b.enabled && !b.destroyed && self.gameObject.activeInHierarchy)
                {
                    if (trigger) Engine.Send(b, "OnTriggerEnter", other);
                    else Engine.Send(b, "OnCollisionEnter", new Collision { collider = other });
                }
        }

        // A listener set in the inspector, which Instantiate keeps for the copy.
        public static void Listen(Events.UnityEventBase evt, Object target, string methodName) { evt.AddPersistent(target, methodName); }

        // Ends every scene object, including those kept across loads; assets stay.
        public static void Reset() { Engine.Reset(); }
    }
}
