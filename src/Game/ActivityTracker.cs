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
			samples = new System.Collections.Generic.List<float>();
		}

		internal void Update()
		{
			this.ComputeActivity();
		}

		/// <summary>
		/// Measures the frame rate over SamplingTime, keeps the hot spot's activity of the last
		/// ShootWindow seconds, and weighs its average against the hot spot's maxPixelMouvement.
		/// </summary>
		private void ComputeActivity()
		{
			framesCount++;
			fpsDetectTime += Time.deltaTime;
			if (fpsDetectTime >= SamplingTime)
			{
				framesPerSecond = framesCount / fpsDetectTime;
				framesCount = 0;
				fpsDetectTime = 0f;
			}

			samples.Add(hotSpot.m_currentFrameActivity);
			movingAverage += hotSpot.m_currentFrameActivity;
			// The newest sample stays while the frame rate is not measured yet.
			while (samples.Count > 1 && samples.Count > framesPerSecond * ShootWindow)
			{
				movingAverage -= samples[0];
				samples.RemoveAt(0);
			}
			currentActivity = movingAverage / samples.Count;
			maxActivity = Mathf.Max(maxActivity, currentActivity);
			strongShootWeight = maxActivity / hotSpot.maxPixelMouvement;
		}
	}
}
