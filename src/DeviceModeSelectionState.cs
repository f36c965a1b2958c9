/*
 * Menu state where the device chooses to act either as the game screen or as a controller.
 * Choosing screen sets the exit game mode to MenuGameMode and enters state 2011, while choosing
 * controller moves to OutState. Whenever the network status changes to disconnected while the
 * listeners are registered, the state falls back to state 0.
 */
using UnityEngine;
using Game;

internal class DeviceModeSelectionState : BKMenuState
{
    protected MenuDeviceGameMode gameMode;

    internal override int StateId { get { return 1; } }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.OnNetworkStatusChange += OnNetworkStatusChanged;
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("UseAsScreen", OnUseAsScreenPressed);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("UseAsController", OnUseAsControllerPressed);
    }
    
    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.OnNetworkStatusChange -= OnNetworkStatusChanged;
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("UseAsScreen", OnUseAsScreenPressed);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("UseAsController", OnUseAsControllerPressed);
    }
    
    protected void OnNetworkStatusChanged(bool a_isConnected)
    {
        if (!a_isConnected)
        {
            ChangeState(0);
        }
    }

    protected void OnUseAsScreenPressed(BKEventParameter a_args)
    {
        _gameMode.ExitState.GameModeName = "MenuGameMode";
        ChangeState(2011);
    }

    protected void OnUseAsControllerPressed(BKEventParameter a_args)
    {
        ChangeState(OutState.StateId);
    }
}
