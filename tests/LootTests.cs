/*
 * Checks loot drops, flower patches, god abilities, item use and the flower shop in stage 4 by
 * driving a Game with text commands and reading back the printed screen, the store balance and the
 * save file. InStage4 builds the shared starting state for both classes: the level map with stages
 * 1 to 3 cleared, then stage 4 entered from its popup. The helpers turn a scene object into a
 * screen touch, total a monster's damage through a Health event, and flatten the saved XML so it
 * can be matched as one string. Some tests seed UnityEngine.Random first so that drop rolls
 * repeat.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class LootTests
{
	private const string CallWave = "tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)";

	/// <summary>
	/// Stage 4 (squirrels first; rock slide and quake allowed), entered from the level map with
	/// stages 1 to 3 cleared, the god ability intros seen unless asked, and flowers in the store.
	/// </summary>
	public static Game InStage4(bool introsSeen = true, int flowers = 0)
	{
		Game game = LevelMapTests.OpenMap(LevelMapTests.Stage(1, 3, "Cleared") + LevelMapTests.Stage(2, 3, "Cleared")
			+ LevelMapTests.Stage(3, 3, "Cleared"), LevelMapTests.Stage(4, 0, "Unlocked"));
		// The flag is set after the map opens but before Battle is tapped, so it is already in
		// place when the stage loads; with introsSeen false the stage opens on the intro popups
		// instead.
		if (introsSeen)
		{
			PlayerPrefs.SetInt("AllIntrosPlayed", 1);
		}
		// The flowers go into the store before the stage opens; the shop tests pass 40 or 50 and
		// the rest use the default of 0.
		StoreInventory.GiveItem(IAPManager.FLOWER_CURRENCY_ID, flowers);
		// The touch at (640, 260) opens stage 4's popup on the map; after Battle, five seconds of
		// running give the scene time to load.
		game.Do("touch 640 260\nrun 1\ntap Battle\nrun 5");
		return game;
	}

	private static GameObject FirstMonster()
	{
		// First throws if no active ground monster is found, so callers run the wave for several
		// seconds before calling this.
		return GameObject.FindGameObjectsWithTag(MonsterTags.monsterGround).First(monster => monster.activeInHierarchy);
	}

	/// <summary>
	/// A touch on the screen where the object is.
	/// </summary>
	private static string TouchOn(GameObject target)
	{
		Vector3 point = Camera.main.WorldToScreenPoint(target.transform.position);
		// Invariant formatting keeps a dot as the decimal point in any culture, so a point such as
		// (412.5, 300) becomes "touch 412.5 300".
		return FormattableString.Invariant($"touch {point.x} {point.y}");
	}

	/// <summary>
	/// The damage the monster takes from now on.
	/// </summary>
	private static Func<float> DamageTo(GameObject monster)
	{
		float damage = 0f;
		// The lambda adds each reduction to the captured local, and the returned function reads
		// that running total, so only hits after this call are counted.
		monster.GetComponent<Health>().OnHealthReduced += amount => damage += amount;
		return () => damage;
	}

	private static string ItemsSaved(Game game, string expected)
	{
		// Whitespace between tags is dropped so that fragments such as
		// "<itemKey>fireball</itemKey><count>0</count>" match whatever the file's indentation.
		return Regex.Replace(LevelMapTests.SaveFile(game, expected), @">\s+<", "><");
	}

	[Fact]
	public void KilledMonsterDropsLootThatFliesToItsCounterWhenTappedOrExpires()
	{
		Game game = InStage4();
		// Under this seed the squirrel hit first drops a pebble and a flower.
		UnityEngine.Random.InitState(11);
		game.Do(CallWave + "\nrun 7");

		string screen = game.Do("tap rockSlide\n" + TouchOn(FirstMonster()) + "\nrun 0.5\nlook");
		Assert.Contains("PebbleLoot(Clone)", screen);
		Assert.Contains("FlowerLoot(Clone)", screen);
		// Right after the kill the pebble is still lying on the ground, so the counter still shows
		// 300; tapping it later raises the count to 301.
		Assert.Contains("PebbleText (-440, 330) text=\"300\"", screen);

		// The hero keeps off the rock slide's debris, which would knock him out, while the pebble is
		// tapped.
		Assert.Contains("PebbleText (-440, 330) text=\"301\"", game.Do("touch 450 450\nrun 1\ntap PebbleLoot(Clone)\ntouch 450 450\nrun 2\nlook"));
		// After ten more seconds no loot of any kind is left lying on the map.
		screen = game.Do("run 10\nlook");
		Assert.DoesNotContain("Loot(Clone)", screen);
		Assert.Contains("FlowerText (-300, 330) text=\"0\"", screen);
	}

	[Fact]
	public void HeroWalkingIntoAFlowerPatchGetsItsFlowersAndThePatchIsSaved()
	{
		Game game = InStage4();
		string screen = game.Do("tap flower_patch_2\nrun 5\nlook");

		Assert.DoesNotContain("flower_patch_2", screen);
		Assert.Contains("flower_patch_1", screen);
		// Its five flowers fly out: those landing in the hero's reach fly to the counter, into the
		// store; the others lie there to be tapped.
		int collected = 5 - GameSceneTests.Count(screen, "FlowerLoot(Clone)");
		// At least one of the five flowers lands within the hero's reach, and none can be counted
		// twice.
		Assert.InRange(collected, 1, 5);
		Assert.Contains("FlowerText (-300, 330) text=\"" + collected + "\"", screen);
		Assert.Equal(collected, StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID));
		Assert.Contains("<CollectedFlowerPatchStatus><stageId>4</stageId><flowerPatchList><int>1</int></flowerPatchList>", ItemsSaved(game, "<int>1</int>"));
	}

	[Fact]
	public void UnlockedGodAbilitiesAreIntroducedThenCastOnMonstersAndCoolDown()
	{
		Game game = InStage4(introsSeen: false);
		Assert.Contains("GodAbilityName (0, 150) text=\"Rock Slide\"", game.Do("look"));
		// The intros come in order, Rock Slide and then Quake, and each GodIntroOk closes one of
		// them.
		Assert.Contains("GodAbilityName (0, 150) text=\"Quake\"", game.Do("tap GodIntroOk\nrun 1\nlook"));
		Assert.DoesNotContain("GodAbilityName", game.Do("tap GodIntroOk\nrun 1\nlook"));
		game.Do(CallWave + "\nrun 7");

		GameObject squirrel = FirstMonster();
		Func<float> damage = DamageTo(squirrel);
		string screen = game.Do("tap rockSlide\n" + TouchOn(squirrel) + "\nlook");
		Assert.True(damage() >= 40f);
		Assert.Contains("rockSlideCooldown (-56, -320) text=\"10\"", screen);
		// The cooldown readout goes from 10 right after the cast to 5 after five seconds of
		// running.
		Assert.Contains("rockSlideCooldown (-56, -320) text=\"5\"", game.Do("run 5\nlook"));
	}

	[Fact]
	public void BoughtFireballIsCastOnMonstersAndTakenFromTheSave()
	{
		Game game = InStage4(flowers: 40);
		// The fireball costs 40, so buying it uses up all 40 of the flowers given.
		game.Do(CallWave + "\nrun 7\ntap item_shop\nrun 1\ntap ShopItem_fireball\ntap BuyButton\ntap CloseButton\nrun 1");
		Assert.Contains("fireballCount (-450, -60) text=\"x1\"", game.Do("tap ItemHudButton\nrun 1\nlook"));

		game.Do("tap fireballItem\nrun 0.5");
		GameObject squirrel = FirstMonster();
		Func<float> damage = DamageTo(squirrel);
		string screen = game.Do(TouchOn(squirrel) + "\nrun 1\nlook");
		Assert.True(damage() >= 60f);
		// Casting the only fireball brings its count to 0, and the button then shows its
		// not-available sprite.
		Assert.Contains("fireballItem (-450, -620) sprite=item_fireball_not_available", screen);
		Assert.Contains("<itemKey>fireball</itemKey><count>0</count>", ItemsSaved(game, "<count>0</count>"));
	}

	[Fact]
	public void ShopSellsAnItemForFlowersAndRefusesWhenTheyAreTooFew()
	{
		Game game = InStage4(flowers: 50);
		bool refused = false;
		Messenger.AddListener("EventItemInsufficientFunds", () => refused = true);

		string shop = game.Do("tap item_shop\nrun 1\nlook");
		// The config's showSaleSign is off.
		Assert.DoesNotContain("SaleSign", shop);
		Assert.Contains("PreviewText (0, -80) text=\"More Food: Puts more food on the altar. You have 0. 2 for 50 flowers\"", shop);

		string bought = game.Do("tap ShopItem_fireball\ntap BuyButton\nrun 1\nlook");
		// 50 flowers less the fireball's 40 leaves 10.
		Assert.Contains("FlowerText (-300, 330) text=\"10\"", bought);
		Assert.Contains("text=\"Fireball x1  40\"", bought);
		Assert.False(refused);

		// With 10 flowers a second fireball at 40 is refused: the event fires, and both the flower
		// count and the fireball count stay where they were.
		string refusal = game.Do("tap BuyButton\nrun 1\nlook");
		Assert.True(refused);
		Assert.Contains("FlowerText (-300, 330) text=\"10\"", refusal);
		Assert.Contains("text=\"Fireball x1  40\"", refusal);
		Assert.Equal(1, GameHandler.Instance.UserSaveData.GetItemAbilityStatus("fireball").count);
	}
}

public class LootRuleTests
{
	[Fact]
	public void MonsterLootTableDropsPebblesHalfTheTimeAndFlowersOneTimeInTen()
	{
		Game game = LootTests.InStage4();
		// Two seconds after the wave is called a ground monster exists, and its LootDropper is
		// used as the table for every roll.
		game.Do("tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)\nrun 2");
		LootDropper table = GameObject.FindGameObjectWithTag(MonsterTags.monsterGround).GetComponent<LootDropper>();
		int pebbles = 0;
		int flowers = 0;
		Messenger<GameObject>.AddListener("EventMonsterDroppedPebble", loot => pebbles += loot.GetComponent<Collector>().Value);
		Messenger<GameObject>.AddListener("EventMonsterDroppedFlower", loot => flowers++);

		UnityEngine.Random.InitState(1);
		for (int i = 0; i < 400; i++)
		{
			table.DropLoot();
		}
		game.Do("run 0.4");
		Assert.InRange(pebbles, 180, 220);
		// Out of 400 rolls, half is 200 pebbles and one in ten is 40 flowers; the ranges leave
		// room around those numbers for the seeded randomness.
		Assert.InRange(flowers, 28, 52);
	}

	[Fact]
	public void CallingTheNextWaveEarlyTakesItsWaitOffTheCooldown()
	{
		Game game = LootTests.InStage4();
		// The next wave comes 30 s after the first is called; called 22 s in, its 8 s left are
		// taken off the 10 s of the rock slide cast just before.
		game.Do("tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)\nrun 22");
		Vector3 point = Camera.main.WorldToScreenPoint(GameObject.FindGameObjectWithTag(MonsterTags.monsterGround).transform.position);
		Assert.Contains("rockSlideCooldown (-56, -320) text=\"10\"", game.Do(FormattableString.Invariant($"tap rockSlide\ntouch {point.x} {point.y}\nlook")));
		Assert.Contains("rockSlideCooldown (-56, -320) text=\"3\"", game.Do("tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)\nlook"));
	}

	[Fact]
	public void FlowerPatchDropsOncePerStageEvenAfterLeaving()
	{
		Game game = LootTests.InStage4();
		game.Do("tap flower_patch_2\nrun 5");
		// The save is read back until it holds the collected patch, so the relaunch below starts
		// from that save.
		LevelMapTests.SaveFile(game, "<int>1</int>");
		int flowers = StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID);

		// Launch restarts the game on the same data, and the commands that follow walk it back
		// into stage 4 from the title screen.
		game.Launch();
		string screen = game.Do("run 3\ntap TapToStartButton\nrun 4\ntouch 640 260\nrun 1\ntap Battle\nrun 5\nlook");
		Assert.Contains("flower_patch_1", screen);
		Assert.DoesNotContain("flower_patch_2", screen);
		Assert.Contains("FlowerText (-300, 330) text=\"" + flowers + "\"", screen);
		// The hero is sent to (600, 130) and given three seconds there, and still no flower loot
		// appears.
		Assert.Equal(0, GameSceneTests.Count(game.Do("touch 600 130\nrun 3\nlook"), "FlowerLoot(Clone)"));
	}
}
