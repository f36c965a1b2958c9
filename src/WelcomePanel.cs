/// <summary>
/// Welcome panel that sets the current player's name label and shows a tutorial slide's caption and
/// texture.
/// </summary>
internal class WelcomePanel : BKPanel
{
	public UILabel CurrentPlayerName;

	public UILabel tutoLabel;

	public UITexture tutoTex;

	internal void ForceTextOnPlayerName(string name)
	{
		CurrentPlayerName.text = name;
	}

	internal void LoadTutorialSlide(string feedbackTxt, UnityEngine.Texture tex)
	{
		tutoLabel.text = feedbackTxt;
		tutoTex.mainTexture = tex;
	}
}
