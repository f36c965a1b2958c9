/*
 * Turns motion gestures detected on the controller device into network input sent to the TV during
 * a match. Idle-detector triggers become a serve start and a strength-scaled shot, but only while
 * the last tennis state says it is this player's serve. Forehand and backhand swings are forwarded
 * without a turn check, and each swing's strength is then sent as a shot. Each tennis-state update
 * from the room replaces isService, isMyTurn and ballSide together and retunes the detector's
 * forward-vector margins through UpdateThresholds. A room exit leads to state 7 and "GoBackToRoom"
 * to state 3.
 */
using System.Collections.Generic;
using UnityEngine;
using Game;

class DeviceGameplayState : ADeviceRoomState
{
    /// <summary>
    /// Together with isMyTurn, gates the two serve handlers; a rally turn (false) selects the
    /// side-specific margins in UpdateThresholds.
    /// </summary>
    protected bool isService = true;

    /// <summary>
    /// False on entry, so nothing is served until the room sends the first tennis state.
    /// </summary>
    protected bool isMyTurn;

    /// <summary>
    /// Read only by UpdateThresholds to pick which margin to widen.
    /// </summary>
    protected ServeSide ballSide;

    protected DeviceGameplayPanel gameplayPanel;

    internal override int StateId { get { return 6; } }

    internal override void OnEnter()
    {
        base.OnEnter();

        // Reset on every entry so a previous match's turn data does not carry over.
        isService = true;
        isMyTurn = false;
        ballSide = ServeSide.None;

        // With isMyTurn just set to false this applies the neutral (0.75, 0.75) margins.
        UpdateThresholds();

        gameplayPanel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("DeviceGameplayPanel") as DeviceGameplayPanel;
    }

    internal override void OnLeave()
    {
        base.OnLeave();
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameRoot>.Instance.MovementController.Detector.Idle.Triggered += OnServiceThresholdEnter;
        ServiceLocator<GameRoot>.Instance.MovementController.Detector.Idle.ThresholdCrossed += OnServiceThresholdExit;
        ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnEnter += OnBackhandEnter;
        ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnStrength += OnShootStrengthCaptured;
        ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnEnter += OnForehandEnter;
        ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnStrength += OnShootStrengthCaptured;
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnExitGameplay += OnExitGameplayReceived;
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("GoBackToRoom", OnGoBackReceived);
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnTennisState += OnTennisStateReceived;
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.MovementController.Detector.Idle.Triggered -= OnServiceThresholdEnter;
        ServiceLocator<GameRoot>.Instance.MovementController.Detector.Idle.ThresholdCrossed -= OnServiceThresholdExit;
        ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnEnter -= OnBackhandEnter;
        ServiceLocator<GameRoot>.Instance.MovementController.Detector.Backhand.OnStrength -= OnShootStrengthCaptured;
        ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnEnter -= OnForehandEnter;
        ServiceLocator<GameRoot>.Instance.MovementController.Detector.Drive.OnStrength -= OnShootStrengthCaptured;
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnExitGameplay -= OnExitGameplayReceived;
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("GoBackToRoom", OnGoBackReceived);
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.OnTennisState -= OnTennisStateReceived;
    }

    protected void OnServiceThresholdEnter(LinkedListNode<TimedValue<AxisReading[]>> a_enterNode)
    {
        if (isService && isMyTurn)
        {
            // Announces the start of the serve to the TV with empty movement data.
            ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.RemoteMediaTouch(InputEventType.Service, new MovementData(), NetworkManager.TvId);
        }
    }

    protected void OnServiceThresholdExit(LinkedListNode<TimedValue<AxisReading[]>> a_enterNode, LinkedListNode<TimedValue<AxisReading[]>> a_peakNode, LinkedListNode<TimedValue<AxisReading[]>> a_exitNode, float a_average)
    {
        if (isService && isMyTurn)
        {
            // Scales the average against 6 (m/s² per the inline note): 3 gives 0.5, 9 clamps to 1,
            // and a negative average clamps to 0.
            float ratio = Mathf.Clamp01(a_average / 6.0f); // Ratio over 6 m/s^2

            MovementData data = new MovementData();
            data.Sensitivity = ratio;

            ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.RemoteMediaTouch(InputEventType.Shot, data, NetworkManager.TvId);
        }
    }

    /// <summary>
    /// Only announces the swing side with empty data; neither swing handler checks isMyTurn.
    /// </summary>
    protected void OnForehandEnter(float a_rotationRatioX, float a_rotationRatioY)
    {
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.RemoteMediaTouch(InputEventType.Forehand, new MovementData(), NetworkManager.TvId);
    }

    protected void OnBackhandEnter(float a_rotationRatioX, float a_rotationRatioY)
    {
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.RemoteMediaTouch(InputEventType.Backhand, new MovementData(), NetworkManager.TvId);
    }

    /// <summary>
    /// Shared by both swing detectors; unlike the serve path, the average goes out as Sensitivity
    /// unscaled and unclamped, and the peak is not used.
    /// </summary>
    protected void OnShootStrengthCaptured(float a_peak, float a_average)
    {
        MovementData data = new MovementData();
        data.Sensitivity = a_average;
        ServiceLocator<GameRoot>.Instance.NetworkManager.TennisRoom.RemoteMediaTouch(InputEventType.Shot, data, NetworkManager.TvId);
    }

    private void OnExitGameplayReceived()
    {
        ChangeState(7);
    }

    /// <summary>
    /// The TV's match ended without a result: back to waiting for players.
    /// </summary>
    private void OnGoBackReceived(BKEventParameter a_args)
    {
        ChangeState(3);
    }

    private void OnTennisStateReceived(int a_clientId, bool a_isService, bool a_isMyTurn, ServeSide a_ballSide)
    {
        isService = a_isService;
        isMyTurn = a_isMyTurn;
        ballSide = a_ballSide;
        UpdateThresholds();
    }

    /// <summary>
    /// On this player's rally turn the margins lean toward the ball's side: BACKHAND gives (0.50,
    /// 5.00) and FOREHAND (3.00, 0.50); any other side on a rally turn keeps whatever margins were
    /// set before. Serving, or the other player's turn, resets them to (0.75, 0.75).
    /// </summary>
    protected void UpdateThresholds()
    {
        if (isMyTurn && !isService)
        {
            if (ballSide == ServeSide.BACKHAND)
            {
                ServiceLocator<GameRoot>.Instance.MovementController.Detector.SetMarginForwardVectorThresholds(0.50f, 5.00f);
            }
            else if (ballSide == ServeSide.FOREHAND)
            {
                ServiceLocator<GameRoot>.Instance.MovementController.Detector.SetMarginForwardVectorThresholds(3.00f, 0.50f);
            }
        }
        else
        {
            ServiceLocator<GameRoot>.Instance.MovementController.Detector.SetMarginForwardVectorThresholds(0.75f, 0.75f);
        }
    }
}
