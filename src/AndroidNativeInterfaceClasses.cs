/// <summary>
/// Keeps a fully qualified Android binder class name, two helper names and the store's two method
/// names as string constants.
/// </summary>
internal static class AndroidNativeInterfaceClasses {
    public const string UnityBinderClass = "com.elvarix.sharedlibraries.kaUnityUtils.UnityBinder";
    public const string AppInfoHelper = "AppInfoHelper";
    public const string StoreManager = "StoreManager";
}

internal static class AndroidStoreManagerMethods {
    public const string purchaseProduct = "purchaseProduct";
    public const string setup = "setup";
}
