/*
 * Tennis calibration that switches the motion skeleton to tennis mode and checks swing steps
 * against the calibration panel's balls and hit hotspots. It starts the game one second after
 * calibration completes.
 */
using Game;

internal class TennisCalibrationState : BKCalibrationState
{
    protected TennisCalibrationPanel calibrationPanel;

    internal override void OnEnter()
    {
        MotionSkeleton.setMode(MotionSkeleton.Mode.Tennis);

        base.OnEnter();

        calibrationPanel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("TennisCalibrationPanel") as TennisCalibrationPanel;
    }

    internal override int GetNextState()
    {
        return base.GetNextState();
    }

    internal override bool CheckCondition()
    {
        // Left and right swing steps pass only while that side's ball is high and its hit hotspot
        // is triggering; other step types use the base check.
        if (steps[indexOfSteps].type == StepType.LeftTennis)
            return IsLeftTennis();
        else if (steps[indexOfSteps].type == StepType.RightTennis)
            return IsRightTennis();

        return base.CheckCondition();
    }

    protected bool IsLeftTennis()
    {
        if (calibrationPanel.IsLeftBallHigh())
        {
            if (calibrationPanel.leftHitHotspot.HotSpotStatus == HotSpot.EHotSpotState.Triggering)
                return true;
        }
        return false;
    }

    protected bool IsRightTennis()
    {
        if (calibrationPanel.IsRightBallHigh() && calibrationPanel.rightHitHotspot.HotSpotStatus == HotSpot.EHotSpotState.Triggering)
            return true;
        return false;
    }

    internal override bool TryComplete()
    {
        bool end = base.TryComplete();
        if (end)
            Invoke("DelayedStart", 1f);
        return end;
    }

    public void DelayedStart()
    {
        ChangeState(OutState.StateId);
    }
}
