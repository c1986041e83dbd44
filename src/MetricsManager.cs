using UnityEngine;
using System.Collections.Generic;

public class MetricsManager : MonoBehaviour
{
	#region Flurry

	public static void StartSession()
	{
		// The config key name is chosen per platform. On any platform other than iOS or Android
		// the method returns before any native call, so no session is started there.
		string config = string.Empty;
		if (DeviceRecognizer.IsPlatformIOS())
			config = "flurryKey";
		else if (DeviceRecognizer.IsPlatformAndroid())
		{
			// Debug builds on Android read a separate test key. iOS has no debug variant here.
			if (DLogger.isDebugBuild)
				config = "flurryTestKeyAndroid";
			else
				config = "flurryKeyAndroid";
		}
		else
			return;
		
		// The indexer is given the key name chosen above, not the API key itself. If the config
		// value is an empty string, the platform's placeholder literal below is sent instead.
		string flurryKey = Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.GameConfig[config];
		if (string.IsNullOrEmpty(flurryKey))
		{
			if (DeviceRecognizer.IsPlatformIOS())
				flurryKey = "FLURRY_IOS_API_KEY";
			else if (DeviceRecognizer.IsPlatformAndroid())
				flurryKey = "FLURRY_ANDROID_API_KEY";
		}
		
		// The selector ends in a colon, so the native side takes exactly one argument: the key in
		// the object array.
		NativeInterface.CallNativeMethod(Singleton<GameHandler>.Instance, "MetricsManager", "startFlurrySession:", new object[] {flurryKey});
	}
	
	public static void LogFlurryEvent(string name, Dictionary<string, string> param)
	{
		// An empty name drops the event silently. A null name throws here, because Equals is
		// called on it.
		if (name.Equals(string.Empty))
			return;
		
		// A null payload is replaced with an empty dictionary, so the native call always receives
		// a dictionary. LogExitGameEvent relies on this.
		if (param == null)
			param = new Dictionary<string, string>();
		
		// The flight version is pushed to the native side before every event, so each event is
		// tagged with the current value. A null config value falls back to the saved PlayerPref,
		// and to "-1" if nothing was saved.
		string flightVersion = Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.GameConfig["flightVersion"];
		if (flightVersion == null)
		  flightVersion = PlayerPrefs.GetString("flightVersion","-1");
		NativeInterface.CallNativeMethod(Singleton<GameHandler>.Instance, "MetricsManager", "setFlightVersion:", new object[] {flightVersion});
		// iOS uses Objective-C style selectors, where each colon is one argument, and Android uses
		// plain method names. On other platforms the flight version is still sent but the event
		// itself is not.
		if (DeviceRecognizer.IsPlatformIOS())
			NativeInterface.CallNativeMethod(Singleton<GameHandler>.Instance, "MetricsManager", "logFlurryEventWithName:parameters:", new object[] {name, param});
		else if (DeviceRecognizer.IsPlatformAndroid())
			NativeInterface.CallNativeMethod(Singleton<GameHandler>.Instance, "MetricsManager", "logFlurryEvent", new object[] {name, param});
	}
	
	public static void LogEvent(string name, string category, Dictionary<string, string> param)
	{
		// The event is dropped if either the name or the category is empty. A null in either one
		// throws.
		if (name.Equals(string.Empty) || category.Equals(string.Empty))
			return;
		
		if (param == null)
			param = new Dictionary<string, string>();
		
		string flightVersion = Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.GameConfig["flightVersion"];
		if (flightVersion == null)
		  flightVersion = PlayerPrefs.GetString("flightVersion","-1");
		NativeInterface.CallNativeMethod(Singleton<GameHandler>.Instance, "MetricsManager", "setFlightVersion:", new object[] {flightVersion});
		// The argument order must match the selector: name, category, parameters.
		if (DeviceRecognizer.IsPlatformIOS())
			NativeInterface.CallNativeMethod(Singleton<GameHandler>.Instance, "MetricsManager", "logEventWithName:category:parameters:", new object[] {name, category, param});
		else if (DeviceRecognizer.IsPlatformAndroid())
			NativeInterface.CallNativeMethod(Singleton<GameHandler>.Instance, "MetricsManager", "logEvent", new object[] {name, category, param});
	}

	#endregion

	#region Facebook
	
	/// <summary>
	/// Only eventName reaches the Facebook parameters. The value is passed as double.NaN, and the
	/// param dictionary is not read.
	/// </summary>
	public static void LogFacebookEvent(string eventName, Dictionary<string, object> param)
	{
		// Refer to http://developers.facebook.com/docs/reference/android/3.0/class/AppEventParameterNames/
		// for standard parameter names

		FacebookAppEventParameters eventParameters = new FacebookAppEventParameters(eventName, double.NaN,
		                                                                            string.Empty, string.Empty,
		                                                                            string.Empty, 0, string.Empty,
		                                                                            string.Empty, string.Empty, string.Empty, 0, -1, -1);


		// Uses LogEvent rather than LogPurchase, so this is never reported as a purchase.
		Singleton<GameHandler>.Instance.FacebookAppEventsManager.LogEvent(eventParameters);
	}

	/// <summary>
	/// Logs a facebook in app purchase. Whether this is done automatically after IAPManager's LogMetricsEvent has been called
	/// or kept distinct depends on when we launch. IAPs get better analytics if we display the price in USD. If we launch
	/// outside the US, we'll want to log them separately.
	/// </summary>
	/// <param name="product">the product purchased.</param> 
	public static void LogFacebookIapPurchaseEvent(IAP product)
	{
		// The event name is left empty because LogPurchase is a purchase call in its own right.
		// The value comes from product.EventValue, the currency is always "USD" and the quantity
		// is always 1, whatever the store currency was.
		FacebookAppEventParameters eventParameters = new FacebookAppEventParameters(string.Empty, product.EventValue,
		                                                                            product.Id, product.Name, "USD", 1,                  
		                                                                            string.Empty, string.Empty, string.Empty, string.Empty, 0, -1, -1);

		
		// Goes through GameHandler's FacebookAppEventsManager instance, so GameHandler must
		// already exist when a purchase is logged.
		Singleton<GameHandler>.Instance.FacebookAppEventsManager.LogPurchase(eventParameters);
	}

	#endregion

	#region Metrics Event Shortcuts

	/// <summary>
	/// meta.launch
	/// </summary>
	/// <param name="launchType">Launch type.</param>
	public static void LogLaunchGameEvent(string launchType)
	{
		// A launch fills only the type slot. The other eight keys are still sent, as empty
		// strings.
		Dictionary<string, string> param = CreateParameterDictionary(launchType, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

		LogEvent(MetricsEventName.LAUNCH, MetricsCategory.HEART_BEAT, param);
		LogFlurryEvent(MetricsEventName.LAUNCH, param);

	}
	
	/// <summary>
	/// meta.exit
	/// </summary>
	public static void LogExitGameEvent()
	{
		// Passes null, which LogEvent and LogFlurryEvent each replace with an empty dictionary. An
		// exit event therefore carries none of the nine standard keys.
		LogEvent(MetricsEventName.EXIT, MetricsCategory.HEART_BEAT, null);
		LogFlurryEvent(MetricsEventName.EXIT, null);
	}

	#endregion

	#region IAP Event Shortcuts

	/// <summary>
	/// monetization.insufficient_func
	/// Attempted to perform an action but did not have sufficient currency
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="subType">Sub type.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param>
	public static void LogInsufficientCurrencyEvent(string type, string subType, int stage, int wave, int flowersBalance, int pebblesBalance, int food)
	{
		// Amount slots are empty because nothing was spent. Only balances and food are reported.
		Dictionary<string, string> param = CreateParameterDictionary(type, subType, stage.ToString(), wave.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());

		LogEvent(MetricsEventName.INSUFFICIENT_CURRENCY, MetricsCategory.MONETIZATION, param);
		LogFlurryEvent(MetricsEventName.INSUFFICIENT_CURRENCY, param);
	}

	#endregion

	#region Atempt/successful/fail paths
	/// <summary>
	/// monetization.attempt_iap
	/// Started an iAP at the Android/iOS store
	/// </summary>
	/// <param name="iapBundleId">Iap bundle identifier.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="flowersAmount">Flowers amount.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="pebblesAmount">Pebbles amount.</param>
	/// <param name="food">Food.</param>
	public static void LogAttempIapEvent(string iapBundleId, int stage, int wave, int flowersBalance, int flowersAmount, int pebblesBalance, int pebblesAmount, int food)
	{
		// An attempt reports both balances and amounts, which lets the amounts be compared with
		// the later success or fail event.
		Dictionary<string, string> param = CreateParameterDictionary(iapBundleId, string.Empty, stage.ToString(), wave.ToString(), flowersBalance.ToString(), flowersAmount.ToString(), pebblesBalance.ToString(), pebblesAmount.ToString(), food.ToString());
		
		LogEvent(MetricsEventName.ATTEMP_IAP, MetricsCategory.MONETIZATION, param);
		LogFlurryEvent(MetricsEventName.ATTEMP_IAP, param);
	}

	/// <summary>
	/// monetization.success_iap
	/// Purchased an iAP at the Android/iOS store and received the product
	/// </summary>
	/// <param name="iapBundleId">Iap bundle identifier.</param>
	/// <param name="receipt">Receipt.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="flowersAmount">Flowers amount.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="pebblesAmount">Pebbles amount.</param>
	/// <param name="food">Food.</param>
	/// <param name="iapItemId">Iap item identifier.</param>
	public static void LogSuccessIapEvent(string iapBundleId, string receipt, int stage, int wave, int flowersBalance, int flowersAmount, int pebblesBalance, int pebblesAmount, int food, string iapItemId)
	{
		// The receipt travels in the sub_type slot.
		Dictionary<string, string> param = CreateParameterDictionary(iapBundleId, receipt, stage.ToString(), wave.ToString(), flowersBalance.ToString(), flowersAmount.ToString(), pebblesBalance.ToString(), pebblesAmount.ToString(), food.ToString());

		LogEvent(MetricsEventName.SUCCESS_IAP, MetricsCategory.MONETIZATION, param);
		LogFlurryEvent(MetricsEventName.SUCCESS_IAP, param);

		// The Facebook product is looked up by iapItemId, not by iapBundleId. The generic events
		// are sent first, so they are already logged before this lookup runs.
		IAP product = Singleton<GameHandler>.Instance.StoreManager.GetProduct(iapItemId);
		LogFacebookIapPurchaseEvent(product);
	}

	/// <summary>
	/// monetization.fail_iap
	/// Attempted but failed to purchase an iAP from the Android/iOS store
	/// </summary>
	/// <param name="iapBundleId">Iap bundle identifier.</param>
	/// <param name="failReason">Fail reason.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="flowersAmount">Flowers amount.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="pebblesAmount">Pebbles amount.</param>
	/// <param name="food">Food.</param>
	public static void LogFailIapEvent(string iapBundleId, string failReason, int stage, int wave, int flowersBalance, int flowersAmount, int pebblesBalance, int pebblesAmount, int food)
	{
		// The fail reason travels in the sub_type slot, in the same position as the receipt on
		// success.
		Dictionary<string, string> param = CreateParameterDictionary(iapBundleId, failReason, stage.ToString(), wave.ToString(), flowersBalance.ToString(), flowersAmount.ToString(), pebblesBalance.ToString(), pebblesAmount.ToString(), food.ToString());
		
		LogEvent(MetricsEventName.FAIL_IAP, MetricsCategory.MONETIZATION, param);
		LogFlurryEvent(MetricsEventName.FAIL_IAP, param);
	}
	#endregion

	#region God ability

	/// <summary>
	/// godAbility.use_ability
	/// Used a God ability (spell)
	/// </summary>
	/// <param name="nameOfAbility">Name of ability.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param>
	public static void LogUseAbilityEvent(string nameOfAbility, int stage, int wave, int flowersBalance, int pebblesBalance, int food)
	{
		// Records the spell name in the type slot. The amount slots are empty because no currency
		// amount is passed in.
		Dictionary<string, string> param = CreateParameterDictionary(nameOfAbility, string.Empty, stage.ToString(), wave.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.USE_ABILITY, MetricsCategory.GOD_ABILITY, param);
		LogFlurryEvent(MetricsEventName.USE_ABILITY, param);
	}

	/// <summary>
	/// godAbility.upgrade_ability
	/// Upgraded a God ability (spell)
	/// </summary>
	/// <param name="nameOfAbility">Name of ability.</param>
	/// <param name="resultingLevelOfAbility">Resulting level of ability.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	public static void LogUpgradeAbility(string nameOfAbility, int resultingLevelOfAbility, int stage, int flowersBalance)
	{
		// The resulting ability level is put in the sub_type slot. Wave, pebbles and food are not
		// passed, so they are sent as empty strings.
		Dictionary<string, string> param = CreateParameterDictionary(nameOfAbility, resultingLevelOfAbility.ToString(), stage.ToString(), string.Empty, flowersBalance.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
		
		LogEvent(MetricsEventName.UPGRADE_ABILITY, MetricsCategory.GOD_ABILITY, param);
		LogFlurryEvent(MetricsEventName.UPGRADE_ABILITY, param);
	}

	#endregion

	#region Cave

	/// <summary>
	/// cave.construct_cave
	/// Constructed a cave
	/// </summary>
	/// <param name="caveId">Cave identifier.</param>
	/// <param name="caveSlotId">Cave slot identifier.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param>
	public static void LogConstructCaveEvent(string caveId, int caveSlotId, int stage, int wave, int flowersBalance, int pebblesBalance, int food)
	{
		// The cave slot id goes in sub_type as a decimal string, so slot 4 is sent as "4".
		Dictionary<string, string> param = CreateParameterDictionary(caveId, caveSlotId.ToString(), stage.ToString(), wave.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.CONSTRUCT_CAVE, MetricsCategory.CAVE, param);
		LogFlurryEvent(MetricsEventName.CONSTRUCT_CAVE, param);
	}

	/// <summary>
	/// cave.upgrade_cave
	/// Upgraded a cave
	/// </summary>
	/// <param name="caveId">Cave identifier.</param>
	/// <param name="caveLevel">Cave level.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param>
	public static void LogUpgradeCaveEvent(string caveId, int caveLevel, int stage, int wave, int flowersBalance, int pebblesBalance, int food)
	{
		// Here sub_type holds the cave level, not the slot id that construct and sell send.
		Dictionary<string, string> param = CreateParameterDictionary(caveId, caveLevel.ToString(), stage.ToString(), wave.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.UPGRADE_CAVE, MetricsCategory.CAVE, param);
		LogFlurryEvent(MetricsEventName.UPGRADE_CAVE, param);
	}

	/// <summary>
	/// cave.sell_cave
	/// Sold a cave
	/// </summary>
	/// <param name="caveId">Cave identifier.</param>
	/// <param name="caveSlotId">Cave slot identifier.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param>
	public static void LogSellCaveEvent(string caveId, int caveSlotId, int stage, int wave, int flowersBalance, int pebblesBalance, int food)
	{
		Dictionary<string, string> param = CreateParameterDictionary(caveId, caveSlotId.ToString(), stage.ToString(), wave.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.SELL_CAVE, MetricsCategory.CAVE, param);
		LogFlurryEvent(MetricsEventName.SELL_CAVE, param);
	}

	#endregion

	#region Tutorial

	/// <summary>
	/// tutorial.complete_tutorial
	/// Completed a tutorial
	/// </summary>
	/// <param name="tutorialStep">Tutorial step.</param>
	/// <param name="tutorialStepName">Tutorial step name.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param>
	public static void LogCompleteTutorialEvent(int tutorialStep, string tutorialStepName, int stage, int wave, int flowersBalance, int pebblesBalance, int food)
	{
		// The tutorial step number goes in type and its name goes in sub_type. The event is filed
		// under the CAVE category.
		Dictionary<string, string> param = CreateParameterDictionary(tutorialStep.ToString(), tutorialStepName, stage.ToString(), wave.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.COMPLETE_TUTORIAL, MetricsCategory.CAVE, param);
		LogFlurryEvent(MetricsEventName.COMPLETE_TUTORIAL, param);
	}

	#endregion

	#region Gameplay

	/// <summary>
	/// gameplay.enter_battle
	/// Entered a battle
	/// </summary>
	/// <param name="rank">Rank.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param>
	public static void LogEnterBattleEvent(RankStar rank, int stage, int flowersBalance, int pebblesBalance, int food)
	{
		// rank.ToString() on an enum gives the member name, so renaming a RankStar member changes
		// the logged value.
		Dictionary<string, string> param = CreateParameterDictionary(rank.ToString(), string.Empty, stage.ToString(), string.Empty, flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.ENTER_BATTLE, MetricsCategory.GAMEPLAY, param);
		LogFlurryEvent(MetricsEventName.ENTER_BATTLE, param);
	}

	/// <summary>
	/// gameplay.wave_start
	/// Started a wave
	/// </summary>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param>
	public static void LogWaveStartEvent(int stage, int wave, int flowersBalance, int pebblesBalance, int food)
	{
		// Wave events leave type and sub_type empty and identify the wave only through the stage
		// and wave slots.
		Dictionary<string, string> param = CreateParameterDictionary(string.Empty, string.Empty, stage.ToString(), wave.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.WAVE_START, MetricsCategory.GAMEPLAY, param);
		LogFlurryEvent(MetricsEventName.WAVE_START, param);
	}

	/// <summary>
	/// gameplay.wave_end
	/// Wave ended - note that this will not always be followed by a win/lose stage event!
	/// </summary>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="subWaveId">Sub wave identifier.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param> 
	public static void LogWaveEndEvent(int stage, int wave, int subWaveId, int flowersBalance, int pebblesBalance, int food)
	{
		// The wave slot carries the wave and sub-wave joined by a dash, so wave 3, sub-wave 2 is
		// sent as "3-2". Anything reading this field for wave_end cannot parse it as a plain
		// integer.
		Dictionary<string, string> param = CreateParameterDictionary(string.Empty, string.Empty, stage.ToString(), wave.ToString() + "-" + subWaveId.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.WAVE_END, MetricsCategory.GAMEPLAY, param);
		LogFlurryEvent(MetricsEventName.WAVE_END, param);
	}

	/// <summary>
	/// gameplay.win_stage
	/// Won the stage, will be followed by enter_battle if the player launched one next
	/// Will NOT occur after wave_end as players still have the option to wave_start again from the win screen
	/// </summary>
	/// <param name="rank">Rank.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param>
	public static void LogWinStageEvent(RankStar rank, int stage, int wave, int flowersBalance, int pebblesBalance, int food)
	{
		Dictionary<string, string> param = CreateParameterDictionary(rank.ToString(), string.Empty, stage.ToString(), wave.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.WIN_STAGE, MetricsCategory.GAMEPLAY, param);
		LogFlurryEvent(MetricsEventName.WIN_STAGE, param);
	}

	/// <summary>
	/// gameplay.lose_stage
	/// Lost the stage, will be followed by enter_battle if the player launched one next
	/// </summary>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param>
	public static void LogLoseStageEvent(int stage, int wave, int flowersBalance, int pebblesBalance, int food)
	{
		Dictionary<string, string> param = CreateParameterDictionary(string.Empty, string.Empty, stage.ToString(), wave.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.LOSE_STAGE, MetricsCategory.GAMEPLAY, param);
		LogFlurryEvent(MetricsEventName.LOSE_STAGE, param);
	}

	/// <summary>
	/// gameplay.restart_stage
	/// Clicked the restart button to retry stage
	/// </summary>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param>
	public static void LogRestartStageEvent(int stage, int wave, int flowersBalance, int pebblesBalance, int food)
	{
		Dictionary<string, string> param = CreateParameterDictionary(string.Empty, string.Empty, stage.ToString(), wave.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.RESTART_STAGE, MetricsCategory.GAMEPLAY, param);
		LogFlurryEvent(MetricsEventName.RESTART_STAGE, param);
	}

	/// <summary>
	/// gameplay.quit_stage
	/// Hit the stage quit button from either PauseMenu or FinishMenu
	/// </summary>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param>
	public static void LogQuitStageEvent(int stage, int wave, int flowersBalance, int pebblesBalance, int food)
	{
		Dictionary<string, string> param = CreateParameterDictionary(string.Empty, string.Empty, stage.ToString(), wave.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.QUIT_STAGE, MetricsCategory.GAMEPLAY, param);
		LogFlurryEvent(MetricsEventName.QUIT_STAGE, param);
	}

	/// <summary>
	/// gameplay.collect_pebbles
	/// Collect pebbles from floating pebble ores
	/// Note that this is the currency gain event, allows us to track upgrades/god powers as well
	/// </summary>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="pebblesAmount">Pebbles amount.</param>
	/// <param name="food">Food.</param>
	public static void LogCollectPebbleEvent(int stage, int wave, int pebblesBalance, int pebblesAmount, int food)
	{
		// Only pebble slots are filled. The flower slots are empty, not zero.
		Dictionary<string, string> param = CreateParameterDictionary(string.Empty, string.Empty, stage.ToString(), wave.ToString(), string.Empty, string.Empty, pebblesBalance.ToString(), pebblesAmount.ToString(), food.ToString());
		
		LogEvent(MetricsEventName.COLLECT_PEBBLES, MetricsCategory.GAMEPLAY, param);
		LogFlurryEvent(MetricsEventName.COLLECT_PEBBLES, param);
	}

	/// <summary>
	/// gameplay.collect_flowers
	/// Collect flowers from floating flower ores
	/// Note that this is the currency gain event, allows us to track upgrades/god powers as well
	/// </summary>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="flowersAmount">Flowers amount.</param>
	/// <param name="food">Food.</param>
	public static void LogCollectFlowersEvent(int stage, int wave, int flowersBalance, int flowersAmount, int food)
	{
		// Only flower slots are filled. The pebble slots are empty, not zero.
		Dictionary<string, string> param = CreateParameterDictionary(string.Empty, string.Empty, stage.ToString(), wave.ToString(), flowersBalance.ToString(), flowersAmount.ToString(), string.Empty, string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.COLLECT_FLOWERS, MetricsCategory.GAMEPLAY, param);
		LogFlurryEvent(MetricsEventName.COLLECT_FLOWERS, param);
	}

	/// <summary>
	/// gameplay.hero_pebble_drop
	/// Successfully called down a boulder to damage enemies
	/// Note that this is the currency gain event, allows us to track upgrades/god powers as well
	/// </summary>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="pebblesAmount">Pebbles amount.</param>
	/// <param name="food">Food.</param>
	public static void LogHeroPebbleDropEvent(int stage, int wave, int flowersBalance, int pebblesBalance, int pebblesAmount, int food)
	{
		// Reports both balances, but only the pebble amount.
		Dictionary<string, string> param = CreateParameterDictionary(string.Empty, string.Empty, stage.ToString(), wave.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), pebblesAmount.ToString(), food.ToString());
		
		LogEvent(MetricsEventName.HERO_PEBBLE_DROP, MetricsCategory.GAMEPLAY, param);
		LogFlurryEvent(MetricsEventName.HERO_PEBBLE_DROP, param);
	}

	/// <summary>
	/// gameplay.volcano_eruption
	/// Volcano erupted, killing enemies
	/// </summary>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="food">Food.</param>
	public static void LogVolcanoEruptionEvent(int stage, int wave, int flowersBalance, int pebblesBalance, int food)
	{
		Dictionary<string, string> param = CreateParameterDictionary(string.Empty, string.Empty, stage.ToString(), wave.ToString(), flowersBalance.ToString(), string.Empty, pebblesBalance.ToString(), string.Empty, food.ToString());
		
		LogEvent(MetricsEventName.VOLCANO_ERUPTION, MetricsCategory.GAMEPLAY, param);
		LogFlurryEvent(MetricsEventName.VOLCANO_ERUPTION, param);
	}

	#endregion

	#region Store

	/// <summary>
	/// store.buy_item
	/// Bought an item
	/// </summary>
	/// <param name="itemName">Item name.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="wave">Wave.</param>
	/// <param name="flowersBalance">Flowers balance.</param>
	/// <param name="flowersAmount">Flowers amount.</param>
	/// <param name="pebblesBalance">Pebbles balance.</param>
	/// <param name="pebblesAmount">Pebbles amount.</param>
	/// <param name="food">Food.</param>
	public static void LogBuyItemEvent(string itemName, int stage, int wave, int flowersBalance, int flowersAmount, int pebblesBalance, int pebblesAmount, int food)
	{
		// A store purchase fills every slot except sub_type.
		Dictionary<string, string> param = CreateParameterDictionary(itemName, string.Empty, stage.ToString(), wave.ToString(), flowersBalance.ToString(), flowersAmount.ToString(), pebblesBalance.ToString(), pebblesAmount.ToString(), food.ToString());
		
		LogEvent(MetricsEventName.BUY_ITEM, MetricsCategory.STORE, param);
		LogFlurryEvent(MetricsEventName.BUY_ITEM, param);
	}

	/// <summary>
	/// store.buy_hero
	/// Bought a hero
	/// </summary>
	/// <param name="heroName">Hero name.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="flowerBalance">Flower balance.</param>
	public static void LogBuyHeroEvent(string heroName, int stage, int flowerBalance)
	{
		// Wave, pebbles and food are not passed, so those slots are sent as empty strings.
		Dictionary<string, string> param = CreateParameterDictionary(heroName, string.Empty, stage.ToString(), string.Empty, flowerBalance.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
		
		LogEvent(MetricsEventName.BUY_HERO, MetricsCategory.STORE, param);
		LogFlurryEvent(MetricsEventName.BUY_HERO, param);

		// The hero name doubles as the store product id, and every hero purchase is also sent to
		// Facebook as a USD purchase.
		IAP product = Singleton<GameHandler>.Instance.StoreManager.GetProduct(heroName);
		LogFacebookIapPurchaseEvent(product);
	}

	/// <summary>
	/// store.change_hero
	/// Changed to a hero
	/// </summary>
	/// <param name="heroName">Hero name.</param>
	/// <param name="stage">Stage.</param>
	/// <param name="flowerBalance">Flower balance.</param>
	public static void LogChangeHeroEvent(string heroName, int stage, int flowerBalance)
	{
		// Changing hero sends no Facebook event, unlike buying one.
		Dictionary<string, string> param = CreateParameterDictionary(heroName, string.Empty, stage.ToString(), string.Empty, flowerBalance.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
		
		LogEvent(MetricsEventName.CHANGE_HERO, MetricsCategory.STORE, param);
		LogFlurryEvent(MetricsEventName.CHANGE_HERO, param);
	}

	#endregion

	#region Helper Methods

	/// <summary>
	/// Builds the nine-key payload that every shortcut sends. All keys are always present, and
	/// unused slots get string.Empty rather than being left out, so the payload shape is the same
	/// for every event. Add throws on a duplicate key, so the TYPE, SUB_TYPE, STAGE, WAVE, currency
	/// and FOOD constants must stay distinct. Callers pass flowers into the hard-coin slots and
	/// pebbles into the soft-coin slots. For example, flowersBalance 12 and pebblesBalance 340
	/// become hc_bal "12" and sc_bal "340".
	/// </summary>
	private static Dictionary<string, string> CreateParameterDictionary(string type, string subType, string stage, string wave, string hcBal, string hcAmt, string scBal, string scAmt, string food)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(MetricsParameter.TYPE, type);
		param.Add(MetricsParameter.SUB_TYPE, subType);
		param.Add(MetricsParameter.STAGE, stage);
		param.Add(MetricsParameter.WAVE, wave);
		param.Add(MetricsParameter.HARD_COIN_BALANCE, hcBal);
		param.Add(MetricsParameter.HARD_COIN_AMOUNT, hcAmt);
		param.Add(MetricsParameter.SOFT_COIN_BALANCE, scBal);
		param.Add(MetricsParameter.SOFT_COIN_AMOUNT, scAmt);
		param.Add(MetricsParameter.FOOD, food);
		
		return param;
	}

	/// <summary>
	/// Values are boxed objects: reward and price stay floats, and id, name and type stay strings.
	/// </summary>
	private static Dictionary<string, object> CreateIAPParameterDictionary(string id, string name, float reward, float price, string type)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add(MetricsParameter.ID, id);
		param.Add(MetricsParameter.NAME, name);
		param.Add(MetricsParameter.REWARD, reward);
		param.Add(MetricsParameter.PRICE, price);
		param.Add(MetricsParameter.IAPTYPE, type);
		
		return param;
	}

	#endregion
}
