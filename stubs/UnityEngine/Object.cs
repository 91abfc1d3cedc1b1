// Stand-in for the Unity engine (see README.md): a plain host that lets this project's scripts run,
// written from what they call. Objects, components and their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null and is false as a bool.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static bool operator ==(Object x, Object y) => IsNull(x) ? IsNull(y) : !IsNull(y) && ReferenceEquals(x, y);

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Takes effect at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        /// <summary>
        /// Copies a GameObject with copies of its components and children, named "name(Clone)".
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The cast assumes a GameObject, so passing a component throws InvalidCastException in
            // this stub, unlike Unity, which clones the component's whole GameObject and returns
            // the matching component.
            GameObject source = (GameObject)(Object)original;
            GameObject copy = source.Copy(source.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(source.activeSelf);
            return (T)(Object)copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject gameObject in Engine.objects)
                if (gameObject.activeInHierarchy)
                    foreach (Component component in gameObject.components)
                        if (component is T found)
                            return found;
            return null;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public string tag { get; set; } = "Untagged";

        public Transform transform { get; private set; }

        public bool activeSelf => active;

        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// A tag matched by no active object gives null, and so does one never defined, unlike
        /// Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(gameObject => gameObject.activeInHierarchy && gameObject.tag == tag);

        /// <summary>
        /// Activating runs Awake (first time) and OnEnable on the scripts of this object and of the
        /// children that are themselves active.
        /// </summary>
        public void SetActive(bool value)
        {
            // Deactivating sends no OnDisable in this stub, unlike Unity, which calls OnDisable on
            // the enabled scripts that go inactive.
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy)
                Activate();
        }

        void Activate()
        {
            foreach (Component component in components.ToArray())
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                    behaviour.Activate();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.active)
                    child.gameObject.Activate();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(required.m_Type0) == null)
                    AddComponent(required.m_Type0);
            if (type == typeof(RectTransform))
                return transform as RectTransform ?? ReplaceTransform();
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
                behaviour.Activate();
            return component;
        }

        RectTransform ReplaceTransform()
        {
            var rect = new RectTransform { gameObject = this, parentTransform = transform.parentTransform, children = transform.children };
            rect.localPosition = transform.localPosition;
            rect.localRotation = transform.localRotation;
            foreach (Transform child in rect.children)
                child.parentTransform = rect;
            if (rect.parentTransform != null)
                rect.parentTransform.children[rect.parentTransform.children.IndexOf(transform)] = rect;
            components[components.IndexOf(transform)] = rect;
            transform = rect;
            return rect;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        Component GetComponent(Type type) => components.FirstOrDefault(component => type.IsInstanceOfType(component) && !component.destroyed);

        internal GameObject Copy(string copyName)
        {
            var copy = new GameObject(copyName) { tag = tag, active = false };
            if (transform is RectTransform rect)
                copy.AddComponent<RectTransform>().sizeDelta = rect.sizeDelta;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component component in components)
                if (!(component is Transform))
                    copy.components.Add(component.CopyTo(copy));
            foreach (Transform child in transform.children)
            {
                GameObject childCopy = child.gameObject.Copy(child.gameObject.name);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
                childCopy.active = child.gameObject.active;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component CopyTo(GameObject owner)
        {
            // MemberwiseClone copies fields as they are, so a reference to another object inside
            // the copied hierarchy still points at the original, unlike Unity, which redirects
            // such references to the matching clones.
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain property here: changing it sends neither OnEnable nor OnDisable, unlike Unity,
        /// which calls them when an active script's enabled flag changes.
        /// </summary>
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(routine);

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
            }
            if (enabled)
                Engine.Send(this, "OnEnable");
        }

        internal override Component CopyTo(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CopyTo(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double since;
        internal float wait;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
