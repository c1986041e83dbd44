/// <summary>
/// Lists seven app-information method names as string constants, each value spelled exactly like
/// its own constant name.
/// </summary>
internal static class AppInfoMethods {
    public const string bundleVersion = "bundleVersion";
    public const string buildDate = "buildDate";
    public const string udid = "udid";
    public const string buildConfiguration = "buildConfiguration";
    public const string packageName = "packageName";
    public const string deviceName = "deviceName";
    public const string osVersion = "osVersion";
}
