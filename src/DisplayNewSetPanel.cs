/*
 * Panel that exposes a label and a tween, both assigned in the inspector.
 */
using UnityEngine;

internal class DisplayNewSetPanel : BKPanel
{
    public UILabel label;
    public UITweener tween;
}
