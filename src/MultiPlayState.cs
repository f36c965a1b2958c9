/*
 * Multiplayer rally state that, besides the base rally handling of each Action event, replays both
 * players' jingles.
 */
using Game;

internal class MultiPlayState : TennisPlayState
{
    public MultiPlayState() {}

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        // After the rally's own handler, so the jingles follow the swing.
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("Action", HandleEvent);
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("Action", HandleEvent);
    }

    internal override void HandleEvent(BKEventParameter a_args)
    {
        // After the base handling, each side gets its non-service jingle. The jingle is marked
        // active by whether that player is human and active, and is keyed to that player's own
        // serve side and session audio tag.
        base.HandleEvent (a_args);

        ServiceLocator<GameRoot>.Instance.audio.playerSounds.PlayJingle(false, tennisMode.player.isHumanAndActive, tennisMode.player.serveSide, ServiceLocator<GameRoot>.Instance.gameManager.session.GetPlayer(tennisMode.player.playerIndex).audioTag);
        ServiceLocator<GameRoot>.Instance.audio.playerSounds.PlayJingle(false, tennisMode.opponent.isHumanAndActive, tennisMode.opponent.serveSide, ServiceLocator<GameRoot>.Instance.gameManager.session.GetPlayer(tennisMode.opponent.playerIndex).audioTag);
    }

}
