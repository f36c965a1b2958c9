using UnityEngine;
using Game;

/// <summary>
/// Base of the states of a match.
/// </summary>
public abstract class AInstantTennisState : BKMenuState
{
    internal TennisGameMode tennisMode;

    internal virtual bool AllowsRally { get { return false; } }

    internal override void OnEnter()
    {
        tennisMode = _gameMode as TennisGameMode;
        base.OnEnter();
    }

    /// <summary>
    /// Called with each event of the match that the state handles.
    /// </summary>
    internal virtual void HandleEvent(BKEventParameter a_args)
    {
    }
}

/// <summary>
/// The players are shown while the camera flies over the court; the end of its clip sends Next.
/// </summary>
internal class TennisIntroState : AInstantTennisState
{
    internal override int StateId { get { return 5; } }

    internal override void OnEnter()
    {
        base.OnEnter();
        TennisIntroPanel view = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("TennisIntroPanel") as TennisIntroPanel;
        view.playerLeftWidget.SetPlayerView(tennisMode.player.model.name, tennisMode.player.model.color, tennisMode.player.model.spriteFaceName);
        view.playerRightWdiget.SetPlayerView(tennisMode.opponent.model.name, tennisMode.opponent.model.color, tennisMode.opponent.model.spriteFaceName);
        foreach (UITweener tweener in view.tweeners)
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
        tennisMode.introCamera.gameObject.SetActive(true);
    }

    internal override void OnLeave()
    {
        base.OnLeave();
        tennisMode.introCamera.gameObject.SetActive(false);
        ServiceLocator<GameRoot>.Instance.uiManager.DeactivatePanel("TennisIntroPanel");
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.Next, OnIntroFinished);
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.Next, OnIntroFinished);
    }

    private void OnIntroFinished(BKEventParameter a_args)
    {
        ChangeState(OutState.StateId);
    }
}

/// <summary>
/// The serve: the server holds the ball, its swings toss and strike it; the struck ball is
/// played out in the rally.
/// </summary>
internal abstract class ATennisServiceState : AInstantTennisState
{
    /// <summary>
    /// Whether the player on the left serves.
    /// </summary>
    protected bool mIsLeftPlayerServing;

    protected Ball serviceBall;
    protected Player server;

    internal override int StateId { get { return 1; } }

    internal override void OnEnter()
    {
        base.OnEnter();
        serviceBall = tennisMode.ball;
        bool firstServerServes = (tennisMode.lastServicePlayerIndex & 0x1) == 0;
        server = firstServerServes == tennisMode.firstServerIsPlayer ? tennisMode.player : tennisMode.opponent;
        mIsLeftPlayerServing = server == tennisMode.player;
        tennisMode.PlaceForService(server);
    }

    internal override int GetNextState()
    {
        // A toss that was not struck lands back in the server's hand.
        if (serviceBall.serviceLanded)
        {
            serviceBall.serviceLanded = false;
            server.PreparingServe();
        }
        ServiceGoStep();
        if (!serviceBall.ready)
        {
            return OutState.StateId;
        }
        return base.GetNextState();
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("Action", OnAction);
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("Action", OnAction);
    }

    /// <summary>
    /// Called every frame of the serve.
    /// </summary>
    protected virtual void ServiceGoStep()
    {
    }

    /// <summary>
    /// The server swung.
    /// </summary>
    protected virtual void ServiceAction()
    {
        server.ActionPerformed();
    }

    private void OnAction(BKEventParameter a_args)
    {
        if (a_args.parameter as Player == server)
        {
            ServiceAction();
            HandleEvent(a_args);
        }
    }
}

/// <summary>
/// The serve of a match against the computer, its panel showing who serves.
/// </summary>
internal class SoloServiceState : ATennisServiceState
{
    internal override void OnEnter()
    {
        base.OnEnter();
        SoloServicePanel view = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("SoloServicePanel") as SoloServicePanel;
        TweenPosition tween = mIsLeftPlayerServing ? view.leftTween : view.rightTween;
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    internal override void OnLeave()
    {
        base.OnLeave();
        ServiceLocator<GameRoot>.Instance.uiManager.DeactivatePanel("SoloServicePanel");
    }
}

/// <summary>
/// The end of the match: the winner, then play again or back to the menus.
/// </summary>
internal class ATennisResultState : AInstantTennisState
{
    protected bool mIsLeftPlayerWinning;
    protected Player leftPlayer;
    protected Player rightPlayer;

    internal override int StateId { get { return 4; } }

    protected virtual string PanelName
    {
        get { return "ResultPanel"; }
    }

    internal override void OnEnter()
    {
        base.OnEnter();
        leftPlayer = tennisMode.player;
        rightPlayer = tennisMode.opponent;
        mIsLeftPlayerWinning = GameScore.GamesWon(tennisMode.gameScore.huPlayer) > GameScore.GamesWon(tennisMode.gameScore.huOpponent);
        (ServiceLocator<GameRoot>.Instance.uiManager.GetPanel(PanelName) as AResultPanel).SetResult(GetResultText());
        tennisMode.TriggerBackgroundMusic("Result");
    }

    internal override void OnLeave()
    {
        base.OnLeave();
        ServiceLocator<GameRoot>.Instance.uiManager.DeactivatePanel(PanelName);
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.PlayAgain, OnPlayAgain);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.BackToMenu, OnBackToMenu);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.Ready, OnReady);
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.PlayAgain, OnPlayAgain);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.BackToMenu, OnBackToMenu);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.Ready, OnReady);
    }

    /// <summary>
    /// A new match from the countdown.
    /// </summary>
    protected virtual void OnPlayAgain(BKEventParameter a_args)
    {
        tennisMode.ResetScore();
        ChangeState(0);
    }

    protected virtual void OnBackToMenu(BKEventParameter a_args)
    {
        _gameMode.ExitState.GameModeName = "InstantTennisMenuGameMode";
        ChangeState(_gameMode.ExitState.StateId);
    }

    protected virtual void OnReady(BKEventParameter a_args)
    {
    }

    protected virtual string GetResultText()
    {
        Player winner = mIsLeftPlayerWinning ? leftPlayer : rightPlayer;
        return string.Format(Localization.Get("GAME_PLAYER_WIN"), winner.model.name);
    }
}
