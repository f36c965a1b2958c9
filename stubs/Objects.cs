// Stand-in for the Unity engine: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    internal bool m_destroyed;

    public virtual string name { get; set; }

    /// <summary>A destroyed object counts as null, as in Unity.</summary>
    public static implicit operator bool(Object a_object) => !IsNull(a_object);

    public static bool operator ==(Object a, Object b)
    {
        bool aNull = IsNull(a);
        bool bNull = IsNull(b);
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);

    public override bool Equals(object other) => base.Equals(other);
    public override int GetHashCode() => base.GetHashCode();

    internal static bool IsNull(Object a_object) => a_object is null || a_object.m_destroyed;

    /// <summary>Clones a GameObject (or a component's GameObject) at the original's world place.</summary>
    public static T Instantiate<T>(T original) where T : Object
    {
        Transform t = original is GameObject g ? g.transform : (original as Component)?.transform;
        return t is null ? CloneObject(original) : Instantiate(original, t.position, t.rotation);
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        if (original is GameObject go)
            return Engine.Clone(go, position, rotation) as T;
        if (original is Component c)
        {
            GameObject copy = Engine.Clone(c.gameObject, position, rotation);
            return copy.m_components[c.gameObject.m_components.IndexOf(c)] as T;
        }
        return CloneObject(original);
    }

    private static T CloneObject<T>(T original) where T : Object
    {
        // MemberwiseClone copies field references, so the clone shares arrays and lists with the
        // original, whereas Unity's Instantiate gives the copy its own serialized fields.
        Object clone = (Object)original.MemberwiseClone();
        clone.name = original.name + "(Clone)";
        return (T)clone;
    }

    /// <summary>Removes the object (a GameObject with its children) at the end of the frame, after the delay.</summary>
    public static void Destroy(Object obj, float t = 0f)
    {
        if (!(obj is null))
            Engine.AddDestroy(obj, t);
    }
}

public class GameObject : Object
{
    internal readonly List<Component> m_components = new List<Component>();
    internal bool m_activeSelf = true;

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        transform = new Transform();
        transform.m_gameObject = this;
        m_components.Add(transform);
        Engine.s_objects.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf => m_activeSelf;
    public bool activeInHierarchy => m_activeSelf && (transform.m_parent is null || transform.m_parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        bool before = activeInHierarchy;
        m_activeSelf = value;
        if (before != activeInHierarchy)
            Engine.SetActiveInHierarchy(this, !before);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    /// <summary>Fills blank placeholders into the component's public fields, then runs Awake/OnEnable if active.</summary>
    public Component AddComponent(Type componentType)
    {
        if (componentType == typeof(Transform))
            return transform;
        Component component = (Component)Activator.CreateInstance(componentType, true);
        component.m_gameObject = this;
        m_components.Add(component);
        Engine.FillPlaceholders(component);
        Engine.Register(component);
        return component;
    }

    public T GetComponent<T>()
    {
        foreach (Component c in m_components)
        {
            if (c is T found)
                return found;
        }
        return default;
    }

    public T GetComponentInChildren<T>()
    {
        // This searches the object and every child whether active or not, while Unity's
        // GetComponentInChildren skips inactive GameObjects unless includeInactive is set.
        T found = GetComponent<T>();
        for (int i = 0; found == null && i < transform.m_children.Count; i++)
            found = transform.m_children[i].gameObject.GetComponentInChildren<T>();
        return found;
    }

    public T GetComponentInParent<T>()
    {
        T found = GetComponent<T>();
        return found != null || transform.m_parent is null ? found : transform.m_parent.gameObject.GetComponentInParent<T>();
    }

    /// <summary>
    /// Only an exact name matches here, while Unity's Find also reads a name containing '/' as a
    /// path through the hierarchy.
    /// </summary>
    public static GameObject Find(string name) => Engine.s_objects.Find(g => g.name == name && g.activeInHierarchy);
}

public class Component : Object
{
    internal GameObject m_gameObject;

    public GameObject gameObject => m_gameObject;
    public Transform transform => m_gameObject.transform;

    public override string name
    {
        get => m_gameObject is null ? base.name : m_gameObject.name;
        set
        {
            if (m_gameObject is null)
                base.name = value;
            else
                m_gameObject.name = value;
        }
    }

    public T GetComponent<T>() => m_gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
    public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
}

/// <summary>World position and rotation come from the parent chain; scale is kept but not applied.</summary>
public class Transform : Component
{
    internal Transform m_parent;
    internal readonly List<Transform> m_children = new List<Transform>();

    internal Transform()
    {
    }

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Transform parent
    {
        get => m_parent;
        set => SetParent(value);
    }

    public Vector3 position
    {
        get => m_parent is null ? localPosition : m_parent.position + m_parent.rotation * localPosition;
        set => localPosition = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
    }

    public Quaternion rotation
    {
        get => m_parent is null ? localRotation : m_parent.rotation * localRotation;
        set => localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
    }

    public void SetParent(Transform p, bool worldPositionStays = true)
    {
        Vector3 worldPosition = position;
        Quaternion worldRotation = rotation;
        m_parent?.m_children.Remove(this);
        m_parent = p;
        p?.m_children.Add(this);
        if (worldPositionStays)
        {
            position = worldPosition;
            rotation = worldRotation;
        }
    }

    /// <summary>Turns forward toward the point; a zero direction leaves the rotation as it is.</summary>
    public void LookAt(Vector3 worldPosition)
    {
        Vector3 direction = worldPosition - position;
        if (direction.sqrMagnitude > 1e-12f)
            rotation = Quaternion.LookRotation(direction, Vector3.up);
    }
}

public class Behaviour : Component
{
    internal bool m_enabled = true;

    public bool enabled
    {
        get => m_enabled;
        set
        {
            if (m_enabled == value)
                return;
            m_enabled = value;
            if (this is MonoBehaviour b && b.m_awoken && !m_destroyed && gameObject.activeInHierarchy)
                Engine.Call(b, value ? "OnEnable" : "OnDisable");
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool m_awoken;
    internal bool m_started;

    /// <summary>Calls the named parameterless method after the delay, by reflection.</summary>
    public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
}

public class ScriptableObject : Object
{
    /// <summary>
    /// Only the constructor runs here, while Unity's CreateInstance also calls the object's Awake
    /// and OnEnable.
    /// </summary>
    public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
}
