// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): a plain replacement so the scripts can run without the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = string.Empty;

        public virtual string name { get { return objName; } set { objName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a)) return IsNull(b);
            return !IsNull(b) && ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>Copies the whole hierarchy with its components' serialized fields; references
        /// inside it point at the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject src = original is Component c ? c.gameObject : original as GameObject;
            // Anything that is neither a GameObject nor a Component comes back as the same object
            // rather than a copy, unlike Unity, which clones any Object.
            if (src == null) return original;
            var map = new Dictionary<object, object>();
            GameObject copy = Clone(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            Host.Activate(copy);
            return original is Component ? (T)map[original] : copy as T;
        }

        static GameObject Clone(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.activeSelfField = src.activeSelfField;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            go.transform.localEulerAngles = src.transform.localEulerAngles;
            if (parent != null) go.transform.SetParentLocal(parent);
            foreach (Component comp in src.components)
            {
                if (comp is Transform) continue;
                var made = (Component)Activator.CreateInstance(comp.GetType(), true);
                go.Attach(made);
                map[comp] = made;
            }
            foreach (Transform child in src.transform.children)
                Clone(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public readonly fields are copied too, which Unity's serializer skips.
                    bool serialized = (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField));
                    if (!serialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Other references, such as instances of serializable classes, stay shared with the
            // original; Unity's serializer gives the copy its own instances.
            return v;
        }

        /// <summary>Destroys at the end of the frame, calling OnDestroy.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Host.pendingDestroy.Add(obj);
        }

        /// <summary>
        /// Empty here, since the stub loads no scenes for an object to survive.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isAsset;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.all.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get { return activeSelfField && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        internal bool InScene { get { return !isAsset && !destroyed; } }

        public void SetActive(bool value)
        {
            // Reactivating runs Awake and OnEnable only for scripts not yet awoken, and
            // deactivating calls no OnDisable; Unity calls OnDisable and OnEnable on each change.
            activeSelfField = value;
            if (value) Host.Activate(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Host.Activate(this);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T t) return t;
            return null;
        }

        public T[] GetComponents<T>() where T : class
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        /// <summary>Calls the method of that name on every script of an active object; a
        /// parameterless method ignores the value.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool found = false;
            foreach (var mb in GetComponents<MonoBehaviour>())
                found |= Host.Call(mb, methodName, value, true);
            if (!found) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string path)
        {
            foreach (GameObject go in Host.all)
                if (go.InScene && go.activeInHierarchy && (go.name == path || Host.PathOf(go) == path.TrimStart('/')))
                    return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null here, unlike Unity, which throws.
            return Host.all.FirstOrDefault(go => go.InScene && go.activeInHierarchy && go.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
        /// <summary>The engine's own clean-up when the component is destroyed.</summary>
        internal virtual void OnDestroyed() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                // OnEnable and OnDisable are called here even when the object is inactive; Unity
                // calls them only while it is active in the hierarchy.
                if (this is MonoBehaviour mb && mb.awoken) Host.Call(mb, value ? "OnEnable" : "OnDisable", null, false);
            }
        }
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float waitUntil;
        internal MonoBehaviour owner;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even on an inactive object, where Unity refuses with an error.
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Host.coroutines.Add(co);
            Host.Advance(co);
            return co;
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add((Time.time + time, this, methodName));
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentField;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return parentField; }
            set
            {
                Vector3 pos = position, scale = lossyScale;
                SetParentLocal(value);
                position = pos;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = Div(scale, ps);
                Host.Activate(gameObject);
            }
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

        public void SetParent(Transform p) { parent = p; }

        internal void SetParentLocal(Transform p)
        {
            if (parentField != null) parentField.children.Remove(this);
            parentField = p;
            if (p != null)
            {
                p.children.Add(this);
                if (p.gameObject.isAsset) Host.MarkAsset(gameObject);
            }
        }

        public Vector3 lossyScale
        {
            get { return parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentField == null ? localPosition : parentField.TransformPoint(localPosition); }
            set
            {
                if (parentField == null) { localPosition = value; return; }
                localPosition = Div(value - parentField.position, parentField.lossyScale);
            }
        }

        /// <summary>
        /// Rotation is left out: localEulerAngles never affects position, TransformPoint or the
        /// parent setter here, unlike Unity.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => !c.destroyed && c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }
}
