using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The map objects on stage 6 (grass_03): tigers come down path 1 past a cactus (340, 540), through
/// a river (water tiles at (270, 450) and (370, 450)) to a bone barricade (540, 320) and a tar pool
/// (640, 400); a tree (200, 300) stands off the paths, another on a path tile of path 2; a volcano
/// (80, 300) throws its rocks at two scorched earth tiles on path 1.
/// </summary>
public class MapObjectsTests
{
	private const string CallWave = "tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)";

	/// <summary>
	/// Stage 6 entered from the level map, with two fireballs in the save.
	/// </summary>
	public static Game InStage6()
	{
		Game game = GameSceneTests.AtStagePopup(6);
		GameHandler.Instance.UserSaveData.UpdateItemAbilityStatus(new ItemAbilityStatus("fireball", 2, 1));
		game.Do("tap Battle\nrun 5");
		return game;
	}

	private static GameObject[] Tigers()
	{
		return GameObject.FindGameObjectsWithTag(MonsterTags.monsterGround);
	}

	private static SlowEffect Slow(GameObject unit, string name)
	{
		return unit.GetComponents<SlowEffect>().FirstOrDefault(slow => slow.name == name);
	}

	/// <summary>
	/// Runs frame by frame until the condition holds (at most the given seconds).
	/// </summary>
	private static void RunUntil(Game game, Func<bool> condition, float seconds = 30f)
	{
		for (int frame = 0; frame < seconds * 30 && !condition(); frame++)
		{
			game.Do("run 0.034");
		}
		Assert.True(condition());
	}

	/// <summary>
	/// A tiger in the river.
	/// </summary>
	private static GameObject Wading(Game game)
	{
		game.Do(CallWave);
		RunUntil(game, () => Tigers().Any(tiger => Slow(tiger, WaterSlowEffectPlacer.WATER_SLOW_NAME) != null));
		return Tigers().First(tiger => Slow(tiger, WaterSlowEffectPlacer.WATER_SLOW_NAME) != null);
	}

	[Fact]
	public void EachMapObjectIsFittedByItsKind()
	{
		Game game = GameSceneTests.AtStagePopup(6);
		// The tar's first bubbles, new instances, bubble on the tar pool too.
		string firstBubbles = game.Do("tap Battle\nrun 2.5\nlook");
		MatchCollection bubbles = Regex.Matches(firstBubbles, @"^TarBubble\(Clone\) \((\S+), (\S+)\)", RegexOptions.Multiline);
		Assert.NotEmpty(bubbles);
		Assert.All(bubbles, bubble => Assert.True(Math.Abs(float.Parse(bubble.Groups[1].Value) - 640) < 50 && Math.Abs(float.Parse(bubble.Groups[2].Value) - 400) < 50, bubble.Value));
		string screen = game.Do("run 4.5\nlook");

		Assert.Contains("cactus_a (340, 540) sprite=cactus_a-1", screen);
		Assert.Contains("tree_b_trunk (400.6, 177.5) sprite=tree_b_trunk", screen);
		Assert.Contains("Volcano(Clone) (80, 300) sprite=volcano_idle", screen);
		Assert.Contains("TarBubble(Clone)", screen);
		Dictionary<string, Type[]> kinds = new Dictionary<string, Type[]>
		{
			{ "tree a", new[] { typeof(Burnable), typeof(TreeSlowEffectPlacer) } },
			{ "tree b", new[] { typeof(Burnable), typeof(TreeSlowEffectPlacer) } },
			{ "water_straight", new[] { typeof(WaterSlowEffectPlacer), typeof(RiverAnimationController) } },
			{ "tar_pool_small", new[] { typeof(Burnable), typeof(TarSlowEffectPlacer), typeof(BubblingEffect) } },
			{ "cactus_a", new[] { typeof(CactusPrickEffectPlacer) } },
			{ "bone_wall", new[] { typeof(BoneBarricadeController), typeof(BoneBarricadeRepairController) } },
			{ "scorched_earth", new[] { typeof(Transformable), typeof(ScorchedEarthRevert) } },
		};
		foreach (KeyValuePair<string, Type[]> kind in kinds)
		{
			GameObject mapObject = GameObject.Find(kind.Key);
			Assert.All(kind.Value, type => Assert.True(mapObject.GetComponent(type) != null, kind.Key + " lacks " + type.Name));
		}
	}

	[Fact]
	public void FireballSetsATreeBurningItBurnsOutAndGrowsBack()
	{
		Game game = InStage6();
		string burning = game.Do("tap ItemHudButton\nrun 1\ntap fireballItem\nrun 0.5\ntouch 200 320\nrun 1\nlook");
		Assert.Contains("Flames (200, 337) sprite=fire_tree_small_", burning);
		// The touch that aims the fireball leaves the hero where he stood.
		Assert.Contains("HeroMain(Clone) (450, 350)", burning);

		// It burns 8 ± 2 s, then grows back 20 ± 4 s later.
		string burned = game.Do("run 10\nlook");
		Assert.Contains("tree a (200, 300) sprite=burnt_tree_small", burned);
		Assert.DoesNotContain("Flames", burned);

		// So does the tree on path 2, whose burning the hosting game sends through its view.
		Assert.Contains("Flames (400.6, 217.5)", game.Do("tap ItemHudButton\nrun 1\ntap fireballItem\nrun 0.5\ntouch 400 200\nrun 1\nlook"));
		Assert.Contains("tree_b_trunk (400.6, 170.5) sprite=burnt_tree_small", game.Do("run 10\nlook"));
		string grown = game.Do("run 25\nlook");
		Assert.Contains("tree a (200, 300) sprite=tree a", grown);
		Assert.Contains("tree_b_trunk (400.6, 177.5) sprite=tree_b_trunk", grown);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MonstersWadeSlowlyThroughTheRiver()
	{
		Game game = InStage6();
		GameObject tiger = Wading(game);
		float y = tiger.transform.position.y;
		Assert.Contains("WaterEffect(Clone)", game.Do("run 0.5\nlook"));
		// A tiger walks 80 a second; the river takes 0.5, less its water resistance of 0.3.
		Assert.InRange(y - tiger.transform.position.y, 31.5f, 32.5f);

		RunUntil(game, () => Slow(tiger, WaterSlowEffectPlacer.WATER_SLOW_NAME) == null);
		y = tiger.transform.position.y;
		game.Do("run 0.5");
		Assert.InRange(y - tiger.transform.position.y, 39.5f, 40.5f);
	}

	[Fact]
	public void CactusPricksPassersAndRockSlideDebrisHurtsThem()
	{
		Game game = InStage6();
		List<string> hits = new List<string>();
		HashSet<GameObject> watched = new HashSet<GameObject>();
		game.Do(CallWave);
		RunUntil(game, () =>
		{
			foreach (GameObject tiger in Tigers().Where(watched.Add))
			{
				tiger.GetComponent<MonsterDamageReceiver>().OnDamageTaken += (damage, source) => hits.Add((source != null ? source.name : "-") + " " + damage);
			}
			return Tigers().Any(tiger => tiger.transform.position.x > 380f);
		});
		Assert.Contains("CactusPrick 4", hits);
		Assert.Contains("cactus_a-", game.Do("look"));

		// The rock slide lands before the barricade, where the tigers stop and fight.
		game.Do("tap rockSlide\ntouch 480 320\nrun 5");
		Assert.Contains(Tigers(), tiger => tiger.GetComponent<RockSlideDebrisEffect>() != null);
		Assert.Contains("- 6", hits);
	}

	[Fact]
	public void VolcanoEruptsOnItsScheduleAndItsRocksTurnScorchedEarthToLava()
	{
		Game game = InStage6();
		Assert.DoesNotContain("Smoke", game.Do("run 5\nlook"));

		// The countdown starts 2 s after the first wave and smokes for its 10 s.
		game.Do(CallWave);
		Assert.Contains("Smoke (80, 390) sprite=volcano_smoke_", game.Do("run 3\nlook"));
		string eruption = game.Do("run 9.2\nlook");
		Assert.Contains("Volcano(Clone) (80, 300) sprite=volcano_eruption_", eruption);

		// The rocks fly their arc for about 2 s.
		string lava = game.Do("run 2.5\nlook");
		Assert.Contains("water_small (150.5, 600.5) sprite=water_small", lava);
		Assert.Contains("water_small (250.5, 600.5) sprite=water_small", lava);
		Assert.DoesNotContain("Smoke", lava);
		Assert.Contains("scorched_earth (250, 600) sprite=scorched_earth", game.Do("run 10\nlook"));
	}

	[Fact]
	public void MonstersBreakAtTheBarricadeAndTheHeroRepairsIt()
	{
		Game game = InStage6();
		Health barricade = GameObject.Find("bone_wall").GetComponent<Health>();
		game.Do(CallWave);
		RunUntil(game, () => barricade.CurrentHP < barricade.MaxHP);
		Assert.Contains("Bar (540, 360) sprite=healthbar_back", game.Do("look"));

		// The defenders strike down the tigers; the hero walks over and mends the bones.
		foreach (GameObject tiger in Tigers())
		{
			tiger.GetComponent<MonsterDamageReceiver>().TakeDamage(10000f, null);
		}
		float hurt = barricade.CurrentHP;
		game.Do("touch 540 330\nrun 3");
		Assert.True(barricade.CurrentHP > hurt);
		string screen = game.Do("run 10\nlook");
		Assert.Equal(barricade.MaxHP, barricade.CurrentHP);
		Assert.DoesNotContain("Bar (540, 360)", screen);
	}

	[Fact]
	public void RiverFlowsAndItsTilesTellWhatWadesIn()
	{
		Game game = InStage6();
		Func<string> tile = () => game.Do("look").Split('\n').First(line => line.StartsWith("water_straight (270, 450)"));
		string flowing = tile();
		Assert.StartsWith("water_straight (270, 450) sprite=water_straight_", flowing);
		Assert.NotEqual(flowing, game.Do("run 0.34") + tile());

		InteractableMapObjectTypeHolder[] tiles = GameObject.Find("WaterSprites").GetComponentsInChildren<InteractableMapObjectTypeHolder>();
		Assert.Equal(2, tiles.Length);
		Assert.All(tiles, tile => Assert.Equal(InteractableMapObjectType.Water, tile.mapObjectType));
		GameObject tiger = Wading(game);
		Assert.Contains(tiles, tile => tile.objectsInCollider.Contains(tiger));
	}

	[Fact]
	public void SlowsStackAsTheWeakestInFullAndTheOthersAtTheirStackRate()
	{
		Game game = InStage6();
		GameObject tiger = Wading(game);
		GameObject.Find("tar_pool_small").transform.position = tiger.transform.position;
		game.Do("run 0.1");

		// Water: 1 - (0.5 - 0.3) = 0.8 in full; tar: 1 - 0.1 = 0.9 as a further stack.
		Assert.NotNull(Slow(tiger, TarSlowEffectPlacer.TAR_SLOW_NAME));
		Assert.Equal(80f * 0.8f * 0.9f, tiger.GetComponent<EffectiveStatsHandler>().GetCurrentStatValue(StatID.MoveSpeed, "tiger"), 3);
	}

	[Fact]
	public void WaterResistanceLessensTheRiversSlow()
	{
		Game game = InStage6();
		HeroStateController hero = GameObject.FindWithTag("Hero").GetComponent<HeroStateController>();
		Assert.Equal(120f, hero.MoveSpeed, 3);
		game.Do("touch 320 450");
		RunUntil(game, () => Slow(hero.gameObject, WaterSlowEffectPlacer.WATER_SLOW_NAME) != null, 5);

		// The river's 0.5 less the hero's water resistance of 0.2.
		Assert.Equal(120f * 0.7f, hero.MoveSpeed, 3);
	}

	[Fact]
	public void BurningMonsterTakesItsFiresDamageEachSecondUntilItBurnsOut()
	{
		Game game = InStage6();
		game.Do("tap ItemHudButton\nrun 1\ntap fireballItem\nrun 0.5");
		GameObject tiger = Wading(game);
		Burnable burnable = tiger.GetComponent<Burnable>();
		List<float> burns = new List<float>();
		tiger.GetComponent<MonsterDamageReceiver>().OnDamageTaken += (damage, source) =>
		{
			if (source == burnable.DamageSource)
			{
				burns.Add(damage);
			}
		};
		Vector3 screen = Camera.main.WorldToScreenPoint(tiger.transform.position);
		game.Do(FormattableString.Invariant($"touch {screen.x} {screen.y}\nrun 4"));

		// A monster burns 2 s, taking its burn damage (1) each second.
		Assert.Equal(new[] { 1f, 1f }, burns);
		Assert.Equal(Burnable.State.Burned, (Burnable.State)burnable.CurrentState);
	}
}
