/*
 * Panel that exposes two position tweens, tutoLeft and tutoRight, which are set in the inspector.
 */
using UnityEngine;

internal class AcceleroServicePanel : BKPanel
{
    public TweenPosition tutoLeft;
    public TweenPosition tutoRight;
}
