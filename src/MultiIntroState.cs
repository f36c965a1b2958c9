/*
 * Multiplayer intro that silences every player's jingle and hides the second player's camera while
 * the intro runs, then shows that camera again on leave.
 */
using Game;

internal class MultiIntroState : TennisIntroState
{
    public MultiIntroState()
    {

    }

    internal override void OnEnter ()
    {
        base.OnEnter ();
        foreach (PlayerEntry profile in ServiceLocator<GameRoot>.Instance.gameManager.session.players)
        {
            ServiceLocator<GameRoot>.Instance.audio.playerSounds.StopJingle(profile.audioTag);
        }

        // tennisMode must be a TennisMultiGameMode, or the cast yields null and the camera access
        // throws.
        TennisMultiGameMode mode = tennisMode as TennisMultiGameMode;
        mode.cameraPlayer2.gameObject.SetActive(false);
    }

    internal override void OnLeave ()
    {
        base.OnLeave ();

        TennisMultiGameMode mode = tennisMode as TennisMultiGameMode;
        mode.cameraPlayer2.gameObject.SetActive(true);

    }
}
