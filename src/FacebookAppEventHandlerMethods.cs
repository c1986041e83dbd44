/// <summary>
/// Lists five event-handler method names as string constants, each value spelled exactly like its
/// own constant name.
/// </summary>
internal static class FacebookAppEventHandlerMethods {
    public const string initialize = "initialize";
    public const string activateApp = "activateApp";
    public const string deactivateApp = "deactivateApp";
    public const string logEvent = "logEvent";
    public const string logPurchase = "logPurchase";
}
