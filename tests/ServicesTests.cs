/*
 * Drives the game through scripted commands against a local config server from ServicesRegistry,
 * checking config download, caching and refusal, metrics and native bridge calls, credit
 * redemption, ad events, theme bundle downloads and screen sleep. Native calls are checked by the
 * lines they write to Console, so each test redirects Console.Out into a StringWriter for its own
 * run. Most tests start on the level map through LevelMap or LevelMapUpToStage. Dispose puts the
 * console back, stops the server and turns the debug flag off so later tests don't inherit them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ads;
using MiniJSON;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class ServicesTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this buffer only ever holds the current test's
	/// output.
	/// </summary>
	private readonly StringWriter console = new StringWriter();
	/// <summary>
	/// Read when the field is initialized, before the constructor swaps the writer, so Dispose can
	/// restore it.
	/// </summary>
	private readonly TextWriter original = Console.Out;

	public ServicesTests()
	{
		Console.SetOut(console);
	}

	public void Dispose()
	{
		Console.SetOut(original);
		// Runs after every test, including those that never started a server or failed before
		// reaching their own StopServer call.
		ServicesRegistry.StopServer();
		Engine.IsDebugBuild = false;
	}

	// Launches once so the tutorial counts as done, then again into LevelMap.
	private static Game LevelMap()
	{
		Game game = new Game();
		// Written before Player.Start so the launch sees the tutorial as done; a fresh launch
		// otherwise opens TutorialScene, as StartUpTests shows.
		PlayerPrefs.SetInt("tutorialLevelComplete", 1);
		PlayerPrefs.Save();
		Player.Start(game.DataPath);
		game.Do("run 3\ntap TapToStartButton\nrun 3");
		return game;
	}

	// LevelMap with the stages before this one cleared and this one unlocked.
	private static Game LevelMapUpToStage(int stageId)
	{
		Game game = LevelMap();
		UserSaveData save = Singleton<GameHandler>.Instance.UserSaveData;
		// Clears every stage below stageId with three stars; for stageId 4 that is stages 1, 2 and
		// 3, and stage 4 is then unlocked unranked.
		for (int stage = 1; stage < stageId; stage++)
		{
			save.AddStageCleared(new StageInfo(stage, RankStar.Three, StageState.Cleared));
		}
		save.AddUnlockedStage(new StageInfo(stageId, RankStar.Unranked, StageState.Unlocked));
		save.Save();
		// The map on screen was built before these changes, so the game is relaunched to build it
		// from the new save.
		game.Launch();
		game.Do("run 3\ntap TapToStartButton\nrun 5");
		return game;
	}

	private static string ConfigVersion()
	{
		// After a successful server download the tests expect "2"; when the tables are refused
		// they expect "1", the config the launch started with.
		return Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.GameConfig["ConfigUpdateVersion"];
	}

	private static string ErrorLogText(Game game)
	{
		string file = Path.Combine(game.DataPath, ErrorLog.FileName);
		// A missing log file gives an empty string, so the Contains checks fail as assertions
		// instead of throwing.
		return File.Exists(file) ? File.ReadAllText(file) : "";
	}

	[Fact]
	public void SyncShowsItsDateAndTheNextLaunchReadsTheCachedConfig()
	{
		ServicesRegistry.StartServer();
		Game game = LevelMap();
		string synced = game.Do("tap SettingsButton\nrun 1\ntap BuildVersion\nlook");
		// Single requires exactly one ConfigLastSync line in the dump of what is on screen.
		string date = synced.Split('\n').Single(line => line.StartsWith("ConfigLastSync "));
		// The pattern expects numbers joined by dashes with a two-digit last part, then hh:mm and
		// a single A or P.
		Assert.Matches("text=\"\\d+-\\d+-\\d\\d \\d\\d:\\d\\d [AP]\"", date);
		Assert.Equal("2", ConfigVersion());
		// The god ability handler must hold the same object as the current config, not an older
		// copy.
		Assert.Same(CavemanConfigXML.CurrentGameConfig, Singleton<GameHandler>.Instance.GodAbilityHandler.config);

		ServicesRegistry.StopServer();
		// With the server stopped, version 2 and the same sync date can only come from what the
		// first launch cached.
		Player.Start(game.DataPath);
		string cached = game.Do("run 3\ntap TapToStartButton\nrun 3\ntap SettingsButton\nrun 1\ntap BuildVersion\nlook");
		Assert.Contains(date, cached);
		Assert.Equal("2", ConfigVersion());
	}

	[Fact]
	public void ServerTablesKeepTheirDecimalsOnADeviceWithACommaDecimalSeparator()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma; the test checks that 1.5 still comes through under
		// such a culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			ServicesRegistry.StartServer();
			LevelMap();
			Warrior fireWarrior = Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.GetWarriorWithKey("fireWarrior");
			Assert.Equal(1.5f, CavemanConfigXML.GetWarriorUpgradeFromWarrior(fireWarrior, 1).BaseAttackTime);
			Assert.Equal("2", ConfigVersion());
		}
		finally
		{
			// Restored in finally so a failing assertion doesn't leave later tests running under
			// de-DE.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ServerAnsweringAnErrorStatusKeepsTheOldConfigAndLogsIt()
	{
		ConfigServer server = ServicesRegistry.StartServer();
		Engine.IsDebugBuild = true;
		Game game = LevelMap();
		// Set after the launch, so the first download succeeds; only the request that follows the
		// pause and resume gets the 500.
		server.Status = "500";
		string popup = game.Do("pause\nresume\nrun 1\nlook");
		Assert.Contains("ErrorMessage", popup);
		Assert.Contains("500 Internal Server Error", ErrorLogText(game));
		// Still "2": the failed request leaves the config from the first download in place.
		Assert.Equal("2", ConfigVersion());
	}

	[Fact]
	public void SyncButtonDownloadsTheTablesAgain()
	{
		ConfigServer server = ServicesRegistry.StartServer();
		Game game = LevelMap();
		int before = server.Requests.Count;
		game.Do("tap SettingsButton\nrun 1\ntap SyncConfigButton\nrun 1");
		Assert.Equal(before + 1, server.Requests.Count(r => r.Contains("getData.php")));
	}

	[Fact]
	public void GameEventsGoToTheNativeMetricsWithTheirNineParameters()
	{
		Game game = LevelMapUpToStage(4);
		Assert.Contains("MetricsManager, startFlurrySession:", console.ToString());
		game.Do("touch 640 260\nrun 1\ntap Battle\nrun 5");
		// Last matching line, so it is the EnterBattle sent for this battle.
		string sent = console.ToString().Split('\n').Last(line => line.Contains("MetricsManager, logEvent, [\"EnterBattle\""));
		// Cuts the text down to the JSON argument array by dropping what comes before it and the
		// trailing ")" and "\r"; element 2 is the parameter dictionary.
		List<object> call = (List<object>)Json.Deserialize(sent.Substring(sent.IndexOf("[\"EnterBattle\"")).TrimEnd(')', '\r'));
		Dictionary<string, object> parameters = (Dictionary<string, object>)call[2];
		Assert.Equal(9, parameters.Count);
		// Parameter values are strings, so the stage is "4" and not the number 4.
		Assert.Equal("4", parameters["stage"]);
	}

	[Fact]
	public void BecomingActiveLogsALaunchAndChecksCreditsAndResigningLogsTheExit()
	{
		ConfigServer server = ServicesRegistry.StartServer();
		// A copy of the tables with redeemCredits changed from 0 to 1.
		server.TablesPath = Tables(server, "redeemCredits\t0", "redeemCredits\t1");
		Game game = LevelMap();
		game.Do("native OnApplicationDidBecomeActive\nnative OnApplicationWillResignActive");
		string sent = console.ToString();
		Assert.Contains("MetricsManager, logEvent, [\"Launch\"", sent);
		Assert.Contains("RedeemCreditsHelper, check", sent);
		Assert.Contains("MetricsManager, logEvent, [\"Exit\"", sent);

		int flowers = StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID);
		// Hard credits of 50 add 50 flowers; StoreTests checks that Soft credits add none.
		game.Do("native DidReceiveCredits {\"creditType\":\"Hard\",\"credits\":\"50\"}");
		Assert.Equal(flowers + 50, StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID));
	}

	[Fact]
	public void ErrorsAreRecordedAndCrashLogsAreMailedByTheNativeSide()
	{
		Game game = LevelMap();
		Assert.Contains("Flight Error", ErrorLogText(game));
		MailCrashLogsBindings.MailCrashLogs();
		Assert.Contains("receiveMessage(MailCrashLogsBinding, mailCrashLogs)", console.ToString());
	}

	[Fact]
	public void FacebookStartsWithTheConfigsAppIdAndSendsOnlyTheFieldsSet()
	{
		ServicesRegistry.StartServer();
		Game game = LevelMap();
		// Launched again, and this second start is expected to initialize Facebook with the app id
		// from the config.
		Player.Start(game.DataPath);
		Assert.Contains("FacebookAppEventHandler, initialize, [\"123456789012345\"]", console.ToString());
		Assert.Contains("FacebookAppEventHandler, activateApp", console.ToString());
		MetricsManager.LogFacebookEvent("stage_won", null);
		Assert.Contains("FacebookAppEventHandler, logEvent, [{\"_eventName\":\"stage_won\"}]", console.ToString());
	}

	[Fact]
	public void AdEventsAreParsed()
	{
		double amount = 0;
		string type = null;
		Action<double, string> onReward = (a, t) => { amount = a; type = t; };
		Game game = LevelMap();
		// Subscribed after the launch and removed in finally, because a static event would
		// otherwise keep this handler for later tests.
		AdsAppLovinEvents.OnRewardInfoApproved += onReward;
		try
		{
			// A pipe-separated message: the event name, the amount and the reward type.
			game.Do("applovin REWARDAPPROVEDINFO|5|coins");
		}
		finally
		{
			AdsAppLovinEvents.OnRewardInfoApproved -= onReward;
		}
		Assert.Equal(5, amount);
		Assert.Equal("coins", type);
	}

	[Fact]
	public void StageSixDownloadsTheThemeBundlesThenStarts()
	{
		ConfigServer server = ServicesRegistry.StartServer();
		Game game = LevelMapUpToStage(6);
		AssetsChecker checker = Singleton<GameHandler>.Instance.AssetsChecker;
		Assert.False(checker.AllBundlesDownloaded());
		game.Do("touch 650 470\nrun 1");
		Assert.True(checker.AllBundlesDownloaded());
		// Three requests to bundle paths are expected during the first touch on stage 6.
		Assert.Equal(3, server.Requests.Count(r => r.Contains("/bundles/")));
		Assert.Equal("GameScene", game.Do("touch 650 470\nrun 1\ntap Battle\nrun 5\nscene").Trim());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ScreenStaysAwakeFor180SecondsAfterATouch()
	{
		Game game = LevelMap();
		// The touch comes at 100 s; 170 s later is still inside the 180 s window, and the next 20
		// s take it to 190 s, past the window.
		game.Do("run 100\ntouch 10 10\nrun 170");
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		game.Do("run 20");
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
	}

	[Fact]
	public void RequestHashIsMd5OfTheKeysMd5AndTheValues()
	{
		string[] values = { "com.example.game", "live", "test-udid", "1.0" };
		// A fixed expected digest for these four values and key; changing the order or joining of
		// the hashed values changes it.
		Assert.Equal("53b72d2cdb655797a0348049d6f24191", kaServerUtils.GetHash(values, "test-udid"));
	}

	[Fact]
	public void TablesWhoseFlightLinesDisagreeAreRefused()
	{
		ConfigServer server = ServicesRegistry.StartServer();
		// Makes the tables' closing flight line differ from the opening one, so they are refused
		// and version "1" stays loaded.
		server.ClosingFlight = 3;
		Game game = LevelMap();
		Assert.Contains("Error parsing flight data.", ErrorLogText(game));
		Assert.Equal("1", ConfigVersion());
	}

	[Fact]
	public void ARowWithABadValueIsReportedWithItsTableAndLine()
	{
		ConfigServer server = ServicesRegistry.StartServer();
		// Replaces the 300 in the Caves row with text that is not a number.
		server.TablesPath = Tables(server, "Artillery Cave\tartilleryWarrior\t300", "Artillery Cave\tartilleryWarrior\tlots");
		Game game = LevelMap();
		// "\r" is removed so the expected text matches whether the log uses LF or CRLF line ends.
		Assert.Contains("table: Caves\nline: 1", ErrorLogText(game).Replace("\r", ""));
		Assert.Equal("1", ConfigVersion());
	}

	// A copy of the server's tables with one text replaced.
	private static string Tables(ConfigServer server, string text, string replacement)
	{
		// The GUID keeps the copies made by different tests from sharing a file.
		string file = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllText(file, File.ReadAllText(server.TablesPath).Replace(text, replacement));
		return file;
	}
}
