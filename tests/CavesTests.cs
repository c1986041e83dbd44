using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Caves on stage 3 (grass_02: 280 pebbles; slots at (180, 480), (470, 440), (470, 200) and
/// (760, 400); the camera shows the map as the screen, so a touch at a slot's place taps it; caves
/// stand 25 below their slot). A touch sends the hero there; a slot or cave opens its menu once the
/// hero stands by it.
/// </summary>
public class CavesTests
{
	private const string Slot2 = "touch 470 200\nrun 3\n";

	private static string Pebbles(Game game)
	{
		return game.Do("look").Split('\n').First(line => line.StartsWith("PebbleText"));
	}

	/// <summary>
	/// Builds the cave on the slot the hero is sent to, and waits for its warriors (the site takes
	/// 5.4 s, the cave opens its controls and sends its warriors 1.5 s later).
	/// </summary>
	private static string Build(Game game, string touchSlot, string caveKey)
	{
		return game.Do(touchSlot + "tap " + CavesRegistry.ButtonPrefab(caveKey) + "(Clone)\nrun 7.5\nlook");
	}

	[Fact]
	public void BuildingACaveOnASlotPaysItsCostAndItsWarriorsCome()
	{
		Game game = GameSceneTests.InStage3();
		// Flowers that come while a menu opens leave its buttons off until it has opened.
		string opening = game.Do("touch 470 440\nrun 0.2\nnative DidReceiveCredits {\"creditType\":\"Hard\",\"credits\":\"50\"}\ntouch 470 460\nrun 1\nlook");
		Assert.Contains("PebbleText (-440, 330) text=\"280\"", opening);
		Assert.Contains("CaveIcon (470, 510) sprite=gruntCave_icon", opening);

		string menu = game.Do(Slot2 + "look");
		Assert.Equal(4, GameSceneTests.Count(menu, "CaveIcon"));
		Assert.Contains("CaveIcon (470, 270) sprite=gruntCave_icon", menu);
		Assert.Contains("PriceText (480, 240) text=\"70\"", menu);

		string built = Build(game, "", "gruntCave");
		Assert.Contains("PebbleText (-440, 330) text=\"210\"", built);
		Assert.Contains("CaveRoof (470, 175) sprite=gruntCave_roof", built);
		Assert.Equal(3, GameSceneTests.Count(built, "gruntWarrior(Clone)"));
		Assert.DoesNotContain("CaveSlot(Clone) (470, 200)", built);
	}

	[Fact]
	public void BuildingWithTooFewPebblesPaysNothingAndBuildsNothing()
	{
		Game game = GameSceneTests.InStage3();
		Build(game, Slot2, "tankCave");
		Build(game, "touch 470 440\nrun 4\n", "tankCave");
		Assert.Contains("text=\"40\"", Pebbles(game));

		string refused = game.Do("touch 760 400\nrun 4\ntap GruntCaveButton(Clone)\nrun 4\nlook");
		Assert.Contains("CaveIcon (760, 470) sprite=gruntCave_icon_disabled", refused);
		Assert.Contains("PebbleText (-440, 330) text=\"40\"", refused);
		Assert.DoesNotContain("gruntCave_roof", refused);
		Assert.Contains("CaveSlot(Clone) (760, 400)", refused);
	}

	[Fact]
	public void TappingABuiltCaveWithTheHeroAwayBringsHimAndOpensItsControls()
	{
		Game game = GameSceneTests.InStage3();
		Build(game, Slot2, "gruntCave");
		Assert.DoesNotContain("UpgradeIcon", game.Do("touch 300 260\nrun 3\nlook"));

		string controls = game.Do("touch 470 175\nrun 3\nlook");
		Assert.Contains("UpgradePrice (423, 200) text=\"100\"", controls);
		Assert.Contains("SellPrice (533, 200) text=\"42\"", controls);
		Assert.Contains("RallyIcon (470, 160) sprite=cave_rally", controls);
	}

	[Fact]
	public void UpgradingPaysTheNextLevelsCostAndIsRefusedWithoutFunds()
	{
		Game game = GameSceneTests.InStage3();
		List<string> upgrades = new List<string>();
		Messenger<int, string, int>.AddListener("EventCaveUpgradeComplete", (slot, cave, level) => upgrades.Add(slot + " " + cave + " " + level));
		Build(game, Slot2, "gruntCave");

		Assert.True(CavesRegistry.Hold("UpgradeButton", 1.2f));
		string upgraded = game.Do("look");
		Assert.Contains("PebbleText (-440, 330) text=\"110\"", upgraded);
		Assert.Contains("UpgradePrice (423, 200) text=\"140\"", upgraded);
		Assert.Contains("SellPrice (533, 200) text=\"102\"", upgraded);
		Assert.Equal(new[] { "2 gruntCave 2" }, upgrades);

		CavesRegistry.Hold("UpgradeButton", 1.2f);
		Assert.Contains("text=\"110\"", Pebbles(game));
		Assert.Single(upgrades);
	}

	[Fact]
	public void UpgradingStopsAtTheStagesMaxLevel()
	{
		Game game = GameSceneTests.InStage3();
		Build(game, Slot2, "slingerCave");
		Assert.Contains("UpgradePrice (423, 200) text=\"120\"", game.Do("look"));

		CavesRegistry.Hold("UpgradeButton", 1.2f);
		// The upgrader stops taking the hero's dance at the top level, which the stand-in's physics
		// reports as the hero leaving (closing the controls): the cave is tapped again.
		string top = game.Do("touch 470 175\nrun 1\nlook");
		Assert.Contains("PebbleText (-440, 330) text=\"70\"", top);
		Assert.Contains("SellPrice (533, 200) text=\"126\"", top);
		Assert.DoesNotContain("UpgradeIcon", top);
	}

	[Fact]
	public void SellingRefundsTheCurrentLevelsAmountAndFreesTheSlot()
	{
		Game game = GameSceneTests.InStage3();
		Build(game, Slot2, "gruntCave");
		CavesRegistry.Hold("UpgradeButton", 1.2f);

		Assert.True(CavesRegistry.Hold("SellButton", 1.2f));
		string sold = game.Do("run 1\nlook");
		Assert.Contains("PebbleText (-440, 330) text=\"212\"", sold);
		Assert.DoesNotContain("gruntCave_roof", sold);
		Assert.DoesNotContain("gruntWarrior", sold);
		Assert.Contains("CaveSlot(Clone) (470, 200)", sold);
		Assert.Contains("CaveIcon (470, 270) sprite=gruntCave_icon", game.Do(Slot2 + "look"));
	}

	[Fact]
	public void RallyPointSetOnAPathInReachSendsTheWarriorsThere()
	{
		Game game = GameSceneTests.InStage3();
		// The path tiles a map lays along path 1 (grass_02's layout has none).
		for (int x = 320; x <= 640; x += 40)
		{
			GameObject tile = new GameObject("PathTile");
			tile.tag = "PathObjects";
			tile.transform.position = new Vector3(x, 320, 0);
			tile.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
		}
		Build(game, Slot2, "gruntCave");

		string rally = game.Do("tap RallyButton\nrun 1\nlook");
		Assert.Contains("RallyRadius (470, 175) sprite=radius_rally", rally);
		Assert.DoesNotContain("UpgradeIcon", rally);

		game.Do("touch 520 310\nrun 5");
		foreach (UnitMeleeController unit in UnityEngine.Object.FindObjectsOfType<UnitMeleeController>())
		{
			Assert.InRange(Vector2.Distance(unit.transform.position, new Vector2(520, 310)), 0, 30);
		}
	}

	[Fact]
	public void RallyAlgoCheatSwitchesHowWarriorsFindMonsters()
	{
		Engine.IsDebugBuild = true;
		try
		{
			Game game = GameSceneTests.InStage3();
			game.Do("tap RallyAlgoCheat");
			Assert.Equal((int)RallyAlgo.SelfOptimized, PlayerPrefs.GetInt(RallyAlgoCheatController.RallyAlgoModeKey));
			game.Do("tap RallyAlgoCheat");
			Assert.Equal((int)RallyAlgo.Team_Optimized, PlayerPrefs.GetInt(RallyAlgoCheatController.RallyAlgoModeKey));
		}
		finally
		{
			Engine.IsDebugBuild = false;
		}
	}

	[Fact]
	public void WarriorsFightAndKillMonstersTheSlingersWithProjectiles()
	{
		Game game = GameSceneTests.InStage3();
		Build(game, "touch 470 440\nrun 4\n", "gruntCave");
		Build(game, Slot2, "slingerCave");
		int blows = 0, hits = 0;
		foreach (UnitMeleeAnimationController grunt in UnityEngine.Object.FindObjectsOfType<UnitMeleeAnimationController>())
		{
			grunt.OnAttacked += () => blows++;
		}
		Messenger<Dictionary<string, object>>.AddListener("EvenUnitHitTarget", data => hits++);
		List<string> killed = new List<string>();
		Messenger<GameObject>.AddListener("EventObjectHasDied", monster => killed.Add(monster.name));

		game.Do("tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)\nrun 30");
		Assert.True(blows > 0);
		Assert.True(hits > 0);
		Assert.Contains("capybara(Clone)", killed);
	}

	[Fact]
	public void AFallenWarriorIsReplacedAfterTheRespawnDelay()
	{
		Game game = GameSceneTests.InStage3();
		Build(game, Slot2, "gruntCave");
		game.Do("touch 300 260\nrun 1");
		UnityEngine.Object.FindObjectOfType<UnitDamageReceiver>().TakeDamage(1000, null);

		// He falls for 1.5 s; the cave sends a new one 10 s (its level's RespawnDelay) later.
		Assert.Equal(2, GameSceneTests.Count(game.Do("run 2\nlook"), "gruntWarrior(Clone)"));
		Assert.Equal(2, GameSceneTests.Count(game.Do("run 9\nlook"), "gruntWarrior(Clone)"));
		Assert.Equal(3, GameSceneTests.Count(game.Do("run 1\nlook"), "gruntWarrior(Clone)"));
	}

	[Fact]
	public void AWoundedWarriorHealsWhileIdle()
	{
		Game game = GameSceneTests.InStage3();
		Build(game, Slot2, "gruntCave");
		// The hero leaves, or his dance at the cave would raise its level (and its warriors' health).
		game.Do("touch 300 260\nrun 3");
		Health health = UnityEngine.Object.FindObjectOfType<UnitMeleeController>().GetComponent<Health>();
		health.GetComponent<UnitDamageReceiver>().TakeDamage(40, null);
		Assert.Equal(40, health.CurrentHP);

		game.Do("run 2");
		Assert.Equal(40, health.CurrentHP);
		game.Do("run 7");
		Assert.Equal(80, health.CurrentHP);
	}
}
