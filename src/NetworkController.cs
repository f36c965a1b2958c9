/*
 * Turns movement events from players' phones into shots, for the player whose session id matches
 * this one. Service, backhand and forehand events fire an Action of the matching side through
 * DidShoot, which drops shots under 0.1 s apart and clears the stored-strength flag after each
 * fired shot. A Shot event fires nothing; it only stores a timing score from the reported
 * sensitivity, and ComputeStrength falls back to a random score when none is stored.
 */
using UnityEngine;
using Game;

internal class NetworkController : AHumanController
{
    protected float shotTimer = 0f;
    protected bool isPointActive = false;
    protected bool isStrengthSet = false;
    private ServeSide m_swingType;

    protected int PlayerIndex { get { return player.playerIndex; } }
    protected bool IsStrengthMax { get { return m_timingScore == 1f; } }
    protected int MatchPlayerId
    {
        get
        {
            return ServiceLocator<GameRoot>.Instance.gameManager.session.GetPlayer(player.playerIndex).playerId;
        }
    }


    internal override void Awake()
    {
        ServiceLocator<GameRoot>.Instance.MovementController.OnMovement += OnPlayerAction;
        base.Awake();
    }

    private void OnDestroy()
    {
        ServiceLocator<GameRoot>.Instance.MovementController.OnMovement -= OnPlayerAction;
    }

    internal override void Update()
    {
        shotTimer += Time.deltaTime;

        base.Update();
    }

    private void DidShoot()
    {
        if (shotTimer > 0.1f)
        {
            ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("Action", CreateEventParameter(player, m_swingType));
            isStrengthSet = false;
            shotTimer = 0f;
        }
    }

    internal void OnPlayerAction(int id, InputEventType shootType, MovementData shootDatas)
    {
        // Events from other players' phones are ignored; the id is looked up from the session on
        // each call.
        if (id == MatchPlayerId)
        {
            if (shootType == InputEventType.Service)
            {
                m_swingType = ServeSide.STRAIGHT;
                DidShoot();
            }
            else if (shootType == InputEventType.Backhand)
            {
                m_swingType = ServeSide.BACKHAND;
                DidShoot();
            }
            else if (shootType == InputEventType.Forehand)
            {
                m_swingType = ServeSide.FOREHAND;
                DidShoot();
            }
            else if (shootType == InputEventType.Shot)
            {
                isStrengthSet = true;
                // A sensitivity of 0 gives 0.1, 1 gives 0.8, and 0.5 gives 0.45.
                m_timingScore = Mathf.Lerp(0.1f, 0.8f, shootDatas.Sensitivity);
            }
        }
    }

    /// <summary>
    /// The player goes by the name of its phone's player.
    /// </summary>
    internal override PlayerData GetPlayerData()
    {
        PlayerData data = base.GetPlayerData();
        data.name = ServiceLocator<GameRoot>.Instance.gameManager.session.GetPlayer(player.playerIndex).name;
        return data;
    }

    internal override float ComputeStrength()
    {
        float randomTimingScore;

        // Random score for shots where timing was not evaluated
        if (isStrengthSet)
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
            // Example: a score of 0.3 becomes 0.6 on a strong shot.
            return Mathf.Clamp(randomTimingScore, 0.6f, 1f);
        }
        return randomTimingScore;
    }
    
    internal override bool IsAutomatic
    {
        get
        {
            return true;
        }
    }
}
