// Stand-in for Unity's engine: the scene graph (Object, GameObject, Component, Transform) and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal string _name = "";
        public string name
        {
            get => this is Component c ? c.go._name : _name;
            set { if (this is Component c) c.go._name = value; else _name = value; }
        }
        public override string ToString() => $"{name} ({GetType().FullName})";
        /// <summary>
        /// Equality and the bool conversion below compare references only; in Unity a destroyed
        /// object also equals null and converts to false.
        /// </summary>
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !ReferenceEquals(a, b);
        public static implicit operator bool(Object o) => o is not null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Cloner.Clone(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new();
        internal bool asset, _active = true;   // asset: a loaded prefab, outside the scene
        public string tag = "Untagged";
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool asset)
        {
            _name = name;
            this.asset = asset;
            transform = rect ? new RectTransform() : new Transform();
            transform.go = this;
            comps.Add(transform);
            if (!asset) EngineHost.roots.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform._parent == null || transform._parent.go.activeInHierarchy);
        /// <summary>
        /// Only turning an object on does more than set the flag: scripts that become active in the
        /// hierarchy get Awake, but this stub never sends OnEnable or OnDisable, which Unity would
        /// send here.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            if (value && !asset && activeInHierarchy) EngineHost.AwakeTree(this);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var s = name.TrimStart('/').Split('/', 2);
                foreach (var r in EngineHost.roots.Where(r => r._active && r._name == s[0]))
                {
                    var t = s.Length > 1 ? r.transform.Find(s[1]) : r.transform;
                    if (t != null && t.go.activeInHierarchy) return t.go;
                }
                return null;
            }
            return EngineHost.SceneObjects(true).FirstOrDefault(g => g._name == name);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        // This object first, then its children depth-first, hidden ones too, so that a closed panel can be
        // relabelled.
        public T GetComponentInChildren<T>() => (T)(object)(GetComponent(typeof(T)) ?? InChildren(typeof(T)));
        /// <summary>
        /// Unity's parameterless GetComponentInChildren returns components of active objects only;
        /// this search ignores the active flag.
        /// </summary>
        Component InChildren(Type type)
        {
            foreach (var ch in transform.children)
                if ((ch.go.GetComponent(type) ?? ch.go.InChildren(type)) is { } c) return c;
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && transform is not RectTransform) transform.Swap(new RectTransform());
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour m && !asset && activeInHierarchy) EngineHost.Awake(m);
            return c;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    /// <summary>
    /// Empty here: Unity's Behaviour carries the enabled flag, which this stub lacks, so a script
    /// can only be switched off together with its GameObject.
    /// </summary>
    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent => _parent;
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            p = localPosition + localRotation * Vector3.Scale(localScale, p);
            return _parent == null ? p : _parent.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            return Vector3.Scale(Quaternion.Inverse(localRotation) * (p - localPosition), Inv(localScale));
        }
        static Vector3 Inv(Vector3 s) => new(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool wasActive = go.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this); else if (!go.asset) EngineHost.roots.Remove(go);
            _parent = p;
            if (p != null) p.children.Add(this); else if (!go.asset) EngineHost.roots.Add(go);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = p == null ? ws : Vector3.Scale(ws, Inv(p.lossyScale));
            }
            if (!wasActive && !go.asset && go.activeInHierarchy) EngineHost.AwakeTree(go);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var s in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.go._name == s)) == null) return null;
            return t;
        }

        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // Puts n in this transform's place (a RectTransform replacing a plain one).
        internal void Swap(Transform n)
        {
            n.go = go;
            n.localPosition = localPosition; n.localRotation = localRotation; n.localScale = localScale;
            n._parent = _parent;
            n.children.AddRange(children);
            foreach (var c in children) c._parent = n;
            if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = n;
            go.comps[go.comps.IndexOf(this)] = n;
            go.transform = n;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// One required type per attribute; Unity's RequireComponent also has constructors taking
        /// two or three types.
        /// </summary>
        public RequireComponent(Type a) => m_Type0 = a;
    }

    // Instantiate: deep copy of a GameObject tree, references inside the tree remapped to the copy.
    static class Cloner
    {
        static readonly Assembly Engine = typeof(Object).Assembly;

        public static Object Clone(Object original, Transform parent, bool stays)
        {
            // Only a GameObject or a Component can be cloned here; Unity's Instantiate also copies
            // other objects such as materials.
            var src = original as GameObject ?? (original as Component)?.go
                ?? throw new ArgumentException("The Object you want to instantiate is null or not a GameObject.");
            var map = new Dictionary<Object, Object>();
            var root = Make(src, null, map);
            root._name = src._name + "(Clone)";
            foreach (var (a, b) in map)
                if (a is Component c && a is not Transform) Copy(c, (Component)b, map);
            foreach (var o in map.Values.OfType<GameObject>()) o.asset = false;
            EngineHost.roots.Add(root);
            if (parent != null) root.transform.SetParent(parent, stays);
            if (root.activeInHierarchy) EngineHost.AwakeTree(root);
            return map[original];
        }

        static GameObject Make(GameObject s, Transform p, Dictionary<Object, Object> map)
        {
            var d = new GameObject(s._name, s.transform is RectTransform, true) { tag = s.tag, _active = s._active };
            Transform st = s.transform, dt = d.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr) ((RectTransform)dt).sizeDelta = sr.sizeDelta;
            map[s] = d;
            map[st] = dt;
            if (p != null) { dt._parent = p; p.children.Add(dt); }
            foreach (var c in s.comps)
                if (c != st)
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.go = d;
                    d.comps.Add(n);
                    map[c] = n;
                }
            foreach (var ch in st.children) Make(ch.go, dt, map);
            return d;
        }

        // Serialized state: public fields of scripts, all fields of the stand-in's components;
        // never readonly fields, delegates or UnityEvents (the copy keeps the ones its constructor made).
        static void Copy(Component s, Component d, Dictionary<Object, Object> map)
        {
            for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    // Unity also copies private script fields marked SerializeField; here such a
                    // field keeps whatever the copy's constructor set.
                    if (t.Assembly != Engine && !f.IsPublic) continue;
                    f.SetValue(d, Value(f.GetValue(s), map));
                }
            if (d is Renderer r && r._m != null) r._m = new Material(r._m);
        }

        static object Value(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a && a.Rank == 1)
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(Value(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) n.Add(Value(e, map));
                return n;
            }
            // Any other value, such as an instance of a Serializable class, comes back as the same
            // reference, so original and clone share it, whereas Unity gives the clone its own
            // copy.
            return v;
        }
    }
}

// Task.cs names this namespace and uses nothing in it.
namespace UnityEngine.Serialization
{
    /// <summary>
    /// Takes no old field name, unlike Unity's attribute, whose constructor requires one.
    /// </summary>
    public sealed class FormerlySerializedAsAttribute : Attribute { }
}
