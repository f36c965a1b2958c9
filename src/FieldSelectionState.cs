/*
 * Menu state where the player browses fields in FieldSelectionPanel and confirms one. On entry the
 * XP panel is filled from the profile, and carousel events step the panel. Next events with
 * "settings", "moreGames" or "credits" jump to states 4, 5 and 1002. Continue proceeds only when
 * the field at the panel's index is unlocked for the player's level. On every leave the field the
 * panel shows is stored in GameDataManager as SelectedField and fieldIndex, which
 * CharacSelectState then uses for its court preview and FieldSelectionPanel for its start
 * position.
 */
using System;
using Game;

internal class FieldSelectionState : ATennisMenuState
{
    private FieldSelectionPanel _panel;
    private XpPanel _xpPanel;
    internal override int StateId { get { return 0; } }
	
	internal override void OnEnter()
    {	
	    base.OnEnter();
        _panel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("FieldSelectionPanel") as FieldSelectionPanel;
        _xpPanel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("XpPanel") as XpPanel;

        PlayerProfile profile = ServiceLocator<GameRoot>.Instance.DataManager.GetProfile();

        // -1 as the next level hides the next-reward label.
        _xpPanel.SetXp(profile.GetLevel(), -1, profile.savedXp, profile.neededXp);
	}
	
	internal override int GetNextState()
    {	
		return base.GetNextState();
	}

    internal override void OnLeave()
    {
        base.OnLeave();
        // Runs on every leave, including to settings or credits, so a locked field the player
        // merely browsed to is stored as well.
        ServiceLocator<GameRoot>.Instance.GameDataManager.SelectedField = ServiceLocator<GameRoot>.Instance.GameDataManager.GetFieldAt(_panel.SelectedField);
        ServiceLocator<GameRoot>.Instance.GameDataManager.fieldIndex = _panel.SelectedField;
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.Next, OnNext);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.CarouselNext, OnFieldCarouselNext);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.CarouselPrevious, OnFieldCarouselPrevious);
    }
    
    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.Next, OnNext);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.CarouselNext, OnFieldCarouselNext);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.CarouselPrevious, OnFieldCarouselPrevious);
    }
	
	protected void OnNext(BKEventParameter a_args)
	{
        // Independent ifs; the three values are distinct strings, so at most one branch changes
        // state per event.
        if (a_args.Value.Equals("settings"))
        {
            ChangeState(4);
        }
        if(a_args.Value.Equals("moreGames"))
        {
            ChangeState(5);
        }
        if (a_args.Value.Equals("credits"))
        {
            ChangeState(1002);
        }
	}
	
	protected override void OnContinue(BKEventParameter a_args)
	{
        PlayerProfile profile = ServiceLocator<GameRoot>.Instance.DataManager.GetProfile();
        // The lock check reads the field at the panel's current index against the profile's level
        // at the moment of confirming.
        bool locked = ServiceLocator<GameRoot>.Instance.GameDataManager.GetFieldAt(_panel.SelectedField).IsLocked(profile.GetLevel());
        if (!locked)
        {
            ServiceLocator<GameRoot>.Instance.audio.PlaySfx("SFX_Valid");
            base.OnContinue(a_args);
        }
        else
        {
            ServiceLocator<GameRoot>.Instance.audio.PlaySfx("SFX_Lock");
        }
	}

    internal void OnFieldCarouselNext(BKEventParameter a_args)
    {
        _panel.Next();
    }

    internal void OnFieldCarouselPrevious(BKEventParameter a_args)
    {
        _panel.Previous();
    }
}
