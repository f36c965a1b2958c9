/*
 * Base for multiplayer tennis states; after the base entry step it caches the current
 * TennisMultiGameMode in gameMode.
 */
using Game;

internal abstract class InstantTennisMultiState : AInstantTennisState
{
    internal TennisMultiGameMode gameMode;

    protected InstantTennisMultiState() {}

    internal override void OnEnter()
    {
        base.OnEnter();
        gameMode = ServiceLocator<GameRoot>.Instance.gameManager.GetGameMode<TennisMultiGameMode>();
    }
}
