/// <summary>
/// Menu panel whose PlayFlash restarts its alpha flash tween from the beginning.
/// </summary>
internal class SnapShotPanel : BKMenuPanel
{
	public UnityEngine.Texture2D sprite;

	public TweenAlpha flashTween;

	internal void PlayFlash()
	{
		flashTween.ResetToBeginning();
		flashTween.PlayForward();
	}
}
