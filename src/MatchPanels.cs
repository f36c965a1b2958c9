using UnityEngine;

/// <summary>
/// The countdown before the first serve.
/// </summary>
internal class BeginPanel : BKPanel
{
    public UILabel countdown;

    internal void SetCountdown(int a_seconds)
    {
        countdown.text = a_seconds.ToString();
    }
}

/// <summary>
/// The games each player has won, shown during the match.
/// </summary>
internal class ScorePanel : BKPanel
{
    public TweenAlpha velocityGroup;
    public UILabel playerGames;
    public UILabel opponentGames;

    internal void SetScore(Game.ScoreRecord a_player, Game.ScoreRecord a_opponent)
    {
        playerGames.text = GameScore.GamesWon(a_player).ToString();
        opponentGames.text = GameScore.GamesWon(a_opponent).ToString();
    }
}

/// <summary>
/// A player's name, colour and face.
/// </summary>
internal class TennisContenderWidget : MonoBehaviour
{
    public UILabel playerName;
    public UISprite face;

    internal void SetPlayerView(string a_name, Color a_color, string a_spriteName)
    {
        playerName.text = a_name;
        face.color = a_color;
        face.spriteName = a_spriteName;
    }
}

/// <summary>
/// The touch screen's arrow, which shows the swipe's aim from where the finger went down.
/// </summary>
internal class TouchGameplayPanel : BKPanel
{
    public ArrowFeedback arrowFeedback;

    internal void ClampShootDirection(Vector2 a_touchPosition)
    {
        arrowFeedback.transform.localPosition = new Vector3(a_touchPosition.x, a_touchPosition.y, 0f);
    }
}

/// <summary>
/// The rally's screen: a short text for what just happened, such as a missed swing; for the
/// camera, the hot spots beside the player's body and the strips that show the body and its room.
/// </summary>
internal class MotionGameplayPanel : BKPanel
{
    public UILabel fxLabel;
    public HotSpotController leftSpot;
    public HotSpotController rightSpot;
    public UIStretch stretchWidth;
    public UIStretch stretchOffset;

    private void Awake()
    {
        leftSpot.type = HotSpotSide.Left;
        rightSpot.type = HotSpotSide.Right;
    }

    internal void TriggerFX(string a_fx)
    {
        fxLabel.text = a_fx;
    }
}

/// <summary>
/// The result text of a match.
/// </summary>
internal abstract class AResultPanel : BKPanel
{
    public UILabel resultLabel;

    internal void SetResult(string a_text)
    {
        resultLabel.text = a_text;
    }
}

internal class ResultPanel : AResultPanel
{
}
