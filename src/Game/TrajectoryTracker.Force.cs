using UnityEngine;

namespace Game
{
	internal partial class TrajectoryTracker
	{
		/// <summary>
		/// Where a redirected ball is sent.
		/// </summary>
		internal Vector3 redirectTarget;

		/// <summary>
		/// The speed and the arc height of the shot the ball has just been given, from its length.
		/// </summary>
		internal void FindBestBallForce(out float a_force, out float a_height)
		{
			originPoint = ball.PreviousStrikePoint;
			targetPoint = ball.strikePoint;
			a_force = ProjectedX;
			a_height = ProjectedY;
		}
	}
}
