// Stand-in for the Unity engine's player loop: the life cycle of objects and components (Awake,
// OnEnable, Start, Update, OnDisable), coroutines, Invoke, Instantiate, Destroy and the messages a
// device sends to the game. The host program (player/) loads the scene and steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Queue<(string target, string method, string arg)> messages = new Queue<(string, string, string)>();
        static readonly Dictionary<FieldInfo, object> firstStatics = new Dictionary<FieldInfo, object>();
        static readonly List<string> reports = new List<string>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int frame;
        static double now;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Starts play with an empty scene, as entering play mode does: the scripts' static fields
        /// go back to their first values (a domain reload), and PlayerPrefs are read from the data
        /// folder.
        /// </summary>
        public static void Load(string dataPath, params Assembly[] scripts)
        {
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            pendingDestroy.Clear(); messages.Clear(); reports.Clear();
            frame = 0; now = 0; QuitRequested = false;
            Time.time = 0; Time.deltaTime = 0;
            Input.EndFrame();
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load(dataPath);
            Device.GameActivity.Current = new Device.GameActivity();
            Purchasing.StandInStore.Reset();
            foreach (var type in scripts.SelectMany(a => a.GetTypes()))
            {
                if (type.IsGenericTypeDefinition) continue;
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Readonly statics are skipped, and a static constructor runs only once per
                    // process. A static readonly collection therefore keeps whatever earlier plays
                    // added to it, whereas Unity's domain reload gives every static, readonly or
                    // not, a fresh value.
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    if (firstStatics.TryGetValue(f, out var first)) f.SetValue(null, first);
                    else firstStatics[f] = f.GetValue(null);
                }
            }
        }

        /// <summary>One frame: device messages, Start, Update, Invoke, coroutines, then destroys.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            Time.time = (float)now;
            while (messages.Count > 0)
            {
                var m = messages.Dequeue();
                var target = GameObject.Find(m.target);
                if (target == null) { Debug.Log("SendMessage: no active object named " + m.target); continue; }
                foreach (var b in target.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (FindMethod(b.GetType(), m.method, 1) != null) Call(b, m.method, m.arg);
                }
            }
            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (!b.started && b.enabledNow && !b.destroyed) { b.started = true; Message(b, "Start"); }
            }
            foreach (var b in behaviours.ToArray())
            {
                if (b.started && b.enabledNow && !b.destroyed) Message(b, "Update");
            }
            foreach (var due in invokes.Where(i => i.due <= now + 1e-6).OrderBy(i => i.due).ToArray())
            {
                invokes.Remove(due);
                if (!due.owner.destroyed) Call(due.owner, due.method);
            }
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                // An IEnumerator that is yielded but is not a Coroutine counts here as a one-frame
                // wait and is never run. Unity instead runs it as a nested coroutine and resumes
                // the outer one when it ends.
                bool ready = c.wait is WaitForSeconds ? now + 1e-6 >= c.resumeAt
                    : c.wait is Coroutine inner ? inner.done : frame > c.yieldFrame;
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        /// <summary>A message from the device: delivered at the next frame to the active object of that name.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            messages.Enqueue((objectName, methodName, message));
        }

        /// <summary>Something the device or the engine shows outside the game's own UI.</summary>
        public static void Report(string what) { reports.Add(what); }

        public static List<string> TakeReports()
        {
            var taken = new List<string>(reports);
            reports.Clear();
            return taken;
        }

        /// <summary>Every object in the scene, active or not, parents before children.</summary>
        public static IEnumerable<GameObject> Objects()
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                if (go.destroyed) continue;
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
            }
        }

        /// <summary>Runs a script's method by name as the engine does, logging what it throws.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            var m = FindMethod(target.GetType(), method, args.Length);
            if (m == null)
            {
                Debug.LogError("Trying to call method " + target.GetType().Name + "." + method + " which does not exist");
                return null;
            }
            try
            {
                var p = m.GetParameters();
                return m.Invoke(target, p.Select((q, i) => Convert(args[i], q.ParameterType)).ToArray());
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>A life-cycle message: scripts without that method don't get it.</summary>
        static void Message(MonoBehaviour b, string method)
        {
            // For a message declared as IEnumerator, such as IEnumerator Start, the enumerator is
            // only created and then dropped, so its body never runs; Unity runs an IEnumerator
            // Start as a coroutine.
            if (FindMethod(b.GetType(), method, 0) != null) Call(b, method);
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (methods.TryGetValue((type, name, parameterCount), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(Members).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameterCount);
            }
            return methods[(type, name, parameterCount)] = found;
        }

        // Life cycle

        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            if (c is MonoBehaviour b) behaviours.Add(b);
            return c;
        }

        /// <summary>What Unity's serializer gives a component's fields in a scene: strings empty,
        /// arrays and lists empty, serializable classes constructed; object references null.</summary>
        internal static void SetSerializedDefaults(object target)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    var value = Activator.CreateInstance(t, true);
                    SetSerializedDefaults(value);
                    f.SetValue(target, value);
                }
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Members))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute), false)) yield return f;
                }
            }
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || b.enabledNow || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Message(b, "Awake"); }
            if (b.enabledNow || !b.gameObject.activeInHierarchy) return;
            b.enabledNow = true;
            Message(b, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool isNow = go.activeInHierarchy;
            if (!was && isNow) Activate(go);
            else if (was && !isNow) Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (go.activeInHierarchy) Wake(c);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.active && go.activeInHierarchy) Activate(child.gameObject);
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.enabledNow) continue;
                b.enabledNow = false;
                foreach (var c in coroutines) if (c.owner == b) c.done = true;
                Message(b, "OnDisable");
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.active) Deactivate(child.gameObject);
            }
        }

        internal static void Reparent(Transform t, Transform parent)
        {
            bool was = t.gameObject.activeInHierarchy;
            Link(t, parent);
            ActiveChanged(t.gameObject, was);
        }

        static void Link(Transform t, Transform parent)
        {
            if (t.parentTransform != null) t.parentTransform.children.Remove(t);
            else roots.Remove(t.gameObject);
            t.parentTransform = parent;
            if (parent != null) parent.children.Add(t);
            else roots.Add(t.gameObject);
        }

        // Instantiate and Destroy

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneObjects(source, map);
            clone.objectName = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            }
            if (parent != null) Link(clone.transform, parent);
            if (clone.activeInHierarchy) Activate(clone);
            return (T)map[original];
        }

        static GameObject CloneObjects(GameObject source, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            clone.active = source.active;
            clone.tag = source.tag;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (var c in source.components)
            {
                if (!(c is Transform)) map[c] = Attach(clone, c.GetType());
            }
            foreach (var child in source.transform.children)
            {
                Link(CloneObjects(child.gameObject, map).transform, clone.transform);
            }
            return clone;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            var t = value.GetType();
            if (value is Array a)
            {
                var array = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                return array;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (IsSerializableClass(t) && t != typeof(string))
            {
                var instance = Activator.CreateInstance(t, true);
                CopyFields(value, instance, map);
                return instance;
            }
            // Any other reference type, such as a Dictionary or a class without [Serializable],
            // comes back as the same instance, so the original and the clone share it. Unity's
            // Instantiate copies no field it doesn't serialize and leaves the clone with its own
            // initial value.
            return value;
        }

        internal static void Destroy(Object o)
        {
            if (o != null && !pendingDestroy.Contains(o)) pendingDestroy.Add(o);
        }

        /// <summary>Destroys a whole object or an asset such as a texture; the scripts destroy no single component.</summary>
        static void DestroyNow(Object o)
        {
            // A component or asset is only flagged here. It stays in its object's component list,
            // and a MonoBehaviour also stays in behaviours with its coroutines still running.
            // Unity's Destroy on a component removes it from the object and calls OnDisable and
            // OnDestroy.
            if (!(o is GameObject go)) { o.destroyed = true; return; }
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            else roots.Remove(go);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) Forget(c);
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>
        /// No OnDestroy message is ever sent here, unlike Unity, which calls OnDestroy on each
        /// awoken script of a destroyed object.
        /// </summary>
        static void Forget(Component c)
        {
            c.destroyed = true;
            if (!(c is MonoBehaviour b)) return;
            behaviours.Remove(b);
            invokes.RemoveAll(i => i.owner == b);
            foreach (var co in coroutines) if (co.owner == b) co.done = true;
        }

        // Coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            c.yieldFrame = frame;
            if (c.wait is WaitForSeconds w) c.resumeAt = now + w.seconds;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, now + delay));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && i.method == method);
        }
    }
}
