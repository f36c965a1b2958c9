/*
 * Panel that holds one HotSpotController reference, set in the inspector.
 */
using UnityEngine;

internal class MotionServicePanel : BKPanel
{
    public HotSpotController hotspot;
}
