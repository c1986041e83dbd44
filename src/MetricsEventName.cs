/*
 * Metric event name strings, one per tracked action, kept as static fields and read through the
 * class without an instance. A field's string value is not always its name in a different case:
 * for example, VOLCANO_ERUPTION holds "EruptLava" and COLLECT_PEBBLES holds "CollectPebble". Code
 * that compares or stores these names uses the string value, not the field name.
 */
using UnityEngine;

public class MetricsEventName : MonoBehaviour {
    public static string LAUNCH                = "Launch";
    public static string EXIT                  = "Exit";
    public static string INSUFFICIENT_CURRENCY = "InsufficientCurrency";
    public static string ATTEMP_IAP            = "AttempIAP";
    public static string SUCCESS_IAP           = "SuccessIAP";
    public static string FAIL_IAP              = "FailIAP";
    public static string USE_ABILITY           = "UseAbility";
    public static string UPGRADE_ABILITY       = "UpgradeAbility";
    public static string CONSTRUCT_CAVE        = "ContructCave";
    public static string UPGRADE_CAVE          = "UpgradeCave";
    public static string SELL_CAVE             = "SellCave";
    public static string COMPLETE_TUTORIAL     = "CompleteTutorial";
    public static string ENTER_BATTLE          = "EnterBattle";
    public static string WAVE_START            = "WaveStart";
    public static string WAVE_END              = "WaveEnd";
    public static string WIN_STAGE             = "WinStage";
    public static string LOSE_STAGE            = "LoseStage";
    public static string RESTART_STAGE         = "RestartStage";
    public static string QUIT_STAGE            = "QuitStage";
    public static string COLLECT_PEBBLES       = "CollectPebble";
    public static string COLLECT_FLOWERS       = "CollectFlowers";
    public static string HERO_PEBBLE_DROP      = "HeroPebbleDrop";
    public static string VOLCANO_ERUPTION      = "EruptLava";
    public static string BUY_ITEM              = "BuyItem";
    public static string BUY_HERO              = "BuyHero";
    public static string CHANGE_HERO           = "ChangeHero";
}
