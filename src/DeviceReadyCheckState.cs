/*
 * Device-room state that fetches and initialises the ready-check panel on each entry, then waits
 * for the "ReadyPressed" input. A press marks the panel as clicked and moves on to state 8. The
 * GetNextState and OnLeave overrides only defer to the base class.
 */
using Game;

class DeviceReadyCheckState : ADeviceRoomState
{
    protected DeviceReadyCheckPanel readyCheckPanel;
    
    internal override int StateId { get { return 4; } }
    
    internal override void OnEnter()
    {
        base.OnEnter();
        readyCheckPanel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("DeviceReadyCheckPanel") as DeviceReadyCheckPanel;
        readyCheckPanel.Init();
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
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("ReadyPressed", OnReadyPressed);
    }
    
    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("ReadyPressed", OnReadyPressed);
    }
    
    internal void OnReadyPressed(BKEventParameter a_args)
    {
        readyCheckPanel.SetClicked();
        ChangeState(8);
    }
}
