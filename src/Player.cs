using UnityEngine;
using Game;

/// <summary>
/// One side of the match: where it plays and aims, its part in the point, and its swing.
/// </summary>
internal class Player : MonoBehaviour
{
    private const float TossHeight = 4f;
    private const float StepInterval = 0.35f;

    internal Ball ball;
    internal Player opponent;
    internal AController controller;
    internal Character character;
    internal PlayerData model;

    /// <summary>
    /// The half this player aims at, and where it waits.
    /// </summary>
    internal CourtArea court;

    /// <summary>
    /// This player's own half.
    /// </summary>
    internal CourtArea courtArea;

    internal TargetPlanner movement;
    internal TrajectoryTracker ballHandler;
    internal CharacterState characterState = new CharacterState();
    internal CharacterAnimation animHandler;

    internal int playerIndex;
    internal bool isOpponentSide;
    internal bool playOnDecal;

    /// <summary>
    /// Whether this player plays the ball next.
    /// </summary>
    internal bool isHumanAndActive;

    internal ServePhase playerState;
    internal ServePhase serviceType;
    internal ServeSide shootType = ServeSide.FOREHAND;
    internal ServeSide serveSide;
    internal ServeSide opponentServingSide;
    internal ServeSide courtSide;
    internal int swingCounter;
    internal int bouncedCount;

    private bool m_returnsAfterBounce;
    private float m_sinceStep;

    internal Transform leftHand
    {
        get { return character.leftHand; }
    }

    private float Side
    {
        get { return isOpponentSide ? 1f : -1f; }
    }

    private void Update()
    {
        // The racket hand is on the player's right: -z for the far player, +z for the near one.
        shootType = (ball.transform.position.z - transform.position.z) * -Side > 0 ? ServeSide.FOREHAND : ServeSide.BACKHAND;

        // A serve is returned only once it has bounced in.
        if (m_returnsAfterBounce && ball.ReboundCount > 0)
        {
            m_returnsAfterBounce = false;
            isHumanAndActive = !ball.faultRaised;
        }
    }

    /// <summary>
    /// The server holds the ball; its right hand swings the serve.
    /// </summary>
    internal void PreparingServe()
    {
        serviceType = ServePhase.Right;
        ball.AttachToPlayer(this);
    }

    /// <summary>
    /// The serve is struck while the toss is in the air.
    /// </summary>
    internal void ActionPerformedLeft()
    {
        if (ball.serviceInFlight)
        {
            ActionPerformed();
        }
    }

    /// <summary>
    /// The server's swing tosses the ball, and its next one strikes it; in a rally the player
    /// whose turn it is hits the ball within reach.
    /// </summary>
    internal void ActionPerformed(ServeSide a_side = ServeSide.STRAIGHT)
    {
        if (playerState == ServePhase.Serve && ball.holder == this && ball.ready)
        {
            if (ball.serviceInFlight)
            {
                DoShoot();
            }
            else
            {
                ball.PrepareService(TossHeight, transform);
            }
        }
        else if (isHumanAndActive && !m_returnsAfterBounce && !ball.ready && !ball.pointOver && ball.IsShootable(transform.position, false))
        {
            DoShoot();
        }
        else if (controller is AHumanController)
        {
            ServiceLocator<GameRoot>.Instance.InputManager.TriggerEvent("Missed", new BKEventParameter { parameter = this, Value = "Miss" });
        }
    }

    /// <summary>
    /// Sends the ball to the controller's target; the opponent plays next, after the bounce for a
    /// serve.
    /// </summary>
    internal void DoShoot()
    {
        bool isService = playerState == ServePhase.Serve;
        controller.m_isStrongShoot = controller.StrongShootActivated();
        characterState.isPowerfulService = controller.m_isStrongShoot;
        Vector3 target = controller.FindTargetPosition(isService);

        character.SetShootColor(model.color);
        if (characterState.isPowerfulService)
        {
            character.EnableEmission();
        }
        else
        {
            character.DisableEmission();
        }
        ServiceLocator<GameRoot>.Instance.audio.PlaySfx("SFX_Shoot", gameObject);

        ball.transform.parent = null;
        ball.ready = false;
        ball.ApplyShot(this, ball.transform.position, target);

        isHumanAndActive = false;
        opponent.isHumanAndActive = true;
        opponent.m_returnsAfterBounce = isService;
        playerState = ServePhase.Anticipates;
        opponent.playerState = ServePhase.Anticipates;
    }

    /// <summary>
    /// Runs to where the ball will be, or back to the waiting place.
    /// </summary>
    internal void FollowBall()
    {
        movement.Step(Time.deltaTime);
        m_sinceStep += Time.deltaTime;
        if (m_sinceStep > StepInterval)
        {
            m_sinceStep = 0;
            character.OnStep();
        }
    }
}

/// <summary>
/// The state of the player's character in the shot.
/// </summary>
internal class CharacterState
{
    internal bool isPowerfulService;
    internal bool isRedirecting;

    /// <summary>
    /// Whether the ball is slowed down because this player can return it.
    /// </summary>
    internal bool isSlowed;

    internal void SlownessInHand()
    {
        isSlowed = true;
    }

    internal void SlownessOutHand()
    {
        isSlowed = false;
    }

    internal float GetRedirectDepth(Vector3 a_target)
    {
        return a_target.z;
    }
}

/// <summary>
/// Sets the character's animator parameters.
/// </summary>
internal class CharacterAnimation
{
    private Player m_player;
    private Animator m_animator;

    internal CharacterAnimation(Player a_player, Animator a_animator)
    {
        m_player = a_player;
        m_animator = a_animator;
    }

    internal void ResetAnimations()
    {
        m_animator.SetTrigger("Reset");
    }

    internal void ResetTransitions()
    {
        m_animator.SetBool("Run", false);
    }

    internal void TransitionParameterUpdate()
    {
        m_animator.SetBool("Run", m_player.movement.isPlannerActive);
    }

    /// <summary>
    /// On the ball's first bounce, the player who did not shoot gets ready to play it.
    /// </summary>
    internal void AnimWhenServe(Player a_shooter, bool a_isInside)
    {
        m_animator.SetBool("Ready", a_shooter != m_player && a_isInside);
    }
}
