/// <summary>
/// Holds one method name for fetching offline configuration.
/// </summary>
internal static class OffLineTuningInterfaceMethods {
    public const string getOfflineConfig = "getOfflineConfig";
}
