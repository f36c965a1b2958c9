using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A game mode: a set of states, each going on to the state whose id it returns.
/// </summary>
public abstract class BKMenuGameMode : MonoBehaviour
{
    private List<BKMenuState> m_states = new List<BKMenuState>();
    private BKMenuState m_currentState;

    internal ExitState ExitState;

    internal abstract int ModeId { get; }

    protected virtual void Awake()
    {
        ExitState = AddState<ExitState>(-1);
    }

    internal T AddState<T>(int a_outStateId) where T : BKMenuState
    {
        T state = gameObject.AddComponent<T>();
        state._gameMode = this;
        state.m_outStateId = a_outStateId;
        m_states.Add(state);
        return state;
    }

    /// <summary>
    /// The state with that id. Two states of a mode may share an id: the first one after the
    /// current state wins.
    /// </summary>
    internal BKMenuState FindState(int a_stateId)
    {
        int start = m_states.IndexOf(m_currentState) + 1;
        for (int i = 0; i < m_states.Count; i++)
        {
            BKMenuState state = m_states[(start + i) % m_states.Count];
            if (state.StateId == a_stateId)
            {
                return state;
            }
        }
        return null;
    }

    internal BKMenuState GetCurrentState()
    {
        return m_currentState;
    }

    /// <summary>
    /// Enters the first state added after the exit state.
    /// </summary>
    internal virtual void OnEnterMode()
    {
        EnterState(m_states[1]);
    }

    internal virtual void OnExitMode()
    {
        BKMenuState state = m_currentState;
        m_currentState = null;
        if (state != null)
        {
            state.OnLeave();
        }
    }

    protected virtual void Update()
    {
        if (m_currentState == null)
        {
            return;
        }
        m_currentState._timeElapsedSinceEnter += Time.deltaTime;
        int nextStateId = m_currentState.GetNextState();
        if (nextStateId != m_currentState.StateId)
        {
            BKMenuState nextState = FindState(nextStateId);
            m_currentState.OnLeave();
            EnterState(nextState);
        }
    }

    private void EnterState(BKMenuState a_state)
    {
        Debug.Log(GetType().Name + ": " + a_state.GetType().Name + " (" + a_state.StateId + ")");
        m_currentState = a_state;
        a_state.m_pendingStateId = -1;
        a_state._timeElapsedSinceEnter = 0;
        a_state.OnEnter();
        if (m_currentState == a_state)
        {
            a_state.OnPostEnter();
        }
    }
}
