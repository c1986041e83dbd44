/// <summary>
/// Groups compile-time strings into two parallel sets, test and live, each with an app id, zone id
/// and secret key, plus one store name.
/// </summary>
public static class AdsAdColonyInfo {
    public const string appIdTest = "YOUR_ADCOLONY_TEST_APP_ID";
    public const string zoneIdTest = "YOUR_ADCOLONY_TEST_ZONE_ID";
    public const string v4vcSecretKeyTest = "YOUR_ADCOLONY_TEST_V4VC_SECRET_KEY";
    
    public const string appId = "YOUR_ADCOLONY_APP_ID";
    public const string zoneId = "YOUR_ADCOLONY_ZONE_ID";
    public const string v4vcSecretKey = "YOUR_ADCOLONY_V4VC_SECRET_KEY";
    
    public const string androidAppStore = "google";
}
