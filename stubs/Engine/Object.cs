// Stand-in for the game engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject and the attributes the scripts use. Objects live in
// the World (client) that was current when they were made; prefabs belong to no world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RPC : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        static int nextId = 1;
        internal int id = nextId++;
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Uses the short type name, e.g. "Cube (GameObject)", where Unity prints the full name,
        /// "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            World w = WorldOf(obj) ?? World.current;
            if (w == null) obj.destroyed = true;
            else w.QueueDestroy(obj, Time.time + t);
        }

        internal static World WorldOf(Object o) =>
            o is GameObject g ? g.world : o is Component c && !ReferenceEquals(c.go, null) ? c.go.world : null;

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (!ReferenceEquals(g, null)) g.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject or a Component can be copied here; any other Object, such as a
            // ScriptableObject, fails this cast, whereas Unity clones it.
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = Cloner.Clone(src, position, rotation, out var map);
            return original is GameObject ? copy : map[original];
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original) where T : Object
        {
            Transform t = original as GameObject != null ? ((GameObject)(object)original).transform : ((Component)(object)original).transform;
            return (T)Instantiate((Object)original, t.position, t.rotation);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            World w = World.current;
            if (w == null) return new Object[0];
            var found = new List<Object>();
            foreach (GameObject g in w.ActiveObjects())
            {
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(g);
                foreach (Component c in g.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal World world;
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            world = World.current;
            transform = new Transform();
            Attach(transform);
            world?.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (ReferenceEquals(transform.parent, null) || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            if (!value && was) World.SendDisable(this);
            active = value;
            if (value && activeInHierarchy) World.Activate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            Cloner.InitSerialized(c);
            Attach(c);
            if (activeInHierarchy) World.AwakeComponent(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => Descend(this).SelectMany(g => g.components.OfType<T>()).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Descend(this).SelectMany(g => g.components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (T c in t.gameObject.components.OfType<T>()) return c;
            return default(T);
        }

        static IEnumerable<GameObject> Descend(GameObject g)
        {
            if (!g.activeInHierarchy) yield break;
            yield return g;
            foreach (Transform child in g.transform.children.ToArray())
                foreach (GameObject d in Descend(child.gameObject)) yield return d;
        }

        static IEnumerable<GameObject> Live() =>
            World.current == null ? Enumerable.Empty<GameObject>() :
            World.current.ActiveObjects();
        /// <summary>
        /// Compares the whole name. A path such as "Parent/Child", which Unity follows through the
        /// hierarchy, finds nothing here.
        /// </summary>
        public static GameObject Find(string name) => Live().FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that is not defined gives null here, and an empty array from
        /// FindGameObjectsWithTag, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Live().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        /// <summary>Engine-side clean-up when the component goes away (views, colliders).</summary>
        internal virtual void OnEngineDestroy() { }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (value == m_Enabled) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && !ReferenceEquals(go, null) && go.world != null && go.activeInHierarchy && !destroyed)
                    Messages.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        public bool useGUILayout = true;

        public void Invoke(string methodName, float time) =>
            (go.world ?? World.current)?.invokes.Add(new World.Invocation { owner = this, method = methodName, time = Time.time + time });

        public bool IsInvoking(string methodName) =>
            (go.world ?? World.current)?.invokes.Any(i => ReferenceEquals(i.owner, this) && i.method == methodName) == true;

        /// <summary>
        /// Starts even when the object is inactive, whereas Unity refuses to start a coroutine on
        /// an inactive object and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            World w = go.world ?? World.current;
            if (w.Advance(co)) w.coroutines.Add(co);
            return co;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int lastFrame = -1;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T o = (T)Activator.CreateInstance(typeof(T), true);
            Cloner.InitSerialized(o);
            return o;
        }
    }

    /// <summary>Finds the engine's messages (Awake, Update, ...) by name on the most derived type first.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (cache.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
                if (m != null) break;
            }
            return cache[key] = m;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            MethodInfo m = Find(c.GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }
    }

    /// <summary>Copies object trees the way the engine's Instantiate does, and applies its serializer defaults.</summary>
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(Transform)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && (t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        list.Add(f);
            }
            return fieldCache[type] = list.ToArray();
        }

        internal static void InitSerialized(Object o)
        {
            if (o.GetType().Assembly == engine) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (!f.IsPublic || f.GetValue(o) != null) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(o, string.Empty);
                else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
            }
        }

        internal static GameObject Clone(GameObject src, Vector3 position, Quaternion rotation, out Dictionary<Object, Object> map, Action<GameObject> setup = null)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            World.suppress++;
            GameObject copy;
            try
            {
                copy = Copy(src, null, map);
                copy.transform.position = position;
                copy.transform.rotation = rotation;
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc && !(sc is Transform))
                        foreach (FieldInfo f in Fields(sc.GetType()))
                            f.SetValue(pair.Value, Remap(f.GetValue(sc), map));
            }
            finally { World.suppress--; }
            setup?.Invoke(copy);
            if (copy.activeInHierarchy) World.Activate(copy);
            return copy;
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name + (parent == null ? "(Clone)" : string.Empty));
            g.tag = src.tag;
            g.layer = src.layer;
            if (!src.activeSelf) g.SetActive(false);
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                InitSerialized(n);
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children) Copy(child.gameObject, g.transform, map);
            return g;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : v;
            if (v is Array a)
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in l) n.Add(Remap(x, map));
                return n;
            }
            // Other references, including instances of plain serializable classes, are shared
            // between the original and the copy, unlike Unity, which gives the copy its own
            // instances.
            return v;
        }
    }
}
