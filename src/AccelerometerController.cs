/*
 * Turns motion-sensor gestures into shots. Awake subscribes to the movement detector's idle, drive
 * and backhand patterns and to the popup-dismiss input; UnsubscribeGameEvents and OnDestroy undo
 * these. While this player holds the ball, crossing the idle threshold serves straight, and the
 * threshold exit's average sets the timing score. Otherwise drive and backhand starts fire
 * forehand and backhand shots, and the strength events set the score. Every shot passes through
 * DidShoot, which drops shots fired less than 0.1 s apart, and Update retunes the detector's side
 * margins each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

internal class AccelerometerController : AHumanController
{
	// Shoot timeout counter
	protected float timeSinceLastShot = 0f;

	protected bool isSwingActive = false;

	// Velocity threshold exceeded
	protected bool hasSwingInput = false;

	// Instruction indicators
	public UITweener[] instructionWidgetTweeners;
	protected bool showForehandTip = true;
	protected bool showBackhandTip = true;

	// The ball is coming towards me
	private bool m_headingTowardsMe = false;
	// Gesture type
	private ServeSide m_swingType;


	// Accessors
	protected int PlayerIndex { get { return player.playerIndex; } }
	/// <summary>
	/// Exact comparison: this is true only when the score was set to exactly 1, as
	/// OnStrengthReceived does for averages above 2.
	/// </summary>
	protected bool IsStrengthMax { get { return m_timingScore == 1f; } }

	//---

	internal override void Awake()
	{
		// Register gesture pattern events
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Idle.Triggered += OnAnyAxeThresholdEnter;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Idle.ThresholdCrossed += OnAnyAxeThresholdExit;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnEnter += OnDriveStart;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnStrength += OnStrengthReceived;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnEnd += OnDriveEnd;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnEnter += OnBackhandStart;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnStrength += OnStrengthReceived;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnEnd += OnDriveEnd;
		base.Awake ();
		
		RegisterForEvents ();
	}

	//---

	private void OnDestroy()
	{
		UnregisterForEvents ();
	}
	
	private void RegisterForEvents()
	{
		ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.DismissCurrentPopup, OnDismissPopup);
	}

	private void UnregisterForEvents()
	{
		ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.DismissCurrentPopup, OnDismissPopup);
	}

	private void OnDismissPopup(BKEventParameter a_args)
	{
		m_topLevelManager.DismissDataMessage();
	}

	internal override void UnsubscribeGameEvents()
	{
		base.UnsubscribeGameEvents ();
		
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Idle.Triggered -= OnAnyAxeThresholdEnter;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Idle.ThresholdCrossed -= OnAnyAxeThresholdExit;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnEnter -= OnDriveStart;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnStrength -= OnStrengthReceived;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnEnd -= OnDriveEnd;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnEnter -= OnBackhandStart;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnStrength -= OnStrengthReceived;
		ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnEnd -= OnDriveEnd;
	}


	// Common events

	protected void OnAnyAxeThresholdEnter (LinkedListNode<TimedValue<AxisReading[]>> a_enterNode)
	{
		if (player.isHumanAndActive)
		{
			if (ball.ready)
			{
				// Ball is heading towards this player
				// Expect a swing
				m_swingType = ServeSide.STRAIGHT;
				// With hasSwingInput false, ComputeStrength draws a random score unless a
				// threshold exit sets a measured one.
				hasSwingInput = false;
				DidShoot ();
			}
		}
	}

	protected void OnAnyAxeThresholdExit (
		LinkedListNode<TimedValue<AxisReading[]>> a_enterNode,
		LinkedListNode<TimedValue<AxisReading[]>> a_peakNode,
		LinkedListNode<TimedValue<AxisReading[]>> a_exitNode,
		float a_average)
	{
		if (player.isHumanAndActive)
		{
			if (ball.ready)
			{
				hasSwingInput = true;
				// The average is scaled so that 6 or more gives full timing; an average of 3 gives
				// 0.5.
				m_timingScore = Mathf.Clamp01 (a_average / 6f);
			}
		}
	}
	
	
	// Forehand events
	
	protected void OnDriveStart (float a_rotX, float a_rotY)
	{
		if (player.isHumanAndActive && ball.ready)
		{
			// Do nothing, this is handled with OnAnyAxeThresholdEnter
		}
		else
		{
			// Ball is not heading towards this player
			// Register as a random forehand
			m_swingType = ServeSide.FOREHAND;
			DidShoot();
		}
	}

	 
	// Backhand events
	
	protected void OnBackhandStart (float a_rotX, float a_rotY)
	{
		if (!player.isHumanAndActive || !ball.ready)
		{
			// Ball is not heading towards this player
			// Register as a random backhand
			m_swingType = ServeSide.BACKHAND;
			DidShoot();
		}
	}


	// Forehand and backhand events
	
	protected void OnStrengthReceived (float a_strength, float a_average)
	{	
		// Ignored while this player is active and holds the ball, because the idle threshold
		// events handle the serve then.
		if (!player.isHumanAndActive || !ball.ready)
		{
			hasSwingInput = true;
			// Averages up to 2 give at most 0.99, so only an average above 2 makes IsStrengthMax
			// true. For example, 0.4 gives 0.4, 1.5 gives 0.99 and 2.5 gives 1.
			if(a_average <= 2f)
				m_timingScore = Mathf.Min(0.99f, a_average);
			else
				m_timingScore = 1;
		}
	}
	
	protected void OnDriveEnd (float a_rotX, float a_rotY)
	{
		
	}

	protected void OnBackhandEnd (float a_rotX, float a_rotY)
	{
		
	}


	// Misc

	internal override void Update()
	{
		// Counts up every frame in every state, which feeds the 0.1 s gate in DidShoot.
		timeSinceLastShot += Time.deltaTime;
		if(player.isHumanAndActive){

			if(!ball.ready){
				// Margins make the side the ball comes to the easier one to start: backhand and
				// forehand get mirrored values, all other states a neutral one.
				if(player.shootType == ServeSide.BACKHAND)
					ServiceLocator<GameRoot>.Instance.MovementController.Detector.SetMarginForwardVectorThresholds(0.5f, 5f);
				else if(player.shootType == ServeSide.FOREHAND)
					ServiceLocator<GameRoot>.Instance.MovementController.Detector.SetMarginForwardVectorThresholds(3f, 0.5f);
			}
			else
				ServiceLocator<GameRoot>.Instance.MovementController.Detector.SetMarginForwardVectorThresholds(0.75f, 0.75f);
		}
		else{
			ServiceLocator<GameRoot>.Instance.MovementController.Detector.SetMarginForwardVectorThresholds(0.75f, 0.75f);
		}
		// Base update runs after the margin choice, every frame.
		base.Update();
	}


	// AI

	private void DidShoot()
	{
		// Swings less than 0.1 s after the last fired one are dropped; the timer resets only when
		// a shot actually fires.
		if (timeSinceLastShot > 0.1f)
		{
			ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("Action", CreateEventParameter(player, m_swingType));
			hasSwingInput = false;
			timeSinceLastShot = 0f;
		}
	}

	internal override float ComputeStrength ()
	{
		float randomTimingScore;
		
		// Random score for shots where timing was not evaluated
		if (hasSwingInput)
		{
			randomTimingScore = m_timingScore;
		}
		else
		{
			randomTimingScore = Random.value;
		}
		
		// To lower the challenge for the player, forces better timing on a strong shoot
		if (m_isStrongShoot)
		{
			// Example: a score of 0.3 becomes 0.6 on a strong shot, and 0.8 stays 0.8.
			return Mathf.Clamp (randomTimingScore, 0.6f, 1f);
		}
		return randomTimingScore;
	}

	protected override float ComputeXAxis(bool isService) {
		// Only a measured rally swing at full strength that is not a strong shot counts as a
		// perfect hit. Its x lands between the top-left corner x and 1.25 times that value. Every
		// other case uses the base aim.
		if(isService == false)
			if(hasSwingInput && IsStrengthMax){
				if(!m_isStrongShoot){
					ball.sweetLevel = BallValues.HitSweetLevel.Perfect;
					return Mathf.Lerp(player.court.topLeft.x, player.court.topLeft.x*1.25f, Random.value);
				}
			}
		return base.ComputeXAxis (isService);
	}

	#region HACK TUTORIAL
	
	protected override void OnEnterShootRange ()
	{
		base.OnEnterShootRange ();
		if (ServiceLocator<GameRoot>.Instance.GameDataManager.associatedDifficulty <= m_topLevelManager.maxTutoDifficulty)
		{
			m_topLevelManager.tennisTutorial.ActiveGameplayTrigger();
			// Each tip shows at most once per controller, because its flag is cleared before the
			// popup opens.
			if (player.shootType == ServeSide.FOREHAND && showForehandTip)
			{
				showForehandTip = false;
				m_topLevelManager.PlayCutScene();
				MessagePopup.Show ("Forehand", "The yellow bar start on the left and go to the right.", "Okay", false);
			}
			if (player.shootType == ServeSide.BACKHAND && showBackhandTip)
			{
				showBackhandTip = false;
				m_topLevelManager.PlayCutScene();
				MessagePopup.Show ("Backhand", "The yellow bar start on the right and go to the left.", "Okay", false);
			}
		}
	}

	protected override void OnExitShootRange ()
	{
		base.OnExitShootRange ();
		if (ServiceLocator<GameRoot>.Instance.GameDataManager.associatedDifficulty <= m_topLevelManager.maxTutoDifficulty)
		{
			m_topLevelManager.tennisTutorial.DeactiveGameplayTrigger();
			// Playing the instruction widgets in reverse hides them when the ball leaves shooting
			// range.
			foreach(UITweener t in instructionWidgetTweeners)
				t.PlayReverse();
		}
	}
	
	#endregion
}
