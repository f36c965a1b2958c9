/*
 * Panel that exposes left and right position tweens, assigned in the inspector.
 */
using UnityEngine;

internal class SoloServicePanel : BKPanel
{
    public TweenPosition leftTween;
    public TweenPosition rightTween;
}
