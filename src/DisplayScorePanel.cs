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

    /// <summary>
    /// Shows both scores with a dash between them.
    /// </summary>
    internal void SetScore(string p, string o)
    {
        scorePlayer.text = p;
        scoreOpponent.text = o;
        middle.text = "-";
    }

    /// <summary>
    /// Clears both scores so only the middle text shows, for messages replacing the score.
    /// </summary>
    internal void SetMiddleText(string str)
    {
        scorePlayer.text = string.Empty;
        scoreOpponent.text = string.Empty;
        middle.text = str;
    }
}
