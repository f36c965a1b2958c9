using UnityEngine;
using Game;

/// <summary>
/// What decides a player's swings and aims them: the computer, or a human's input.
/// </summary>
internal abstract class AController : MonoBehaviour
{
    public BallTarget marker;

    internal Player player;
    internal Ball ball;
    internal TennisGameMode m_topLevelManager;
    internal float m_timingScore;
    internal bool m_isStrongShoot;

    internal virtual void Awake()
    {
        player = GetComponent<Player>();
        m_topLevelManager = ServiceLocator<GameRoot>.Instance.gameManager.GetGameMode<TennisGameMode>();
        ball = m_topLevelManager.ball;
    }

    internal virtual bool IsAutomatic
    {
        get { return true; }
    }

    internal virtual bool IsMissPlanned
    {
        get { return false; }
    }

    internal virtual bool IsStrongShot
    {
        get { return m_isStrongShoot; }
    }

    internal virtual float NextStrongShootCoeff
    {
        get { return 1f; }
    }

    /// <summary>
    /// The "Action" event of this player's swing with that stroke.
    /// </summary>
    protected BKEventParameter CreateEventParameter(Player a_player, ServeSide a_side)
    {
        return new BKEventParameter { parameter = a_player, extraParameter = (int)a_side };
    }

    internal virtual float ComputeStrength()
    {
        return m_timingScore;
    }

    internal virtual bool StrongShootActivated()
    {
        return ball.IsShotArmed;
    }

    /// <summary>
    /// How deep the shot goes: up to the service line for a serve, else up to the baseline, with
    /// the strength.
    /// </summary>
    protected virtual float ComputeXAxis(bool isService)
    {
        Vector3 deepest = isService ? player.court.midCenter : player.court.topLeft;
        return Mathf.Lerp(player.court.botCenter.x, deepest.x, ComputeStrength());
    }

    /// <summary>
    /// Across the court: a serve goes to the middle of its box, other shots anywhere between
    /// the lines.
    /// </summary>
    protected virtual float ZAxisValue(out float a_value)
    {
        if (player.playerState == ServePhase.Serve)
        {
            a_value = (player.courtSide == ServeSide.Left ? -CourtArea.HalfWidth : CourtArea.HalfWidth) / 2f;
        }
        else
        {
            a_value = Mathf.Lerp(player.court.topLeft.z, player.court.topRight.z, Random.value);
        }
        return a_value;
    }

    internal virtual float GetSwipeZ()
    {
        float z;
        return ZAxisValue(out z);
    }

    internal virtual Vector3 FindTargetPosition(bool a_isService)
    {
        float z;
        return new Vector3(ComputeXAxis(a_isService), ball.ballRadius, ZAxisValue(out z));
    }

    internal virtual PlayerData GetPlayerData()
    {
        CharacterData character = ServiceLocator<GameRoot>.Instance.GameDataManager.GetCachedCharacterData();
        return new PlayerData { name = character.characterName, spriteFaceName = character.spriteFaceName };
    }

    internal virtual void SetAIData(MatchInfo a_data)
    {
    }

    /// <summary>
    /// Forgets the last point's swing.
    /// </summary>
    internal virtual void ResetState()
    {
        m_timingScore = 0;
        m_isStrongShoot = false;
    }

    internal virtual void UnsubscribeGameEvents()
    {
    }
}

/// <summary>
/// A controller fed by a human: it follows the ball coming into and leaving its reach.
/// </summary>
internal abstract class AHumanController : AController
{
    /// <summary>
    /// Whether the human has failed the exercise, which makes the computer miss.
    /// </summary>
    internal bool hasFail;

    private bool m_isInShootRange;

    protected virtual void Start()
    {
    }

    internal virtual void Update()
    {
        bool isInShootRange = player.isHumanAndActive && !ball.ready && ball.IsShootable(player.transform.position, false);
        if (isInShootRange && !m_isInShootRange)
        {
            OnEnterShootRange();
        }
        else if (!isInShootRange && m_isInShootRange)
        {
            OnExitShootRange();
        }
        m_isInShootRange = isInShootRange;
        UpdateMarker();
    }

    protected virtual void OnEnterShootRange()
    {
    }

    protected virtual void OnExitShootRange()
    {
    }

    protected virtual void UpdateMarker()
    {
    }
}
