using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// The first launch's level-1 tutorial from the welcome to its end, played where the screen
	/// shows things: each textbox asks, the player touches what it points at (or the icon, the
	/// hand) and the next one shows; once over, the next launch opens the level map.
	/// </summary>
	[Fact]
	public void FirstLaunchTutorialRunsToItsEndAndTheNextLaunchOpensTheLevelMap()
	{
		Game game = new Game();
		game.Do("run 3\n" + Touch("TapToStartButton") + "\nrun 5");
		// What the player does, read from the screen at that moment, then what the screen shows.
		(System.Func<string> does, string shows)[] steps =
		{
			(() => Touch("LetsRockButton") + "\nrun 3", "This is you!"),
			(() => Touch("HeroMain(Clone)") + "\nrun 2", "This is your Cave!"),
			(() => Touch("AltarSprite") + "\nrun 4", "TAP to move here."),
			// The hero walks to the lit slot; its build menu opens and the cave popup explains it.
			(() => Touch("FakeSpotlight") + "\nrun 6", "CaveInfoCloseButton"),
			(() => Touch("CaveInfoCloseButton") + "\nrun 1", "sprite=gruntCave_icon"),
			(() => Touch("GruntCaveButton(Clone)") + "\nrun 3", "Tap to see next wave info"),
			(() => Touch("WaveIcon") + "\nrun 1", "Tap again to call it early"),
			(() => Touch("WaveInfoPopup(Clone)") + "\nrun 8", "Monster info!"),
			(() => Touch("NewMonsterIcon") + "\nrun 2", "Text (220, 290) text=\"Tap here to close.\""),
			(() => Touch("Close") + "\nrun 2", "Rally Flag"),
			(() => Touch("RallyIcon") + "\nrun 1", "Rally your caveman here!"),
			// The warriors kill a shrew, which drops a pebble for the hero to pick up.
			(() => Pointed("Rally your caveman here!", 0, -60) + "\nrun 14", "Look! Pebbles!"),
			(() => Pointed("Look! Pebbles!", -40, -60) + "\nrun 27", "HandPointer(Clone)"),
			// The hand points at the next wave: a touch shows its info, a second calls it.
			(() => Touch("HandPointer(Clone)") + "\nrun 1\n" + Touch("HandPointer(Clone)") + "\nrun 40", "The Elk is stronger than those puny snouts!"),
			(() => Pointed("The Elk is stronger", 0, 60) + "\nrun 2", "We need a stronger warrior!"),
			// The hero, who walked to the wave icon, stood in the elks' path and was knocked out:
			// once up (his death time), he walks to the lit slot from the north-west, where the
			// built cave's range must hold him.
			(() => "run 10\n" + Touch("CaveSlot(Clone)", -100, 100) + "\nrun 4\n" + Touch("CaveSlot(Clone)") + "\nrun 6", "CaveInfoCloseButton"),
			(() => Touch("CaveInfoCloseButton") + "\nrun 1\n" + Touch("TankCaveButton(Clone)") + "\nrun 8", "Rally your tank cavemen here!"),
			(() => Touch("RallyIcon") + "\nrun 1\n" + Pointed("Rally your tank cavemen here!", 0, -60) + "\nrun 20", "Move to your cave! Hurry!"),
			(() => Pointed("Move to your cave!", -100, -40) + "\nrun 4", "Rally Flag"),
			(() => Touch("RallyIcon") + "\nrun 1", "Rally your caveman here!"),
			// The last wave: its elks keep the warriors busy while its shrews and the mammoth run
			// on; the gods send help.
			(() => Pointed("Rally your caveman here!", 0, -60) + "\nrun 60", "Drops a boulder on the monsters below."),
			(() => Touch("GodAbilityLetsRockButton") + "\nrun 2", "HandPointer(Clone)"),
			(() => Touch("rockSlide") + "\nrun 1", "text=\"TAP!\""),
			(() => Pointed("TAP!", -120, -40) + "\nrun 20", "Stand by rocks to throw stones!"),
		};
		foreach ((System.Func<string> does, string shows) in steps)
		{
			Assert.Contains(shows, game.Do(does() + "\nlook"));
		}
		Assert.Equal(0, PlayerPrefs.GetInt("tutorialLevelComplete"));
		// The hero stands by the flashing rock; the helpers build their caves and the crafter goes
		// round them.
		game.Do(Pointed("Stand by rocks", 85, -40) + "\nrun 15");
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialLevelComplete"));
		Assert.Empty(Engine.Errors);

		game.Launch();
		Assert.Equal("LevelMap", game.Do("run 3\n" + Touch("TapToStartButton") + "\nrun 3\nscene").Trim());
	}

	/// <summary>
	/// A touch where the active object named name shows, moved by dx, dy, through the camera that
	/// draws its layer.
	/// </summary>
	private static string Touch(string name, float dx = 0, float dy = 0)
	{
		return TouchAt(Engine.AllObjects.Last(go => go.activeInHierarchy && go.name == name), dx, dy);
	}

	/// <summary>
	/// A touch where the textbox that reads text points: at its arrow, moved by dx, dy.
	/// </summary>
	private static string Pointed(string text, float dx, float dy)
	{
		tk2dTextMesh shown = Object.FindObjectsOfType<tk2dTextMesh>().Last(mesh => mesh.text.StartsWith(text) && mesh.transform.parent.name == "Bubble");
		return TouchAt(shown.transform.parent.Find("Arrow").gameObject, dx, dy);
	}

	private static string TouchAt(GameObject shown, float dx, float dy)
	{
		Camera camera = Camera.allCameras.First(c => (c.cullingMask & (1 << shown.layer)) != 0);
		Vector3 screen = camera.WorldToScreenPoint(shown.transform.position);
		return string.Format(CultureInfo.InvariantCulture, "touch {0:0} {1:0}", screen.x + dx, screen.y + dy);
	}

	/// <summary>
	/// Stage 3 introduces the rock throw once: Got it saves the key and the game goes on.
	/// </summary>
	[Fact]
	public void StageThreeIntroducesTheRockThrow()
	{
		Game game = GameSceneTests.AtStagePopup(3);
		PlayerPrefs.DeleteKey(TutorialHeroThrowPopUpController.HeroThrowPopUpShownKey);
		game.Do("tap Battle\nrun 5");
		Assert.Contains("Stand by rocks and your hero throws stones", game.Do("look"));
		Assert.Equal(0f, Time.timeScale);

		game.Do("tap HeroThrowGotItButton\nrun 3");
		Assert.Equal(1, PlayerPrefs.GetInt(TutorialHeroThrowPopUpController.HeroThrowPopUpShownKey));
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Object.FindObjectOfType<TutorialLevelThreeHandler>());
	}

	[Fact]
	public void RockThrowIntroIsSkippedOnceSeen()
	{
		Game game = GameSceneTests.AtStagePopup(3);
		PlayerPrefs.SetInt(TutorialHeroThrowPopUpController.HeroThrowPopUpShownKey, 1);
		Assert.DoesNotContain("HeroThrowGotItButton", game.Do("tap Battle\nrun 5\nlook"));
	}

	/// <summary>
	/// Stage 2's first visit from the stage map, in one sitting: the hero walks into a flower patch
	/// and picks up its flowers as the spotlight asks, opens the store (its textbox on the screen),
	/// buys a fireball and burns the first wave's shrew; with the second wave the player touches the
	/// lit grunt cave, the hero walks there and its controls open, the cave is sold and a mud cave
	/// built, which the hero dances at into the first upgrade's flower walkthrough; the third wave's
	/// flyers bring the slinger cave, and the hero walks to the lit rock. Each group's key is saved.
	/// </summary>
	[Fact]
	public void StageTwoFirstVisitPlaysEveryGroupInOneSitting()
	{
		Game game = GameSceneTests.AtStagePopup(2);
		PlayerPrefs.DeleteKey("CaveUpgradeFlowerTutorialShown");
		Assert.Contains("text=\"Flowers!\"", game.Do("tap Battle\nrun 5\ntouch 250 210\nrun 5\nlook"));
		string store = game.Do("touch 302 170\nrun 1\ntap FlowerLoot(Clone)\ntap FlowerLoot(Clone)\nrun 6\nlook");
		Assert.Contains("Text (325, -230) text=\"Use your flowers at the supply store!\"", store);
		Assert.Contains("FlowerText (-300, 330) text=\"200\"", store);
		Assert.Contains("text=\"TAP\"", game.Do("tap item_shop\nrun 2\nlook"));
		Assert.Equal(1, PlayerPrefs.GetInt(TutorialLevelTwoHandler.ItemStoreTutorialFinishKey));
		Assert.Contains("Get 5 more fireballs!", game.Do("tap ShopItem_fireball\nrun 2\nlook"));
		Assert.Contains("FakeSpotlight (50, 600)", game.Do("tap BuyButton\nrun 1\ntap CloseButton\nrun 3\nlook"));

		Assert.Contains("Your purchased items are here!", game.Do("tap WaveIndicator(Clone)\nrun 1\ntap WaveIndicator(Clone)\nrun 3\nlook"));
		Assert.Contains("text=\"TAP!\"", game.Do("tap ItemHudButton\nrun 1\ntap fireballItem\nrun 2\nlook"));
		Assert.Contains("You can sell your towers", game.Do("touch 74 611\nrun 43\nlook"));

		Assert.Contains("HOLD FINGER HERE", game.Do("touch 180 495\nrun 5\nlook"));
		Assert.Contains("Mud cavemen!", game.Do("hold SellButton 1.2\nrun 3\nlook"));
		Assert.Equal(1, PlayerPrefs.GetInt(TutorialLevelTwoHandler.SellTowerTutorialFinishKey));
		Assert.Contains("Tap and hold Upgrade to finish it at once with flowers.", game.Do("tap MudthrowerCaveButton(Clone)\nrun 35\nlook"));
		game.Do("tap FlowerAlertButton\nrun 1\ntap FlowerAlertButton\nrun 1");
		Assert.Equal(1, PlayerPrefs.GetInt("CaveUpgradeFlowerTutorialShown"));

		Assert.Contains("NewCaveOkButton", game.Do("run 30\nlook"));
		Assert.Equal(1, PlayerPrefs.GetInt(TutorialLevelTwoHandler.SlingerTutorialFinishKey));
		string rock = game.Do("tap NewCaveOkButton\nrun 1\ntouch 760 400\nrun 9\ntap SlingerCaveButton(Clone)\nrun 12\nlook");
		Assert.Contains("CaveRoof (760, 375) sprite=slingerCave_roof", rock);
		Assert.Contains("Stand by this rock to throw stones!", rock);
		game.Do("tap FakeSpotlight\nrun 6");
		Assert.Equal(1, PlayerPrefs.GetInt(TutorialLevelTwoHandler.RockThrowTutorialFinishKey));
		Assert.Empty(Object.FindObjectsOfType<TutorialStepBase>());
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// Stage 2 entered: the hero walks into the flower patch and its two flowers are picked up.
	/// </summary>
	private const string StageTwoFlowers = "tap Battle\nrun 5\ntouch 250 210\nrun 5\ntouch 302 170\nrun 1\ntap FlowerLoot(Clone)\ntap FlowerLoot(Clone)\nrun 6";

	/// <summary>
	/// The wave called as soon as the spotlight shows it: under this seed its first shrew takes the
	/// near lane and enters the combat zone before the item step listens; the step finds it on the
	/// field and the items still show.
	/// </summary>
	[Fact]
	public void StageTwoItemStepFindsAShrewAlreadyInTheCombatZone()
	{
		Game game = GameSceneTests.AtStagePopup(2);
		game.Do(StageTwoFlowers);
		game.Do("tap item_shop\nrun 2\ntap ShopItem_fireball\nrun 2\ntap BuyButton\nrun 1\ntap CloseButton\nrun 3");
		UnityEngine.Random.InitState(2);
		Assert.Contains("Your purchased items are here!", game.Do("tap WaveIndicator(Clone)\nrun 1\ntap WaveIndicator(Clone)\nrun 3\nlook"));
		Assert.Contains("text=\"TAP!\"", game.Do("tap ItemHudButton\nrun 1\ntap fireballItem\nrun 2\nlook"));
	}

	/// <summary>
	/// With the store seen, stage 2 skips the flower and item groups: its first wave shows at once,
	/// and the sell group starts with the second wave.
	/// </summary>
	[Fact]
	public void StageTwoWithTheStoreSeenStartsWithTheWavesAndTheSellGroup()
	{
		Game game = GameSceneTests.AtStagePopup(2);
		PlayerPrefs.SetInt(TutorialLevelTwoHandler.ItemStoreTutorialFinishKey, 1);
		Assert.Contains("You can sell your towers", game.Do("tap Battle\nrun 5\ntap WaveIndicator(Clone)\nrun 1\ntap WaveIndicator(Clone)\nrun 40\nlook"));
		Assert.DoesNotContain(Object.FindObjectsOfType<TutorialStepBase>(), step => step.stepTag == "FlowerTutorial" || step.stepTag == "ItemTutorial");
	}

	/// <summary>
	/// Leaving stage 2 before the store has been opened takes back the flowers the tutorial gave.
	/// </summary>
	[Fact]
	public void LeavingStageTwoBeforeTheStoreTakesBackItsFlowers()
	{
		Game game = GameSceneTests.AtStagePopup(2);
		game.Do(StageTwoFlowers);
		Assert.Equal(200, Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID));

		Assert.Equal("LevelMap", game.Do("tap PauseButton\nrun 1\ntap Quit\nrun 5\nscene").Trim());
		Assert.Equal(0, Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID));
	}

	/// <summary>
	/// A group already seen is skipped, and the pebbles its cave would have cost are given back.
	/// </summary>
	[Fact]
	public void SkippedStageTwoGroupsRefundTheirCaves()
	{
		Game game = GameSceneTests.AtStagePopup(2);
		PlayerPrefs.SetInt(TutorialLevelTwoHandler.SellTowerTutorialFinishKey, 1);
		PlayerPrefs.SetInt(TutorialLevelTwoHandler.SlingerTutorialFinishKey, 1);
		PlayerPrefs.SetInt(TutorialLevelTwoHandler.RockThrowTutorialFinishKey, 1);
		game.Do("tap Battle\nrun 5");

		CavemanConfigXML config = GameHandler.Instance.CavemanConfig.ConfigXml;
		int refund = config.GetCaveWithKey("gruntCave").GetLevel(1).CostAmount + config.GetCaveWithKey("slingerCave").GetLevel(1).CostAmount;
		Assert.Equal(config.GetStageWithId(2).InitialCoins + refund, Object.FindObjectOfType<GameController>().PlayerCurrency.Pebbles);
		Assert.DoesNotContain(Object.FindObjectsOfType<TutorialStepBase>(), step => step is TutorialSelectGruntCave || step is TutorialIntroduceSlinger);
	}

	/// <summary>
	/// Stage 5 from the stage map runs its two groups side by side: the hero mends the broken bone
	/// wall and the store shows the new item; the upgrade texts go by as the player taps and
	/// upgrades a cave. Then the handler is done and the waves go on.
	/// </summary>
	[Fact]
	public void StageFivePlaysItsRepairAndUpgradeGroups()
	{
		Game game = GameSceneTests.AtStagePopup(5);
		string start = game.Do("tap Battle\nrun 5\nlook");
		Assert.Contains("Stand next to this bone wall to repair it!", start);
		Assert.Contains("In this level, you can upgrade caves.", start);
		// The hero's walk to the wall is also the tap that the upgrade box waits for.
		Assert.Contains("Upgrading takes time. This bar is the timer", game.Do("touch 640 410\nrun 20\nlook"));
		Assert.Equal(1, PlayerPrefs.GetInt(TutorialLevelFiveHandler.TutorialRepairFinishKey));

		// A tap on the store's icon (a touch on the screen) also takes the timer text down.
		Assert.Contains("text=\"NEW\"", game.Do("tap ItemShopIcon\nrun 2\nlook"));
		Assert.Contains("Tap and hold to use flowers", game.Do("tap CloseButton\nrun 2\nlook"));
		Assert.Equal(1, PlayerPrefs.GetInt(TutorialLevelFiveHandler.TutorialBoneBarricadeFinishKey));

		game.Do("touch 470 200\nrun 3\ntap GruntCaveButton(Clone)\nrun 7.5\nhold UpgradeButton 1.2\nrun 1");
		Assert.Contains("Great! This cave is now much stronger!", game.Do("touch 100 700\nrun 2\nlook"));
		Assert.Contains("WaveIcon", game.Do("touch 100 700\nrun 2\nlook"));
		Assert.Null(Object.FindObjectOfType<TutorialLevelFiveHandler>());
		Assert.Equal(1, PlayerPrefs.GetInt(TutorialLevelFiveHandler.TutorialUpgradeIntroFinishKey));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StageFiveWithItsGroupsDoneStartsTheWaves()
	{
		Game game = GameSceneTests.AtStagePopup(5);
		PlayerPrefs.SetInt(TutorialLevelFiveHandler.TutorialRepairFinishKey, 1);
		PlayerPrefs.SetInt(TutorialLevelFiveHandler.TutorialBoneBarricadeFinishKey, 1);
		PlayerPrefs.SetInt(TutorialLevelFiveHandler.TutorialUpgradeIntroFinishKey, 1);
		game.Do("tap Battle\nrun 5");
		Assert.Null(Object.FindObjectOfType<TutorialLevelFiveHandler>());
		Assert.Contains("WaveIndicator(Clone)", string.Join(",", Engine.AllObjects.Where(go => go.activeInHierarchy).Select(go => go.name)));
		// Loot expires again: the flowers a patch leaves lying are gone after their time.
		Assert.Contains("FlowerLoot(Clone)", game.Do("tap flower_patch_1\nrun 5\nlook"));
		Assert.DoesNotContain("FlowerLoot(Clone)", game.Do("run 10\nlook"));
	}
}
