// Stand-in for the engine's object model: objects, game objects, components and behaviours.
// Not the engine itself: only the members the scripts call; messages are sent by EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class HideInInspector : Attribute { }

    public class Object
    {
        [NonSerialized] internal string objectName = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) { return aNull && bNull; }
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// ToString gives only the name in this stub; Unity's version adds the type name in
        /// parentheses after it.
        /// </summary>
        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Cloner.Clone(original);
            Transform t = copy is GameObject g ? g.transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) { EngineHost.destroyQueue.Add((obj, Time.time + t)); } }
        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in EngineHost.SceneObjects())
            {
                if (!g.activeInHierarchy) { continue; }
                foreach (Component c in g.components) { if (c is T found) { return found; } }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        [NonSerialized] internal bool asset;
        /// <summary>Layer 2 is the engine's "Ignore Raycast": rays pass through it.</summary>
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            objectName = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.owner = this;
            this.components.Add(transform);
            EngineHost.objects.Add(this);
            foreach (Type t in components) { if (t != typeof(RectTransform)) { AddComponent(t); } }
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && !IsAsset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool IsAsset { get { return transform.parent == null ? asset : transform.parent.gameObject.IsAsset; } }

        public void SetActive(bool value)
        {
            if (active == value) { return; }
            bool was = activeInHierarchy;
            active = value;
            EngineHost.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (activeInHierarchy) { EngineHost.Wake(c); }
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in components) { if (c is T found && !c.destroyed) { return found; } } return default(T); }

        public Component GetComponent(string type)
        {
            foreach (Component c in components) { if (c.GetType().Name == type && !c.destroyed) { return c; } }
            return null;
        }

        /// <summary>
        /// Only a whole-name match counts here; Unity also reads a name with slashes as a path down
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in EngineHost.SceneObjects()) { if (g.objectName == name && g.activeInHierarchy) { return g; } }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform
        {
            get
            {
                if (destroyed) { throw new MissingReferenceException("The " + GetType().Name + " of destroyed " + owner.objectName + " is still being accessed"); }
                return owner.transform;
            }
        }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool enabledFlag = true;
        [NonSerialized] internal bool awoken, started;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) { return; }
                enabledFlag = value;
                if (awoken && gameObject.activeInHierarchy) { EngineHost.Send(this, value ? "OnEnable" : "OnDisable"); }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { EngineHost.invokes.Add((this, methodName, Time.time + time)); }
        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>Thrown where a script reaches a destroyed object, as the engine does.</summary>
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
