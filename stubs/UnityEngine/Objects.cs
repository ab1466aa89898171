// Stand-in for the Unity engine (UnityEngine): the scene's objects, components and transforms, as
// far as the game's scripts use them. The engine itself (rendering, physics, assets) is not here;
// Engine.cs runs the life cycle and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string objectName = "";
        /// <summary>
        /// The class declares no == operator, so a destroyed object still compares unequal to null,
        /// unlike Unity, whose == treats a destroyed object as null.
        /// </summary>
        [NonSerialized] internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Instantiate(original, parent); }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        // There is only one scene, so nothing is ever unloaded.
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.Objects())
            {
                if (go.activeInHierarchy && go.GetComponent<T>() is T found) return found;
            }
            return null;
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        public string tag = "Untagged";

        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components)
        {
            objectName = name;
            transform = (Transform)Engine.Attach(this, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            Engine.roots.Add(this);
            foreach (var type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
            }
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T found) return found;
            }
            return default(T);
        }

        public Component[] GetComponents(Type type) { return components.Where(type.IsInstanceOfType).ToArray(); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = Engine.Attach(this, type);
            Engine.SetSerializedDefaults(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        /// <summary>Active objects only, as in Unity.</summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.Objects())
            {
                if (go.activeInHierarchy && go.name == name) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, enabledNow, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutine(this, Engine.Call(this, methodName) as IEnumerator); }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Only a direct child whose name matches exactly is found; Unity's Transform.Find also
        /// accepts a slash-separated path such as "a/b".
        /// </summary>
        public Transform Find(string n)
        {
            foreach (var child in children)
            {
                if (child.name == n) return child;
            }
            return null;
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays) { Engine.Reparent(this, p); }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax;
        public Vector3 anchoredPosition3D;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int yieldFrame;
        internal bool done;
    }
}
