/*
 * Shows the result screen on the controller after a match and relays the player's choice to the
 * TV. Play-again input is sent to the TV as a menu click and the panel is shown with true, but the
 * state moves to state 6 only when the room raises OnRestartGame. Back input only sends a
 * BackToMenu click to the TV, while "GoBackToRoom" switches straight to state 3.
 */
using Game;

class DeviceResultState : ADeviceRoomState
{
    protected DeviceResultPanel resultPanel;

    internal override int StateId { get { return 7; } }

    internal override void OnEnter()
    {
        base.OnEnter();

        resultPanel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("DeviceResultPanel") as DeviceResultPanel;
        // Entered with false; OnPlayAgainPressed switches it to true while the restart from the TV
        // is pending.
        resultPanel.ShowPanel(false);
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
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.PlayAgain, OnPlayAgainPressed);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("GoBackToRoom", OnGoBackPressed);
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnRestartGame += OnPlayAgainReceived;
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.PlayAgain, OnPlayAgainPressed);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("GoBackToRoom", OnGoBackPressed);
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnRestartGame -= OnPlayAgainReceived;
    }

    internal void OnPlayAgainPressed(BKEventParameter a_args)
    {
        resultPanel.ShowPanel(true);
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.SendMenuClick(BKEventType.PlayAgain.ToString(), string.Empty, NetworkManager.TvId);
    }

    /// <summary>
    /// Replaces the base back handling: nothing changes locally, and the TV is sent a BackToMenu
    /// click.
    /// </summary>
    protected override void OnBackPressed(BKEventParameter a_args)
    {
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.SendMenuClick(BKEventType.BackToMenu.ToString(), string.Empty, NetworkManager.TvId);
    }

    internal void OnPlayAgainReceived()
    {
        ChangeState(6);
    }

    internal void OnGoBackPressed(BKEventParameter a_args)
    {
        ChangeState(3);
    }
}
