// Stand-in for the Unity engine: Input (touches, gyroscope, keys), fed by the host; no stick is fed.
using System.Collections.Generic;

namespace UnityEngine;

public enum KeyCode
{
    Return = 13,
    Escape = 27,
    Space = 32,
}

public enum TouchPhase
{
    Began,
    Moved,
    Stationary,
    Ended,
    Canceled,
}

public struct Touch
{
    public int fingerId;
    public Vector2 position;
    public Vector2 deltaPosition;
    public TouchPhase phase;
}

/// <summary>Values the host sets; nothing is measured.</summary>
public class Gyroscope
{
    public Quaternion attitude = Quaternion.identity;
    public Vector3 rotationRate;
    public Vector3 userAcceleration;
    public bool enabled;
}

public static class Input
{
    private static Touch[] s_touches = new Touch[0];
    private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
    private static readonly HashSet<KeyCode> s_now = new HashSet<KeyCode>();

    public static Gyroscope gyro { get; private set; } = new Gyroscope();
    public static Touch[] touches => (Touch[])s_touches.Clone();
    public static bool GetKey(KeyCode key) => s_now.Contains(key);

    /// <summary>No stick is fed: every axis is at rest.</summary>
    public static float GetAxis(string axisName) => 0f;

    private static bool s_touchesRead;

    /// <summary>Host-facing: the touches of the coming frames, kept until set again. After one
    /// frame a began or moved finger is stationary and a lifted one is gone.</summary>
    public static void SetTouches(params Touch[] a_touches)
    {
        s_touches = a_touches ?? new Touch[0];
        s_touchesRead = false;
    }

    /// <summary>Host-facing: the key is read as held from the next frame on.</summary>
    public static void SetKey(KeyCode a_key, bool a_down)
    {
        if (a_down)
            s_held.Add(a_key);
        else
            s_held.Remove(a_key);
    }

    internal static void Latch()
    {
        if (s_touchesRead)
        {
            var kept = new List<Touch>();
            foreach (Touch touch in s_touches)
            {
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    continue;
                Touch still = touch;
                still.phase = TouchPhase.Stationary;
                still.deltaPosition = Vector2.zero;
                kept.Add(still);
            }
            s_touches = kept.ToArray();
        }
        s_touchesRead = true;
        s_now.Clear();
        s_now.UnionWith(s_held);
    }

    internal static void Clear()
    {
        s_touches = new Touch[0];
        s_held.Clear();
        s_now.Clear();
        gyro = new Gyroscope();
    }
}
