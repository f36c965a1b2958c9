using UnityEngine;
using Game;

/// <summary>
/// Base of every state of a game mode. The mode enters it, asks it each frame for the id of the
/// next state, and leaves it when that id is another state's.
/// </summary>
public abstract class BKMenuState : MonoBehaviour
{
    internal BKMenuGameMode _gameMode;
    internal float _timeElapsedSinceEnter;
    internal int m_outStateId;
    internal int m_pendingStateId = -1;

    internal abstract int StateId { get; }

    internal virtual bool IsConnected { get { return true; } }

    internal virtual bool IsPersistent { get { return true; } }

    /// <summary>
    /// The state this one goes on to.
    /// </summary>
    internal BKMenuState OutState
    {
        get { return _gameMode.FindState(m_outStateId); }
    }

    internal virtual void OnEnter()
    {
        RegisterForEvents();
    }

    internal virtual void OnPostEnter()
    {
    }

    internal virtual void OnLeave()
    {
        UnregisterForEvents();
    }

    /// <summary>
    /// The id asked for by ChangeState, else this state's own id.
    /// </summary>
    internal virtual int GetNextState()
    {
        return m_pendingStateId != -1 ? m_pendingStateId : StateId;
    }

    /// <summary>
    /// Records the state to go to; the mode goes there on its next Update.
    /// </summary>
    internal void ChangeState(int a_stateId)
    {
        m_pendingStateId = a_stateId;
    }

    protected virtual void RegisterForEvents()
    {
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.Continue, OnContinue);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.Back, OnBackPressed);
    }

    protected virtual void UnregisterForEvents()
    {
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.Continue, OnContinue);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.Back, OnBackPressed);
    }

    protected virtual void OnContinue(BKEventParameter a_args)
    {
        ChangeState(OutState.StateId);
    }

    protected virtual void OnBackPressed(BKEventParameter a_args)
    {
    }
}

/// <summary>
/// Leaves the game mode for the one named in GameModeName.
/// </summary>
internal class ExitState : BKMenuState
{
    internal string GameModeName;

    internal override int StateId { get { return 2011; } }

    internal override void OnEnter()
    {
        base.OnEnter();
        ServiceLocator<GameRoot>.Instance.gameManager.SwitchMode(GameModeName);
    }
}
