/// <summary>
/// A TennisGameMode that adds nothing beyond the base behaviour.
/// </summary>
internal class TennisAcceleroGameMode : TennisGameMode
{
    public TennisAcceleroGameMode () { }
}
