using Game;

/// <summary>
/// Base of the menu states of the TV app. A Continue that names a game mode, as the input choice
/// does, picks the mode that the menus exit to.
/// </summary>
internal abstract class ATennisMenuState : BKMenuState
{
    protected override void OnContinue(BKEventParameter a_args)
    {
        if (a_args.Value != string.Empty)
        {
            _gameMode.ExitState.GameModeName = a_args.Value;
        }
        base.OnContinue(a_args);
    }
}

/// <summary>
/// A menu screen reached by id that only shows its panel; Continue or Back goes to its out state.
/// </summary>
internal class MenuPanelState : ATennisMenuState
{
    private int m_stateId;
    private string m_panelName;

    internal override int StateId { get { return m_stateId; } }

    internal void SetPanel(int a_stateId, string a_panelName)
    {
        m_stateId = a_stateId;
        m_panelName = a_panelName;
    }

    internal override void OnEnter()
    {
        base.OnEnter();
        ServiceLocator<GameRoot>.Instance.uiManager.GetPanel(m_panelName);
    }

    internal override void OnLeave()
    {
        base.OnLeave();
        ServiceLocator<GameRoot>.Instance.uiManager.DeactivatePanel(m_panelName);
    }

    protected override void OnBackPressed(BKEventParameter a_args)
    {
        ChangeState(OutState.StateId);
    }
}

/// <summary>
/// The snapshot screen: flashes when entered.
/// </summary>
internal class SnapShotState : ATennisMenuState
{
    internal override int StateId { get { return 3; } }

    internal override void OnEnter()
    {
        base.OnEnter();
        (ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("SnapShotPanel") as SnapShotPanel).PlayFlash();
    }
}
