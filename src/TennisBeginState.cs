/*
 * Shows a countdown on the begin panel and moves to the out state once the countdown has run out.
 */
using Game;
using UnityEngine;

internal class TennisBeginState : AInstantTennisState
{
    public int countdownDuration = 3;

    private BeginPanel _view;
    private float _timer;
    
    internal override int StateId { get { return 0; } }

    internal override void OnEnter ()
    {
        base.OnEnter();

        _timer = 0;
        _view = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("BeginPanel") as BeginPanel;
        _view.SetCountdown(countdownDuration);
    }

    internal override int GetNextState()
    {
        _timer += Time.deltaTime;
        // With 3 seconds, the panel reads 3 at 0.4s, 1 at 2.1s and 0 at exactly 3s; the state
        // leaves only once the timer passes 3.
        _view.SetCountdown(Mathf.CeilToInt(countdownDuration-_timer));
        if (_timer > countdownDuration)
        {
            return OutState.StateId;
        }

        return base.GetNextState();
    }

    internal override void OnLeave()
    {
        base.OnLeave();
    }
}
