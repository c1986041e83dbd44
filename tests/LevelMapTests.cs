/*
 * Tests the stage map: the stars and markers a given save shows, how new unlocks and clears are
 * played out and written back, stage popups and the scene each stage loads, hero selection, the
 * settings slider and the map music. OpenMap sets up each test's starting state by writing prefs
 * and, when cleared is given, a User.xml save built from Stage strings. It then taps through the
 * title. SaveFile waits for the file to hold the expected text rather than reading it once. Tests
 * of stored choices restart the player on the same data folder with Player.Start and tap through
 * the title again.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class LevelMapTests
{
	/// <summary>
	/// Starts the game with the tutorial done (and the given save, if any) and taps through the
	/// title to the stage map.
	/// </summary>
	public static Game OpenMap(string cleared = null, string unlocked = "", string more = "")
	{
		Game game = new Game(data =>
		{
			Engine.DataPath = data;
			PlayerPrefs.SetInt("tutorialLevelComplete", 1);
			// A save of this version: its stars need no patching.
			PlayerPrefs.SetInt("DidPatchRank", 1);
			// Stage 3's rock-throw introduction was seen.
			PlayerPrefs.SetInt(TutorialHeroThrowPopUpController.HeroThrowPopUpShownKey, 1);
			// The first cave upgrade's flower walkthrough was seen.
			PlayerPrefs.SetInt("CaveUpgradeFlowerTutorialShown", 1);
			PlayerPrefs.SetInt("CaveUpgradeAlertLevelShown", 3);
			// With cleared null no save file is written, and the map opens with stage 1 as its
			// only unlock. An empty string still writes a save, one with no cleared stages.
			if (cleared != null)
			{
				// A fresh data folder has no save folder yet; CreateDirectory does nothing if it
				// already exists.
				Directory.CreateDirectory(Path.Combine(data, SaveFolder));
				// The save is built as raw XML. more goes after UnlockedStages, for example a
				// HeroStatusList that unlocks a hero.
				File.WriteAllText(Path.Combine(data, SaveFolder, "User.xml"), "<UserSaveData><ClearedStages>" + cleared
					+ "</ClearedStages><UnlockedStages>" + unlocked + "</UnlockedStages>" + more + "</UserSaveData>");
			}
		});
		game.Do("run 3\ntap TapToStartButton\nrun 4");
		return game;
	}

	// The game's own save folder on the phone, under the data folder that stands for its root.
	public static readonly string SaveFolder = Path.Combine((string)typeof(UserSaveData).GetField("androidPersistentDataPath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), "Saves");

	public static string Stage(int id, int stars, string state)
	{
		// For example, Stage(4, 1, "NewUnlocked") gives one StageInfo element with StageId 4, Star
		// 1 and State NewUnlocked.
		return "<StageInfo><StageId>" + id + "</StageId><Star>" + stars + "</Star><State>" + state + "</State></StageInfo>";
	}

	/// <summary>
	/// The save file once it holds the expected text (the game writes it on a thread of its own).
	/// </summary>
	public static string SaveFile(Game game, string expected)
	{
		string path = Path.Combine(game.DataPath, SaveFolder, "User.xml");
		// Up to 50 tries 50 ms apart, about 2.5 s in all. If it times out, it returns whatever the
		// file holds, so the caller's assertion shows the actual text.
		for (int i = 0; i < 50 && !File.ReadAllText(path).Contains(expected); i++)
		{
			Thread.Sleep(50);
		}
		return File.ReadAllText(path);
	}

	[Fact]
	public void MapShowsClearedStagesWithTheirStarsAndOpensTheNewUnlock()
	{
		// Stages 1 to 3 are cleared with 3, 2 and 1 stars, and stage 4 is newly unlocked. The map
		// plays the unlock out and then saves stage 4 as Unlocked.
		Game game = OpenMap(Stage(1, 3, "Cleared") + Stage(2, 2, "Cleared") + Stage(3, 1, "Cleared"), Stage(4, 1, "NewUnlocked"));
		string map = game.Do("look");
		Assert.Contains("Star3 (160, 110) sprite=star_earned", map);
		Assert.Contains("Star2 (300, 180) sprite=star_earned", map);
		Assert.Contains("Star3 (330, 180) sprite=star_not_earned", map);
		Assert.Contains("Star1 (440, 130) sprite=star_earned", map);
		Assert.Contains("Star2 (470, 130) sprite=star_not_earned", map);
		Assert.Contains("Cave (470, 180) sprite=cave_transition_0007", map);
		Assert.Contains("LeftFoot", map);

		// Stage 4's trail is drawn print by print, then its marker comes and its popup opens by itself.
		Assert.Contains("Torch (640, 260) sprite=torch_burn", map);
		Assert.Contains("StageName (0, 200) text=\"Stage 4\"", map);
		Assert.Contains("<State>Unlocked</State>", SaveFile(game, "<State>Unlocked</State>"));
	}

	[Fact]
	public void NewUnlockIsSavedAsUnlocked()
	{
		Game game = OpenMap();
		Assert.Contains("Cave (130, 160)", game.Do("look"));
		Assert.Contains("<State>Unlocked</State>", SaveFile(game, "<State>Unlocked</State>"));
	}

	[Fact]
	public void NewClearLightsItsStarsAndIsSavedCleared()
	{
		Game game = OpenMap(Stage(1, 2, "NewCleared"), Stage(2, 1, "Unlocked"));
		Assert.Contains("<State>Cleared</State>", SaveFile(game, "<State>Cleared</State>"));
		Assert.Contains("Star2 (130, 110) sprite=star_earned", game.Do("look"));
		Assert.Contains("Cave (130, 160) sprite=cave_transition_0007", game.Do("look"));
	}

	[Fact]
	public void TappingAStageOpensItsPopupAndBattleStartsIt()
	{
		Game game = OpenMap();
		string popup = game.Do("tap StageMarker(Clone)\nrun 1\nlook");
		Assert.Contains("StageName (0, 200) text=\"Stage 1\"", popup);
		Assert.Contains("sprite=preview_grass_01", popup);
		Assert.DoesNotContain("StageName", game.Do("tap Close\nrun 1\nlook"));

		// Stage 1 with the first hero is the tutorial's.
		Assert.Equal("TutorialScene", game.Do("tap StageMarker(Clone)\nrun 1\ntap Battle\nrun 5\nscene").Trim());
		Assert.Equal(1, Singleton<GameHandler>.Instance.LevelManager.CurrentStageId);
	}

	[Theory]
	[InlineData("130 160", "mainHero", "TutorialScene")]
	[InlineData("130 160", "basherHero", "GameScene")]
	[InlineData("470 180", "mainHero", "GameScene")]
	[InlineData("640 260", "mainHero", "GameScene")]
	[InlineData("800 350", "mainHero", "TutorialScene")]
	public void EachStageLoadsItsScene(string marker, string hero, string scene)
	{
		// Stages 1 to 4 are cleared so every marker can be touched. The hero is set on the
		// LevelManager directly rather than through the selection list, and scene names are
		// compared ignoring case.
		Game game = OpenMap(Stage(1, 3, "Cleared") + Stage(2, 3, "Cleared") + Stage(3, 3, "Cleared") + Stage(4, 3, "Cleared"), Stage(5, 1, "Unlocked"));
		Singleton<GameHandler>.Instance.LevelManager.UseHeroCaveman(hero);
		Assert.Equal(scene, game.Do("touch " + marker + "\nrun 1\ntap Battle\nrun 5\nscene").Trim(), StringComparer.OrdinalIgnoreCase);
	}

	[Fact]
	public void ChoosingAHeroUsesItAndALockedHeroStaysLocked()
	{
		// The cleared list is empty but still given, so a save is written and its HeroStatusList
		// unlocks the basher.
		Game game = OpenMap("", Stage(1, 1, "Unlocked"), "<HeroStatusList><HeroStatus><heroKey>basherHero</heroKey><unlocked>true</unlocked></HeroStatus></HeroStatusList>");
		string list = game.Do("tap HeroSelectionButton\nrun 1\nlook");
		Assert.Contains("Hero2Name (0, 150) text=\"Thud\"", list);
		Assert.Contains("BuyHero3 (300, -170) text=\"buy for $2.99\"", list);

		game.Do("tap Hero2\nrun 1");
		Assert.Equal("basherHero", PlayerPrefs.GetString("lastUsedHeroCaveman"));
		// Do answers with this text when its target can't be tapped, which shows that the locked
		// hero's slot refuses taps.
		Assert.Equal("Hero3 can't be tapped now", game.Do("tap Hero3").Trim());
		Assert.Contains("BuyHero3 (300, -170) text=\"buy for $2.99\"", game.Do("tap BuyHero3\nrun 2\nlook"));
		Assert.False(Singleton<GameHandler>.Instance.UserSaveData.IsHeroUnlocked("crafterHero"));
		Assert.Equal("basherHero", PlayerPrefs.GetString("lastUsedHeroCaveman"));
	}

	[Fact]
	public void SettingsSlideOutAndKeepSoundAndNotificationChoices()
	{
		Game game = OpenMap();
		Assert.DoesNotContain("music_on", game.Do("look"));
		bool slidOut = false;
		// The event shows the slide actually finished, not only that the slider's buttons are
		// drawn.
		UnityEngine.Object.FindObjectOfType<SettingsSliderController>().SlideOutComplete += slider => slidOut = true;
		string open = game.Do("tap SettingsButton\nrun 1\nlook");
		Assert.True(slidOut);
		Assert.Contains("sprite=music_on", open);
		Assert.Contains("sprite=notification_off", open);

		// Music, Sound and Notification are each toggled once; with the slider closed, only its
		// settings_off button shows.
		string closed = game.Do("tap Music\ntap Sound\ntap Notification\ntap SettingsClose\nrun 1\nlook");
		Assert.Contains("sprite=settings_off", closed);
		Assert.DoesNotContain("sprite=sound_", closed);
		// Restarting on the same data folder means the toggled states can only come from what the
		// game stored.
		Player.Start(game.DataPath);
		string again = game.Do("run 3\ntap TapToStartButton\nrun 4\ntap SettingsButton\nrun 1\nlook");
		Assert.Contains("sprite=music_off", again);
		Assert.Contains("sprite=sound_off", again);
		Assert.Contains("sprite=notification_on", again);
		Assert.False(Singleton<SoundStatus>.Instance.BgmOn);
		Assert.Equal(1, PlayerPrefs.GetInt("allowNotification"));
	}

	[Fact]
	public void AboutUsLatestUpdateAndMoreGames()
	{
		Game game = OpenMap();
		string settings = game.Do("tap SettingsButton\nrun 1\nlook");
		Assert.Contains("BuildVersion (440, 160) text=\"v1.0\"", settings);
		Assert.Contains("ConfigLastSync (440, 160) text=\"Not sync'd yet\"", game.Do("tap BuildVersion\nlook"));
		Assert.Contains("BuildVersion (440, 160)", game.Do("tap ConfigLastSync\nlook"));

		Assert.Contains("CreditsText", game.Do("tap AboutUs\nrun 1\nlook"));
		Assert.DoesNotContain("CreditsText", game.Do("tap CreditsClose\nrun 1\nlook"));

		// On Android, more games does nothing.
		int objects = Engine.AllObjects.Count;
		game.Do("tap MoreGames\nrun 1");
		Assert.Equal(objects, Engine.AllObjects.Count);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MapMusicPlaysWithTheSavedMuteState()
	{
		Game game = OpenMap();
		AudioSource music = Singleton<BGMPlayer>.Instance.GetComponent<AudioSource>();
		Assert.Equal("levelmap_music", music.clip.name);
		Assert.True(music.isPlaying);
		Assert.False(music.mute);

		// Music is switched off before a restart: on the map it still plays, but muted.
		Singleton<SoundStatus>.Instance.BgmOn = false;
		Player.Start(game.DataPath);
		game.Do("run 3\ntap TapToStartButton\nrun 4");
		music = Singleton<BGMPlayer>.Instance.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.True(music.mute);
	}
}
