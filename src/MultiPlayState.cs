using Game;

internal class MultiPlayState : TennisPlayState
{
    public MultiPlayState() {}

    internal override void HandleEvent(BKEventParameter a_args)
    {
        base.HandleEvent (a_args);

        // Both players' jingles are refreshed after every event so each one follows the current
        // active side and serve side.
        ServiceLocator<GameRoot>.Instance.audio.playerSounds.PlayJingle(false, tennisMode.player.isActivePlayer, tennisMode.player.serveSide, ServiceLocator<GameRoot>.Instance.gameManager.session.GetPlayer(tennisMode.player.playerIndex).audioTag);
        ServiceLocator<GameRoot>.Instance.audio.playerSounds.PlayJingle(false, tennisMode.opponent.isActivePlayer, tennisMode.opponent.serveSide, ServiceLocator<GameRoot>.Instance.gameManager.session.GetPlayer(tennisMode.opponent.playerIndex).audioTag);
    }

}
