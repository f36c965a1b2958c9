/*
 * Multiplayer result screen that names the winner from the session and plays per-player sounds on
 * going back or getting ready. It restarts only once enough players ask to play again, and the
 * request count is reset on each entry.
 */
using Game;

internal class MultiResultState : ATennisResultState
{
    private int _nbPlayAgainRequests;

    private int _currentWinningPlayerIndex
    {
        get
        {
            // Maps the winning side to that player's index for the session lookup.
            if (mIsLeftPlayerWinning)
            {
                return leftPlayer.playerIndex;
            }
            else
            {
                return rightPlayer.playerIndex;
            }
        }
    }

    public MultiResultState() {}

    protected override string PanelName
    {
        get
        {
            return "MultiResultPanel";
        }
    }

    internal override void OnEnter()
    {
        base.OnEnter ();
        _nbPlayAgainRequests = 0;
    }

    protected override void OnPlayAgain(BKEventParameter a_args)
    {
        // With two players needed, the first request only counts and the second restarts; later
        // requests also pass, since the test is >=.
        ++_nbPlayAgainRequests;
        if (_nbPlayAgainRequests >= ServiceLocator<GameRoot>.Instance.gameManager.session.NbPlayersNeeded)
            base.OnPlayAgain(a_args);
    }

    protected override void OnBackToMenu(BKEventParameter a_args)
    {
        foreach (PlayerEntry profile in ServiceLocator<GameRoot>.Instance.gameManager.session.players)
        {
            ServiceLocator<GameRoot>.Instance.audio.playerSounds.PlaySFX("GoBackToRoom", string.Empty, profile.audioTag);
        }

        // The exit target is assigned after the base handling, so it is the value left in place.
        base.OnBackToMenu(a_args);
        // The phones' match goes back to the TV's room, not to the TV's menus.
        _gameMode.ExitState.GameModeName = "MenuGameMode";
    }

    protected override void OnReady(BKEventParameter a_args)
    {
        foreach (PlayerEntry profile in ServiceLocator<GameRoot>.Instance.gameManager.session.players)
        {
            ServiceLocator<GameRoot>.Instance.audio.playerSounds.PlayReadySFX(profile.audioTag);
        }

        base.OnReady(a_args);
    }
    
    protected override string GetResultText()
    {
        PlayerEntry winnerEntry = ServiceLocator<GameRoot>.Instance.gameManager.session.GetPlayer(_currentWinningPlayerIndex);
        
        string playerName;
        if (winnerEntry != null)
            playerName = winnerEntry.name;
        else
            playerName = "Player " + (_currentWinningPlayerIndex+1);
            
        return string.Format(Localization.Get("GAME_PLAYER_WIN"), playerName);
    }
}
