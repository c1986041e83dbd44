using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The cave upgrade hints of a level (CaveUpgradeTutorialManager, made by GameController) and the
/// god ability introductions.
/// </summary>
public class TutorialAlertsTests
{
	private const string FlowerKey = "CaveUpgradeFlowerTutorialShown";

	/// <summary>
	/// Stage 3: a grunt cave built on slot 2, which the hero dances at to level 2 and on.
	/// </summary>
	private const string DanceAtACave = "tap Battle\nrun 5\ntouch 470 200\nrun 3\ntap GruntCaveButton(Clone)\nrun 15\nlook";

	/// <summary>
	/// After the first upgrade, a quarter into the next one the game stops and two flower alerts
	/// point at the cave, over the gray: a touch on the map behind them leaves the hero dancing.
	/// The second drops free flowers by the hero and the walkthrough is saved.
	/// </summary>
	[Fact]
	public void FirstCaveUpgradeWalksThroughFlowersAndGivesSomeFree()
	{
		Game game = GameSceneTests.AtStagePopup(3);
		PlayerPrefs.DeleteKey(FlowerKey);
		string alert = game.Do(DanceAtACave);
		Assert.Contains("Tap and hold Upgrade to finish it at once with flowers.", alert);
		Assert.Contains("GrayOverlay (0, 0) sprite=gray_overlay", alert);
		Assert.Equal(0f, Time.timeScale);
		game.Do("touch 700 500\nrun 1");
		Assert.Equal(HeroStateController.HeroState.Dance, Object.FindObjectOfType<HeroStateController>().CurrentState);
		Assert.Contains("Here are some flowers for free: pick them up!", game.Do("tap FlowerAlertButton\nrun 1\nlook"));

		string dropped = game.Do("tap FlowerAlertButton\nrun 1\nlook");
		Assert.Equal(10, GameSceneTests.Count(dropped, "FlowerLoot(Clone)"));
		Assert.Contains("UpgradePrice (423, 200)", dropped);
		Assert.DoesNotContain("FlowerAlertButton", dropped);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, PlayerPrefs.GetInt(FlowerKey));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FlowerWalkthroughSeenIsNotShownAgain()
	{
		Game game = GameSceneTests.AtStagePopup(3);
		Assert.DoesNotContain("FlowerAlertButton", game.Do(DanceAtACave));
		Assert.Equal(1f, Time.timeScale);
	}

	/// <summary>
	/// A level's start shows each upgrade level the stage allows and saves it as seen, one an OK;
	/// the last OK closes the popup, and the next level start shows none.
	/// </summary>
	[Fact]
	public void UpgradeAlertsShowEachNewLevelOnceAtTheLevelStart()
	{
		Game game = GameSceneTests.AtStagePopup(3);
		PlayerPrefs.DeleteKey("CaveUpgradeAlertLevelShown");
		Assert.Contains("UpgradeAlertHeader (0, 170) text=\"Level 2 caves\"", game.Do("tap Battle\nrun 5\nlook"));
		Assert.Equal(2, PlayerPrefs.GetInt("CaveUpgradeAlertLevelShown"));
		Assert.Contains("UpgradeAlertHeader (0, 170) text=\"Level 3 caves\"", game.Do("tap UpgradeAlertOk\nrun 1\nlook"));
		Assert.Equal(3, PlayerPrefs.GetInt("CaveUpgradeAlertLevelShown"));
		Assert.DoesNotContain("UpgradeAlertOk", game.Do("tap UpgradeAlertOk\nrun 1\nlook"));
		Assert.Equal(1f, Time.timeScale);

		Assert.DoesNotContain("UpgradeAlertOk", game.Do("tap PauseButton\nrun 1\ntap Restart\nrun 5\nlook"));
	}

	/// <summary>
	/// A god ability whose introduction was seen is skipped: only the other one is introduced.
	/// </summary>
	[Fact]
	public void GodAbilityIntroSeenIsSkipped()
	{
		Game game = GameSceneTests.AtStagePopup(4);
		PlayerPrefs.DeleteKey("AllIntrosPlayed");
		PlayerPrefs.SetInt("rockSlide", 1);
		string intro = game.Do("tap Battle\nrun 5\nlook");
		Assert.Contains("GodAbilityName (0, 150) text=\"Quake\"", intro);
		Assert.DoesNotContain("Rock Slide", intro);
		Assert.DoesNotContain("GodIntroOk", game.Do("tap GodIntroOk\nrun 1\nlook"));
		Assert.Equal(1, PlayerPrefs.GetInt("AllIntrosPlayed"));
	}
}
