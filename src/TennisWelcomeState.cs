/*
 * Welcome state, not kept persistent, that forces the application name into the welcome panel's
 * player name text before the base entry runs.
 */
using Game;

public class TennisWelcomeState : AInstantTennisState
{
    private WelcomePanel _view;

    internal override int StateId { get { return 0; } }

    internal override bool IsPersistent { get { return false; } }

    internal override void OnEnter()
    {
        _view = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("WelcomePanel") as WelcomePanel;

        _view.ForceTextOnPlayerName(Localization.Get("COMMON_APP_NAME"));
        base.OnEnter();
    }
}
