/*
 * Lowercase strings naming how the app was opened, kept as static fields and read through the
 * class.
 */
using UnityEngine;

public class MetricsLaunchTypes : MonoBehaviour {

    public static string LAUNCHTYPE_NORMAL             = "normal";
    public static string LAUNCHTYPE_LOCAL_NOTIFICATION = "localnotification";
    public static string LAUNCHTYPE_PUSH_NOTIFICATION  = "pushnotification";
    public static string LAUNCHTYPE_URL_SCHEME         = "customurl";
}
