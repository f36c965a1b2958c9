// Stand-in for the camera-motion SDK: hot spots whose activity the host feeds, the skeleton's tracking mode and the flap value.
using System.Linq;
using UnityEngine;

/// <summary>A zone of the camera picture (0..1 coordinates); m_currentFrameActivity is what the host feeds each frame.</summary>
public class HotSpot : MonoBehaviour
{
    public enum EHotSpotState
    {
        Idle,
        Triggering,
    }

    public float m_currentFrameActivity;
    public float maxPixelMouvement;
    public Vector2 position2D;
    public Vector2 size;

    /// <summary>Triggering while the activity is past maxPixelMouvement.</summary>
    public EHotSpotState HotSpotStatus => m_currentFrameActivity > maxPixelMouvement ? EHotSpotState.Triggering : EHotSpotState.Idle;

    protected virtual void Awake()
    {
    }

    /// <summary>Host-facing: the activity the camera now sees in one part of the picture, left, right or center,
    /// given to every hot spot watching it (its name says left or right, else it watches the center); kept until fed again.</summary>
    public static void Feed(string a_part, float a_activity)
    {
        foreach (HotSpot spot in Engine.s_components.OfType<HotSpot>())
        {
            string name = spot.name.ToLowerInvariant();
            if ((name.Contains("left") ? "left" : name.Contains("right") ? "right" : "center") == a_part)
                spot.m_currentFrameActivity = a_activity;
        }
    }

    public virtual void Update()
    {
    }
}

public static class MotionSkeleton
{
    public enum Mode
    {
        Tennis,
    }

    /// <summary>Nothing is tracked: the mode is only accepted.</summary>
    public static void setMode(Mode mode)
    {
    }
}

public enum EInputAction
{
    Flap,
}

/// <summary>The SDK's input values; flap (how far the arms are spread, 0..1) is what the host feeds.</summary>
public class MotionInputModule
{
    public float flap;

    public float GetFlapValue(EInputAction action) => flap;
}
