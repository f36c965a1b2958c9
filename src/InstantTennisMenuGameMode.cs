using UnityEngine;

/// <summary>
/// The menus of the TV app: terms, court, character and input choice, then the match.
/// </summary>
internal class InstantTennisMenuGameMode : BKMenuGameMode
{
    public UISprite lockedSprite;

    internal override int ModeId { get { return 1; } }
}
