/*
 * Shows the score between points for a few seconds, then continues to the next point or, once the
 * match is over, to state 4. After an advantage it shows only a middle text; otherwise it orders
 * both players and their scores on the panel. Leaving hides the panel and may stop the applause
 * loop started when the point was scored.
 */
using Game;
using UnityEngine;

public class TennisDisplayScoreState : AInstantTennisState
{
    [SerializeField]
    private float mTimeout = 3f;

    private DisplayScorePanel _view;
    private string _playerScore;
    private string _opponentScore;
  
    internal override int StateId { get { return 3; } }

    internal override void OnEnter()
    {
        base.OnEnter();

        _view = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("DisplayScorePanel") as DisplayScorePanel;
        if (tennisMode.lastServiceIsAdvantage)
        {
            if (tennisMode.IsMatchOver())
                _view.SetMiddleText("MATCH");
            else
                _view.SetMiddleText(Localization.Get("GAME_GAME"));
        }
        else
        {
            // Even indices count as the player winning, and the choice flips when the opponent
            // served first; for example, index 2 with the opponent serving first puts the opponent
            // and their points on the left.
            bool isPlayerWinning = (tennisMode.lastServicePlayerIndex & 0x1) == 0;
            bool isWinningPlayerCharacter;
            if (tennisMode.firstServerIsPlayer)
                isWinningPlayerCharacter = isPlayerWinning;
            else
                isWinningPlayerCharacter = !isPlayerWinning;

            if (isWinningPlayerCharacter)
            {
                _playerScore = tennisMode.gameScore.huPlayer.Points.ToString();
                _opponentScore = tennisMode.gameScore.huOpponent.Points.ToString();

                _view.playerLeftWidget.SetPlayerView(Localization.Get("GAME_PLAYER"), tennisMode.player.model.color, tennisMode.player.model.spriteFaceName);
                _view.playerRightWdiget.SetPlayerView(Localization.Get("GAME_OPPONENT"), tennisMode.opponent.model.color, tennisMode.opponent.model.spriteFaceName);
            }
            else
            {
                _playerScore = tennisMode.gameScore.huOpponent.Points.ToString();
                _opponentScore = tennisMode.gameScore.huPlayer.Points.ToString();

                _view.playerLeftWidget.SetPlayerView(Localization.Get("GAME_OPPONENT"), tennisMode.opponent.model.color, tennisMode.opponent.model.spriteFaceName);
                _view.playerRightWdiget.SetPlayerView(Localization.Get("GAME_PLAYER"), tennisMode.player.model.color, tennisMode.player.model.spriteFaceName);
            }
            // The game mode may rewrite both score strings before they are shown.
            tennisMode.OnSetScoresInView(ref _playerScore, ref _opponentScore);
            _view.SetScore(_playerScore, _opponentScore);
        }

        foreach (UITweener tweener in _view.tweeners)
        {
            // Rewinding first makes the panel animations restart on every entry.
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }

        tennisMode.TriggerBackgroundMusic("Score");

        tennisMode.player.PreparingServe();
    }

    internal override int GetNextState()
    {
        if (_timeElapsedSinceEnter > mTimeout)
        {
            if (tennisMode.IsMatchOver())
            {
                // Unlike the OutState branch, this one still returns the base result after
                // changing state.
                ChangeState(4);
            }
            else
            {
                return OutState.StateId;
            }
        }

        return base.GetNextState();
    }

    internal override void OnLeave()
    {
        base.OnLeave();
        // The panel shows the score for the whole state and goes with it.
        ServiceLocator<GameRoot>.Instance.uiManager.DeactivatePanel("DisplayScorePanel");
        _view.SetMiddleText(string.Empty);
        // -1 marks no applause loop. The loop keeps playing when the player has won the majority
        // of points.
        if (tennisMode.cheeringSoundId != -1)
        {
            if (!IsWinnerPlayerOne())
            {
                ServiceLocator<GameRoot>.Instance.audio.StopSFXLoop(tennisMode.cheeringSoundId, true);
                tennisMode.cheeringSoundId = -1;
            }
        }
    }

    private bool IsWinnerPlayerOne()
    {
        int wonCount = 0;
        // Reads the first three WonPoints flags, so the array must hold at least three; two or
        // three set flags count as a win.
        for (int i = 0; i < 3; i++)
        {
            if (tennisMode.gameScore.huPlayer.WonPoints[i])
                ++wonCount;
        }
        return wonCount > 1;
    }
}
