// Stand-in for the game engine (not the engine itself): its objects, components and transform
// hierarchy, with only the members that the farm scripts, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sirenix.Serialization;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool _destroyed;

        public virtual string name { get => _name; set => _name = value; }

        // A destroyed object compares equal to null and converts to false.
        public static implicit operator bool(Object o) => o != null;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = Instantiate(original, parent);
            var transform = GameObjectOf(copy).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Copies the original's GameObject with its children and components; references that
        /// pointed inside the original point at the matching copies.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var root = Clone(GameObjectOf(original), map);
            root.name += "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component source && !(source is Transform))
                    CopyFields(source, (Component)pair.Value, map);
            root.transform.SetParent(parent, false);
            return (T)map[original];
        }

        public static void Destroy(Object obj) => EngineLoop.DestroyLater(obj);

        public static void DestroyImmediate(Object obj)
        {
            // Destroying a single component here calls no OnDestroy, whereas Unity calls OnDestroy
            // on a destroyed script.
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c && c.gameObject.components.Remove(c)) c._destroyed = true;
        }

        private static GameObject GameObjectOf(Object o) => o as GameObject ?? ((Component)o).gameObject;

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            copy.transform.CopyLocal(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components)
                if (!(c is Transform))
                    map[c] = copy.Add(c.GetType());
            foreach (Transform child in source.transform)
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            // Engine types copy their whole state; scripts copy their serialized fields.
            for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = type.Assembly == typeof(Object).Assembly || !f.IsInitOnly
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(OdinSerializeAttribute)));
                    if (!serialized) continue;
                    var value = f.GetValue(source);
                    // A List or array field is copied by reference, so the clone shares it with
                    // the original, while Unity's Instantiate gives the clone its own copy. Public
                    // fields marked NonSerialized, which Unity skips, are copied too.
                    f.SetValue(copy, value is Object o && map.TryGetValue(o, out var mapped) ? mapped : value);
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        private bool _active = true;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)Add(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in types)
                if (type != typeof(RectTransform))
                    AddComponent(type);
            All.Add(this);
        }

        public Transform transform { get; }
        public int layer { get; set; }
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here. Unity also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => _active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            return Add(type);
        }

        internal Component Add(Type type)
        {
            // A script gets no Awake or OnEnable call when it is added, while Unity makes those
            // calls at once on an active object.
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        internal static IEnumerable<T> Active<T>() =>
            All.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToList();

        internal void DestroyNow()
        {
            if (_destroyed) return;
            foreach (var c in components.OfType<MonoBehaviour>().ToList())
                EngineLoop.Call(c, "OnDestroy");
            foreach (Transform child in transform)
                child.gameObject.DestroyNow();
            transform.SetParent(null, false);
            foreach (var c in components)
                c._destroyed = true;
            _destroyed = true;
            All.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// Depth first, in drawing order; objects that are not active in the hierarchy are skipped.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t)
                Collect(child, found);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag in this stub. In Unity, setting it calls OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable is called, unlike Unity's CreateInstance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? p : parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var p = position;
            var r = rotation;
            parent?._children.Remove(this);
            parent = newParent;
            newParent?._children.Add(this);
            // When worldPositionStays is set, only position and rotation are kept here. Unity also
            // changes localScale to keep the world scale.
            if (!worldPositionStays) return;
            position = p;
            rotation = r;
        }

        public void SetAsLastSibling()
        {
            if (parent == null) return;
            parent._children.Remove(this);
            parent._children.Add(this);
        }

        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        internal virtual void CopyLocal(Transform source)
        {
            localPosition = source.localPosition;
            localRotation = source.localRotation;
            localScale = source.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            // Here this is just the local x and y. In Unity it is measured from the anchor
            // reference point, so the two agree only when that point is at the parent's pivot.
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get; set; }

        internal override void CopyLocal(Transform source)
        {
            base.CopyLocal(source);
            sizeDelta = ((RectTransform)source).sizeDelta;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// For an overlay canvas (null camera), where world units are screen pixels.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime => time;
        /// <summary>
        /// Always 1/60 s in this stub. Unity's deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// This stub drops the header text, which Unity keeps in the attribute's header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type) => this.type = type;

        public readonly Type type;
    }
}
