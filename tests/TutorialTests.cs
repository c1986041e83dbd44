using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// The first launch's level-1 tutorial from the welcome to its end: each textbox asks, the
	/// player does it, and the next one shows; once over, the next launch opens the level map.
	/// </summary>
	[Fact]
	public void FirstLaunchTutorialRunsToItsEndAndTheNextLaunchOpensTheLevelMap()
	{
		Game game = new Game();
		// What the player does, then what the screen shows.
		string[,] steps =
		{
			{ "run 3\ntap TapToStartButton\nrun 5", "Let's Rock!" },
			{ "tap LetsRockButton\nrun 3", "This is you!" },
			{ "touch 100 100\nrun 2", "This is your Cave!" },
			{ "tap FakeAltar\nrun 4", "TAP to move here." },
			// The hero walks to the lit slot; its build menu opens and the cave popup explains it.
			{ "tap FakeSpotlight\nrun 6", "CaveInfoCloseButton" },
			{ "tap CaveInfoCloseButton\nrun 2\ntap gruntCaveButton(Clone)\nrun 3", "Tap to see next wave info" },
			{ "tap WaveIndicator(Clone)\nrun 1\ntap FakeButton\nrun 8", "Monster info!" },
			{ "tap NewMonsterAlertButton\nrun 2", "Tap here to close." },
			{ "tap Close\nrun 2", "Rally Flag" },
			{ "tap RallyButton\nrun 1", "Rally your caveman here!" },
			// The warriors kill a shrew, which drops a pebble for the hero to pick up.
			{ "touch 300 440\nrun 14", "Look! Pebbles!" },
			{ "touch 361 522\nrun 4\ntouch 470 360\nrun 4\ntap WaveIndicator(Clone)\nrun 1\ntap WaveIndicator(Clone)\nrun 40", "The Elk is stronger than those puny snouts!" },
			{ "touch 500 700\nrun 2", "We need a stronger warrior!" },
			{ "touch 470 440\nrun 6\ntap CaveInfoCloseButton\nrun 1\ntap tankCaveButton(Clone)\nrun 8", "Rally your tank cavemen here!" },
			{ "tap RallyButton\nrun 1\ntouch 480 330\nrun 14", "Move to your cave! Hurry!" },
			{ "touch 180 470\nrun 4", "Rally Flag" },
			{ "tap RallyButton\nrun 1", "Rally your caveman here!" },
			// The last wave: its mammoth walks on, and the rocks show up for the hero.
			{ "touch 310 400\nrun 63", "Stand by rocks to throw stones!" },
		};
		for (int i = 0; i < steps.GetLength(0); i++)
		{
			Assert.Contains(steps[i, 1], game.Do(steps[i, 0] + "\nlook"));
		}
		Assert.Equal(0, PlayerPrefs.GetInt("tutorialLevelComplete"));
		game.Do("touch 560 440\nrun 4");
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
