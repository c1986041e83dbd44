using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// The first launch's level-1 tutorial up to the tank cave's rally: each textbox asks, the
	/// player does it, and the next one shows.
	/// </summary>
	[Fact]
	public void FirstLaunchTutorialTapsThroughItsTextboxes()
	{
		Game game = new Game();
		Assert.Contains("Let's Rock!", game.Do("run 3\ntap TapToStartButton\nrun 5\nlook"));
		Assert.Contains("This is you!", game.Do("tap LetsRockButton\nrun 3\nlook"));
		Assert.Contains("This is your Cave!", game.Do("touch 100 100\nrun 2\nlook"));
		// The hero walks to the lit slot; its build menu opens and the cave popup explains it.
		Assert.Contains("CaveInfoCloseButton", game.Do("tap FakeAltar\nrun 2\ntap FakeSpotlight\nrun 6\nlook"));
		Assert.Contains("Tap to see next wave info", game.Do("tap CaveInfoCloseButton\nrun 2\ntap gruntCaveButton(Clone)\nrun 3\nlook"));
		Assert.Contains("Monster info!", game.Do("tap WaveIndicator(Clone)\nrun 1\ntap FakeButton\nrun 8\nlook"));
		Assert.Contains("Rally Flag", game.Do("tap NewMonsterAlertButton\nrun 2\ntap Close\nrun 2\nlook"));
		Assert.Contains("Rally your caveman here!", game.Do("tap RallyButton\nrun 1\nlook"));
		// The rally sends the warriors, who kill the first shrew; it drops a pebble for the hero.
		game.Do("touch 300 440\nrun 3\ntouch 185 594\nrun 4");
		Assert.Contains("The Elk is stronger than those puny snouts!", game.Do("tap WaveIndicator(Clone)\nrun 1\ntap WaveIndicator(Clone)\nrun 45\nlook"));
		Assert.Contains("We need a stronger warrior!", game.Do("touch 500 700\nrun 2\nlook"));
		Assert.Contains("Rally your tank cavemen here!", game.Do("touch 470 440\nrun 6\ntap CaveInfoCloseButton\nrun 1\ntap tankCaveButton(Clone)\nrun 8\nlook"));
		Assert.Equal(0, PlayerPrefs.GetInt("tutorialLevelComplete"));
	}

	/// <summary>
	/// When the last step reports, the tutorial is over: the next launch opens the level map.
	/// </summary>
	[Fact]
	public void LastStepEndsTheTutorialAndTheNextLaunchOpensTheLevelMap()
	{
		Game game = new Game();
		game.Do("run 3\ntap TapToStartButton\nrun 5\ntap LetsRockButton\nrun 3");
		TutorialLevelOneHandlerNew handler = Object.FindObjectOfType<TutorialLevelOneHandlerNew>();
		// The rock step, the last, reports as the player reaches the rock.
		handler.tutorialSteps.RemoveRange(0, handler.tutorialSteps.Count - 1);
		handler.AdvanceProgress(handler.tutorialSteps[0], "");
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialLevelComplete"));

		game.Launch();
		Assert.Equal("LevelMap", game.Do("run 3\ntap TapToStartButton\nrun 3\nscene").Trim());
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
	/// Stage 2 from the stage map runs its groups side by side, each from its first step.
	/// </summary>
	[Fact]
	public void StageTwoStartsItsTutorialGroups()
	{
		Game game = GameSceneTests.AtStagePopup(2);
		Assert.Equal("TutorialScene", game.Do("tap Battle\nrun 5\nscene").Trim());
		TutorialStepBase[] running = Object.FindObjectsOfType<TutorialStepBase>().Where(step => step.enabled).ToArray();
		Assert.Contains(running, step => step is TutorialWaitForFlowerToDrop);
		Assert.Contains(running, step => step is TutorialSelectGruntCave);
		Assert.Contains(running, step => step is TutorialIntroduceSlinger);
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
	/// Stage 5 from the stage map runs its repair group; once both groups are done it only starts
	/// the waves.
	/// </summary>
	[Fact]
	public void StageFiveRunsItsRepairTutorial()
	{
		Game game = GameSceneTests.AtStagePopup(5);
		Assert.Equal("TutorialScene", game.Do("tap Battle\nrun 5\nscene").Trim());
		Assert.Contains(Object.FindObjectsOfType<TutorialStepBase>(), step => step is TutorialHealTheBoneBarricade && step.enabled);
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
	}
}
