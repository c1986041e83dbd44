/// <summary>
/// Holds the two method names for adding and removing a loading screen.
/// </summary>
internal static class LoadingScreenHandlerMethods {
    public const string addLoadingScreen = "addLoadingScreen";
    public const string removeLoadingScreen = "removeLoadingScreen";
}
