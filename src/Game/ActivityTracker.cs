using UnityEngine;

namespace Game
{
	internal partial class ActivityTracker
	{
		/// <summary>
		/// Fields mirror those of HotSpotController; this part only forwards Update to
		/// ComputeActivity.
		/// </summary>
		private const float SamplingTime = 0.3f;
		private const float ShootWindow = 0.15f;
		private HotSpot hotSpot;
		private float maxActivity;
		private float movingAverage;
		private float currentActivity;
		private float strongShootWeight;
		private System.Collections.Generic.List<float> samples;
		private float lastShootTime;
		private float fpsDetectTime;
		private int framesCount;
		private float framesPerSecond;

		internal ActivityTracker()
		{
		}

		internal void Update()
		{
			this.ComputeActivity();
		}
	}
}
