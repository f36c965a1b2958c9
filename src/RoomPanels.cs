using UnityEngine;

/// <summary>
/// The phone's screen tinted with its player's colour.
/// </summary>
internal class PlayerColorCloak : BKPanel
{
    public UISprite cloak;

    /// <summary>
    /// The players' colours, by the index the room gave the phone.
    /// </summary>
    public Color[] colors = { new Color(0.9f, 0.2f, 0.2f, 1f), new Color(0.2f, 0.4f, 0.9f, 1f), new Color(0.2f, 0.8f, 0.3f, 1f), new Color(0.9f, 0.8f, 0.2f, 1f) };

    internal void SetPlayerColor(int a_index)
    {
        cloak.color = colors[a_index % colors.Length];
    }
}

/// <summary>
/// A message to the phone's player.
/// </summary>
internal class DeviceInstructionPanel : BKPanel
{
    public UILabel message;

    internal void SetMessage(string a_message)
    {
        message.text = a_message;
    }
}

/// <summary>
/// The ready check's button, shown as taken once pressed.
/// </summary>
internal class DeviceReadyCheckPanel : BKPanel
{
    public UILabel readyButton;

    internal void Init()
    {
        readyButton.text = "Ready?";
    }

    internal void SetClicked()
    {
        readyButton.text = "Ready!";
    }
}

/// <summary>
/// The phone's screen while it is the racket.
/// </summary>
internal class DeviceGameplayPanel : BKPanel
{
}

/// <summary>
/// The end of the match on the phone: play again, or, once asked, waiting for the others.
/// </summary>
internal class DeviceResultPanel : BKPanel
{
    public UILabel message;

    internal void ShowPanel(bool a_hasAskedToPlayAgain)
    {
        message.text = a_hasAskedToPlayAgain ? "Waiting for the other players." : "Play again?";
    }
}

/// <summary>
/// Which of the two players serves.
/// </summary>
internal class MultiServicePanel : BKPanel
{
    public UISprite leftServer;
    public UISprite rightServer;

    internal void SetPlayerActiveState(bool a_isLeftServing)
    {
        leftServer.enabled = a_isLeftServing;
        rightServer.enabled = !a_isLeftServing;
    }
}
