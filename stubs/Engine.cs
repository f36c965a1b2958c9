// Stand-in for the Unity engine: the frame loop (lifecycle calls, Invoke, Destroy, blank placeholders), Time, Screen, Debug, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>Host-facing: runs frames and resets the world.</summary>
public static class Engine
{
    internal static readonly List<GameObject> s_objects = new List<GameObject>();
    internal static readonly List<Component> s_components = new List<Component>();
    private static readonly List<(MonoBehaviour target, string method, double due)> s_invokes = new List<(MonoBehaviour, string, double)>();
    private static readonly List<(Object target, double due)> s_destroys = new List<(Object, double)>();
    private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
    private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    private static double s_time;
    private static int s_fillDepth;
    private static bool s_resetting;

    /// <summary>One frame: time, input edges, Starts, Updates, due Invokes, animator behaviours, then destroys.</summary>
    public static void Frame(float a_deltaTime)
    {
        s_time += a_deltaTime;
        Time.deltaTime = a_deltaTime;
        Time.time = (float)s_time;
        Input.Latch();
        // Components added during this frame wait for the next one.
        Component[] frame = s_components.ToArray();
        foreach (MonoBehaviour b in frame.OfType<MonoBehaviour>())
        {
            if (IsRunning(b) && !b.m_started)
            {
                b.m_started = true;
                // A Start written as an IEnumerator only builds its iterator here, so none of its
                // body runs, unlike Unity, which runs such a Start as a coroutine.
                Call(b, "Start");
            }
        }
        // Only Start and Update run as per-frame callbacks here; LateUpdate and FixedUpdate are
        // never called, unlike Unity, which calls them every frame.
        foreach (MonoBehaviour b in frame.OfType<MonoBehaviour>())
        {
            if (IsRunning(b) && b.m_started)
                Call(b, "Update");
        }
        var invokes = s_invokes.Where(i => i.due <= s_time).OrderBy(i => i.due).ToList();
        s_invokes.RemoveAll(i => i.due <= s_time);
        foreach (var (target, method, _) in invokes.Where(i => !i.target.m_destroyed))
        {
            if (FindMethod(target.GetType(), method) == null)
                Debug.LogWarning("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
            Call(target, method);
        }
        foreach (Animator animator in frame.OfType<Animator>().Where(IsRunning))
            animator.Step();
        while (s_destroys.Any(d => d.due <= s_time))
        {
            var due = s_destroys.Where(d => d.due <= s_time).ToList();
            s_destroys.RemoveAll(d => d.due <= s_time);
            foreach (var d in due)
                DestroyNow(d.target);
        }
    }

    /// <summary>Destroys every object at once (OnDestroy errors are ignored) and clears input, time and Invokes.</summary>
    public static void Reset()
    {
        s_resetting = true;
        try
        {
            foreach (GameObject go in s_objects.Where(g => g.transform.m_parent is null).ToArray())
                DestroyNow(go);
        }
        finally
        {
            s_resetting = false;
        }
        s_objects.Clear();
        s_components.Clear();
        s_invokes.Clear();
        s_destroys.Clear();
        s_time = 0;
        Time.deltaTime = 0f;
        Time.time = 0f;
        Input.Clear();
    }

    private static bool IsRunning(Behaviour b)
    {
        return !b.m_destroyed && b.enabled && b.gameObject.activeInHierarchy && (!(b is MonoBehaviour m) || m.m_awoken);
    }

    /// <summary>Calls a parameterless instance method (any access, declared in the class chain) if there is one.</summary>
    internal static void Call(MonoBehaviour a_target, string a_method)
    {
        try
        {
            // An exception thrown by a callback leaves Frame and skips the rest of that frame,
            // unlike Unity, which logs it and goes on with the other callbacks.
            FindMethod(a_target.GetType(), a_method)?.Invoke(a_target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
        catch (Exception) when (s_resetting)
        {
        }
    }

    private static MethodInfo FindMethod(Type a_type, string a_name)
    {
        if (s_methods.TryGetValue((a_type, a_name), out MethodInfo found))
            return found;
        for (Type t = a_type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            found = t.GetMethod(a_name, Declared, null, Type.EmptyTypes, null);
        return s_methods[(a_type, a_name)] = found;
    }

    internal static void Register(Component a_component)
    {
        s_components.Add(a_component);
        if (a_component is MonoBehaviour b && a_component.gameObject.activeInHierarchy)
            Awaken(b);
    }

    private static void Awaken(MonoBehaviour b)
    {
        b.m_awoken = true;
        Call(b, "Awake");
        if (b.enabled && !b.m_destroyed)
            Call(b, "OnEnable");
    }

    internal static void SetActiveInHierarchy(GameObject a_object, bool a_active)
    {
        foreach (MonoBehaviour b in a_object.m_components.OfType<MonoBehaviour>().Where(m => !m.m_destroyed).ToArray())
        {
            if (!a_active && b.m_awoken && b.enabled)
                Call(b, "OnDisable");
            else if (a_active && !b.m_awoken)
                Awaken(b);
            else if (a_active && b.enabled)
                Call(b, "OnEnable");
        }
        foreach (Transform child in a_object.transform.m_children.Where(c => c.gameObject.m_activeSelf).ToArray())
            SetActiveInHierarchy(child.gameObject, a_active);
    }

    internal static void AddInvoke(MonoBehaviour a_target, string a_method, float a_delay) => s_invokes.Add((a_target, a_method, s_time + a_delay));

    internal static void AddDestroy(Object a_target, float a_delay) => s_destroys.Add((a_target, s_time + a_delay));

    private static void DestroyNow(Object a_target)
    {
        if (a_target is null || a_target.m_destroyed || a_target is Transform)
            return;
        if (a_target is GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray())
                DestroyNow(child.gameObject);
            foreach (Component c in go.m_components.ToArray())
                DestroyNow(c);
            go.transform.m_destroyed = true;
            go.transform.m_parent?.m_children.Remove(go.transform);
            s_objects.Remove(go);
        }
        else if (a_target is Component component)
        {
            if (component is MonoBehaviour b && b.m_awoken)
            {
                if (b.enabled && b.gameObject.activeInHierarchy)
                    Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            component.gameObject.m_components.Remove(component);
            s_components.Remove(component);
        }
        a_target.m_destroyed = true;
    }

    /// <summary>
    /// Art is missing: null public fields of GameObject or concrete Component type get a blank child object
    /// named after the field (with that component added, 4 levels deep at most); arrays and lists of them
    /// get empty ones.
    /// </summary>
    internal static void FillPlaceholders(Component a_component)
    {
        if (s_fillDepth >= 4)
            return;
        s_fillDepth++;
        try
        {
            for (Type t = a_component.GetType(); t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
                {
                    object value = f.IsInitOnly || IsNonSerialized(f) || f.GetValue(a_component) != null ? null : Placeholder(f.FieldType, f.Name, a_component.transform);
                    if (value != null)
                        f.SetValue(a_component, value);
                }
            }
        }
        finally
        {
            s_fillDepth--;
        }
    }

    private static object Placeholder(Type a_type, string a_name, Transform a_parent)
    {
        if (a_type.IsArray)
            return IsSceneType(a_type.GetElementType()) ? Array.CreateInstance(a_type.GetElementType(), 0) : null;
        if (a_type.IsGenericType && a_type.GetGenericTypeDefinition() == typeof(List<>))
            return IsSceneType(a_type.GetGenericArguments()[0]) ? Activator.CreateInstance(a_type) : null;
        if (!IsSceneType(a_type) || a_type.IsAbstract || a_type == typeof(Component) || a_type == typeof(Behaviour) || a_type == typeof(MonoBehaviour))
            return null;
        GameObject child = new GameObject(a_name);
        child.transform.SetParent(a_parent, false);
        return a_type == typeof(GameObject) ? child : child.AddComponent(a_type);
    }

    private static bool IsSceneType(Type a_type) => a_type == typeof(GameObject) || typeof(Component).IsAssignableFrom(a_type);

    private static bool IsNonSerialized(FieldInfo a_field) => a_field.IsDefined(typeof(NonSerializedAttribute), false);

    /// <summary>
    /// Copies the hierarchy with the same components; serialized fields are copied shallowly, references into
    /// the copied hierarchy pointing at their copies. Awake/OnEnable run once everything is copied.
    /// </summary>
    internal static GameObject Clone(GameObject a_source, Vector3 a_position, Quaternion a_rotation)
    {
        var map = new Dictionary<Object, Object>();
        var made = new List<(Component from, Component to)>();
        GameObject root = CloneTree(a_source, null, map, made);
        root.name = a_source.name + "(Clone)";
        root.transform.localPosition = a_position;
        root.transform.localRotation = a_rotation;
        foreach (var (from, to) in made)
            CopyFields(from, to, map);
        foreach (var (_, to) in made)
            Register(to);
        return root;
    }

    private static GameObject CloneTree(GameObject a_source, Transform a_parent, Dictionary<Object, Object> a_map, List<(Component, Component)> a_made)
    {
        GameObject go = new GameObject(a_source.name);
        go.m_activeSelf = a_source.m_activeSelf;
        go.transform.SetParent(a_parent, false);
        go.transform.localPosition = a_source.transform.localPosition;
        go.transform.localRotation = a_source.transform.localRotation;
        go.transform.localScale = a_source.transform.localScale;
        a_map[a_source] = go;
        a_map[a_source.transform] = go.transform;
        foreach (Component c in a_source.m_components.Where(c => !(c is Transform)))
        {
            Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
            copy.m_gameObject = go;
            go.m_components.Add(copy);
            a_map[c] = copy;
            a_made.Add((c, copy));
        }
        foreach (Transform child in a_source.transform.m_children)
            CloneTree(child.gameObject, go.transform, a_map, a_made);
        return go;
    }

    private static void CopyFields(Component a_from, Component a_to, Dictionary<Object, Object> a_map)
    {
        if (a_from is Behaviour b)
            ((Behaviour)a_to).m_enabled = b.m_enabled;
        for (Type t = a_from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
        {
            // The stand-in's own components copy all their state; the game's copy what Unity serializes.
            bool isStub = t.Assembly == typeof(Engine).Assembly;
            foreach (FieldInfo f in t.GetFields(Declared))
            {
                // Public fields are copied even when Unity would not serialize their type, such as
                // a Dictionary, so the clone shares that object; Unity leaves such a field as the
                // new instance's initializer sets it.
                if (!IsNonSerialized(f) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && (isStub || f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    f.SetValue(a_to, Remap(f.GetValue(a_from), a_map));
            }
        }
    }

    private static object Remap(object a_value, Dictionary<Object, Object> a_map)
    {
        if (a_value is Object o)
            return a_map.TryGetValue(o, out Object mapped) ? mapped : o;
        if (a_value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
        {
            Array copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++)
                copy.SetValue(Remap(copy.GetValue(i), a_map), i);
            return copy;
        }
        if (a_value is IList list && a_value.GetType().IsGenericType)
        {
            IList copy = (IList)Activator.CreateInstance(a_value.GetType());
            foreach (object item in list)
                copy.Add(Remap(item, a_map));
            return copy;
        }
        // Any other reference, such as an array of plain values or an instance of a serializable
        // class, is shared with the source, unlike Unity, which gives the clone its own copy.
        return a_value;
    }
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
}

public static class Screen
{
    /// <summary>
    /// These are fixed at 1280 by 720 unless a caller sets them, unlike Unity, where they are
    /// read-only and report the real window size.
    /// </summary>
    public static int width { get; set; } = 1280;
    public static int height { get; set; } = 720;
}

public static class Debug
{
    public static void Log(object message) => Print(message);
    /// <summary>
    /// Warnings and errors print just as Log does, with the same prefix, unlike Unity, which marks
    /// each by its level.
    /// </summary>
    public static void LogWarning(object message) => Print(message);
    public static void LogError(object message) => Print(message);

    private static void Print(object a_message) => Console.WriteLine("[log] " + (a_message ?? "Null"));
}

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public class TooltipAttribute : Attribute
{
    public TooltipAttribute(string tooltip)
    {
    }
}

[AttributeUsage(AttributeTargets.Field)]
public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max)
    {
    }
}
