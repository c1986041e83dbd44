/*
 * Checks what a launch opens, the tutorial or the level map, and how start-up reads a cached
 * config and a corrupted save, each test starting from a new Game.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartUpTests
{
	[Fact]
	public void FirstLaunchShowsTitleThenOpensTutorialAndWritesSave()
	{
		Game game = new Game();
		string title = game.Do("run 3\nlook");
		Assert.Contains("TapToStartText", title);

		Assert.Equal("TutorialScene", game.Do("tap TapToStartButton\nrun 3\nscene").Trim());
		// The save may sit in any folder below the data path, so the whole tree is searched.
		Assert.NotEmpty(Directory.GetFiles(game.DataPath, "User.xml", SearchOption.AllDirectories));
	}

	[Fact]
	public void LaunchAfterTutorialOpensLevelMap()
	{
		Game first = new Game();
		PlayerPrefs.SetInt("tutorialLevelComplete", 1);
		PlayerPrefs.Save();

		first.Launch();
		Assert.Equal("LevelMap", first.Do("run 3\ntap TapToStartButton\nrun 3\nscene").Trim());
	}
}

public class StartUpRuleTests
{
	/// <summary>
	/// The cached config lives in the parent folder of the save folder.
	/// </summary>
	private static readonly string ConfigFolder = Path.GetDirectoryName(LevelMapTests.SaveFolder);

	[Fact]
	public void CachedConfigIsReadBeforeTheBundledOne()
	{
		Game first = new Game();
		string bundled = Resources.Load<TextAsset>("CavemanGameConfig").text;
		Directory.CreateDirectory(Path.Combine(first.DataPath, ConfigFolder));
		// The cached copy differs from the bundled one only in InitialCoins, 777 instead of 250,
		// so reading 777 shows which file was used.
		File.WriteAllText(Path.Combine(first.DataPath, ConfigFolder, "CavemanGameConfig.xml"),
			bundled.Replace("<InitialCoins>250</InitialCoins>", "<InitialCoins>777</InitialCoins>"));

		first.Launch();
		Assert.Equal(777, GameHandler.Instance.CavemanConfig.ConfigXml.GetStageWithId(1).InitialCoins);
	}

	[Fact]
	public void BrokenSaveGivesFreshSaveWithStageOneUnlocked()
	{
		// The callback gets the data path and writes a truncated User.xml before the game reads
		// it.
		Game game = new Game(data =>
		{
			string saves = Path.Combine(data, LevelMapTests.SaveFolder);
			Directory.CreateDirectory(saves);
			File.WriteAllText(Path.Combine(saves, "User.xml"), "<UserSaveData><broken");
		});
		UserSaveData save = GameHandler.Instance.UserSaveData;
		Assert.Contains(save.UnlockedStages, stage => stage.StageId == 1);
		Assert.Empty(save.ClearedStages);
	}
}
