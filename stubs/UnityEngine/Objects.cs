// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour, coroutines and the attributes the scripts use. The frame loop is in Runtime.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        // Unity's "fake null": a destroyed object compares equal to null and is false.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => UnityStandIn.Runtime.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => UnityStandIn.Runtime.KeepOnLoad(target);

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            if (type == typeof(GameObject))
                return UnityStandIn.Runtime.Objects.Where(g => g.activeInHierarchy).ToArray();
            var found = UnityStandIn.Runtime.Objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && c);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfValue = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            UnityStandIn.Runtime.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        // The obsolete Unity 4 property: reads and sets the object's own state.
        public bool active { get => activeSelfValue; set => SetActive(value); }
        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            UnityStandIn.Runtime.SceneVersion++;
            if (!value) UnityStandIn.Runtime.StopCoroutinesOf(this);
            else UnityStandIn.Runtime.AwakePending();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            UnityStandIn.Runtime.Added(c);
            return c;
        }

        public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && c);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && c);
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var list = new List<T>(components.OfType<T>());
            foreach (Transform child in transform.children) list.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && mb)
                    received |= UnityStandIn.Runtime.Send(mb, methodName, value == null ? Array.Empty<object>() : new[] { value });
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) =>
            UnityStandIn.Runtime.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() where T : class => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled { get => enabledValue; set => enabledValue = value; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => UnityStandIn.Runtime.StartCoroutine(this, routine);
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentValue;
            set
            {
                Vector3 p = position; Quaternion r = rotation;
                parentValue?.children.Remove(this);
                parentValue = value;
                value?.children.Add(this);
                position = p; rotation = r;
                Version++;
            }
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>Counts the moves of every transform (the physics keeps the colliders' places until it changes).</summary>
        internal static int Version;

        public Vector3 localPosition { get => localPos; set { localPos = value; Version++; } }
        public Quaternion localRotation { get => localRot; set { localRot = value; Version++; } }
        public Vector3 localScale { get => localScl; set { localScl = value; Version++; } }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Quaternion rotation
        {
            get => parentValue == null ? localRot : parentValue.rotation * localRot;
            set => localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        Vector3 LossyScale => parentValue == null ? localScl : Scale(parentValue.LossyScale, localScl);
        static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public Vector3 position
        {
            get => parentValue == null ? localPos : parentValue.TransformPoint(localPos);
            set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }
        public Vector3 TransformPoint(Vector3 p) => rotation * Scale(LossyScale, p) + position;
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = LossyScale, q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : q.x / s.x, s.y == 0 ? 0 : q.y / s.y, s.z == 0 ? 0 : q.z / s.z);
        }
        public Vector3 forward => rotation * Vector3.forward;

        // Rotates by Euler angles in the transform's own space, as Unity's default Space.Self.
        public void Rotate(float x, float y, float z) => localRotation = localRot * Quaternion.Euler(x, y, z);
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPC : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
