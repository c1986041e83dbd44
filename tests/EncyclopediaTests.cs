/*
 * Each test opens the encyclopedia from the level map, drives it with taps and touches through
 * Game.Do, and checks the text and sprites that "look" prints. OpenEncyclopedia builds a map whose
 * save lists shrew and capybara as seen monsters, so the monsters tab has exactly two open
 * entries. Touches use screen pixels, which the icon spacing in the constants turns into icons.
 * Choices are checked twice: in the shown panel, and in the PlayerPrefs key that brings them back
 * when the encyclopedia is opened again.
 */
using UnityEngine;
using Xunit;

public class EncyclopediaTests
{
	// The icons are 80 apart from (-400, 200) on the UI camera: the second is at (192, 584) on the
	// screen, the third at (272, 584); the god abilities are 180 apart: the second is at (292, 584).
	private const string SecondIcon = "touch 192 584\nrun 1\nlook";

	/// <summary>
	/// Runs one second after tapping InfoButton so the encyclopedia has finished opening before a
	/// test looks or touches.
	/// </summary>
	private static Game OpenEncyclopedia()
	{
		string seen = "<SpawnedMonsterList><string>shrew</string><string>capybara</string></SpawnedMonsterList>";
		Game game = LevelMapTests.OpenMap(LevelMapTests.Stage(1, 3, "Cleared"), LevelMapTests.Stage(2, 1, "Unlocked"), seen);
		game.Do("tap InfoButton\nrun 1");
		return game;
	}

	[Fact]
	public void InfoButtonOpensAndCloseClosesTheEncyclopedia()
	{
		Game game = OpenEncyclopedia();
		Assert.Contains("EncyclopediaClose", game.Do("tap InfoButton\nrun 1\nlook"));
		// A second tap on InfoButton while it is open must not make a second encyclopedia.
		Assert.Single(Object.FindObjectsOfType<EncyclopediaController>());
		Assert.DoesNotContain("EncyclopediaClose", game.Do("tap EncyclopediaClose\nrun 1\nlook"));
		// Once closed, time must run at normal speed again.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void EncyclopediaOpensWhenEveryStageIsCleared()
	{
		// No seen-monster list is given here; opening must still log no error.
		Game game = LevelMapTests.OpenMap(LevelMapTests.Stage(1, 3, "Cleared"));
		Assert.Contains("EncyclopediaClose", game.Do("tap InfoButton\nrun 1\nlook"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ChoosingACavemanShowsItsPreviewDescriptionStatsLevelsAndTips()
	{
		Game game = OpenEncyclopedia();
		// Grunt is the first caveman and is shown as soon as the encyclopedia opens.
		Assert.Contains("CavemanName (150, 300) text=\"GRUNT\"", game.Do("look"));
		string caveman = game.Do(SecondIcon);
		Assert.Contains("CavemanName (150, 300) text=\"MUDTHROWER\"", caveman);
		Assert.Contains("CavemanPreviewSprite (190, 200) sprite=preview_mudthrower", caveman);
		Assert.Contains("CavemanDescription (150, 60) text=\"Trains mudthrower warriors.\"", caveman);
		Assert.Contains("CavemanAttackType (150, 20) text=\"ranged\"", caveman);
		Assert.Contains("AttackValue (270, -70) text=\"3-5\"", caveman);
		Assert.Contains("RangeValue (270, -130) text=\"160\"", caveman);
		Assert.Contains("TabLabel (230, 0) text=\"Lv 1\"", caveman);
		Assert.Contains("TipCaveman (90, -220) sprite=tip_mudthrower", caveman);
		// The chosen caveman is stored under cavemanKey.
		Assert.Equal("mudthrowerWarrior", PlayerPrefs.GetString("cavemanKey"));
	}

	[Fact]
	public void MonstersTabShowsOnlySeenMonstersAndKeepsTheChoice()
	{
		Game game = OpenEncyclopedia();
		string monsters = game.Do("tap MonstersTab\nrun 1\nlook");
		Assert.Contains("MonsterName (150, 300) text=\"SHREW\"", monsters);
		Assert.Contains("IconSprite (-320, 200) sprite=encyclopedia_capybara", monsters);
		// Icons start at x = -400 and are 80 apart, so -320 is the second icon and -240 the third.
		// The third monster is not in the seen list, so it shows as locked.
		Assert.Contains("IconSprite (-240, 200) sprite=locked", monsters);

		string capybara = game.Do(SecondIcon);
		Assert.Contains("MonsterName (150, 300) text=\"CAPYBARA\"", capybara);
		Assert.Contains("MonsterPortrait_capybara(Clone) (150, 200) sprite=portrait_capybara", capybara);
		Assert.Contains("HealthValue (270, 20) text=\"Medium\"", capybara);
		Assert.Contains("SpeedValue (270, -10) text=\"Slow\"", capybara);
		Assert.Contains("TipCaveman (90, -220) sprite=tip_mudthrower", capybara);
		// The third monster is unseen: a touch on it changes nothing.
		Assert.Contains("MonsterName (150, 300) text=\"CAPYBARA\"", game.Do("touch 272 584\nrun 1\nlook"));

		// Closing and reopening brings back the last monster chosen, which is stored as "Capybara"
		// under monsterName.
		string again = game.Do("tap EncyclopediaClose\nrun 1\ntap InfoButton\nrun 1\ntap MonstersTab\nrun 1\nlook");
		Assert.Contains("MonsterName (150, 300) text=\"CAPYBARA\"", again);
		Assert.Equal("Capybara", PlayerPrefs.GetString("monsterName"));
	}

	[Fact]
	public void GodAbilitiesTabShowsTheChosenAbilityAndKeepsTheChoice()
	{
		Game game = OpenEncyclopedia();
		Assert.Contains("GodAbilityName (150, 300) text=\"ROCK SLIDE\"", game.Do("tap GodAbilitiesTab\nrun 1\nlook"));
		// Quake is the second god ability, 180 to the right of the first.
		string quake = game.Do("touch 292 584\nrun 1\nlook");
		Assert.Contains("GodAbilityName (150, 300) text=\"QUAKE\"", quake);
		Assert.Contains("GodAbilityPortrait (150, 200) sprite=portrait_quake", quake);
		Assert.Contains("GodAbilityDescription (150, 40) text=\"Shakes the ground, hurting and slowing every monster near.\"", quake);
		Assert.Contains("GodAbilityTipText (150, 0)", quake);
		Assert.Contains("GodAbilityPreview_quake(Clone) (150, -150) sprite=preview_quake", quake);

		// Reopening brings back the last ability chosen, which is stored under
		// lastSelectedAbility.
		string again = game.Do("tap EncyclopediaClose\nrun 1\ntap InfoButton\nrun 1\ntap GodAbilitiesTab\nrun 1\nlook");
		Assert.Contains("GodAbilityName (150, 300) text=\"QUAKE\"", again);
		Assert.Equal("Quake", PlayerPrefs.GetString("lastSelectedAbility"));
	}
}
