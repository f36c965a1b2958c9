/*
 * Runs the rally: on entry it turns on the ball's rebound flag and trail, fetches the gameplay and
 * score panels and resets both players' animations. Each frame both players follow the ball before
 * the base picks the next state. Input events report misses, swings, faults, points and first
 * rebounds. On leave the state clears the fault arrow, bounce counts and ball effects and pushes
 * the game score to the score panel.
 */
using Game;
using UnityEngine;

internal class TennisPlayState : AInstantTennisState
{
    public GameObject faultArrow;
    
    private MotionGameplayPanel mView;
    private ScorePanel _scoreView;

    protected Player firstPlayer;
    protected Player player;
    protected Player opponent;
    protected Ball ball;

    private float _timer = 0;
    private float mAnimPeriod, mAnimAmplitude;
    private float initialPlayerPlayYPosition;
    private float initialOpponentPlayYPosition;
    private float initialOpponentPlayXScaleFactor;
    private float initialPlayerPlayXScaleFactor;
    private float initialPlayerPlayXPosition;
    private float initialOpponentPlayXPosition;

    private bool _hasEverServed;

    internal override bool AllowsRally { get { return true; } }

    internal override int StateId { get { return 2; } }
    
    internal override void OnEnter()
    {
        base.OnEnter();

        ball = tennisMode.ball;
        // The rebound flag and trail are active only during play and are turned off again in
        // OnLeave.
        ball.reboundFlag = true;

        player = tennisMode.player;
        opponent = tennisMode.opponent;

        ball.trailRenderer.gameObject.SetActive(true);

        mView = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("TennisGameplayPanel") as MotionGameplayPanel;
        _scoreView = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("ScorePanel") as ScorePanel;
        _scoreView.velocityGroup.PlayReverse();

        ResetAnims();

        tennisMode.TriggerBackgroundMusic("SinglePlay");
    }

    internal override int GetNextState()
    {
        MovePlayers();
        return base.GetNextState();
    }

    internal override void OnLeave()
    {
        base.OnLeave();

        tennisMode.player.animHandler.ResetAnimations();
        faultArrow.SetActive(false);

        // Bounce counts start again from zero for the next point.
        player.bouncedCount = 0;
        opponent.bouncedCount = 0;

        ball.trailRenderer.gameObject.SetActive(false);
        ball.reboundFlag = false;
        // Within this state the score panel is updated only here, when the rally ends.
        _scoreView.SetScore(tennisMode.gameScore.huPlayer, tennisMode.gameScore.huOpponent);
    }
    
    private void MovePlayers()
    {
        player.FollowBall();
        opponent.FollowBall();
    }

    private void ResetAnims()
    {
        // Transitions are reset on both players before their parameters are updated.
        tennisMode.player.animHandler.ResetTransitions();
        tennisMode.opponent.animHandler.ResetTransitions();

        tennisMode.player.animHandler.TransitionParameterUpdate();
        tennisMode.opponent.animHandler.TransitionParameterUpdate();
    }

    protected override void RegisterForEvents()
    {
        // Each listener added here has a matching removal in UnregisterForEvents; a new event
        // needs both, or its handler stays registered.
        base.RegisterForEvents();

        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("Missed", HandleMissed);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("Action", HandleAction);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("BallFault", HandleBallFault);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("Point", HandlePoint);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("TooFar", HandleTooFar);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("BallFirstRebound", HandleBallFirstRebound);
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();

        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("Missed", HandleMissed);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("Action", HandleAction);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("BallFault", HandleBallFault);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("Point", HandlePoint);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("TooFar", HandleTooFar);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("BallFirstRebound", HandleBallFirstRebound);
    }

    internal void HandleMissed(BKEventParameter a_args)
    {
        // The event's Value string goes straight to the panel's effect trigger.
        mView.TriggerFX(a_args.Value);
    }

    internal virtual void HandlePoint(BKEventParameter a_args)
    {
        // Trigger arrows
        if (tennisMode.arrows != null)
        {
            foreach (TweenPosition arrow in tennisMode.arrows)
                arrow.Play(true);

            // The applause loop id is kept on the game mode so TennisDisplayScoreState can stop it
            // later; no applause plays when there are no arrows.
            tennisMode.cheeringSoundId = ServiceLocator<GameRoot>.Instance.audio.PlaySfx("SFX_Applaude", true, true, false);
        }
    }

    internal void HandleAction(BKEventParameter a_args)
    {
        Player battler = a_args.parameter as Player;
        // extraParameter must hold a boxed int, since the unboxing cast throws for any other type;
        // a parameter that is not a Player is ignored.
        ServeSide serveSide = (ServeSide)(int)a_args.extraParameter;

        if (battler != null)
        {
            battler.ActionPerformed(serveSide);
        }
    }

    internal virtual void HandleBallFault(BKEventParameter a_args)
    {
        // extraParameter must be a BallFaultInfo and parameter a Player, or the dereferences below
        // throw.
        BallFaultInfo fault = a_args.extraParameter as BallFaultInfo;
        Vector2 textPosition = new Vector2(0f, 0.5f);
        string text = string.Empty;

        faultArrow.transform.position = fault.position;
        faultArrow.SetActive(true);

        // An out fault is shown as out; any other type as a second bounce.
        if (fault.faultType == BallFaultType.OUT)
            text = "Out";
        else
            text = "2nd Bounce";

        // When the event's Player is this state's player, the text goes at x 0.25, otherwise at
        // 0.75.
        if ((a_args.parameter as Player).Equals(player))
            textPosition.x = 0.25f;
        else
            textPosition.x = 0.75f;

        ServiceLocator<GameRoot>.Instance.uiManager.floatingTextCanvas.uiFloatingTextManager.ShowText(text, textPosition);
    }

    internal void HandleTooFar(BKEventParameter a_args)
    {

    }

    internal void HandleBallFirstRebound(BKEventParameter a_args)
    {
        // Any message other than "0" means the ball bounced inside.
        bool isInside = !a_args.Value.Equals("0");
        // Both players' animation handlers react to the same bouncing player and inside flag.
        player.animHandler.AnimWhenServe(a_args.parameter as Player, isInside);
        opponent.animHandler.AnimWhenServe(a_args.parameter as Player, isInside);
    }
}
