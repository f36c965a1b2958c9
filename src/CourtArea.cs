using UnityEngine;
using Game;

/// <summary>
/// One half of the court seen from the player who aims at it: "bot" is the net, "top" the
/// deepest aim, short of the baseline, left and right the sidelines as that player sees them.
/// The net is at x = 0; the near player stands at negative x.
/// </summary>
internal class CourtArea
{
    internal const float HalfLength = 24f;
    internal const float HalfWidth = 10f;
    internal const float ServiceLine = 13f;
    internal const float AimDepth = 0.8f;

    internal Vector3 botLeft;
    internal Vector3 botRight;
    internal Vector3 botCenter;
    internal Vector3 midCenter;
    internal Vector3 topLeft;
    internal Vector3 topRight;

    /// <summary>
    /// Where the player aiming at this half waits when the ball is not coming to it.
    /// </summary>
    internal Vector3 StayPosition;

    /// <param name="a_playerSide">-1 for the near player, 1 for the far one.</param>
    internal CourtArea(float a_playerSide)
    {
        float far = -a_playerSide * HalfLength * AimDepth;
        float left = a_playerSide * HalfWidth;
        botLeft = new Vector3(0f, 0f, left);
        botRight = new Vector3(0f, 0f, -left);
        botCenter = Vector3.zero;
        midCenter = new Vector3(far / 2f, 0f, 0f);
        topLeft = new Vector3(far, 0f, left);
        topRight = new Vector3(far, 0f, -left);
        StayPosition = new Vector3(a_playerSide * HalfLength, 0f, 0f);
    }

    /// <summary>
    /// Inside the lines of this half.
    /// </summary>
    internal bool IsInside(Vector3 a_position)
    {
        return GeometryUtil.IsInArea(a_position, botLeft, new Vector3(Mathf.Sign(topRight.x) * HalfLength, 0f, topRight.z));
    }

    /// <summary>
    /// Inside the box between the net and the service line, on the Left (z below 0) or Right side.
    /// </summary>
    internal bool IsInServiceBox(Vector3 a_position, ServeSide a_side)
    {
        Vector3 serviceCorner = new Vector3(Mathf.Sign(topLeft.x) * ServiceLine, 0f, a_side == ServeSide.Left ? -HalfWidth : HalfWidth);
        return GeometryUtil.IsInArea(a_position, botCenter, serviceCorner);
    }
}
