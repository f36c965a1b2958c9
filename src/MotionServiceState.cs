/*
 * Runs a serve driven by motion input, taking the left and right hotspots from the motion gameplay
 * panel. On each GetNextState call it resizes them and the body stretch area from the current flap
 * value, then lets the base pick the next state.
 */
using Game;
using UnityEngine;

internal class MotionServiceState : ATennisServiceState
{
    public float bodyPadding = 0.1f;
    public float minHotspotSize = 0.1f;

    private MotionServicePanel view;
    protected MotionGameplayPanel GameplayPanel;
    protected HotSpot LeftSpot;
    protected HotSpot RightSpot;

    internal override void OnEnter ()
    {
        base.OnEnter ();

        GameplayPanel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("MotionGameplayPanel") as MotionGameplayPanel;
        LeftSpot = GameplayPanel.leftSpot;
        RightSpot = GameplayPanel.rightSpot;

        // We deactivate ourselves
        if (mIsLeftPlayerServing)
        {
            ServiceLocator<GameRoot>.Instance.uiManager.DeactivatePanel("MotionServicePanel");
        }
    }

    protected override void ServiceGoStep ()
    {
        // Fires the left action on every call once the serve has passed halfway.
        if(serviceBall.ServiceProgress>0.5f)
            server.ActionPerformedLeft();
    }

    protected override void ServiceAction ()
    {
        if(server.serviceType==ServePhase.Right)
            server.ActionPerformed();
    }

    internal override int GetNextState()
    {
        float flap = ServiceLocator<GameRoot>.Instance.inputModule.GetFlapValue(EInputAction.Flap);
        // With both defaults at 0.1, maxFlap is 0.6. At flap 0.4 the offset is 0.6 and each spot
        // is 0.5-0.2-0.1 = 0.2 wide, centred at 0.1 and 0.9. At flap 0.6 a spot shrinks to exactly
        // minHotspotSize.
        float maxFlap = 1.0f - (minHotspotSize * 2 + bodyPadding * 2);
        flap = Mathf.Clamp(flap, 0.1f, maxFlap);

        GameplayPanel.stretchWidth.relativeSize.x = flap;
        GameplayPanel.stretchOffset.relativeSize.x = flap + bodyPadding * 2;

        float spotSize = 0.5f - (flap / 2) - bodyPadding;
        float spotPosition = spotSize/2;

        LeftSpot.position2D.x = spotPosition;
        LeftSpot.size.x = spotSize;

        RightSpot.position2D.x = 1 - spotPosition;
        RightSpot.size.x = spotSize;

        return base.GetNextState();
    }
}
