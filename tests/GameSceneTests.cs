using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
	/// <summary>
	/// A player who has cleared the stages before this one (and seen the god ability intros) opens
	/// the level map, where the new stage's popup opens by itself.
	/// </summary>
	public static Game AtStagePopup(int stage)
	{
		Game game = new Game();
		for (int cleared = 1; cleared < stage; cleared++)
		{
			GameHandler.Instance.LevelManager.StageCleared(new StageInfo(cleared, RankStar.Three, StageState.Cleared));
		}
		PlayerPrefs.SetInt("tutorialLevelComplete", 1);
		PlayerPrefs.SetInt("AllIntrosPlayed", 1);
		PlayerPrefs.SetInt(TutorialHeroThrowPopUpController.HeroThrowPopUpShownKey, 1);
		// The first cave upgrade's flower walkthrough was seen.
		PlayerPrefs.SetInt("CaveUpgradeFlowerTutorialShown", 1);
		PlayerPrefs.SetInt("CaveUpgradeAlertLevelShown", 3);
		PlayerPrefs.Save();
		game.Launch();
		game.Do("run 3\ntap TapToStartButton\nrun 5");
		return game;
	}

	public static Game InStage3()
	{
		Game game = AtStagePopup(3);
		game.Do("tap Battle\nrun 5");
		return game;
	}

	public static int Count(string screen, string name)
	{
		return Regex.Matches(screen, "^" + Regex.Escape(name) + " ", RegexOptions.Multiline).Count;
	}

	[Fact]
	public void EnteringAStageLaysOutItsMapWithPebblesFoodAndHero()
	{
		Game game = AtStagePopup(3);
		string screen = game.Do("tap Battle\nrun 5\nscene\nlook");

		Assert.StartsWith("GameScene", screen);
		Assert.Contains("AltarSprite (900, 480)", screen);
		Assert.Contains("PebbleText (-440, 330) text=\"280\"", screen);
		Assert.Equal(20, Count(screen, "Food(Clone)"));
		Assert.Contains("HeroMain(Clone)", screen);
		Assert.DoesNotContain("LoadingText", screen);
	}

	[Fact]
	public void TappingAWaveIndicatorTwiceSendsItsMonstersAndTheNextWaveFollows()
	{
		Game game = InStage3();
		Assert.Contains("text=\"Capybara x5\"", game.Do("tap WaveIndicator(Clone)\nlook"));

		string screen = game.Do("tap WaveIndicator(Clone)\nrun 10\nlook");
		Assert.Equal(5, Count(screen, "capybara(Clone)"));
		Assert.Contains("squirrel(Clone)", game.Do("run 30\nlook"));
	}

	[Fact]
	public void UndefendedFoodRunsOutAndDefeatQuitsToTheLevelMap()
	{
		Game game = InStage3();
		game.Do("tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)");
		string screen = game.Do("run 150\nlook");

		Assert.Equal(0, UnityEngine.Object.FindObjectOfType<FoodAltarController>().CurrentFood);
		Assert.Contains("DefeatText", screen);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("LevelMap", game.Do("tap Quit\nrun 5\nscene").Trim());
	}

	/// <summary>
	/// Plays on until the victory or defeat screen shows (at most 400 s), and returns the screen.
	/// </summary>
	public static string PlayAllWaves(Game game)
	{
		string screen = "";
		for (int second = 0; second < 400 && !screen.Contains("VictoryText") && !screen.Contains("DefeatText"); second += 10)
		{
			screen = game.Do("run 10\nlook");
		}
		return screen;
	}

	/// <summary>
	/// Grunt caves on slots 2 and 3 and a slinger cave on slot 4, the hero staying at each for
	/// grunt or slinger seconds (his dance raises it), then at the rock by path 1's last bend as the
	/// first wave is called.
	/// </summary>
	private static void Defend(Game game, int grunt, int slinger)
	{
		game.Do("touch 470 440\nrun 4\ntap GruntCaveButton(Clone)\nrun " + grunt + "\ntouch 470 200\nrun 4\ntap GruntCaveButton(Clone)\nrun " + grunt
			+ "\ntouch 760 400\nrun 4\ntap SlingerCaveButton(Clone)\nrun " + slinger + "\ntouch 600 520\nrun 4\ntap WaveIndicator(Clone)\ntap WaveIndicator(Clone)");
	}

	/// <summary>
	/// Grunt caves by both paths (slots 2 and 3) and a slinger cave at their ends (slot 4), each
	/// danced up by the hero, who then throws stones from the rock by path 1's last bend. Wave 4's
	/// later elks, on path 2, are those the grunts killed on path 1, back from the pool: they wound
	/// the grunts there too (their health bars show). The food left (10 to 17) gives two stars: the
	/// victory screen and the save hold them, and stage 4 opens on the map.
	/// </summary>
	[Fact]
	public void BeatingAllWavesShowsVictorySavesTheStarsAndUnlocksTheNextStage()
	{
		Game game = InStage3();
		Defend(game, 22, 15);
		Assert.Contains("sprite=healthbar_back", game.Do("run 135\nlook"));
		Assert.Contains("VictoryText", PlayAllWaves(game));
		Assert.InRange(UnityEngine.Object.FindObjectOfType<FoodAltarController>().CurrentFood, 10, 17);
		Assert.Equal(RankStar.Two, UnityEngine.Object.FindObjectOfType<VictoryScreenController>().starRating);
		string map = game.Do("tap Continue\nrun 5\nscene\nlook");
		Assert.StartsWith("LevelMap", map);
		Assert.Contains("StageName (0, 200) text=\"Stage 4\"", map);
		Assert.Contains("Star2 (470, 130) sprite=star_earned", map);
		Assert.Contains("Star3 (500, 130) sprite=star_not_earned", map);

		game.Launch();
		UserSaveData save = GameHandler.Instance.UserSaveData;
		Assert.Equal(RankStar.Two, save.GetStageCleared(3).Star);
		Assert.Contains(save.UnlockedStages, stage => stage.StageId == 4);
	}

	[Fact]
	public void PauseScreenStopsTimeTogglesSoundClosesAndRestarts()
	{
		Game game = InStage3();
		Assert.Contains("text=\"Paused\"", game.Do("tap PauseButton\nrun 1\nlook"));
		Assert.Equal(0f, Time.timeScale);

		TextWriter console = Console.Out;
		StringWriter native = new StringWriter();
		Console.SetOut(native);
		game.Do("tap Sound\ntap Help");
		Console.SetOut(console);
		Assert.False(SoundStatus.Instance.SfxOn);
		Assert.Contains("launchUserVoice", native.ToString());

		Assert.DoesNotContain("Paused", game.Do("tap Close\nrun 1\nlook"));
		Assert.Equal(1f, Time.timeScale);

		game.Do("tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)\nrun 50\ntap PauseButton\nrun 1");
		Assert.True(UnityEngine.Object.FindObjectOfType<FoodAltarController>().CurrentFood < 20);
		string restarted = game.Do("tap Restart\nrun 5\nscene\nlook");
		Assert.StartsWith("GameScene", restarted);
		Assert.Equal(20, Count(restarted, "Food(Clone)"));
		Assert.Equal(0, Count(restarted, "capybara(Clone)"));
	}

	[Fact]
	public void FirstMeetingOfAMonsterKindShowsItsAlertAndStatsAndIsSaved()
	{
		Game game = InStage3();
		string alert = game.Do("tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)\nrun 15\nlook");
		Assert.Contains("NewMonsterIcon (440, 150) sprite=alert_capybara", alert);

		string stats = game.Do("tap NewMonsterAlertButton\nrun 1\nlook");
		Assert.Contains("MonsterName (0, 200) text=\"Capybara\"", stats);
		Assert.Contains("TipText (0, -120) text=\"Send the mudthrower warriors against it.\"", stats);
		game.Launch();
		Assert.Contains("capybara", GameHandler.Instance.UserSaveData.SpawnedMonsterList);
	}

	[Fact]
	public void TouchingAMonsterShowsItsStatsTooltip()
	{
		Game game = InStage3();
		string screen = game.Do("tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)\nrun 5\ntap capybara(Clone)\nlook");
		Assert.Contains("Health (60, 300) text=\"80\"", screen);
		Assert.Contains("Attack (60, 275) text=\"4-6\"", screen);
	}

	/// <summary>
	/// A hastier defence: the same caves left at level 1 while the hero hurries on to the rock, and
	/// each wave called as soon as it shows. Less food is left (1 to 9): one star.
	/// </summary>
	[Fact]
	public void StarsComeFromTheFoodLeft()
	{
		Game game = InStage3();
		Defend(game, 1, 1);
		for (int call = 0; call < 5; call++)
		{
			game.Do("run 10\ntap WaveIndicator(Clone)\ntap WaveIndicator(Clone)");
		}
		Assert.Contains("VictoryText", PlayAllWaves(game));
		Assert.InRange(UnityEngine.Object.FindObjectOfType<FoodAltarController>().CurrentFood, 1, 9);
		Assert.Equal(RankStar.One, UnityEngine.Object.FindObjectOfType<VictoryScreenController>().starRating);
		Assert.Equal(RankStar.One, GameHandler.Instance.UserSaveData.GetStageCleared(3).Star);
	}

	[Fact]
	public void CallingAWaveEarlyPaysAPebbleForEachTwoSecondsSaved()
	{
		Game game = InStage3();
		// Wave 2's indicator comes 10 s after wave 1 starts and counts 20 s down; called 4 s in.
		game.Do("tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)\nrun 14");
		string screen = game.Do("tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)\nrun 5\nlook");
		Assert.Contains("PebbleText (-440, 330) text=\"288\"", screen);
	}

	[Fact]
	public void EachMonsterReachingTheAltarEatsItsAppetite()
	{
		Game game = InStage3();
		GameHandler.Instance.CavemanConfig.ConfigXml.GetMonsterWithKey("capybara").Appetite = 2;
		// Wave 1's five capybaras reach the altar by 35 s; wave 2's squirrels only after 40 s.
		game.Do("tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)\nrun 38");
		Assert.Equal(10, UnityEngine.Object.FindObjectOfType<FoodAltarController>().CurrentFood);
	}

	[Fact]
	public void OffScreenWavesAndMonstersNearTheAltarShowAtTheScreenEdge()
	{
		// Stage 7's map is wider than the screen: the altar and path 2's start lie to the right.
		Game game = AtStagePopup(7);
		game.Do("tap Battle\nrun 5\ntap WaveIndicator(Clone)\ntap WaveIndicator(Clone)");
		Assert.Contains("OffScreenWaveIcon (462, -234) sprite=wave_pterodactyl", game.Do("run 12\nlook"));
		Assert.DoesNotContain("OffScreenWaveIcon", game.Do("drag 900 700 300 700\nrun 2\nlook"));

		string screen = game.Do("drag 300 700 900 700\nrun 20\nlook");
		Assert.Contains("OutOfScreenArrow(Clone) (462, ", screen);
	}
}
