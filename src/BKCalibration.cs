using UnityEngine;

/// <summary>
/// What a calibration step waits for: the player's hit at the left or the right ball.
/// </summary>
internal enum StepType
{
    LeftTennis,
    RightTennis
}

internal class CalibrationStep
{
    internal StepType type;
}

/// <summary>
/// The camera's calibration: its steps pass in order, each once its condition holds.
/// </summary>
internal abstract class BKCalibrationState : BKMenuState
{
    internal CalibrationStep[] steps = { new CalibrationStep { type = StepType.LeftTennis }, new CalibrationStep { type = StepType.RightTennis } };
    internal int indexOfSteps;

    internal override int StateId { get { return 8; } }

    internal override void OnEnter()
    {
        base.OnEnter();
        indexOfSteps = 0;
    }

    internal override int GetNextState()
    {
        if (indexOfSteps < steps.Length)
        {
            TryComplete();
        }
        return base.GetNextState();
    }

    /// <summary>
    /// A step with no condition of its own passes at once.
    /// </summary>
    internal virtual bool CheckCondition()
    {
        return true;
    }

    /// <summary>
    /// Passes the current step if its condition holds; true once the last step has passed.
    /// </summary>
    internal virtual bool TryComplete()
    {
        if (!CheckCondition())
        {
            return false;
        }
        indexOfSteps++;
        return indexOfSteps == steps.Length;
    }
}

/// <summary>
/// The calibration's screen; its selector shows the camera mode being calibrated.
/// </summary>
internal class BKCalibrationPanel : BKPanel
{
    public CalibrationSelector selector;

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Each time the screen is shown, the calibration starts over.
    /// </summary>
    private void OnEnable()
    {
        ResetCalibration();
    }

    internal virtual void ResetCalibration()
    {
    }
}

internal class CalibrationSelector : MonoBehaviour
{
    internal int mode;

    internal void ChangeMode(int a_mode)
    {
        mode = a_mode;
    }
}
