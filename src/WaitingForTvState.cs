/*
 * Device-room state that shows "Waiting for TV." and moves to state 6 when the room raises
 * OnRestartGame, the same event DeviceResultState waits for after play-again.
 */
using Game;

class WaitingForTvState : ADeviceRoomState
{
    protected DeviceInstructionPanel tvInstructionPanel;
    
    internal override int StateId { get { return 5; } }
    
    internal override void OnEnter()
    {
        base.OnEnter();
        tvInstructionPanel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("DeviceWaitPanel") as DeviceInstructionPanel;
        tvInstructionPanel.SetMessage("Waiting for TV.");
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
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnRestartGame += OnTvReady;
    }
    
    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnRestartGame -= OnTvReady;
    }
    
    internal void OnTvReady()
    {
        ChangeState(6);
    }
}
