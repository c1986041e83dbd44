/*
 * Checks the Soomla store inventory and purchases on the level map and in battle: flowers carried
 * over from the save, paid heroes, credits, the battle item shop and the debug cheats HUD. Each
 * game is opened through LevelMapTests.OpenMap with the save content the test needs. Console
 * output is captured so market and metrics calls can be checked. Dispose resets the static
 * MarketStandIn.AnswerPaid and Engine.IsDebugBuild so they don't leak into the next test.
 */
using System;
using System.IO;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class StoreTests : IDisposable
{
	private readonly StringWriter console = new StringWriter();
	private readonly TextWriter original = Console.Out;

	public StoreTests()
	{
		Console.SetOut(console);
	}

	public void Dispose()
	{
		Console.SetOut(original);
		MarketStandIn.AnswerPaid = false;
		Engine.IsDebugBuild = false;
	}

	/// <summary>
	/// Save entries for stages 1 and 2, both cleared with three stars, which lets stage 3 be listed
	/// as unlocked.
	/// </summary>
	private static readonly string Cleared = LevelMapTests.Stage(1, 3, "Cleared") + LevelMapTests.Stage(2, 3, "Cleared");

	private static int Flowers()
	{
		return StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID);
	}

	[Fact]
	public void StoreStartsWithTheConfigsProductsAndTheSavedFlowers()
	{
		Game game = LevelMapTests.OpenMap("", "", "<Flowers>300</Flowers>");
		Assert.Equal(300, Flowers());
		Assert.Equal(0, StoreInventory.GetItemBalance("crafterHero"));
		// The map's first save keeps them (it is read once written past them, up to the element that follows).
		Assert.Contains("<Flowers>300</Flowers>", LevelMapTests.SaveFile(game, "<RateMePopupOcurrence>"));
	}

	[Fact]
	public void SavedFlowersGoToTheStoreOnlyOnce()
	{
		Game game = LevelMapTests.OpenMap("", "", "<Flowers>300</Flowers>");
		// The next launch finds a save that still lists its flowers: they are not given again.
		LevelMapTests.SaveFile(game, "<State>Unlocked</State>");
		// Overwrites the save with one that still lists 300 flowers; after the relaunch the
		// balance must stay at 300, not rise to 600.
		File.WriteAllText(Path.Combine(game.DataPath, LevelMapTests.SaveFolder, "User.xml"), "<UserSaveData><Flowers>300</Flowers></UserSaveData>");
		game.Launch();
		Assert.Equal(300, Singleton<GameHandler>.Instance.UserSaveData.Flowers);
		Assert.Equal(300, Flowers());
	}

	[Fact]
	public void APaidHeroUnlocksIsSavedAndReportedToMetrics()
	{
		Game game = LevelMapTests.OpenMap();
		game.Do("tap HeroSelectionButton\nrun 1");
		// Set only once the hero menu is open, so the purchase made by the next tap is answered as
		// paid.
		MarketStandIn.AnswerPaid = true;
		// The buy button disappears once the hero is bought.
		Assert.DoesNotContain("BuyHero3", game.Do("tap BuyHero3\nrun 1\nlook"));
		game.Do("tap Hero3\nrun 1");
		Assert.Equal("crafterHero", PlayerPrefs.GetString("lastUsedHeroCaveman"));
		Assert.Contains("<heroKey>crafterHero</heroKey><unlocked>true</unlocked>", LevelMapTests.SaveFile(game, "crafterHero").Replace("\n", "").Replace(" ", ""));
		Assert.Contains("MetricsManager, logEvent, [\"BuyHero\"", console.ToString());
	}

	[Fact]
	public void FlowersGivenThenSpentLeaveTheRightBalance()
	{
		Game game = LevelMapTests.OpenMap(Cleared, LevelMapTests.Stage(3, 1, "Unlocked"), "<Flowers>300</Flowers>");
		// 300 saved plus 50 hard credits makes the 350 the shop shows; buying the 2-for-50 item
		// brings it back to 300, and the relaunch keeps 300.
		ServicesRegistry.SendNativeEvent("DidReceiveCredits", "{\"creditType\":\"Hard\",\"credits\":\"50\"}");
		string shop = game.Do("touch 470 180\nrun 1\ntap Battle\nrun 5\ntap GodIntroOk\nrun 1\ntap item_shop\nrun 1\nlook");
		Assert.Contains("FlowerText (-300, 330) text=\"350\"", shop);
		Assert.Contains("2 for 50 flowers", shop);
		Assert.Contains("FlowerText (-300, 330) text=\"300\"", game.Do("tap BuyButton\nrun 1\nlook"));
		game.Launch();
		Assert.Equal(300, Flowers());
	}

	[Fact]
	public void CheatsHudUnlocksAllCavesOnTheBuildMenu()
	{
		Game game = LevelMapTests.OpenMap(Cleared, LevelMapTests.Stage(3, 1, "Unlocked"));
		// A debug build, as GAME_DEBUG=1 makes the start's.
		Engine.IsDebugBuild = true;
		game.Do("touch 470 180\nrun 1\ntap Battle\nrun 5\ntap GodIntroOk\nrun 1\ntouch 470 200\nrun 3\ntap GruntCaveButton(Clone)\nrun 8");
		// Checked before the cheats are used, so the cave is known to have been locked.
		Assert.False(Singleton<GameHandler>.Instance.LevelManager.IsCaveUnlock("artilleryCave"));
		string cheats = game.Do("tap CheatsButton\nrun 1\ntap UnlockAllCaves\ntap MaxLevelCaves\ntap SpawnIcebox\ntap InfiniteItems\nrun 1\nlook");
		Assert.Contains("IceboxEffect(Clone)", cheats);
		Assert.Contains("InfiniteItems (0, -10) text=\"Items: ON\"", cheats);
		CaveController cave = UnityEngine.Object.FindObjectOfType<CaveController>();
		Assert.Equal(cave.MaxLevel, cave.Level);

		// Opens another slot's build menu, which now lists caves that were locked before the
		// cheat.
		string menu = game.Do("tap CheatsButton\nrun 1\ntouch 470 440\nrun 3\nlook");
		Assert.Contains("sprite=artilleryCave_icon", menu);
		Assert.Contains("sprite=modernCave_icon", menu);
		Assert.Equal("LevelBuilderMapSelect", game.Do("tap CheatsButton\nrun 1\ntap LevelBuilderCheatButton\nrun 1\nscene").Trim());
	}

	[Fact]
	public void UnknownProductIdsAreNotSold()
	{
		Game game = LevelMapTests.OpenMap();
		MarketStandIn.AnswerPaid = true;
		Singleton<GameHandler>.Instance.StoreManager.Purchase("cavemanHero");
		// No "Market:" line means the unknown id never reached the market.
		Assert.DoesNotContain("Market:", console.ToString());
		Assert.False(Singleton<GameHandler>.Instance.UserSaveData.IsHeroUnlocked("cavemanHero"));
	}

	[Fact]
	public void OnlyHardCreditsBecomeFlowers()
	{
		Game game = LevelMapTests.OpenMap();
		// Soft credits are ignored, so the balance stays 0.
		ServicesRegistry.SendNativeEvent("DidReceiveCredits", "{\"creditType\":\"Soft\",\"credits\":\"50\"}");
		Assert.Equal(0, Flowers());
	}
}
