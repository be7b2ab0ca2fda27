// Stand-in for the game engine (UnityEngine): Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour, with messages found by name through reflection and Instantiate's deep copy. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        string _name = "";
        internal bool destroyed;
        internal virtual bool Dead => destroyed;

        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.Dead, bn = b is null || b.Dead;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.Dead;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);
        /// <summary>Takes effect at the end of the frame, or once `t` seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t = 0f) { if (!(obj is null)) Engine.ScheduleDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (!(go is null)) go.transform.root.gameObject.keep = true;
        }
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (var c in go.comps) if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, prefab, keep;
        /// <summary>
        /// Any string is accepted here, while Unity throws a UnityException when a tag that is not
        /// defined in the tag manager is assigned.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            comps.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy
        {
            get { for (var t = transform; !(t is null); t = t.parentT) if (!t.go.active) return false; return true; }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (prefab || destroyed || was == activeInHierarchy) return;
            if (value) Engine.Activate(this); else Engine.Deactivate(this, true);
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Engine.Wake(this);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>The object itself, then its active children (depth first).</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> list)
        {
            list.AddRange(g.comps.OfType<T>());
            foreach (var ch in g.transform.children) if (ch.go.active) Collect(ch.go, list);
        }

        public void SendMessage(string methodName) => Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Messages.Send(this, methodName, null, false, options);
        public void SendMessage(string methodName, object value) => Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Messages.Send(this, methodName, value, true, options);

        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
        public AudioSource audio => GetComponent<AudioSource>();

        /// <summary>Active scene objects only, by name.</summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(g => !g.destroyed && g.tag == tag && g.activeInHierarchy);
        /// <summary>
        /// A tag that is not defined gives an empty array here, whereas Unity throws a
        /// UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awake;
        internal override bool Dead => destroyed || go is null || go.destroyed;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);

        public Rigidbody rigidbody => go.rigidbody;
        public Collider collider => go.collider;
        public Renderer renderer => go.renderer;
        public AudioSource audio => go.audio;
    }

    /// <summary>Position and scale through the parent chain; rotation is only stored (Euler angles add up).</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 position
        {
            // The parent's rotation is not applied to the local position, so children of a rotated
            // parent sit where an unrotated parent would put them. Unity rotates the local
            // position by the parent's rotation.
            get => parentT is null ? lp : parentT.position + Vector3.Scale(parentT.lossyScale, lp);
            set => lp = parentT is null ? value : Div(value - parentT.position, parentT.lossyScale);
        }
        public Quaternion rotation
        {
            get => parentT is null ? lr : Quaternion.Euler(parentT.rotation.eulerAngles + lr.eulerAngles);
            set => lr = parentT is null ? value : Quaternion.Euler(value.eulerAngles - parentT.rotation.eulerAngles);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

        /// <summary>Setting it keeps the world position, rotation and scale.</summary>
        public Transform parent
        {
            get => parentT;
            set
            {
                if (ReferenceEquals(value, parentT)) return;
                Vector3 p = position, s = lossyScale; var r = rotation;
                SetParentRaw(value);
                ls = parentT is null ? s : Div(s, parentT.lossyScale);
                position = p; rotation = r;
            }
        }
        internal void SetParentRaw(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }
        public Transform root { get { var t = this; while (!(t.parentT is null)) t = t.parentT; return t; } }
        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here. Unity throws a
        /// UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        /// <summary>Finds a child by name or by a path "a/b" (inactive children too).</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => !c.Dead && c.go.name == part);
                if (t is null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) => Find(path);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>
        /// Moves along world axes. Unity's Translate without a Space argument moves along the
        /// object's own axes, so the two agree only for an unrotated transform.
        /// </summary>
        public void Translate(Vector3 delta) => position += delta;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        /// <summary>
        /// Adds Euler angles to the local rotation. Unity composes the turn as a quaternion about
        /// the object's own axes, which can give a different result when more than one axis is
        /// involved.
        /// </summary>
        public void Rotate(Vector3 euler) => lr = Quaternion.Euler(lr.eulerAngles + euler);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        /// <summary>Turns the position about `point` in the x-y plane (the axis' z sign gives the direction).</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            float a = angle * (axis.z < 0 ? -1 : 1) * Mathf.PI / 180f, c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            Vector3 d = position - point;
            position = point + new Vector3(d.x * c - d.y * s, d.x * s + d.y * c, d.z);
            rotation = Quaternion.Euler(rotation.eulerAngles + new Vector3(0, 0, angle * (axis.z < 0 ? -1 : 1)));
        }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour b && awake && !Dead && !go.prefab && go.activeInHierarchy)
                    Messages.Call(b, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>Finds and calls messages by name: the most derived declaration (any access) wins.</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> found = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<(Type, string), Action<MonoBehaviour>> calls = new Dictionary<(Type, string), Action<MonoBehaviour>>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo[] Find(Type type, string name)
        {
            if (found.TryGetValue((type, name), out var ms)) return ms;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                ms = t.GetMethods(Flags).Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
                if (ms.Length > 0) break;
                ms = null;
            }
            return found[(type, name)] = ms;
        }

        /// <summary>Calls a message with no argument (Awake, Start, Update...), logging an exception it throws.</summary>
        internal static void Call(MonoBehaviour b, string name)
        {
            var t = b.GetType();
            if (!calls.TryGetValue((t, name), out var call))
            {
                var m = Find(t, name)?.FirstOrDefault(x => x.GetParameters().Length == 0);
                if (m != null)
                    call = (Action<MonoBehaviour>)typeof(Messages).GetMethod(nameof(Open), BindingFlags.NonPublic | BindingFlags.Static)
                        .MakeGenericMethod(m.DeclaringType).Invoke(null, new object[] { m });
                calls[(t, name)] = call;
            }
            if (call == null) return;
            try { call(b); }
            catch (Exception e) { Engine.LogException(e is TargetInvocationException ti && ti.InnerException != null ? ti.InnerException : e, b, name); }
        }

        static Action<MonoBehaviour> Open<T>(MethodInfo m) where T : MonoBehaviour
        {
            if (m.ReturnType == typeof(void))
            {
                var d = (Action<T>)Delegate.CreateDelegate(typeof(Action<T>), m);
                return b => d((T)b);
            }
            return b => { if (m.Invoke(b, null) is IEnumerator e) b.StartCoroutine(e); };
        }

        /// <summary>SendMessage: every MonoBehaviour of an active object, enabled or not.</summary>
        internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            if (!go.Dead && !go.prefab && go.activeInHierarchy)
                foreach (var c in go.comps.ToArray())
                {
                    if (!(c is MonoBehaviour b) || b.Dead) continue;
                    var ms = Find(b.GetType(), name);
                    if (ms == null) continue;
                    received = true;
                    var m = hasValue ? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && Takes(x.GetParameters()[0].ParameterType, value)) : null;
                    m = m ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
                    if (m == null)
                    {
                        Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name +
                            (hasValue ? ": its parameter does not take a " + (value?.GetType().Name ?? "null") : ": it needs a parameter"));
                        continue;
                    }
                    Invoke(b, m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static bool Takes(Type p, object v) => v == null ? !p.IsValueType : p.IsInstanceOfType(v);

        internal static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { if (m.Invoke(b, args) is IEnumerator e) b.StartCoroutine(e); }
            catch (TargetInvocationException e) { Engine.LogException(e.InnerException, b, m.Name); }
        }
    }

    /// <summary>Instantiate: copies a GameObject with its children and components, remapping inner references.</summary>
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            // Unity also clones other Objects such as materials or ScriptableObjects. Here
            // anything that is neither a GameObject nor a Component throws.
            if (src is null) throw new ArgumentException("Instantiate: the original is null or not a GameObject/Component");
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            var root = Copy(src, null, map, made);
            root.name = src.name + "(Clone)";
            root.transform.position = position ?? src.transform.position;
            root.transform.rotation = rotation ?? src.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            foreach (var g in made) Engine.Wake(g);
            return map[original];
        }

        static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var g = new GameObject(s.name) { tag = s.tag, active = s.active };
            made.Add(g);
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.SetParentRaw(parent);
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localRotation = s.transform.localRotation;
            g.transform.localScale = s.transform.localScale;
            foreach (var c in s.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var ch in s.transform.children.ToArray()) Copy(ch.go, g.transform, map, made);
            return g;
        }

        /// <summary>Engine and plug-in types: every field. Game scripts: public and [SerializeField] fields.</summary>
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (var t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (stub || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) list.Add(f);
            }
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Value(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).on = b.on;
        }

        /// <summary>
        /// Only UnityEngine.Object references, arrays and List&lt;T&gt; are rebuilt, and any other
        /// reference object stays shared between the original and the clone. Unity instead gives
        /// the clone its own copy of [Serializable] class fields. It also leaves readonly and
        /// non-serializable fields, such as dictionaries, at the clone's own initial values instead
        /// of copying them.
        /// </summary>
        static object Value(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(Value(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) n.Add(Value(x, map));
                return n;
            }
            return v;
        }
    }
}
