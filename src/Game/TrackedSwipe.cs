/*
 * Records one finger's touch: its start point and tick stamp, the latest sample from each Update,
 * and a release sample from SetEnd. Once released, Displacement and Duration stop following later
 * updates and use the release values.
 */
using UnityEngine;

namespace Game
{
	/// A single finger's swipe, from touch down to release.
	internal class TrackedSwipe
	{
		/* Fields */

		protected Vector2 touchStart;
		protected Vector2 latestPosition;
		protected Vector2 releasePosition;
		protected long startTicks;
		protected long latestTicks;
		protected long releaseTicks;
		protected int fingerId;
		protected bool released;

		/* Methods */

		internal TrackedSwipe(Vector2 a_position, long a_timestamp, int a_fingerId)
		{
			touchStart = a_position;
			startTicks = a_timestamp;
			fingerId = a_fingerId;
			released = false;
			// Seeds the latest sample with the start, so a new swipe reads zero displacement and
			// zero duration.
			Update(a_position, a_timestamp);
		}

		internal Vector2 StartPosition
		{
			get { return touchStart; }
		}

		internal Vector2 LatestPosition
		{
			get { return latestPosition; }
		}

		internal Vector2 Displacement
		{
			get
			{
				if (released)
					return releasePosition - touchStart;
				return latestPosition - touchStart;
			}
		}

		internal Vector2 Velocity
		{
			// With zero duration, this float division yields infinite or NaN components rather
			// than throwing.
			get { return Displacement / (float)Duration.TotalSeconds; }
		}

		internal System.TimeSpan Duration
		{
			get
			{
				if (released)
					return System.TimeSpan.FromTicks(releaseTicks - startTicks);
				return System.TimeSpan.FromTicks(latestTicks - startTicks);
			}
		}

		internal void Update(Vector2 a_pos, long a_timestamp)
		{
			latestPosition = a_pos;
			latestTicks = a_timestamp;
		}

		/// The finger is lifted: displacement and duration are read from here on.
		internal void SetEnd(Vector2 a_pos, long a_timestamp)
		{
			releasePosition = a_pos;
			releaseTicks = a_timestamp;
			released = true;
		}
	}
}
