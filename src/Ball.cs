/*
 * Moves a tennis ball along scripted arcs while it is in play, not by physics. ApplyShot sets the
 * origin, destination, height and speed. Each frame Update advances a distance-based clock and
 * places the ball through ComputePosition, which adds a straight ground line to a sine-shaped
 * lift. When the clock passes the shot length, the ball counts a landing and judges it in, out or
 * a fault. It then either relaunches itself toward the precomputed rebound target, or ends the
 * point and hands the ball to the Rigidbody. PrepareService and AdvanceService drive the separate
 * service toss, and AttachToPlayer and ResetBall return the ball to its kinematic idle state.
 */
using UnityEngine;
using Game;

internal class Ball : MonoBehaviour
{
	/* Fields */
	
	public AnimationCurve directionTransitCurve;

	public AnimationCurve speedAccordingToDistance;

	public ParticleSystem strongShootFx;
	public ParticleSystem regularShootFx;
	public TrailRenderer trailRenderer;
	public Color perfect;
	public Color nice;
	public Color bad;
	public MeshRenderer perfectPlane;
	public GameObject regularPlane;
	public GameObject powerfulFx;
	public ParticleSystem powerfulFume;

	// Prefabs
	public GameObject ballMarkHugePrefab;
	public GameObject ballMarkPrefab;

	TennisGameMode m_gameMode;
	Transform iServiceGround;
	internal Player holder;

	float m_serviceFlightHeight;
	float m_serviceDuration;
	float m_possibleMaxHeight;
	/// <summary>
	/// Vertical impulse used by SetPhysicsOnBall when a point ends without a powerful shot.
	/// </summary>
	float m_forceY;

	protected float baseSpeed;
	protected float liveSpeed;
	internal float speedFactor;

	Player iPlayer;
	Player iOpponentPlayer;
	Player iWinnerPoint;

	/// <summary>
	/// Shot length in distance units: ApplyShot sets it to the straight distance from start to
	/// destination, and a flight ends when m_timeLength, advanced by speed times time, passes it.
	/// </summary>
	float m_flyTimeLength;
	float m_timeLength;
	/// <summary>
	/// Advances in Update at EffectiveSpeed without the slow-motion factor, and feeds only the
	/// speed curve in SpeedManagement.
	/// </summary>
	float m_flyTime;
	/// <summary>
	/// Real seconds since the last point, fault or reset, compared with timePoint before the
	/// delayed events fire.
	/// </summary>
	float m_pointDelay;
	float m_serviceTime;
	float m_flyRatio;
	float m_upKickPlayerDistance;
	float m_originalShootDistance;
	float m_strongShootFxRemTimeRatio;
	float m_startSize;

	/// <summary>
	/// Ground contacts since the current shooter's hit. InitPlayerShoot resets it and Update
	/// increments it at each landing.
	/// </summary>
	int reboundCount;

	bool m_pointScored;
	bool m_awaitingService;
	bool m_flying;
	bool m_isService;
	bool m_isPowerfulShoot;

	internal bool faultRaised;
	internal bool reboundFlag;
	internal bool serviceInFlight;
	internal bool serviceLanded;
	internal bool pointOver;
	internal int shotsRemaining;
	
	Rigidbody m_rb;
	internal float ballRadius;

	/// <summary>
	/// m_redirected marks that the end point has switched to the redirect target, and m_transitDone
	/// marks that lerpTarget has finished easing toward it.
	/// </summary>
	bool m_transitDone;
	bool m_redirected;
	float m_transitStartRatio;
	Vector3 m_receptionCP;

	[Tooltip("1 = pas de slow motion, plus on descend vers 0 et plus la balle ralenti")]
	[Range(0, 1)]
	public float slowMoCoeff = 0.5f;

	/* Editor Fields */
	[Tooltip("Après impact au sol, temps qu'il faut pour compter le point [s]")]
	public float timePoint = 1.5f;
	
	[Tooltip("Curve for ball going up in service")]
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));

	public float curveMaxPoint = 5;

	public float fakeVelocityCoeff = 0.2f;

	[Tooltip("Distance on Y axis the ball will do when launching it to serv")]
	public float maxUpAtLaunch = 4;

	public AnimationCurve speedCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
	
	public float ratioHeightAtReboundShoot = 0.6f;
	public float ratioLenghtAtReboundShoot = 0.4f;
	
	public float fxStartRate = 40;
	public float fxSizeCoeff = 5;	

	public float ratioReception = 0.6f;

	public float shootableRangeForward = 6;
	public float shootableRangeSide = 4;
	public float coefShrinkRange = 0.5f;

	public float directionTransitSpeed = 1;

	internal Vector3 lerpTarget = Vector3.zero;
	internal Vector3 shotEndPoint = Vector3.zero;
	internal Vector3 strikePoint = Vector3.zero;
	internal Vector3 reboundTarget = Vector3.zero;
	internal Vector3 reboundStrike = Vector3.zero;
	internal Vector3 reboundEnd = Vector3.zero;
	internal Vector3 reboundDirection = Vector3.zero;
	internal Vector3 pointEndPosition = Vector3.zero;

	private Vector3 m_shotOrigin = Vector3.zero;
	private Vector3 m_ballContact = Vector3.zero;
	private Vector3 m_serviceStart = Vector3.zero;

	/// <summary>
	/// X-axis limits for rebound targets, with x as the lower bound and y as the upper.
	/// IsEnoughClamped checks one of them, depending on the shooter's side.
	/// </summary>
	internal Vector2 courtBounds = new Vector2(-33f, 33f);

	internal bool ready = true;
	internal BallValues.HitSweetLevel sweetLevel;
	
	/* Methods */

	internal float ScaledBaseSpeed {get
	{
		return baseSpeed * 70; 
	}}

	#region MONO

	/// <summary>
	/// ballRadius comes from the renderer's half-height and is used to place the ball under the
	/// hand and just above the ground.
	/// </summary>
	private void Start()
	{	
		strongShootFx.startSize = fxSizeCoeff;
		m_rb = GetComponent<Rigidbody>();
		ballRadius = GetComponent<Renderer>().bounds.extents.y;
	}

	/// <summary>
	/// Each frame advances the clocks, refreshes effects and speed, then the service toss. While a
	/// service is awaited, it returns before any flight or landing handling.
	/// </summary>
	private void Update ()
	{
		m_flyTime += Time.deltaTime * EffectiveSpeed;
		m_pointDelay += Time.deltaTime;

		FxManagement();
		SpeedManagement();

		if (serviceInFlight)
		{
			AdvanceService();
		}

		if (m_awaitingService)
		{
			// After a first-service fault, this fires once timePoint seconds have passed. It keeps
			// firing every frame until InitShoot or ResetBall clears m_awaitingService.
			if (!m_pointScored && m_pointDelay > timePoint)
				ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("RequestService");
			return;
		}

		if (m_gameMode == null)
			m_gameMode = ServiceLocator<GameRoot>.Instance.gameManager.GetGameMode<TennisGameMode>();

		// The velocity only orients the ball. When the ball is kinematic and not flying, it stays
		// zero.
		Vector3 velocity = Vector3.zero;
		if (m_flying && !m_pointScored)
		{
			velocity = UpdatePosition();
		}
		else if (!m_rb.isKinematic)
		{
			velocity = m_rb.velocity;
		}
		transform.LookAt(transform.position + velocity);

		// Point quand ball au sol
		if (m_flying && !m_pointScored && m_timeLength > m_flyTimeLength)
		{
			reboundCount ++;

			ServiceLocator<GameRoot>.Instance.audio.PlaySfx("SFX_Bounce", gameObject);

			// Markups management
			if (iPlayer.characterState.isPowerfulService)
			{
				InstantiateBallMarkOnGround(ballMarkHugePrefab);
			} else
			{
				InstantiateBallMarkOnGround(ballMarkPrefab);
			}
			
			if (m_isService)
			{		    				    	
				if (iPlayer.court.IsInServiceBox(transform.position, iPlayer.opponentServingSide))
				{		    					
					// Service is IN				
					iPlayer.swingCounter = 0;		    				
					ReboundShoot();					    			
				}
				else
				{ // Service is OUT
					faultRaised = true;

					iPlayer.swingCounter++;
					
					// On the first out the counter becomes 1 and a second service is awaited. On
					// the second out it reaches 2, resets, and the opponent takes the point.
					if (iPlayer.swingCounter >= 2)
					{
						// Second service OUT => Opponent scores
						iPlayer.swingCounter = 0;
						Finish(iOpponentPlayer);
						SetPhysicsOnBall(false);
					}
					else
					{							
						// First Service OUT => Second Service
						m_pointDelay = 0;
						m_awaitingService = true;
					}
				}
			}
			else // if not Service
			{
				ReboundManagement();
			}
		}

		// Point avec délay
		if (m_pointScored && m_pointDelay > timePoint)
		{
			// Setting m_awaitingService makes later frames return early above, so SetFinished
			// fires once per point.
			m_awaitingService = true;
			ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("SetFinished", new BKEventParameter{extraParameter = iWinnerPoint});
		}
	}

	void InstantiateBallMarkOnGround(GameObject a_prefab)
	{
		GameObject go = Instantiate(a_prefab, transform.position, a_prefab.transform.rotation);
		go.transform.LookAt(go.transform.position + ShotDirection);
		Vector3 markPosition = go.transform.position;
		markPosition.y = 0.05f;
		go.transform.position = markPosition;
		go.transform.rotation *= a_prefab.transform.rotation;
	}

	void OnCollisionEnter(Collision col)
	{
		if (!m_rb.isKinematic)
		{
			if (powerfulFx.activeSelf)
			{
				powerfulFx.SetActive(false);
			}
			if (powerfulFume.isPlaying)
			{
				powerfulFume.Stop();
			}
		}
	}
	#endregion
	#region ReboundManagement

	/// <summary>
	/// On the first landing inside the opponent's area, a powerful shot wins outright and goes to
	/// physics, and any other shot continues as a bounce toward the rebound target. A first landing
	/// outside gives the point to the opponent and an OUT fault to the shooter. Any later landing
	/// means the receiver never hit the ball, so the shooter wins and the receiver gets
	/// DOUBLE_BOUNCE.
	/// </summary>
	void ReboundManagement()
	{		
		if (reboundCount == 1)
		{
			bool isInside = iOpponentPlayer.courtArea.IsInside(transform.position);

			OnFirstRebound(isInside);

			if (isInside) {
				if(iPlayer.characterState.isPowerfulService){
					Finish(iPlayer);
					SetPhysicsOnBall(true);
				}else{
					ReboundShoot();
				}
			} else if (!isInside){
				Finish(iOpponentPlayer);
				SetPhysicsOnBall(false);
				BallFault(BallFaultType.OUT, iPlayer);
			}

		} else{
			Finish(iPlayer);
			SetPhysicsOnBall(false);			
			BallFault(BallFaultType.DOUBLE_BOUNCE, iOpponentPlayer);
		}
	}

	void OnFirstRebound(bool isInside)
	{
		BKEventParameter newParameter = new BKEventParameter
		{parameter = iPlayer, Value = isInside ? "1" : "0"};
		ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("BallFirstRebound", newParameter);
	}

	/// <summary>
	/// Moves the ball to the next point of its arc and returns that frame's displacement so Update
	/// can orient the ball.
	/// </summary>
	Vector3 UpdatePosition()
	{		
		Vector3 simulatedVelocity = Vector3.zero;
		bool isServiceStart = m_timeLength == 0;

		float timeAtFrame = Time.deltaTime * EffectiveSpeed;
		// Slow motion applies while either side can return the ball. For example, deltaTime 0.02
		// and EffectiveSpeed 10 advance the ball 0.2 units, or 0.1 units with slowMoCoeff 0.5.
		if (isSlowMotionActive)
		{
			timeAtFrame *= slowMoCoeff;
		}

		if(PlayerCanReturn)
		{
			m_gameMode.player.characterState.SlownessInHand();
		}
		else
		{
			m_gameMode.player.characterState.SlownessOutHand();
		}

		m_timeLength += timeAtFrame;		
		// Clamping holds the ball at the destination on the overshooting frame, which is the frame
		// where Update registers the landing.
		Vector3 computedPosition = ComputePosition(m_shotOrigin, Mathf.Clamp01(TravelRatio), m_possibleMaxHeight);

		// At m_timeLength 0, the first frame of any shot, a fixed direction pointing up and away
		// from x = 0 is used instead of a displacement.
		if (!isServiceStart)
		{			
			simulatedVelocity = computedPosition - transform.position;				
		}
		else
		{
			// Service
			float xDir = transform.position.x > 0 ? 1 : -1;
			simulatedVelocity = new Vector3(xDir,1,0);
		}
		
		transform.position = computedPosition;
		return simulatedVelocity;
	}
	#endregion
	#region FxManagement

	/// <summary>
	/// The strong-shot effect shrinks as it nears its end and grows with shot distance. For
	/// example, duration 2, time 1, fxSizeCoeff 5 and distance 20 give 0.5 × 5 × 20 / 100 = 0.5,
	/// which is then randomised to between 0.375 and 0.625.
	/// </summary>
	void FxManagement()
	{
		if (strongShootFx.isPlaying)
		{
			m_strongShootFxRemTimeRatio = (strongShootFx.duration - strongShootFx.time) / strongShootFx.duration;	
			m_startSize = m_strongShootFxRemTimeRatio * fxSizeCoeff * m_upKickPlayerDistance / 100;
			strongShootFx.startSize = Random.Range(m_startSize * 0.75f,m_startSize * 1.25f);
		}

		// The regular plane shows only while a shot from someone other than m_gameMode.player is
		// flying and the perfect plane is off.
		if (m_flying && !m_pointScored && iPlayer != m_gameMode.player)
		{	
			if (!perfectPlane.gameObject.activeSelf && !regularPlane.activeSelf)
			{
				regularPlane.SetActive(true);
			}
		}else{			
			if (regularPlane.activeSelf){
				regularPlane.SetActive(false);
			}
		}
	}
	#endregion

	#region SpeedManagement
	/// <summary>
	/// liveSpeed follows speedCurve over the flight's progress. Before any shot m_flyTimeLength is
	/// 0, so the curve is read at 0. ComputeForce's direct assignment to liveSpeed lasts only until
	/// this runs.
	/// </summary>
	void SpeedManagement()
	{
		float ratioTime = 0;
		if (m_flyTimeLength != 0)
			ratioTime = Mathf.Clamp01(m_flyTime / m_flyTimeLength);
				
		liveSpeed = baseSpeed * speedCurve.Evaluate(ratioTime);	
	}

	#endregion
	#region Point / Faults
	
	/// <summary>
	/// Closes the point. The tutorial hint shows when shots remained and difficulty is at or below
	/// maxTutoDifficulty. m_pointDelay restarts so Update waits timePoint seconds before
	/// SetFinished.
	/// </summary>
	void Finish(Player winner)
	{
		if(shotsRemaining > 0)
		{
			if(ServiceLocator<GameRoot>.Instance.GameDataManager.associatedDifficulty <= m_gameMode.maxTutoDifficulty)
				ServiceLocator<GameRoot>.Instance.uiManager.floatingTextCanvas.uiFloatingTextManager.ShowText(Localization.Get("GAME_TOO_FAR"), GeometryUtil.CenterPivot);
		}
		
		shotsRemaining = 0;
		pointOver = true;
		iWinnerPoint = winner;
		m_pointScored = true;
		m_pointDelay = 0;
		pointEndPosition = transform.position;

		ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("Point", new BKEventParameter{extraParameter = winner});
	}


	void SetPhysicsOnBall(bool wasPowerful)
	{	
		// Sets the ball just above its radius before the Rigidbody takes over.
		transform.position = new Vector3(transform.position.x, ballRadius * 1.1f, transform.position.z);	
		
		m_rb.isKinematic = false;

		if (wasPowerful)
		{
			// A powerful end launches the ball at a fixed speed of 75 toward a point 10 units
			// above the shot end.
			m_rb.velocity = (ShotEndPoint + Vector3.up * 10 - ShotStartPoint).normalized * 75;
		}
		else
		{
			// The direction is not normalised, so horizontal speed scales with the length from
			// ShotStartPoint to ShotEndPoint as well as with liveSpeed.
			m_rb.velocity = GeometryUtil.Flatten(ShotEndPoint - ShotStartPoint) * liveSpeed;
			m_rb.AddForce(0, m_forceY, 0, ForceMode.Impulse);
		}
	}
	
	/// <summary>
	/// Passing the current shooter makes ApplyShot treat this as a bounce continuation, which keeps
	/// reboundCount and the shot's owner.
	/// </summary>
	void ReboundShoot()
	{	
		Vector3 destination = m_redirected ? reboundEnd : reboundTarget;
		ApplyShot(iPlayer, transform.position, destination);
	}
	
	#endregion
	#region Trajectories
	
	/// <summary>
	/// A shooter equal to iPlayer marks a bounce continuation. Any other shooter is a new hit: it
	/// uses up one of shotsRemaining, swaps the players, takes its force from the ball handler and
	/// recomputes the strike and rebound targets. In both cases the flight restarts from a_startPos
	/// toward a_destination.
	/// </summary>
	internal void ApplyShot(Player a_shooter, Vector3 a_startPos, Vector3 a_destination)
	{				
		bool isRebound = (a_shooter == iPlayer);
		if (!isRebound)
		{
			shotsRemaining --;
			m_upKickPlayerDistance = Vector3.Distance(a_startPos, a_destination);
		
			InitPlayerShoot(a_shooter);
			m_ballContact = a_startPos;		
			strikePoint = a_destination;			
			// The rebound target extends past the strike point by ratioLenghtAtReboundShoot of the
			// incoming vector, then is pulled back into bounds. For example, with 0.4, a strike at
			// x = 20 reached by a 40-unit run along x gives x = 36. One-unit steps back then stop
			// at 32, under the upper bound of 33.
			reboundTarget = PullBackIntoBounds(strikePoint + (strikePoint - GeometryUtil.WithHeight(a_startPos, ballRadius)) * ratioLenghtAtReboundShoot, a_destination - a_startPos);

			if (strongShootFx.isPlaying)
				strongShootFx.Stop();
		}
		InitShoot();
		
		shotEndPoint = a_destination;
		lerpTarget = a_destination;	
		
		m_shotOrigin = a_startPos;
		m_originalShootDistance = Vector3.Distance(a_startPos, a_destination);		
		m_timeLength = 0;
		// Time is measured in distance, so TravelRatio is m_timeLength divided by this distance.
		m_flyTimeLength = m_originalShootDistance;

		// Sin(PI / 2) is 1, so this is 10 × m_possibleMaxHeight as it stands before ComputeForce
		// below updates it.
		m_forceY = Mathf.Sin (Mathf.PI / 2) * 10 * m_possibleMaxHeight;

		// Premier rebond
		if (reboundCount == 0 && !iPlayer.characterState.isRedirecting)
		{
			m_transitDone = false;
			m_redirected = false;
		}
		else
		{
			m_transitDone = true;
			m_redirected = true;
			if (reboundCount == 0)
			{
				reboundStrike = strikePoint;
				reboundEnd = reboundTarget;
			}
		}
		
		// Compute force
		ComputeForce(isRebound);

		// Powerful effects start only for a flight that has not bounced yet. OnCollisionEnter and
		// ResetBall turn them off.
		if (iPlayer.characterState.isPowerfulService)
		{			
			if (ReboundCount == 0) {
				if(!powerfulFx.activeSelf){
					powerfulFx.SetActive(true);
				}
				if(!powerfulFume.gameObject.activeSelf){
					powerfulFume.gameObject.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Bounce continuations lower the arc: a service keeps ratioHeightAtReboundShoot of the height,
	/// and a rally shot keeps 1 − (1 − ratio) / 2. With 0.6, a height of 5 becomes 3 or 4. A new
	/// hit takes its force and height from the ball handler; for example, force 2, distance 20 and
	/// a curve value of 10 give baseSpeed 4.
	/// </summary>
	void ComputeForce(bool isRebound)
	{
		if (isRebound)
		{				
			if (m_isService)
			{					
				m_possibleMaxHeight *= ratioHeightAtReboundShoot;
			} else
			{
				m_possibleMaxHeight *= (1 - (1 - ratioHeightAtReboundShoot) / 2);
			}
		} else
		{			
			float force = 0;
			
			iPlayer.ballHandler.FindBestBallForce(out force, out m_possibleMaxHeight);
			
			baseSpeed = force * m_upKickPlayerDistance / speedAccordingToDistance.Evaluate(m_upKickPlayerDistance);
			liveSpeed = force;
		}
	}
	
	
	void InitShoot()
	{		
		pointOver = false;
		faultRaised = false;
		serviceInFlight = false;
		m_flying = true;
		m_awaitingService = false;
		// m_isService follows whether the game mode's current state is an ATennisServiceState.
		if (m_gameMode.GetCurrentState() is ATennisServiceState)
		{
			m_isService = true;
		}else
		{
			m_isService = false;
		}
	}
	
	/// <summary>
	/// After ResetBall, iPlayer is null, so the opponent is the other of the game mode's two
	/// players. Otherwise the last shooter becomes the opponent.
	/// </summary>
	void InitPlayerShoot(Player shooter)
	{
		reboundCount = 0;		
		m_flyRatio = 0;
		m_flyTime = 0;
		if (iPlayer == null)
		{
			if (shooter == m_gameMode.player)
			{
				iOpponentPlayer = m_gameMode.opponent;
			}else{
				iOpponentPlayer = m_gameMode.player;
			}
		}
		else
		{
			iOpponentPlayer = iPlayer;
		}
		iPlayer = shooter;
		m_isPowerfulShoot = false;
	}
	
	void BallFault(BallFaultType a_faultType, Player a_player)
	{
		// Only OUT plays a sound. Every fault type raises BallFault with its position and the
		// charged player.
		switch(a_faultType)
		{
		case BallFaultType.OUT:
			ServiceLocator<GameRoot>.Instance.audio.PlaySfx("SFX_Out");
			break;
		}
		
		ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("BallFault", new BKEventParameter{extraParameter = new BallFaultInfo(a_faultType, transform.position), parameter = a_player});
	}
	#endregion
	#region SERVICE TRAJECTORY
	
	internal void PrepareService(float a_serviceFlightHeight, Transform groundLevel)
	{		
		ServiceLocator<GameRoot>.Instance.audio.PlaySfx("SFX_PrepareService", gameObject);
		
		iServiceGround = groundLevel;
		m_serviceTime = 0;
		serviceInFlight = true;
		serviceLanded = false;
		m_serviceStart = transform.position;

		m_serviceFlightHeight = a_serviceFlightHeight;
		// Duration grows with height, but more slowly: a height of 4 gives 4 / 2.4 ≈ 1.67, and 10
		// gives 10 / 3 ≈ 3.33.
		m_serviceDuration = m_serviceFlightHeight / (2 + m_serviceFlightHeight / 10);
	}
	
	/// <summary>
	/// The position is a ground line plus a lift of sin(alpha × π) × 10 × a_height, which is zero
	/// at both ends and peaks at mid-flight; a height of 0.5 peaks 5 units up. The line aims at
	/// lerpTarget until a redirect is seen. After that, lerpTarget's z eases toward the new end
	/// each frame, and once the transit curve reaches 1 the line aims straight at shotEndPoint.
	/// </summary>
	Vector3 ComputePosition(Vector3 a_startPos, float a_alpha, float a_height)
	{
		Vector3 fakeVelocity = Mathf.Sin (a_alpha * (Mathf.PI / 2) * 2) * Vector3.up * 10 * a_height;
		Vector3 linePosition = Vector3.zero;

		if (!m_transitDone)
		{
			if (!m_redirected)
			{
				if (iPlayer.characterState.isRedirecting)
				{
					// This is detected once per flight, and the switch ratio, the new end depth
					// and the rebound strike and end are recorded here.
					m_redirected = true;
					m_transitStartRatio = TravelRatio;
					shotEndPoint.z = iPlayer.characterState.GetRedirectDepth(iPlayer.ballHandler.redirectTarget);
					reboundStrike = shotEndPoint;
					reboundDirection = reboundStrike - transform.position;
					reboundEnd = PullBackIntoBounds(reboundStrike + GeometryUtil.WithHeight(reboundDirection, ballRadius) * ratioLenghtAtReboundShoot, reboundDirection);
				}
				else
				{
					linePosition = Vector3.Lerp(a_startPos, lerpTarget, a_alpha);
				}
			}

			if (m_redirected)
			{
				float alpha = ComputeTransitRatio();		
				// Lerping from the current value rather than the original compounds the easing
				// across frames.
				lerpTarget.z = Mathf.Lerp(lerpTarget.z, shotEndPoint.z, alpha);
				
				if (alpha >= 1)
				{
					m_transitDone = true;
				}
				
				linePosition = Vector3.Lerp(a_startPos, lerpTarget, a_alpha);
			}
		}
		else
		{
			linePosition = Vector3.Lerp(a_startPos, shotEndPoint, a_alpha);
		}
		
		return linePosition + fakeVelocity;
	}		
	
	/// <summary>
	/// Maps the travel left after the redirect to the range 0–1. For example, a start ratio of 0.4
	/// and TravelRatio 0.7 give 0.3 / 0.6 = 0.5, which is then evaluated on the curve.
	/// </summary>
	float ComputeTransitRatio()
	{
		float progress = (TravelRatio - m_transitStartRatio) / (1 - m_transitStartRatio);								
		return directionTransitCurve.Evaluate(Mathf.Clamp01(progress));
	}

	internal void AdvanceService()
	{
		m_serviceTime += Time.deltaTime;
		// A landing counts only after half the duration, so the ball's starting height does not
		// end the toss at once.
		if (m_serviceTime > m_serviceDuration / 2 && transform.position.y <= iServiceGround.position.y)
		{
			serviceInFlight = false;
			serviceLanded = true;
		}
		else
		{
			transform.position = new Vector3(m_serviceStart.x, m_serviceStart.y + animationCurve.Evaluate(m_serviceTime / m_serviceDuration) * m_serviceFlightHeight, m_serviceStart.z);
		}
	}

	internal void AttachToPlayer(Player a_player)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		// Hangs the ball one radius below the left hand and parents it so it follows the hand.
		transform.position = new Vector3(a_player.leftHand.position.x, a_player.leftHand.position.y - ballRadius, a_player.leftHand.position.z);
		transform.parent = a_player.leftHand;
		transform.localRotation = Quaternion.identity;
		ready = true;
		holder = a_player;
		ResetBall();
	}
	
	/// <summary>
	/// Returns the ball to idle: kinematic so physics leaves it alone, and with iPlayer cleared so
	/// the next hit works out the opponent again.
	/// </summary>
	internal void ResetBall()
	{
		m_pointScored = false;
		m_flying = false;
		m_awaitingService = false;

		iWinnerPoint = null;
		iPlayer = null;
		pointOver = false;
		
		m_rb.isKinematic = true;
		if (powerfulFx.activeSelf)
		{
			powerfulFx.SetActive(false);
		}
		if (powerfulFume.gameObject.activeSelf)
		{
			powerfulFume.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Walks the point back one unit at a time along the normalised, flattened direction until
	/// IsEnoughClamped accepts it. Only x is checked.
	/// </summary>
	internal Vector3 PullBackIntoBounds(Vector3 position, Vector3 direction)
	{
		Vector3 newPosition = position;
		
		direction = GeometryUtil.Flatten(direction).normalized;
		
		while(!IsEnoughClamped(newPosition))
		{
			newPosition -= direction;					
		}
		
		return newPosition;
	}
	
	internal void ArmPowerShot()
	{
		m_isPowerfulShoot = true;
		strongShootFx.Play();
	}
	
	/// <summary>
	/// A shooter not on the opponent side must land below courtBounds.y, and a shooter on it must
	/// land above courtBounds.x.
	/// </summary>
	bool IsEnoughClamped(Vector3 pos)
	{
		if (!iPlayer.isOpponentSide)
		{
			return pos.x < courtBounds.y;
		}else
		{
			return pos.x > courtBounds.x;	
		}
	}
	
	internal bool IsShootable(Vector3 referencePos, bool shrinkRange) 
	{
		bool isValid = false;
		
		if (shrinkRange)
		{			
			isValid = IsInShootRange(referencePos, coefShrinkRange);
		} else
		{
			isValid = IsInShootRange(referencePos, 1f);
		}
		
		return isValid;
	}
	
	/// <summary>
	/// The reference point is moved a quarter of the forward range toward x = 0, and its ground y
	/// is compared with world z. With defaults the offset is 1.5 and ShootRange is max(4.5, 4) =
	/// 4.5. A reference at x 10 becomes 8.5, and a ball at x 12 that is 1 off in z is 3.64 away, 1
	/// ≤ 4 sideways and 3.5 ≤ 4.5 forward, so it is in range.
	/// </summary>
	internal bool IsInShootRange(Vector3 a_referencePos, float a_coef)
	{
		Vector2 groundReference = GeometryUtil.ToGroundPlane(a_referencePos);
		float offset = shootableRangeForward * 0.25f;
		
		groundReference.x += groundReference.x > 0 ? -offset : offset;
		
		if (Vector2.Distance(groundReference, GeometryUtil.ToGroundPlane(transform.position)) <= ShootRange * a_coef)
			if (Mathf.Abs(groundReference.y - transform.position.z) <= shootableRangeSide * a_coef)
				if (Mathf.Abs(groundReference.x - transform.position.x) <= shootableRangeForward * 0.75f * a_coef)
					return true;
		
		return false;
	}
	
	internal bool IsWithinReach(Vector3 a_referencePos)
	{
		Vector2 ballProjectionReference = GeometryUtil.ToGroundPlane(a_referencePos);
		// Both the reference and the reception point must lie within twice ShootRange of the ball,
		// which is 9 units with defaults.
		float minReactionDistance = ShootRange * 2;
		if (Vector2.Distance(ballProjectionReference, GeometryUtil.ToGroundPlane(transform.position)) < minReactionDistance)
			if (ReceptionDistance < minReactionDistance)
				return true;
		
		return false;
	}
	#endregion

	#region PROPERTIES

	/// <summary>
	/// Start and end switch to the rebound pair once a redirect has happened.
	/// </summary>
	internal Vector3 ShotStartPoint
	{
		get
		{
			Vector3 returnValue;
			if (m_redirected)
			{					
				returnValue = reboundStrike;
			}
			else
			{					
				returnValue = strikePoint;
			}
			return returnValue;
		}
	}
	
	internal Vector3 ShotEndPoint
	{
		get
		{
			Vector3 returnValue;
			if (m_redirected)
			{
				returnValue = reboundEnd;
			}
			else
			{
				returnValue = reboundTarget;
			}
			return returnValue;
		}
	}
	
	internal Vector3 PreviousStrikePoint
	{
		get
		{
			return m_ballContact;
		}
	}
	
	internal float ShootRange
	{
		get { return Mathf.Max(shootableRangeForward * 0.75f, shootableRangeSide); }
	}

	protected float TravelRatio
	{
		get {
			return (m_timeLength / m_flyTimeLength);
		}
	}
	
	protected float EffectiveSpeed
	{
		get { return speedFactor * liveSpeed; }
	}
	
	internal int ReboundCount
	{
		get {
			return reboundCount;
		}
	}
	
	internal float ServiceDuration
	{
		get {
			return m_serviceDuration;
		}
	}
	
	internal float ServiceProgress
	{
		get	{
			return m_serviceTime / m_serviceDuration;
		}
	}
	
	internal float ServiceFloorY
	{
		get { return m_serviceStart.y; }
	}

	internal float ServiceHeight
	{
		get { return m_serviceFlightHeight; }
	}

	internal Vector3 ReceptionPoint
	{
		get	{
			// The point ratioReception of the way along the shot, with x clamped to ±32; from x 0
			// to 30 with 0.6 it is 18. The getter also stores the result in m_receptionCP.
			m_receptionCP = ShotStartPoint + ((ShotEndPoint - ShotStartPoint) * ratioReception);
			m_receptionCP.x = Mathf.Clamp (m_receptionCP.x, -32, 32);
			return m_receptionCP;
		}
	}
	
	internal bool IsInsideCourt
	{
		get { return GeometryUtil.IsInArea(strikePoint, iPlayer.court.botLeft, iPlayer.court.topRight); }
	}
	
	internal bool IsServiceLanding
	{
		get { 
			// True within 10% of half the service duration; for a duration of 2, that is between
			// 0.9 and 1.1.
			float ratioStep = (m_serviceTime / (m_serviceDuration / 2)); 
			return (ratioStep > 0.9f && ratioStep < 1.1f);
		}
	}
	
	internal Vector3 ShotDirection
	{
		get 
		{
			if (m_redirected)
			{
				return (reboundEnd - reboundStrike).normalized;
			} else
			{					
				return (reboundTarget - strikePoint).normalized;
			}
		}
	}
	
	internal float ReceptionDistance
	{
		get { return Vector2.Distance(GeometryUtil.ToGroundPlane(ReceptionPoint), GeometryUtil.ToGroundPlane(transform.position)); }
	}
	
	internal float ReceptionOffsetX
	{
		get { return Mathf.Abs(ReceptionPoint.x - transform.position.x); }
	}
	
	internal float ShotRangeRatio
	{
		get {
			// Ground distance from a point one unit short of the reception point, back along the
			// shot, divided by the forward range.
			return Vector2.Distance(GeometryUtil.ToGroundPlane(ReceptionPoint - ShotDirection), GeometryUtil.ToGroundPlane(transform.position)) / shootableRangeForward;
		}
	}
	
	internal float ReceptionOffsetRatio
	{
		get {
			return ReceptionOffsetX / shootableRangeForward;
		}
	}	

	internal Player PointWinner
	{
		get {
			return iWinnerPoint;
		}
	}
	
	internal float CurrentSpeed
	{
		get { return liveSpeed; }
	}
	
	internal bool IsShotArmed
	{
		get { return m_isPowerfulShoot; }
	}
	
	internal bool PlayerCanReturn
	{
		get 
		{
			// UpdatePosition reads this every flying frame, both to toggle the player's slowness
			// and, together with OpponentCanReturn, to trigger slow motion.
			return IsShootable(m_gameMode.player.transform.position, false) && !ready && !pointOver && m_gameMode.player.isHumanAndActive;
		}
	}
	
	internal bool OpponentCanReturn
	{
		get 
		{
			return IsShootable(m_gameMode.opponent.transform.position, false) && !ready && !pointOver && m_gameMode.opponent.isHumanAndActive;
		}
	}

	private bool isSlowMotionActive
	{
		get {
			return PlayerCanReturn || OpponentCanReturn;
		}
	}
	#endregion
}
