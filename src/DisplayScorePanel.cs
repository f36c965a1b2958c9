/*
 * Shows either a score as two sides split by a dash, or a single centered message.
 */
using UnityEngine;

internal class DisplayScorePanel : BKPanel
{
    public UITweener[] tweeners;
    public UILabel scorePlayer;
    public UILabel scoreOpponent;
    public UILabel middle;
    public TennisContenderWidget playerLeftWidget;
    public TennisContenderWidget playerRightWdiget;

	void OnEnable () {
	}

    internal void SetScore(string a_playerScore, string a_opponentScore)
    {
        scorePlayer.text = a_playerScore;
        scoreOpponent.text = a_opponentScore;
        middle.text = "-";
    }

    /// <summary>
    /// Clears both side labels so that only the middle text shows, replacing any score set earlier.
    /// </summary>
    internal void SetMiddleText(string a_text)
    {
        scorePlayer.text = string.Empty;
        scoreOpponent.text = string.Empty;
        middle.text = a_text;
    }
}
