/*
 * Holds the menu while no network is available and moves to OutState once one is, either right on
 * entry or when a status change reports a connection. Its IsConnected override reports the input
 * manager's network availability.
 */
using Game;

internal class NoWifiState : BKMenuState
{
    internal override int StateId { get { return 0; } }

    internal override bool IsConnected
    {
        get
        {
            return ServiceLocator<GameRoot>.Instance.InputManager.IsNetworkAvailable;
        }
    }

    internal override void OnEnter()
    {
        base.OnEnter();

        // Without this check, entering while already connected would wait here until the next
        // status change.
        if (ServiceLocator<GameRoot>.Instance.InputManager.IsNetworkAvailable)
        {
            ChangeState(OutState.StateId);
        }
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

    protected void OnNetworkStatusChanged(bool a_isConnected)
    {
        if (a_isConnected)
        {
            ChangeState(OutState.StateId);
        }
    }
}
