/*
 * Multiplayer serve state that stops every player's jingle on entry, marks the serving player in
 * the service panel and plays service jingles. On leave it switches both players to their play
 * jingles for the rally.
 */
using Game;

internal class MultiServiceState : ATennisServiceState
{
    private MultiServicePanel mView;

    internal override void OnEnter()
    {
        // Jingles from the previous state are stopped before the service ones start.
        base.OnEnter();

        foreach (PlayerEntry profile in ServiceLocator<GameRoot>.Instance.gameManager.session.players)
        {
            ServiceLocator<GameRoot>.Instance.audio.playerSounds.StopJingle(profile.audioTag);
        }

        mView = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("MultiServicePanel") as MultiServicePanel;
        // Shows which player is active, since the serving side depends on mIsLeftPlayerServing.
        mView.SetPlayerActiveState(mIsLeftPlayerServing);

        // Exactly one of the two jingles plays as active, chosen by mIsLeftPlayerServing.
        ServiceLocator<GameRoot>.Instance.audio.playerSounds.PlayJingle(true, mIsLeftPlayerServing, ServeSide.Left, ServiceLocator<GameRoot>.Instance.gameManager.session.GetPlayer(tennisMode.player.playerIndex).audioTag);
        ServiceLocator<GameRoot>.Instance.audio.playerSounds.PlayJingle(true, !mIsLeftPlayerServing, ServeSide.Left, ServiceLocator<GameRoot>.Instance.gameManager.session.GetPlayer(tennisMode.opponent.playerIndex).audioTag);
    }

    internal override void OnLeave ()
    {
        // Each side's jingle is active only if that player is human and active. It follows that
        // player's current serve side rather than the fixed left side used during the serve.
        base.OnLeave ();

        ServiceLocator<GameRoot>.Instance.audio.playerSounds.PlayJingle(false, tennisMode.player.isHumanAndActive, tennisMode.player.serveSide, ServiceLocator<GameRoot>.Instance.gameManager.session.GetPlayer(tennisMode.player.playerIndex).audioTag);
        ServiceLocator<GameRoot>.Instance.audio.playerSounds.PlayJingle(false, tennisMode.opponent.isHumanAndActive, tennisMode.opponent.serveSide, ServiceLocator<GameRoot>.Instance.gameManager.session.GetPlayer(tennisMode.opponent.playerIndex).audioTag);
    }
}
