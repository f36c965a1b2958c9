/*
 * Plays the computer opponent. Each frame while its player is active, it serves on a one-second
 * timer and returns a serve once the ball is past half its flight. It also makes one hit-or-miss
 * decision per incoming ball, and a miss is certain when the human controller reports a failure. A
 * fired shot gets a random timing score, which ComputeStrength returns. Strong shots depend on the
 * distance coefficient and a per-point counter, and targets are random directions around the human
 * player, retried until they land on court.
 */
using UnityEngine;
using Game;

internal class IAController : AController
{
    [Tooltip("Marge au milieu dans laquelle l'IA ne peut pas tirer\n(cette marge est reporté une fois à gauche du milieu, et une autre fois à droite, attention à ne pas mettre une valeur trop grande")]
    public float awayFromMid = 3f;

    public float coefShrinkRange = 0.75f;

    /// <summary>
    /// The width in degrees of the random spread around the perpendicular in GenerateRandomAngle;
    /// 80 gives 50 to 130 degrees.
    /// </summary>
    private float wrongShootRate = 80f;

    // ACCESOR
    private AHumanController humanController
    {
        get
        {
            // Is null when m_humanPlayer's controller is not human, and callers dereference it.
            return m_humanPlayer.controller as AHumanController;
        }
    }

    // Private attribute
    private float missChance = 0f;
    private float curTime = 0f;
    private int playingStrongShootCount;
    private bool hasDecidedShot;
    private bool _isMiss;
    private bool _isStrongShoot;
    private bool m_hasHitServe = false;
    private int strongShootCoeffIndex;
    private Player m_humanPlayer;
    private IAData iaData;

    private void Start()
    {
        m_humanPlayer = m_topLevelManager.player;
    }

    // Update is called once per frame
    private void Update()
    {

        if (player.isHumanAndActive)
        {
            Service();
            Playing();
        }
        else
        {
            // Clearing the flag here lets the next incoming ball get a fresh decision.
            if (hasDecidedShot)
                hasDecidedShot = false;
        }
    }

    /// <summary>
    /// Handle the action when serving
    /// </summary>
    private void Service()
    {
        if (player.playerState == ServePhase.Serve)
        {
            curTime += Time.deltaTime;
            // Time accumulates only in the serve phase, so a serve fires once per second spent in
            // it.
            if (curTime > 1f)
            {
				FireEvent(true);
                curTime = 0f;
            }
        }
        else if (player.playerState == ServePhase.Receive && (ball.ServiceProgress > 0.5f ))
        {
			// This fires on each frame the service stays past half its progress.
			FireEvent(true);
        }
    }
    
    /// <summary>
    /// Handle the action when playing
    /// </summary>
    private void Playing()
    {
        if (ball.IsShootable(player.transform.position, false))
        {
            // hasDecidedShot limits the rally decision to one per incoming ball; it is cleared only
            // when this player is not active.
            if (!ball.pointOver && !hasDecidedShot)
            {
                hasDecidedShot = true;
                // Reset for each decision, so the chance of a miss comes only from the current
                // human state.
                missChance = 0;
                
                if(humanController.hasFail)
                {
                    // When the human has failed, missChance 1 makes Random.value > 1 impossible,
                    // so the shot is always a miss.
                    missChance = 1f;
                }
                
                FireEvent(Random.value > missChance);
            }
        }
    }

    /// <summary>
    /// Fire the event simulation to the concerned player
    /// </summary>
    /// <param name="succed"></param>
    private void FireEvent(bool succed)
    {
        // A planned miss raises no Action event; IsMissPlanned reports it instead.
        _isMiss = !succed;

        if (!_isMiss)
		{
            // The score is drawn between 0 and 0.8, so an AI shot never gets full timing.
            m_timingScore = Random.Range(0f, 0.8f);
			ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("Action", CreateEventParameter(player, player.shootType));
		}
	}
    

    /// <summary>
    /// Tell if the shoot should be a strong one (not that if the AI want a simple one, it wont do a strong one)
    /// </summary>
    /// <returns></returns>
    internal override bool StrongShootActivated()
    {
        // The first call after ResetState is never strong, because the counter is still 0; every
        // call then counts up.
        _isStrongShoot = (player.movement.distanceCoef < iaData.distanceStrongShoot && playingStrongShootCount != 0);
        playingStrongShootCount++;
        if (!_isStrongShoot)
        {
            // Restarts the strength coefficient sequence after a normal shot.
            strongShootCoeffIndex = 0;
        }
        return _isStrongShoot;
    }

    internal override PlayerData GetPlayerData()
    {
        return ServiceLocator<GameRoot>.Instance.gameManager.GetGameMode<TennisGameMode>().gameplay.polarBearData;
    }

    internal override void SetAIData(MatchInfo a_data)
    {
        iaData = a_data.m_iaData;
        base.SetAIData(a_data);
    }

    internal override Vector3 FindTargetPosition(bool clampInsideCourt)
    {
        bool succesTargetPos = false;
        int tryCount = 0;
        Vector3 dirTarget;
        float angleTarget;
        Vector3 posTarget;
        Vector3 groundTarget;
        do
        {
            angleTarget = GenerateRandomAngle();
            dirTarget = new Vector3(Mathf.Cos(angleTarget), 0, Mathf.Sin(angleTarget));
            dirTarget = dirTarget.normalized;

            float distArea;
            // Strong shots aim at the minimum range, nearest the human player; other shots pick
            // any distance within the range.
            if(_isStrongShoot)
            {
                distArea = iaData.targetRangeMin;
            }
            else
            {
                distArea = Random.Range(iaData.targetRangeMin, iaData.targetRangeMax);
            }
            posTarget = humanController.transform.position + (dirTarget * distArea);
            groundTarget = GeometryUtil.WithHeight(GeometryUtil.Flatten(posTarget), ball.ballRadius);
            succesTargetPos = clampInsideCourt ? player.court.IsInServiceBox(groundTarget, player.courtSide) : player.court.IsInside(groundTarget);
            // The post-increment means the eleventh failure sees a count of 10 and falls back to
            // the base target, so at most 11 random tries are made.
            if (!succesTargetPos && tryCount++ >= 10)
            {
                return base.FindTargetPosition(clampInsideCourt);
            }
        } while (!succesTargetPos);
        return groundTarget;
    }

    private float GenerateRandomAngle()
    {
        Vector3 vectToBall = GeometryUtil.Flatten(ball.transform.position - player.opponent.transform.position);
        Vector3 opponentToSelf = new Vector3(player.transform.position.x - player.opponent.transform.position.x, 0, 0);

        // Vector3.Angle gives 0 to 180 degrees, so the side test below mirrors it into the 180 to
        // 360 range to keep the direction.
        float baseAngle = Vector3.Angle(vectToBall, opponentToSelf);

        if( (player.playOnDecal && player.opponent.transform.position.z > ball.transform.position.z) ||
           (!player.playOnDecal && player.opponent.transform.position.z < ball.transform.position.z)) 
        {
            baseAngle = 360 - baseAngle;
        }

        // Example: a base of 30 and a draw of 100 give 130. The coin flip may turn this into 310,
        // and the loop then wraps the result into 0 to 360.
        float finalAngle = Random.Range(90 - wrongShootRate / 2, 90 + wrongShootRate / 2) + baseAngle;
        if (Random.value > 0.5f) {
            finalAngle += 180;
        }
        while (finalAngle >= 360 || finalAngle < 0) {
            if (finalAngle >= 360)
                finalAngle -= 360;
            else if (finalAngle < 0) 
            {
                finalAngle += 360;
            }
        }

        return Mathf.Deg2Rad * finalAngle;
    }

    private Vector3 GetPositionFar()
    {
        Vector3 farPosition = Vector3.zero;
        farPosition.x = Mathf.Lerp(player.court.botCenter.x, player.court.topLeft.x, Random.Range(0.75f, 1f));
        farPosition.z = Mathf.Lerp(player.court.topLeft.z, player.court.topRight.z, Random.Range(0, 0.2f));

        if (player.transform.position.z > 0f && farPosition.z > 0f || player.transform.position.z < 0f && farPosition.z < 0f)
            farPosition.z *= -1;
        else
        {
            if (player.transform.position.z == 0)
            {
                if (Random.value > 0.5f)
                {
                    farPosition.z *= -1;
                }
            }
        }
        return farPosition;
    }

    private Vector2 PlannedReceptionPosition()
    {
        float angle = Random.Range(0, Mathf.PI * 2);
        float cos = Mathf.Cos(angle);
        float sin = Mathf.Sin(angle);
        float ratio = Random.value;
        return GeometryUtil.ToGroundPlane(m_humanPlayer.transform.position) + new Vector2(cos * iaData.targetRangeMax * ratio, sin * iaData.targetRangeMax * ratio);
    }

    internal override void ResetState ()
    {
        // Resetting the count makes the next StrongShootActivated call a normal shot again.
        playingStrongShootCount = 0;
        strongShootCoeffIndex = 0;
        base.ResetState ();
    }

    // Attributes
    internal override bool IsMissPlanned
    {
        get
        {
            return _isMiss;
        }
    }
    
    internal override bool IsStrongShot
    {
        get
        {
            return _isStrongShoot;
        }
    }
    
    internal override float NextStrongShootCoeff
    {
        get 
        {
            // The index is held at the last entry. With three coefficients, successive reads give
            // the first, second and third, then the third again.
            float coeff = iaData.strongShootCoeff[Mathf.Clamp(strongShootCoeffIndex, 0, iaData.strongShootCoeff.Count - 1)];
            strongShootCoeffIndex++;
            return coeff;
        }
    }

    internal override float ComputeStrength()
    {
        return m_timingScore;
    }
}
