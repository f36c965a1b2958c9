/*
 * Each frame, draws one component of the tracker's data on a LineRenderer. With speed off it draws
 * axis valueIndex of the acceleration window, in room or phone axes. With speed on it draws the
 * angle history. Every curve starts with an extra point at the first sample's value and zero
 * duration. Draw then spaces the points by their durations between bottomLeftPos and topRightPos,
 * with zero drawn halfway up.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

internal class ManagedValueCurve : MonoBehaviour {

	/// <summary>
	/// Index 3 is the magnitude, which only the acceleration window has; the angle history holds
	/// three values per entry.
	/// </summary>
	public int valueIndex = 0;
	public bool speed = false;
	public LineRenderer lineRenderer;
	public bool world = true;
	public Vector2 bottomLeftPos = -Vector2.one;
	public Vector2 topRightPos = -Vector2.one;
	/// <summary>
	/// The value drawn at topRightPos.y; its negative is drawn at bottomLeftPos.y.
	/// </summary>
	public float maxValue = 10.0f;
	
	// Update is called once per frame
	void Update ()
	{	
		if (!speed)
		{
			List<TimedValue<float> > valueList = new List<TimedValue<float> > ();
			if (ServiceLocator<GameRoot>.Instance.MovementController.GyroTracker.SampleWindow.Count > 0)
			{
				if (world)
				{
					// The zero-duration point lands at bottomLeftPos.x, so the line starts at the
					// left edge.
					valueList.Add (new TimedValue<float> (ServiceLocator<GameRoot>.Instance.MovementController.GyroTracker.SampleWindow.First.Value.Values [valueIndex].World, 0.0f, 0.0f));
					foreach (TimedValue<AxisReading[]> rawValues in ServiceLocator<GameRoot>.Instance.MovementController.GyroTracker.SampleWindow)
					{
						valueList.Add (new TimedValue<float> (rawValues.Values [valueIndex].World, rawValues.Duration, rawValues.Time));
					}
				}
				else
				{
					valueList.Add (new TimedValue<float> (ServiceLocator<GameRoot>.Instance.MovementController.GyroTracker.SampleWindow.First.Value.Values [valueIndex].Local, 0.0f, 0.0f));
					foreach (TimedValue<AxisReading[]> rawValues in ServiceLocator<GameRoot>.Instance.MovementController.GyroTracker.SampleWindow)
					{
						valueList.Add (new TimedValue<float> (rawValues.Values [valueIndex].Local, rawValues.Duration, rawValues.Time));
					}
				}
				
				Draw (valueList, ServiceLocator<GameRoot>.Instance.MovementController.GyroTracker.SampleWindow.TotalDuration);
			}
		}
		else
		{
			List<TimedValue<float> > valueList = new List<TimedValue<float> > ();
			if (ServiceLocator<GameRoot>.Instance.MovementController.GyroTracker.AngleHistory.Count > 0)
			{
				valueList.Add (new TimedValue<float> (ServiceLocator<GameRoot>.Instance.MovementController.GyroTracker.AngleHistory.First.Value.Values [valueIndex], 0.0f, 0.0f));
				float angleDuration = 0.0f;
				foreach (TimedValue<float[]> rawValues in ServiceLocator<GameRoot>.Instance.MovementController.GyroTracker.AngleHistory)
				{
					valueList.Add (new TimedValue<float> (rawValues.Values [valueIndex], rawValues.Duration, rawValues.Time));
					angleDuration += rawValues.Duration;
				}
				
				// The angle curve is spaced by the angle history's own total time.
				Draw (valueList, angleDuration);
			}
		}
	}

	internal void Draw (List<TimedValue<float> > valueList, float totalTime)
	{
		List<Vector3> list = new List<Vector3> ();
		float sumTime = 0.0f;
		// Each x is the running share of totalTime, counting the point's own duration: with
		// durations 0, 0.1 and 0.1 over 0.2, the x ratios are 0, 0.5 and 1.
		foreach (TimedValue<float> sample in valueList)
		{
			float ratio = 0.0f;
			// A zero total leaves every x at 0 instead of dividing by it.
			if (totalTime != 0.0f)
			{
				float timeRatio = sample.Duration / totalTime;
				ratio = Mathf.Clamp01 (sumTime + timeRatio);
				ratio = Mathf.Lerp (bottomLeftPos.x, topRightPos.x, ratio);
				sumTime += timeRatio;
			}

			float y = 0.0f;
			if (maxValue != 0.0f)
			{
				// Maps -maxValue to maxValue onto 0 to 1 and clamps: with maxValue 10, a value of
				// 5 gives 0.75, and anything past 10 is drawn at the top.
				y = Mathf.Clamp01 ((sample.Values / maxValue + 1.0f) / 2.0f);
				y = Mathf.Lerp (bottomLeftPos.y, topRightPos.y, y);
			}

			list.Add (new Vector3 (ratio, y, 0.0f));
		}

		lineRenderer.SetVertexCount (list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			lineRenderer.SetPosition (i, list [i]);
		}
	}
}
