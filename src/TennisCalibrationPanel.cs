/*
 * Calibration panel that moves two balls up and down together and reports when each is high. It
 * also sets tighter movement limits on its two hit hotspots.
 */
using UnityEngine;

internal class TennisCalibrationPanel : BKCalibrationPanel
{
    public Transform leftBallTransform;
    public Transform rightBallTransform;

    public HotSpot leftHitHotspot;

    public HotSpot rightHitHotspot;

    protected override void Awake()
    {
        base.Awake();

        leftHitHotspot.maxPixelMouvement = 0.0015f;
        rightHitHotspot.maxPixelMouvement = 0.0015f;
    }
    
    /// <summary>
    /// Both balls are tossed over and over, up to 400 and back down every two seconds.
    /// </summary>
    private void Update()
    {
        // The absolute sine peaks at odd times, so time 1 gives a height of 400, and it is 0 at
        // even times.
        leftBallTransform.localPosition = rightBallTransform.localPosition = new Vector3(0f, 400f * Mathf.Abs(Mathf.Sin(Time.time * Mathf.PI / 2f)), 0f);
    }

    internal bool IsLeftBallHigh()
    {
        // A height above 300 means the sine is above 0.75, the top part of each toss.
        return leftBallTransform.localPosition.y > 300;
    }

    internal bool IsRightBallHigh()
    {
        return rightBallTransform.localPosition.y > 300;
    }

    internal override void ResetCalibration()
    {
        base.ResetCalibration();

        selector.ChangeMode(0);
    }
}
