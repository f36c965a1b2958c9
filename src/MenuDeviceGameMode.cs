using Game;

/// <summary>
/// The phone app: the phone is a racket for the TV whose room it joined.
/// </summary>
internal class MenuDeviceGameMode : BKMenuGameMode
{
    /// <summary>
    /// The index the TV's room gave this phone.
    /// </summary>
    internal int MyIndex;

    internal bool IsComingBackFromCalibration;

    internal override int ModeId { get { return 2; } }
}

/// <summary>
/// Calibration of the phone, reached from the ready check: Continue marks it done and goes back
/// to waiting for players.
/// </summary>
internal class DeviceCalibrationState : BKMenuState
{
    internal override int StateId { get { return 8; } }

    internal override void OnEnter()
    {
        base.OnEnter();
        ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("DeviceCalibrationPanel");
    }

    internal override void OnLeave()
    {
        base.OnLeave();
        ServiceLocator<GameRoot>.Instance.uiManager.DeactivatePanel("DeviceCalibrationPanel");
    }

    protected override void OnContinue(BKEventParameter a_args)
    {
        (_gameMode as MenuDeviceGameMode).IsComingBackFromCalibration = true;
        base.OnContinue(a_args);
    }
}
