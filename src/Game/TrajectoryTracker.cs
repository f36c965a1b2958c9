/*
 * Tracks a shot from originPoint to targetPoint. The projected X and Y values move linearly from
 * their base values, by slope times the ground distance. That distance is scaled by a court
 * reference length.
 */
using UnityEngine;

namespace Game
{
	internal partial class TrajectoryTracker
	{
		private Player player;

		private Ball ball;

		private float minCounterDistance;

		private float maxCounterDistance;

		private float minCounterPriorityValue;

		private float maxCounterPriorityValue;

		internal Vector3 originPoint;

		internal ServeSide shotContext;

		internal float baseX;

		internal float slopeX;

		internal float baseY;

		internal float slopeY;

		internal float spinX;

		internal float spinY;

		internal bool isReversed;

		internal bool isSettled;

		internal bool isLanded;

		internal Vector3 targetPoint;

		internal TrajectoryTracker(Player a_player, Ball a_ball)
		{
			player = a_player;
			ball = a_ball;
		}

		internal float ProjectedX => baseX + NormalizedDistance * slopeX;

		internal float ProjectedY => baseY + NormalizedDistance * slopeY;

		internal float GroundDistance => Vector2.Distance(GeometryUtil.ToGroundPlane(originPoint), GeometryUtil.ToGroundPlane(targetPoint));

		/// <summary>
		/// The divisor is the 3D distance from the court's bottom centre to its top-left corner. If
		/// the ground distance equals that length, the result is 1, so ProjectedX = baseX + slopeX.
		/// </summary>
		internal float NormalizedDistance => GroundDistance / Vector3.Distance(player.court.botCenter, player.court.topLeft);
	}
}
