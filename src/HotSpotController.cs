using UnityEngine;
using System.Collections.Generic;
using Game;

/**
 * This class detects video camera activity to deduce how the player intends
 * to shoot. Each hot spot gets a different weight.
 * 
 */
internal class HotSpotController : HotSpot
{
	// Base type
	public HotSpotSide type;
	/// <summary>
	/// Activity between thresholdActivity and maxActivity maps to strong-shot weight 0..1; above
	/// maxActivity the weight exceeds 1.
	/// </summary>
	public float thresholdActivity = 0.0008f;
	public float maxActivity = 0.0012f;
	
	private float m_maxActivity = 0f;
	private float m_movingAverage = 0f;
	private float m_currentActivity = 0f;
	private float m_strongShootWeight = 0f;
	private float m_timeSinceLastShot = 0f;
	private List<float> m_sampleList;
	
	private MotionController m_motionController;
	
	protected override void Awake() 
	{
		base.Awake ();
		m_timeSinceLastShot = 0f;
		ResetActivity ();
		// A spot watches only once a motion controller listens to it.
		enabled = false;
	}
	
	public override void Update()
	{
		base.Update ();
		
		m_timeSinceLastShot += Time.deltaTime;
		// At most one activation per 0.5 s; samples are not collected during the cooldown.
		if (m_timeSinceLastShot > 0.5f)
		{
			if (DetectPeakActivity())
			{
				m_motionController.OnHotSpotActivated(type, m_strongShootWeight);
				m_timeSinceLastShot = 0f;
			}
		}
	}
	
	private bool DetectPeakActivity()
	{
		m_sampleList.Add(m_currentFrameActivity);
		m_movingAverage += m_currentFrameActivity;
		
		// Keeps about 0.15 s of frames: at 60 fps that is 9 samples. Before SampleRate is measured
		// it is 0, so the window shrinks to nothing.
		while (m_sampleList.Count > m_motionController.SampleRate * MotionController.ShootWindowThresh)
		{
			m_movingAverage -= m_sampleList[0];
			m_sampleList.RemoveAt(0);
		}

		// If the window just emptied every sample, Count is 0 and the division yields NaN or
		// infinity.
		m_currentActivity = (m_movingAverage / m_sampleList.Count);
		
		if (m_currentActivity > thresholdActivity)
		{
			m_maxActivity = Mathf.Max(m_maxActivity, m_currentActivity);
			// Example: threshold 0.0008, max 0.0012, activity 0.001 gives weight 0.5.
			m_strongShootWeight = ((m_maxActivity - thresholdActivity) / (maxActivity - thresholdActivity));
			// Clearing the window after a hit stops the same motion from firing again.
			ResetActivity();

			return true;
		}

		return false;
	}
	
	private void ResetActivity()
	{
		m_sampleList = new List<float>();
		m_movingAverage = 0f;
		m_maxActivity = 0f;
	}
	
	internal void SetMotionController(MotionController motionController)
	{
		m_motionController = motionController;
		enabled = true;
	}
}

/// <summary>
/// Where a hot spot is: beside the player's body, or in front of it.
/// </summary>
internal enum HotSpotSide
{
	Center,
	Left,
	Right
}
