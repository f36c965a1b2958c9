/*
 * Device-room state shown while the room gathers players. On entry it shows a waiting message and
 * colours the player by MyIndex, then either reports finished calibration to the TV or asks the
 * room to start a game, and clears the calibration flag afterwards. Room events decide the exit: a
 * ready check leads to state 4 and a game start to state 5.
 */
using Game;

class WaitingForPlayersState : ADeviceRoomState
{
    protected DeviceInstructionPanel _waitPanel;
    
    internal override int StateId { get { return 3; } }
    
    internal override void OnEnter()
    {
        base.OnEnter();

        _waitPanel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("DeviceWaitPanel") as DeviceInstructionPanel;
        _waitPanel.SetMessage("Waiting for other players.");

        _playerColorCloak.SetPlayerColor(_typedGameMode.MyIndex);

        // Coming back from calibration skips TryStartGame and only tells the TV that calibration
        // is finished.
        if (_typedGameMode.IsComingBackFromCalibration)
        {
            OnComeBackFromCalibration();
        }
        else
        {
            ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.TryStartGame();
        }

        _typedGameMode.IsComingBackFromCalibration = false;  // so it does not happen with next game.
    }

    internal override int GetNextState()
    {
        return base.GetNextState();
    }
    
    internal override void OnLeave()
    {
        base.OnLeave();
    }
    
    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnReadyCheck += OnReadyCheckReceived;
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnStartGame += OnStartGameReceived;
    }
    
    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnReadyCheck -= OnReadyCheckReceived;
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnStartGame -= OnStartGameReceived;
    }
    
    private void OnReadyCheckReceived()
    {
        ChangeState(4);
    }
    
    private void OnStartGameReceived()
    {
        ChangeState(5);
    }

    private void OnComeBackFromCalibration()
    {
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.FinishCalibration(NetworkManager.TvId);
    }
}
