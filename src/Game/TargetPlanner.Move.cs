using UnityEngine;

namespace Game
{
	internal partial class TargetPlanner
	{
		/// <summary>
		/// How far the player is from its target, in shoot ranges.
		/// </summary>
		internal float distanceCoef;

		/// <summary>
		/// Moves the player toward its target at ApproachSpeed.
		/// </summary>
		internal void Step(float a_deltaTime)
		{
			anchorPosition = player.court.StayPosition;
			Vector3 target = TargetPosition;
			float distance = Vector3.Distance(player.transform.position, target);
			distanceCoef = distance / ball.ShootRange;
			isPlannerActive = distance > 0.01f;
			float stepLength = ApproachSpeed * a_deltaTime;
			player.transform.position = distance <= stepLength ? target : player.transform.position + (target - player.transform.position).normalized * stepLength;
		}

		/// <summary>
		/// The offset from the reception point where the player meets the ball: a step behind it
		/// and a step aside, on the side the player comes from, forehand or backhand.
		/// </summary>
		private Vector3 ComputeCounterOffset(Vector3 a_reception)
		{
			baseCounterOffset = new Vector3(Mathf.Sign(anchorPosition.x), 0f, Mathf.Sign(player.transform.position.z - a_reception.z));
			return baseCounterOffset;
		}

		/// <summary>
		/// The position kept on the player's own half, out of the net, on the ground.
		/// </summary>
		private Vector3 ClampToOwnHalf(Vector3 a_position)
		{
			float side = Mathf.Sign(anchorPosition.x);
			float x = side * Mathf.Clamp(side * a_position.x, 2f, CourtArea.HalfLength + 8f);
			return new Vector3(x, 0f, Mathf.Clamp(a_position.z, -CourtArea.HalfWidth - 4f, CourtArea.HalfWidth + 4f));
		}
	}
}
