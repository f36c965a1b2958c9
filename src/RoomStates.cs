using Game;

/// <summary>
/// Base of the phone's states in the TV's room: they show the player's colour, and losing the
/// network drops back to the no-network state.
/// </summary>
internal abstract class ADeviceRoomState : BKMenuState
{
    protected MenuDeviceGameMode _typedGameMode;
    protected PlayerColorCloak _playerColorCloak;

    internal override void OnEnter()
    {
        _typedGameMode = _gameMode as MenuDeviceGameMode;
        _playerColorCloak = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("PlayerColorCloak") as PlayerColorCloak;
        base.OnEnter();
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.OnNetworkStatusChange += OnNetworkStatusChanged;
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.OnNetworkStatusChange -= OnNetworkStatusChanged;
    }

    private void OnNetworkStatusChanged(bool a_isConnected)
    {
        if (!a_isConnected)
        {
            ChangeState(0);
        }
    }
}

/// <summary>
/// The TV's room, opened when entered: the phones join it, and once the match has its phones and
/// they are all ready, the TV goes on to their match.
/// </summary>
internal class TvRoomState : MenuPanelState
{
    internal override void OnEnter()
    {
        base.OnEnter();
        ServiceLocator<GameRoot>.Instance.NetworkManager.Host();
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnStartGame += OnStartGame;
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnStartGame -= OnStartGame;
    }

    private void OnStartGame()
    {
        _gameMode.ExitState.GameModeName = "TennisMultiGameMode";
        ChangeState(_gameMode.ExitState.StateId);
    }
}
