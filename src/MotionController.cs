/*
 * Turns camera-motion hot spots into shots. Start fetches the service and gameplay panels and
 * hands this controller to their three hot spots, which enables them. Each activation passes in a
 * power coefficient and a side; the side maps to a serve or a stroke and is raised as an Action.
 * ComputeTime measures the frame rate over 0.3 s windows, and SampleRate exposes it so hot spots
 * can size their sample window. ComputeXAxis turns the stored power into shot depth.
 */
using UnityEngine;
using Game;

/**
 * This class detects the fratcion of camera images where the player makes
 * motions and then translates that to a time window.
 * 
 */
 
internal class MotionController : AHumanController
{
	public float timeToFillGauge = 1f;

	// Instruction indicators
	public UITweener[] instructionWidgetTweeners;
	
	// Constants
	private const float FPSSamplingTime = 0.3f;
	/// <summary>
	/// Hot spots keep SampleRate times this many samples; at 60 fps that is 9.
	/// </summary>
	internal const float ShootWindowThresh = 0.15f;

	// Panels to listen for motion events
	private MotionServicePanel m_motionServicePanel;
	private MotionGameplayPanel m_motionGameplayPanel;

	// The type of shoot
	private ServeSide m_swingType;

	// Scores
	private float m_shootForceCoef;
	private int[] m_timingScores = new int[3];

	// Gauge filling, used in turn based context
	private float m_timePassed;

	// FPS detection
	private float m_fpsDetectTime;
	private int m_framesCount;
	private float m_framePerSeconds;
		
	//---
	
	protected override void Start()
	{
		// SetupHotSpots needs both panels, so it runs only after they are fetched.
		base.Start();

		m_motionServicePanel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("MotionServicePanel") as MotionServicePanel;
		m_motionGameplayPanel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("MotionGameplayPanel") as MotionGameplayPanel;
		
		SetupHotSpots();
	}

	//---

	internal override void Update()
	{
		ComputeTime();

		if (player.playerState == ServePhase.Serve)
		{
			// Fill gauge gradually
			m_timePassed += Time.deltaTime;
			if (m_timePassed >= timeToFillGauge)
			{
				// Subtracting instead of zeroing keeps the overflow; with a 1 s gauge, 1.02 s
				// becomes 0.02.
				m_timePassed -= timeToFillGauge;
			}
		}

		// Reset time where the player is waiting for a serve
		if (player.playerState == ServePhase.Anticipates)
		{
			m_timePassed = 0f;
		}

        base.Update();
	}

	//---

	private void ComputeTime()
	{
		m_framesCount++;
		m_fpsDetectTime += Time.deltaTime;
		if (m_fpsDetectTime >= FPSSamplingTime)
		{
			// Update frame per seconds stats
			if (m_fpsDetectTime != 0)
			{
				m_framePerSeconds = m_framesCount / m_fpsDetectTime;
			}

			// Reset FPS calculation
			m_framesCount = 0;
			m_fpsDetectTime = 0f;
		}
	}

	internal float SampleRate
	{
		get
		{
			return m_framePerSeconds;
		}
	}

	//---

	internal override float ComputeStrength()
	{
		return Mathf.Clamp01(m_shootForceCoef);
	}

	//---

	internal void SetupHotSpots()
	{
		m_motionServicePanel.hotspot.SetMotionController(this);
		m_motionGameplayPanel.leftSpot.SetMotionController(this);
		m_motionGameplayPanel.rightSpot.SetMotionController(this);
	}
	
	//Init our variable
	internal void OnHotSpotActivated(HotSpotSide spotType, float powerCoeff)
	{
		m_shootForceCoef = powerCoeff;
		ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("Action", CreateEventParameter(player, WhichSide(spotType)));
	}
	
	private ServeSide WhichSide(HotSpotSide type)
	{
		switch (type)
		{
		case HotSpotSide.Center:
			return ServeSide.STRAIGHT;
		case HotSpotSide.Left:
			return ServeSide.BACKHAND;
		case HotSpotSide.Right:
			return ServeSide.FOREHAND;
		default:
			return ServeSide.STRAIGHT;
		}
	}

	protected override float ComputeXAxis(bool isService)
	{
		if (isService)
		{
			// Serves land at a random x between the bottom center and the mid center.
			return Mathf.Lerp(player.court.botCenter.x, player.court.midCenter.x, Random.value);
		}

		// A strength below 0.2 is raised to 0.2, so even a weak hit goes a fifth of the way from
		// the bottom center toward the top-left x.
		return Mathf.Lerp(player.court.botCenter.x, player.court.topLeft.x, Mathf.Clamp(ComputeStrength(), 0.2f, 1f));
	}


	protected override void OnEnterShootRange ()
	{
		base.OnEnterShootRange ();
		if (ServiceLocator<GameRoot>.Instance.GameDataManager.associatedDifficulty <= m_topLevelManager.maxTutoDifficulty)
		{
			m_topLevelManager.tennisTutorial.ActiveGameplayTrigger();
			foreach(UITweener t in instructionWidgetTweeners)
				t.PlayForward();
		}
	}
	
	protected override void OnExitShootRange ()
	{
		base.OnExitShootRange ();
		if (ServiceLocator<GameRoot>.Instance.GameDataManager.associatedDifficulty <= m_topLevelManager.maxTutoDifficulty)
		{
			m_topLevelManager.tennisTutorial.DeactiveGameplayTrigger();
			foreach(UITweener t in instructionWidgetTweeners)
				t.PlayReverse();
		}
	}
}
