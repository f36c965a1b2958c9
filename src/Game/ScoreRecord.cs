/*
 * Keeps one side's points and streak; raising Points by exactly one adds to Streak, and any other
 * assignment leaves Streak as it is.
 */
namespace Game
{
	internal struct ScoreRecord
	{
		internal bool[] WonPoints;

		private int points;

		private int streak;

		internal int Points
		{
			get
			{
				return points;
			}
			set
			{
				if (value == points + 1)
				{
					streak++;
				}
				points = value;
			}
		}

		internal int Streak
		{
			get
			{
				return streak;
			}
			set
			{
				streak = value;
			}
		}
	}
}
