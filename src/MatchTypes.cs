using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A side of the court, or the stroke a ball is played with.
/// </summary>
internal enum ServeSide
{
    None,
    Left,
    Right,
    STRAIGHT,
    FOREHAND,
    BACKHAND
}

/// <summary>
/// What a player is doing in the point.
/// </summary>
internal enum ServePhase
{
    Serve,
    Receive,
    Anticipates,
    Right
}

internal enum BallFaultType
{
    OUT = 0,
    DOUBLE_BOUNCE
}

/// <summary>
/// A fault and where the ball was when it happened.
/// </summary>
internal class BallFaultInfo
{
    internal BallFaultType faultType;
    internal Vector3 position;

    internal BallFaultInfo(BallFaultType a_faultType, Vector3 a_position)
    {
        faultType = a_faultType;
        position = a_position;
    }
}

internal static class BallValues
{
    /// <summary>
    /// How well the ball was hit.
    /// </summary>
    internal enum HitSweetLevel
    {
        Bad,
        Nice,
        Perfect
    }
}

/// <summary>
/// How the computer aims: its target's distance from the human, and its strong shots.
/// </summary>
internal class IAData
{
    internal float targetRangeMin = 8f;
    internal float targetRangeMax = 14f;
    internal float distanceStrongShoot = 0.1f;
    internal List<float> strongShootCoeff = new List<float> { 1.2f, 1.4f };
}

/// <summary>
/// What a match tells the computer.
/// </summary>
internal class MatchInfo
{
    internal IAData m_iaData = new IAData();
}

/// <summary>
/// How a player looks: its name, colour and face.
/// </summary>
internal class PlayerData
{
    internal string name;
    internal Color color = Color.white;
    internal string spriteFaceName;
}
