/*
 * Category name strings kept as static fields and read through the class without any instance;
 * they are plain static, not const or readonly, so they can be reassigned.
 */
using UnityEngine;

public class MetricsCategory : MonoBehaviour {
    public static string HEART_BEAT   = "Heartbeat";
    public static string MONETIZATION = "Monetization";
    public static string GOD_ABILITY  = "GodAbility";
    public static string CAVE         = "Cave";
    public static string TUTORIAL     = "Tutorial";
    public static string GAMEPLAY     = "GamePlay";
    public static string STORE        = "Store";
}
