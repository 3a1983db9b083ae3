// Stand-in for the Unity engine's object model (UnityEngine), which no registry serves: objects,
// GameObjects, components, behaviours and their messages, coroutines, Invoke and Instantiate.
// Called members only; EngineHost (Engine.cs) runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
        public override bool Equals(object other) { return other is Object && this == (Object)other; }
        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { EngineHost.Destroy(obj, t); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return EngineHost.Instantiate(original, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return EngineHost.Instantiate(original, position, rotation);
        }

        /// <summary>
        /// Only components are gathered, so asking for GameObject gives an empty array in this
        /// stub, whereas Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineHost.AllObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T)
                            found.Add((T)(object)c);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform;


        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            transform = Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            EngineHost.objects.Add(this);
            foreach (Type t in componentTypes)
                if (t != typeof(RectTransform))
                    AddComponent(t);
        }

        internal GameObject(GameObject original)
        {
            name = original.name;
            tag = original.tag;
            layer = original.layer;
            active = original.active;
            EngineHost.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            EngineHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
                EngineHost.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T)
                    return (T)(object)c;
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.components)
                if (c is T)
                    found.Add((T)(object)c);
            foreach (Transform child in go.transform)
                Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy)
                    return c;
            }
            return default(T);
        }

        /// <summary>
        /// A tag that matches nothing gives null here, even one not defined in the project, whereas
        /// Unity throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.AllObjects())
                if (go.tag == tag && go.activeInHierarchy)
                    return go;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        /// <summary>
        /// The tag is read-only in this stub, unlike Unity, where setting a component's tag sets
        /// the tag of its GameObject.
        /// </summary>
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        // Gives a copy made by Instantiate its own state where a field must not be shared.
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started, enableSent;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (!awoken || !gameObject.activeInHierarchy)
                    return;
                if (value && !enableSent)
                {
                    enableSent = true;
                    EngineHost.Send(this, "OnEnable");
                }
                else if (!value && enableSent)
                {
                    enableSent = false;
                    EngineHost.Send(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            return EngineHost.StartCoroutine(this, (IEnumerator)m.Invoke(this, args));
        }

        public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, routine); }
        public void Invoke(string methodName, float time) { EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = Time.time + time }); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int resumeFrame;
        internal Coroutine waitFor;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        internal void Detach()
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = null;
        }

        internal void Attach(Transform newParent)
        {
            parentTransform = newParent;
            newParent.children.Add(this);
        }

        public void SetParent(Transform newParent)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            Detach();
            if (newParent != null)
                Attach(newParent);
            position = pos;
            rotation = rot;
            EngineHost.ActiveChanged(gameObject, was);
        }

        public Vector3 position
        {
            // World position here combines only the parents' positions and rotations; Unity also
            // applies each parent's localScale, so a scaled parent gives a different result.
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0)
                rotation = Quaternion.LookRotation(dir);
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        /// <summary>
        /// Only a direct child whose name equals the whole argument matches here, whereas Unity
        /// also accepts a slash-separated path such as "a/b" down through descendants.
        /// </summary>
        public Transform Find(string childName)
        {
            foreach (Transform child in children)
                if (child.name == childName)
                    return child;
            return null;
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// The tooltip text is dropped in this stub; Unity keeps it in the attribute's tooltip field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Listeners can only be added here; Unity's UnityEvent also offers RemoveListener and
    /// RemoveAllListeners.
    /// </summary>
    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}
