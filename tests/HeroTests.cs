using UnityEngine;
using Xunit;

public class HeroTests
{
	// The hero stands in path 1 as the first wave is called.
	private const string InThePath = "touch 480 320\nrun 3\ntap WaveIndicator(Clone)\nrun 0.5\ntap WaveIndicator(Clone)";

	/// <summary>
	/// Stage 3 entered from the level map, its ability intro closed; the basher, unlocked in the
	/// save, is chosen in the hero selection first when asked.
	/// </summary>
	public static Game Level(bool basher = false)
	{
		string cleared = LevelMapTests.Stage(1, 3, "Cleared") + LevelMapTests.Stage(2, 3, "Cleared");
		Game game = LevelMapTests.OpenMap(cleared, LevelMapTests.Stage(3, 0, "Unlocked"),
			"<HeroStatusList><HeroStatus><heroKey>basherHero</heroKey><unlocked>true</unlocked></HeroStatus></HeroStatusList>");
		if (basher)
		{
			game.Do("tap HeroSelectionButton\nrun 1\ntap Hero2\nrun 1\ntap HeroSelectionClose\nrun 1");
		}
		game.Do("touch 470 180\nrun 1\ntap Battle\nrun 5\ntap GodIntroOk\nrun 1");
		return game;
	}

	private static Health Hero()
	{
		return GameObject.FindWithTag("Hero").GetComponent<Health>();
	}

	[Fact]
	public void TouchMovesTheHeroAndArrivingBySlotOpensItsBuildMenu()
	{
		Game game = Level();
		Assert.Contains("HeroMain(Clone) (700, 500) sprite=hero_main", game.Do("touch 700 500\nrun 3\nlook"));

		string menu = game.Do("touch 500 240\nrun 4\nlook");
		Assert.Contains("HeroMain(Clone) (500, 240)", menu);
		Assert.Contains("CaveIcon (470, 270) sprite=gruntCave_icon", menu);
	}

	[Fact]
	public void TouchThatCastsTheRockSlideLeavesTheHeroWhereHeStood()
	{
		Game game = Level();
		game.Do("tap WaveIndicator(Clone)\nrun 0.5\ntap WaveIndicator(Clone)\nrun 2\ntap rockSlide\nrun 0.5");
		string cast = game.Do("touch 340 320\nrun 3\nlook");
		Assert.Contains("RockSlideDebris(Clone) (340, 320)", cast);
		Assert.Contains("HeroMain(Clone) (500, 350)", cast);

		Assert.Contains("HeroMain(Clone) (600, 250)", game.Do("touch 600 250\nrun 3\nlook"));
	}

	/// <summary>
	/// The hero left standing in the first wave's path: each capybara walking into him takes one of
	/// his five health, the fifth touch knocks him out and he drops that monster's pebble penalty
	/// (1); he lies there for his death time (8 s), gets up with full health and picks it up.
	/// </summary>
	[Fact]
	public void MonstersWalkingIntoTheHeroKnockHimOutAndUpAgainHePicksUpHisPebbles()
	{
		Game game = Level();
		game.Do(InThePath);
		Assert.DoesNotContain("healthbar_back", game.Do("run 12\nlook"));
		string hurt = game.Do("run 6\nlook");
		Assert.Contains("HeroMain(Clone) (480, 320)", hurt);
		Assert.Contains("Bar (480, 320) sprite=healthbar_back", hurt);

		string down = game.Do("run 4\nlook");
		Assert.Equal(0, Hero().CurrentHP);
		Assert.Contains("PebbleText (-440, 330) text=\"279\"", down);
		Assert.Contains("PebbleLoot(Clone) (", down);
		game.Do("run 6.5");
		Assert.Equal(0, Hero().CurrentHP);
		game.Do("run 1.5");
		Assert.Equal(5, Hero().CurrentHP);
		Assert.Contains("PebbleText (-440, 330) text=\"280\"", game.Do("run 3\nlook"));
	}

	[Fact]
	public void ChosenBasherSpawnsWithItsStatsAndKillsAMonsterOfTheFirstWave()
	{
		Game game = Level(true);
		Assert.Contains("HeroBasher(Clone) (500, 350) sprite=hero_basher", game.Do("look"));
		Assert.Equal(450, Hero().MaxHP);

		int killed = 0;
		Messenger<GameObject>.AddListener("EventObjectHasDied", dead => killed += dead.CompareTag(MonsterTags.monsterGround) ? 1 : 0);
		game.Do("tap WaveIndicator(Clone)\nrun 0.5\ntap WaveIndicator(Clone)\nrun 25");
		Assert.True(killed > 0);
		Assert.True(Hero().CurrentHP < 450);
	}

	[Fact]
	public void HeroDancingAtACaveUpgradesItForFree()
	{
		Game game = Level();
		game.Do("touch 470 200\nrun 3\ntap GruntCaveButton(Clone)\nrun 7");
		string built = game.Do("look");
		Assert.Contains("UpgradePrice (423, 200) text=\"100\"", built);
		Assert.Contains("PebbleText (-440, 330) text=\"210\"", built);

		string upgraded = game.Do("run 8\nlook");
		Assert.Contains("UpgradePrice (423, 200) text=\"140\"", upgraded);
		Assert.Contains("PebbleText (-440, 330) text=\"210\"", upgraded);
	}

	[Fact]
	public void HeroByARockThrowsRocksAtTheFirstWave()
	{
		Game game = Level();
		// A pile of rocks beside the path, where a map would lay one out.
		UnityEngine.Object.Instantiate(Resources.Load("Rock"), new Vector3(500, 330, 0), Quaternion.identity);
		game.Do("tap WaveIndicator(Clone)\nrun 0.5\ntap WaveIndicator(Clone)\nrun 12");
		string seen = "";
		for (int i = 0; i < 50 && !seen.Contains("HeroRockProjectile(Clone)"); i++)
		{
			seen = game.Do("run 0.2\nlook");
		}
		Assert.Contains("HeroRockProjectile(Clone)", seen);
		game.Do("run 1");
		Assert.Contains(GameObject.FindGameObjectsWithTag("monsterGround"), monster => monster.GetComponent<Health>().CurrentHP < 80);
	}

	[Fact]
	public void HeroRepairsADamagedBoneBarricadeBesideIt()
	{
		Game game = Level();
		// A bone barricade as the map's customization fits one: its health and repair side on a trigger.
		GameObject barricade = new GameObject("BoneBarricade");
		barricade.tag = "Barricade";
		barricade.transform.position = new Vector3(620, 350, 0);
		BoxCollider box = barricade.AddComponent<BoxCollider>();
		box.size = new Vector3(60, 40, 1);
		box.isTrigger = true;
		Health health = barricade.AddComponent<Health>();
		barricade.AddComponent<BoneBarricadeRepairController>();
		health.Reduce(55);

		game.Do("touch 600 350\nrun 3");
		Assert.True(health.CurrentHP > 45 && health.CurrentHP < 100);
		game.Do("run 5");
		Assert.Equal(100, health.CurrentHP);
	}

	/// <summary>
	/// Two capybaras touch the hero (5 to 3); he steps off the path and, after three seconds idle,
	/// heals 5% of his health a second.
	/// </summary>
	[Fact]
	public void IdleHeroHealsFivePercentASecondAfterThreeSeconds()
	{
		Game game = Level();
		game.Do(InThePath + "\nrun 17.5");
		Assert.Equal(3, Hero().CurrentHP);
		game.Do("touch 480 420\nrun 3.2");
		Assert.Equal(3, Hero().CurrentHP);
		game.Do("run 2");
		Assert.Equal(3.5f, Hero().CurrentHP);
	}

	/// <summary>
	/// The hero walks into the debris of his own rock slide: knocked out by no monster, he drops a
	/// tenth of his pebbles.
	/// </summary>
	[Fact]
	public void KnockOutWithoutAMonsterDropsATenthOfThePebbles()
	{
		Game game = Level();
		game.Do("tap WaveIndicator(Clone)\nrun 0.5\ntap WaveIndicator(Clone)\nrun 2\ntap rockSlide\nrun 0.5\ntouch 340 320\nrun 3");
		Assert.Contains("PebbleText (-440, 330) text=\"252\"", game.Do("touch 340 320\nrun 3\nlook"));
		Assert.Equal(0, Hero().CurrentHP);
	}
}
