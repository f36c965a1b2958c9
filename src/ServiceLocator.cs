/// <summary>
/// One shared instance of T, set by whoever owns it (GameRoot sets its own in Awake).
/// </summary>
internal static class ServiceLocator<T> where T : class
{
    internal static T Instance;
}
