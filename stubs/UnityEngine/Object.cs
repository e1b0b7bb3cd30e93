// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform and Resources (the Unity engine is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns. A destroyed object compares equal to null.</summary>
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public Object() { }

        public string name {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        internal virtual string GetObjectName() { return objectName; }
        internal virtual void SetObjectName(string value) { objectName = value ?? ""; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b) {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return (object)a == (object)b;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return (object)this == other || (other == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>Destroys a GameObject or Component at the end of the current frame.</summary>
        public static void Destroy(Object o) { if (!IsNull(o)) Player.QueueDestroy(o); }

        /// <summary>Clones a (prefab) GameObject under parent: same name, a fresh Transform.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent) {
            // Only the name and active state are copied, so the clone has none of the original's
            // components or children. Unity copies the whole hierarchy with its components and
            // appends "(Clone)" to the name.
            var clone = new GameObject(original.name);
            clone.SetActive(original.activeSelf);
            if (parent != null) clone.transform.SetParent(parent, false);
            return clone;
        }

        public static GameObject Instantiate(GameObject original) { return Instantiate(original, null); }
    }

    /// <summary>A node in the scene: name, active state, components and a RectTransform.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly RectTransform rect;
        bool active = true;
        internal bool inScene;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene) {
            this.name = name;
            this.inScene = inScene;
            // Every GameObject here gets a RectTransform, while a new GameObject in Unity gets a
            // plain Transform.
            rect = new RectTransform();
            rect.Bind(this);
            components.Add(rect);
            if (inScene) Player.RegisterObject(this);
        }

        public Transform transform { get { return rect; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy {
            get {
                if (!active || destroyed) return false;
                var p = rect.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) {
            if (typeof(Transform).IsAssignableFrom(type)) return rect;
            return AddComponentDepth(type, 0);
        }

        internal Component AddComponentDepth(Type type, int depth) {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Bind(this);
            components.Add(c);
            c.OnAttached();
            FillPrefabFields(c, depth);
            Player.ComponentAdded(c);
            // Awake is sent at once, even when the object is inactive. Unity holds it back until
            // the object is first active.
            Player.SendMessage(c, "Awake");
            return c;
        }

        /// <summary>The prefab rule: each null public Component/GameObject field gets a child carrying it.</summary>
        void FillPrefabFields(Component c, int depth) {
            // Unity has no such step and leaves unset public fields null. Here each null public
            // GameObject or concrete Component field gets a new child named after the field, and
            // nesting stops past depth 6.
            if (depth > 6) return;
            foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                var ft = f.FieldType;
                bool isGo = ft == typeof(GameObject);
                bool isComp = typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters;
                if (!isGo && !isComp) continue;
                if (f.GetValue(c) is Object existing && existing) continue;
                var child = new GameObject(f.Name, inScene);
                child.transform.SetParent(rect, false);
                object value;
                if (isGo) value = child;
                else if (typeof(Transform).IsAssignableFrom(ft)) value = child.transform;
                else value = child.AddComponentDepth(ft, depth + 1);
                f.SetValue(c, value);
            }
        }

        internal Component Find(Type t) {
            foreach (var c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        static bool Addable(Type t) {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters;
        }

        /// <summary>The component of type T; adds one when none exists (a prefab's own component).</summary>
        public T GetComponent<T>() {
            var found = Find(typeof(T));
            // Unity returns null for a missing component. Here one is added when the type allows
            // it, and only abstract, interface, generic or non-Component types give null.
            if (found == null && Addable(typeof(T))) found = AddComponent(typeof(T));
            return found == null ? default(T) : (T)(object)found;
        }

        public T GetComponentInChildren<T>() {
            var found = FindInChildren(typeof(T), this);
            // As with GetComponent, a component found nowhere in the tree is added to this object
            // instead of giving null as in Unity.
            if (found == null && Addable(typeof(T))) found = AddComponent(typeof(T));
            return found == null ? default(T) : (T)(object)found;
        }

        static Component FindInChildren(Type t, GameObject go) {
            var c = go.Find(t);
            if (c != null) return c;
            foreach (var child in go.rect.ChildList()) {
                if (!child.gameObject.activeSelf) continue;
                c = FindInChildren(t, child.gameObject);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() {
            var list = new List<T>();
            foreach (var c in components) if (c is T tc && !c.destroyed) list.Add(tc);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list) {
            if (go.destroyed || (!includeInactive && !go.activeSelf)) return;
            foreach (var c in go.components) if (c is T tc && !c.destroyed) list.Add(tc);
            foreach (var child in go.rect.ChildList()) Collect(child.gameObject, includeInactive, list);
        }
    }

    /// <summary>Something attached to a GameObject. May be created with new and not yet attached.</summary>
    public class Component : Object
    {
        GameObject owner;

        internal void Bind(GameObject go) { owner = go; }
        internal virtual void OnAttached() { }

        internal override string GetObjectName() { return (object)owner == null ? base.GetObjectName() : owner.name; }
        internal override void SetObjectName(string value) { if ((object)owner == null) base.SetObjectName(value); else owner.name = value; }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return (object)owner == null ? null : owner.transform; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
    }

    /// <summary>A component that can be switched off.</summary>
    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public bool isActiveAndEnabled {
            get { return isEnabled && !destroyed && (object)gameObject != null && gameObject.activeInHierarchy; }
        }
    }

    /// <summary>Handle of a running coroutine.</summary>
    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object waitingOn;
        internal bool done;
        internal int lastStepFrame = -1;
        internal Coroutine() { }
    }

    /// <summary>Base class of scripts: Invoke by name and coroutines, run by the Player loop.</summary>
    public class MonoBehaviour : Behaviour
    {
        public MonoBehaviour() { }

        public void Invoke(string methodName, float time) { Player.AddInvoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Player.CancelInvokes(this, methodName); }
        public void CancelInvoke() { Player.CancelInvokes(this, null); }
        public bool IsInvoking(string methodName) { return Player.HasInvoke(this, methodName); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Player.StopCoroutines(this); }
    }

    /// <summary>Position in the hierarchy: parent and ordered children.</summary>
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        Vector3 scale = Vector3.one;

        internal List<Transform> ChildList() { return new List<Transform>(children); }
        internal void RemoveChild(Transform t) { children.Remove(t); }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>True when this is parent or lies below it.</summary>
        public bool IsChildOf(Transform parent) {
            for (Transform t = this; (object)t != null; t = t.parentTransform) if (ReferenceEquals(t, parent)) return true;
            return false;
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>
        /// worldPositionStays is ignored and localScale is left as it is. Unity would change the
        /// local values to keep the world position, rotation and scale.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays) {
            if ((object)parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if ((object)p != null) {
                p.children.Add(this);
                if (p.gameObject.inScene && !gameObject.inScene) MarkInScene(gameObject);
            }
        }

        static void MarkInScene(GameObject go) {
            go.inScene = true;
            Player.RegisterObject(go);
            foreach (var c in go.transform.ChildList()) MarkInScene(c.gameObject);
        }

        List<Transform> Siblings() { return (object)parentTransform != null ? parentTransform.children : null; }

        public int GetSiblingIndex() { var s = Siblings(); return s == null ? Player.RootIndex(gameObject) : s.IndexOf(this); }

        public void SetSiblingIndex(int index) {
            var s = Siblings();
            if (s == null) { Player.SetRootIndex(gameObject, index); return; }
            s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public IEnumerator GetEnumerator() { return ChildList().GetEnumerator(); }
    }

    /// <summary>Transform of a UI element; every GameObject here has one.</summary>
    public class RectTransform : Transform
    {
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
    }

    /// <summary>Prefabs are engine assets that are not here: loading one gives a blank placeholder.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object {
            // Any path, whether or not an asset exists there, gives a new empty GameObject named
            // by the path and kept out of the scene, and other types give null. Unity returns null
            // when nothing is at the path.
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object))
                return (T)(Object)new GameObject(path, false);
            return null;
        }
    }

    /// <summary>Inspector attributes; no effect here.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
