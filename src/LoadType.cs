/// <summary>
/// How MgrLevel changes scenes; both load the scene asynchronously.
/// </summary>
public enum LoadType
{
    StreamFadeAsync,
    LoadingCacheStreamFadeAsync
}
