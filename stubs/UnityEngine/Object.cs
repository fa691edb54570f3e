// A plain stand-in for the Unity engine: objects, components, the scene and its frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Copy(original, null);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.localRotation = rotation;
            Engine.Add(clone);
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name, false) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.parent = parent;
            foreach (Component c in original.components.Skip(1))
                copy.components.Add(c.CopyTo(copy));
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>
        /// Only a GameObject is ever removed here; a component passed in is ignored, whereas Unity
        /// removes that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is GameObject go) Engine.doomed.Add((go, Engine.time + t));
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly List<Component> components = new List<Component>();
        public Transform transform;

        // A prefab (inScene false) is an asset: only its clones join the scene.
        public GameObject(string name = "GameObject", bool inScene = true)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene) Engine.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// No OnEnable or OnDisable message is sent, unlike Unity, which sends them when the active
        /// state changes.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Inactive objects are found too, unlike Unity, whose GameObject.Find returns only active
        /// ones.
        /// </summary>
        public static GameObject Find(string name) => Engine.scene.Find(o => o.name == name);
        public static GameObject FindWithTag(string tag) => Engine.scene.FindLast(o => o.tag == tag && o.activeInHierarchy);

        /// <summary>
        /// A message with no receiver is silently dropped, whereas Unity's default logs an error.
        /// </summary>
        public void SendMessage(string method, object arg = null)
        {
            foreach (Component c in components.ToArray())
                Engine.Call(c, method, arg);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool started;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            c.started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        public Vector3 position
        {
            // Only the parent's position is added, with no rotation or scale, unlike Unity's
            // transform hierarchy.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];
    }

    // The engine's loop: the example runs one frame of dt seconds with Frame; mouse input comes
    // after Start, before the physics step and Update.
    public static class Engine
    {
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(GameObject obj, double due)> doomed = new List<(GameObject, double)>();
        public static double time;

        internal static void Add(GameObject obj)
        {
            scene.Add(obj);
            foreach (Transform child in obj.transform.children) Add(child.gameObject);
        }

        static void Remove(GameObject obj)
        {
            scene.Remove(obj);
            foreach (Transform child in obj.transform.children.ToArray()) Remove(child.gameObject);
        }

        public static void Load(int level)
        {
            scene.Clear();
            doomed.Clear();
            Application.loadedLevel = level;
            Application.builder(level);
        }

        internal static void Call(Component c, string method, object arg = null)
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Console.WriteLine($"{c.GetType().Name}.{method}: {e.InnerException.Message}"); }
        }

        static IEnumerable<MonoBehaviour> Scripts() =>
            scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        // Returns whether a level was loaded at its end.
        public static bool Frame(float dt, Action input)
        {
            Time.deltaTime = dt;
            time += dt;
            for (List<MonoBehaviour> fresh; (fresh = Scripts().Where(c => !c.started).ToList()).Count > 0;)
                foreach (MonoBehaviour c in fresh) { c.started = true; Call(c, "Start"); }
            input();
            foreach (Rigidbody2D rb in scene.Select(o => o.GetComponent<Rigidbody2D>()).Where(rb => rb != null))
            {
                if (rb.bodyType == RigidbodyType2D.Dynamic) rb.velocity.y -= 9.81f * dt;
                rb.transform.position += rb.velocity * dt;
            }
            // Update and LateUpdate reach disabled behaviours too, unlike Unity, which skips them
            // while enabled is false.
            foreach (string step in new[] { "Update", "LateUpdate" })
                foreach (MonoBehaviour c in Scripts()) Call(c, step);
            foreach (var d in doomed.Where(d => d.due <= time + 1e-6).ToList())
            {
                doomed.Remove(d);
                d.obj.transform.parent = null;
                Remove(d.obj);
            }
            int level = Application.pending;
            Application.pending = -1;
            if (level >= 0) Load(level);
            return level >= 0;
        }
    }
}
