/*
 * Picks the point a player should move toward. When player.isHumanAndActive is false the player
 * heads back to the court's stay position. Otherwise the player heads to the ball's reception
 * point shifted by an offset. Both results pass through ClampToOwnHalf.
 */
using UnityEngine;

namespace Game
{
	internal partial class TargetPlanner
	{
		public float ReachMultiplier = 2f;

		public float ReachOffset;

		internal float ApproachSpeed;

		internal float SwingSpeed;

		internal float ClearanceHeight;

		private Player player;

		private Ball ball;

		private Vector3 anchorPosition;

		private Vector3 baseCounterOffset;

		private Vector3 char_counterOffset;

		private Vector3 ball_counterCoordOffset;

		internal bool isPlannerActive;

		internal TargetPlanner(Player a_player, Ball a_ball)
		{
			player = a_player;
			ball = a_ball;
		}

		private Vector3 TargetPosition
		{
			get
			{
				Vector3 vector;
				if (!player.isHumanAndActive)
				{
					vector = player.court.StayPosition;
				}
				else
				{
					Vector3 reception = ball.ReceptionPoint;
					// The offset is kept in a field, so it stays readable after the getter runs,
					// until the next read replaces it.
					ball_counterCoordOffset = ComputeCounterOffset(reception);
					vector = reception + ball_counterCoordOffset;
				}
				return ClampToOwnHalf(vector);
			}
		}
	}
}
