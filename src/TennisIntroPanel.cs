/// <summary>
/// Intro panel holding tweeners and widgets for the left and right contenders.
/// </summary>
internal class TennisIntroPanel : BKPanel
{
	public UITweener[] tweeners;

	public TennisContenderWidget playerLeftWidget;

	public TennisContenderWidget playerRightWdiget;
}
