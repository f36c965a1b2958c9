/*
 * Searches the network for the TV server and joins its tennis room. A search starts on entry and
 * is re-sent from GetNextState, which adds Time.deltaTime to a timer, so repeats happen only while
 * GetNextState keeps being called. When the connection succeeds the room is joined with the TV's
 * id, and when the join succeeds the returned index is stored on the game mode and the state moves
 * to OutState. A lost network leads to state 0, and the search is stopped on leave.
 */
using UnityEngine;
using Game;

class DeviceSearchRoomState : BKMenuState
{
    protected MenuDeviceGameMode deviceGameMode;
    
    protected float searchElapsed;
    protected float searchInterval = 5;  // How frequent to send search request.
    
    internal override int StateId { get { return 2; } }
    
    internal override void OnEnter()
    {
        base.OnEnter();
        deviceGameMode = _gameMode as MenuDeviceGameMode;

        searchElapsed = 0;
        ServiceLocator<GameRoot>.Instance.NetworkManager.BypassProxy = true;
        ServiceLocator<GameRoot>.Instance.NetworkManager.SearchForServer();
    }
    
    internal override int GetNextState()
    {
        searchElapsed += Time.deltaTime;
        
        if (searchElapsed >= searchInterval)
        {
            // The modulo keeps the overshoot: with an interval of 5 and 5.3 elapsed, the timer
            // restarts at 0.3, so resends stay 5 seconds apart.
            searchElapsed %= searchInterval;
            ServiceLocator<GameRoot>.Instance.NetworkManager.SearchForServer();
        }

        int nextState = base.GetNextState();

        // For the first second after entry the base's choice is overridden to stay here; at 0.8 s,
        // for example, any other state the base returns is discarded.
        if (_timeElapsedSinceEnter <= 1)
        {
            nextState = StateId;
        }

        return nextState;
    }
    
    internal override void OnLeave()
    {
        base.OnLeave();
        ServiceLocator<GameRoot>.Instance.NetworkManager.StopSearch();
    }
    
    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.OnNetworkStatusChange += OnNetworkStatusChanged;
        ServiceLocator<GameRoot>.Instance.NetworkManager.OnConnectionSuccess += OnConnectionSuccess;
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnJoinSuccess += OnJoinSuccess;
    }
    
    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.OnNetworkStatusChange -= OnNetworkStatusChanged;
        ServiceLocator<GameRoot>.Instance.NetworkManager.OnConnectionSuccess -= OnConnectionSuccess;
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnJoinSuccess -= OnJoinSuccess;
    }
    
    protected void OnNetworkStatusChanged(bool a_isConnected)
    {
        if (!a_isConnected)
        {
            ChangeState(0);
        }
    }

    protected void OnConnectionSuccess(int a_clientId)
    {
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.Join(NetworkManager.TvId);
    }
    
    protected void OnJoinSuccess(int a_charIndex)
    {
        // Stored on the game mode before leaving so later room states can read this player's
        // index.
        deviceGameMode.MyIndex = a_charIndex;
        ChangeState(OutState.StateId);
    }
}
