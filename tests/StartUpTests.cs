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
		Assert.NotEmpty(Directory.GetFiles(game.DataPath, "User.xml", SearchOption.AllDirectories));
	}

	[Fact]
	public void LaunchAfterTutorialOpensLevelMap()
	{
		Game first = new Game();
		PlayerPrefs.SetInt("tutorialLevelComplete", 1);
		PlayerPrefs.Save();

		Player.Start(first.DataPath);
		Assert.Equal("LevelMap", first.Do("run 3\ntap TapToStartButton\nrun 3\nscene").Trim());
	}
}
