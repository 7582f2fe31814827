// Stand-in for the Unity engine: objects, game objects, components and their copies.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

    public class Object {
        string _name;
        internal bool destroyed;

        public virtual string name {
            get { return _name; }
            set { _name = value; }
        }

        public static Object Instantiate(Object original) {
            if (original is null) throw new ArgumentException("The object to instantiate is null.");
            if (original is GameObject go) return Cloner.Clone(go);
            if (original is Component c) {
                GameObject copy = Cloner.Clone(c.gameObject);
                int index = c.gameObject.components.IndexOf(c);
                return copy.components[index];
            }
            Object clone = (Object)original.MemberwiseClone();
            clone.name = original.name + "(Clone)";
            return clone;
        }

        /// <summary>
        /// Destroys at once. Unity only marks the object and destroys it after the current Update
        /// loop, so there the object still compares as non-null until then.
        /// </summary>
        public static void Destroy(Object obj) {
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj) {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go) Lifecycle.DestroyGameObject(go);
            else if (obj is Component c) Lifecycle.DestroyComponent(c);
            else obj.destroyed = true;
        }

        /// <summary>
        /// Does nothing here; Unity keeps the target's root object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
        }

        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public static implicit operator bool(Object obj) {
            return !(obj is null) && !obj.destroyed;
        }

        public override bool Equals(object other) {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() {
            return RuntimeHelpers.GetHashCode(this);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute {
        internal readonly Type required;
        public RequireComponent(Type requiredComponent) { required = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute {
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool inScene;
        internal bool dying;
        readonly Transform _transform;

        public GameObject() : this("New Game Object") {
        }

        public GameObject(string name) : this(name, true) {
        }

        internal GameObject(string name, bool joinScene) {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            if (joinScene) Engine.Join(this);
        }

        public Transform transform { get { return _transform; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy {
            get {
                Transform parent = _transform.parentTransform;
                return active && (parent is null || parent.gameObject.activeInHierarchy);
            }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public void SetActive(bool value) {
            if (active == value) return;
            active = value;
            Lifecycle.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType) {
            foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true)) {
                if (req.required != null && FindComponent(req.required) == null) AddComponent(req.required);
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (inScene) Engine.components.Add(component);
            if (component is MonoBehaviour script) Lifecycle.Refresh(script);
            return component;
        }

        internal void Attach(Component component) {
            component.owner = this;
            component.serial = Engine.NextSerial();
            components.Add(component);
        }

        internal Component FindComponent(Type type) {
            foreach (Component c in components) {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>() where T : Component {
            return (T)FindComponent(typeof(T));
        }

        public T[] GetComponentsInChildren<T>() where T : Component {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
            List<T> found = new List<T>();
            CollectInChildren(found, true, includeInactive);
            return found.ToArray();
        }

        // Self first, then the children depth-first in child order; inactive ones only when asked.
        void CollectInChildren<T>(List<T> found, bool self, bool includeInactive) where T : Component {
            if (!self && !active && !includeInactive) return;
            foreach (Component c in components) {
                if (!c.destroyed && c is T t) found.Add(t);
            }
            foreach (Transform child in _transform.children) {
                child.gameObject.CollectInChildren(found, false, includeInactive);
            }
        }

        // This object and all its descendants, parents first, in child order.
        internal void CollectTree(List<GameObject> list) {
            list.Add(this);
            foreach (Transform child in _transform.children) child.gameObject.CollectTree(list);
        }
    }

    public class Component : Object {
        internal GameObject owner;
        internal long serial;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner?.transform; } }

        public override string name {
            get { return owner?.name; }
            set { if (!(owner is null)) owner.name = value; }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T GetComponent<T>() where T : Component {
            return owner?.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component {
            return owner?.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
            return owner?.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component {
        bool _enabled = true;

        public bool enabled {
            get { return _enabled; }
            set {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour script) Lifecycle.Refresh(script);
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;
        internal MethodInfo[] hooks;
    }

    // Instantiate's deep copy of a hierarchy.
    static class Cloner {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // The stand-in's own bookkeeping lives in these types; their fields are never copied.
        static bool IsBookkeeping(Type declaring) {
            return declaring == typeof(Object) || declaring == typeof(Component)
                || declaring == typeof(MonoBehaviour) || declaring == typeof(Transform);
        }

        static FieldInfo[] Fields(Type type) {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
                if (IsBookkeeping(t)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public
                                                     | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    fields.Add(f);
                }
            }
            cached = fields.ToArray();
            fieldCache[type] = cached;
            return cached;
        }

        internal static GameObject Clone(GameObject original) {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> originals = new List<GameObject>();
            original.CollectTree(originals);
            List<GameObject> copies = new List<GameObject>();
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();

            foreach (GameObject from in originals) {
                GameObject to = new GameObject(from.name, false);
                to.active = from.active;
                map[from] = to;
                map[from.transform] = to.transform;
                copies.Add(to);
                Transform ft = from.transform, tt = to.transform;
                tt.localScale = ft.localScale;
                if (ReferenceEquals(from, original)) {
                    tt.localPos = ft.position;
                    tt.localEuler = ft.eulerAngles;
                } else {
                    Transform parent = (Transform)map[ft.parentTransform];
                    tt.localPos = ft.localPos;
                    tt.localEuler = ft.localEuler;
                    tt.parentTransform = parent;
                    parent.children.Add(tt);
                }
                foreach (Component c in from.components) {
                    if (c is Transform || c.destroyed) continue;
                    Component copy = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                    to.Attach(copy);
                    map[c] = copy;
                    pairs.Add((c, copy));
                }
            }
            copies[0].name = original.name + "(Clone)";

            foreach ((Component from, Component to) in pairs) {
                // Every instance field is copied here, private and non-serialized ones included.
                // Other objects are shared by reference unless they are part of the copied
                // hierarchy, and only arrays have their elements remapped. Unity copies only
                // serialized fields and gives serializable class fields their own copies.
                foreach (FieldInfo f in Fields(from.GetType())) {
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
                if (to is Renderer r && !(r.mat is null)) r.mat = r.mat.Copy();
            }

            foreach (GameObject go in copies) Engine.Join(go);
            Lifecycle.RefreshTree(copies[0]);
            return copies[0];
        }

        static object Remap(object value, Dictionary<Object, Object> map) {
            if (value is Object obj) {
                return map.TryGetValue(obj, out Object copy) ? copy : value;
            }
            if (value is Array array) {
                Array copy = (Array)array.Clone();
                if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType) {
                    for (int i = 0; i < copy.Length; i++) {
                        if (copy.GetValue(i) is Object element && map.TryGetValue(element, out Object mapped)) {
                            copy.SetValue(mapped, i);
                        }
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
