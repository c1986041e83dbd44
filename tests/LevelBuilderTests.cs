/*
 * Drives the level builder's map list and editor with scripted taps, drags and runs through
 * Game.Do, then reads the scene dump it returns. OpenMapList starts a fresh game past the tutorial
 * and opens the map-select scene directly. MakeMap, SaveAndExit and TapMap build on it, so each
 * test creates, saves and reopens map XML files in a Maps folder under the game's data folder.
 * Results are checked either on screen or by parsing a file back into a MapLayout. Dispose resets
 * the debug-build flag that the cheats test sets, and LevelBuilderRuleTests reuses the same
 * helpers to check the round-trip, overwrite and refused-input rules.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelBuilderTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards, so this puts back the
	/// debug-build flag that CheatsHudOpensTheListOfSavedMaps turns on. Without it the flag would
	/// carry into whichever test runs next.
	/// </summary>
	public void Dispose()
	{
		Engine.IsDebugBuild = false;
	}

	/// <summary>
	/// Starts the game past the tutorial and intros and opens the saved maps' list, as the cheats
	/// HUD's level builder button does.
	/// </summary>
	public static Game OpenMapList()
	{
		// The setup callback gets the game's data folder, points the engine at it and saves the
		// prefs. These skip the tutorial, the intros, the cave upgrade alert and the hero throw
		// popup, so tapping through the title below lands on the map with nothing in the way.
		Game game = new Game(data =>
		{
			Engine.DataPath = data;
			PlayerPrefs.SetInt("tutorialLevelComplete", 1);
			PlayerPrefs.SetInt("AllIntrosPlayed", 1);
			PlayerPrefs.SetInt("CaveUpgradeAlertLevelShown", 3);
			PlayerPrefs.SetInt(TutorialHeroThrowPopUpController.HeroThrowPopUpShownKey, 1);
			PlayerPrefs.Save();
		});
		game.Do("run 3\ntap TapToStartButton\nrun 5");
		// Application.LoadLevel finishes its load only on the next frame, so one Tick is run to
		// have the list scene in place when the helper returns.
		Application.LoadLevel("LevelBuilderMapSelect");
		Engine.Tick();
		return game;
	}

	/// <summary>
	/// From the list, makes a new map in the editor: a build slot in the middle, the food altar at
	/// (860, 250) and a path of three waypoints (20, 600), (300, 600), (800, 250).
	/// </summary>
	public static void MakeMap(Game game)
	{
		// Each new object appears at the screen centre (512, 384) and is dragged from there. The
		// cave slot is left at the centre. The three waypoints are all added at the centre and
		// dragged out one at a time to (20, 600), (300, 600) and (800, 250), the order the save
		// and path tests expect.
		game.Do("tap BackButton\ntap AddAltarButton\ntap FoodAltarButton\ndrag 512 384 860 250\nrun 1\n"
			+ "tap AddAssetButton\ntap cave_slot\ntap AssetMenuCloseButton\n"
			+ "tap EditWaypointsButton\ntap AddWaypointButton\ntap AddWaypointButton\ntap AddWaypointButton\ntap PathSliderCloseButton\n"
			+ "drag 512 384 20 600\nrun 1\ndrag 512 384 300 600\nrun 1\ndrag 512 384 800 250\nrun 1");
	}

	/// <summary>
	/// Saves the map in the editor under name (a new name) and leaves for the list.
	/// </summary>
	public static void SaveAndExit(Game game, string name)
	{
		game.Do("tap SaveButton");
		// The name is typed into the dialog's field between the two scripted taps, since a Do
		// script only taps, touches, drags and runs.
		LevelBuilderRegistry.Type("MapNameField", name);
		// Exit is answered Yes to leave the editor, and the short run lets the map list come up
		// before the caller taps on it.
		game.Do("tap SaveMapSaveButton\ntap ExitButton\ntap YesButton\nrun 0.1");
	}

	/// <summary>
	/// Taps the map's button in the list (every button has the same name; its text is the file's).
	/// </summary>
	public static void TapMap(string fileName)
	{
		// The list's buttons all share one name, so they are matched by their text mesh and only
		// active ones count. First throws if no button shows that file, which stops the test
		// there. The tap is simulated on the item itself rather than by screen position, and 0.1 s
		// is run for it to take effect.
		Engine.AllObjects.First(go => go.activeInHierarchy && go.name == "LevelBuilderMapButton(Clone)"
			&& go.GetComponent<tk2dTextMesh>().text == fileName).GetComponent<tk2dUIItem>().SimulateTap();
		Engine.Run(0.1f);
	}

	private static string MapFile(Game game, string name)
	{
		// One XML file per map, named after it: "valley" is read from Maps/valley.xml under the
		// game's data folder.
		return Path.Combine(game.DataPath, "Maps", name + ".xml");
	}

	private static MapLayout Layout(string file)
	{
		// Reads a saved file back as a MapLayout, so tests check its fields rather than the XML
		// text.
		return (MapLayout)XmlManager.LoadInstanceAsXml(File.ReadAllText(file), typeof(MapLayout));
	}

	[Fact]
	public void CheatsHudOpensTheListOfSavedMaps()
	{
		// The cheats button is used in this test, so the debug flag is set before the stage is
		// entered; Dispose clears it again.
		Engine.IsDebugBuild = true;
		Game game = GameSceneTests.InStage3();
		// Two map files and one non-XML file: only the .xml ones may get buttons, in name order,
		// each 40 units below the last (978, then 938).
		Directory.CreateDirectory(Path.Combine(game.DataPath, "Maps"));
		File.WriteAllText(Path.Combine(game.DataPath, "Maps", "alpha.xml"), "<MapLayout />");
		File.WriteAllText(Path.Combine(game.DataPath, "Maps", "beta.xml"), "<MapLayout />");
		File.WriteAllText(Path.Combine(game.DataPath, "Maps", "notes.txt"), "");

		string list = game.Do("tap CheatsButton\ntap LevelBuilderCheatButton\nrun 1\nscene\nlook");
		Assert.StartsWith("LevelBuilderMapSelect", list);
		// The look dump has one line per object, so buttons are picked out by the name at the
		// start of their line.
		string[] buttons = list.Split('\n').Where(line => line.StartsWith("LevelBuilderMapButton(Clone)")).ToArray();
		Assert.Equal(2, buttons.Length);
		Assert.Contains("(-2248, 978) text=\"alpha.xml\"", buttons[0]);
		Assert.Contains("(-2248, 938) text=\"beta.xml\"", buttons[1]);
	}

	[Fact]
	public void CreateNewMapPlacesAssetsAltarCaveSlotAndPath()
	{
		Game game = OpenMapList();
		Assert.Equal("LevelBuilderMain", game.Do("tap BackButton\nscene").Trim());
		// The collection steps on to the desert set, the map is filled with tiles, and the width
		// is raised one step before the size dialog closes.
		game.Do("tap CollectionNextButton\ntap FillMapButton\ntap MapSizeButton\ntap MapWidthUpButton\ntap MapSizeSetButton\ntap MapSizeCloseButton\nrun 0.1");
		string map = game.Do("look");
		Assert.Contains("CollectionName (-2048, 1108) text=\"DESERT\"", map);
		// Filling lays one bg tile per cell, and the grid is now 12 by 8, so 96 lines start with
		// "bg ".
		Assert.Equal(12 * 8, map.Split('\n').Count(line => line.StartsWith("bg ")));

		// The bush is turned, flipped and raised one Z step before it is dragged. A cave slot is
		// added only to be deleted. The food cave is dropped with snapping on, so the drag's end
		// (230, 180) lands at (250, 150). Of three waypoints added, one is deleted, leaving labels
		// 1 and 2.
		game.Do("tap AddAssetButton\ntap bush_01\ntap AssetMenuCloseButton\ntap RotateButton\ntap FlipHButton\n"
			+ "tap ZOrderButton\ntap IncreaseZButton\ntap ZDoneButton\ndrag 512 384 600 500\nrun 1\n"
			+ "tap AddAssetButton\ntap cave_slot\ntap AssetMenuCloseButton\ntap DeleteAssetButton\n"
			+ "tap AddAltarButton\ntap CaveOrientationNextButton\ntap FoodCaveButton\ntap SnapButton\ndrag 512 384 230 180\nrun 1\n"
			+ "tap EditWaypointsButton\ntap AddWaypointButton\ntap AddWaypointButton\ntap AddWaypointButton\ntap DeleteWaypointButton\nrun 0.1");
		map = game.Do("look");
		Assert.Contains("bush_01 (600, 500) sprite=bush_01", map);
		Assert.DoesNotContain("cave_slot", map);
		Assert.Contains("foodCave (250, 150) sprite=caveDesertBack", map);
		Assert.Contains("SnapButtonText (-2348, 1108) text=\"Snap: True\"", map);
		Assert.Contains("text=\"2\"", map);
		Assert.DoesNotContain("text=\"3\"", map);
		GameObject bush = GameObject.Find("bush_01");
		// Compared as Vector3's one-decimal text, so tiny float errors in the angles don't fail
		// the test.
		Assert.Equal("(0.0, 180.0, 90.0)", bush.transform.rotation.eulerAngles.ToString());
		// Precision 3 compares to three decimal places; one Z step is expected to give 0.1.
		Assert.Equal(0.1f, bush.GetComponent<ZOrdering>().permanentZOffset, 3);
	}

	[Fact]
	public void WaypointDoubleTappedLinksToAnotherPath()
	{
		Game game = OpenMapList();
		// Path 1 gets two waypoints dragged to (200, 200) and (300, 200). A second path gets one
		// waypoint left at the centre, and two touches there double-tap it to open the linker.
		game.Do("tap BackButton\ntap EditWaypointsButton\ntap AddWaypointButton\ntap AddWaypointButton\ntap PathSliderCloseButton\n"
			+ "drag 512 384 200 200\nrun 1\ndrag 512 384 300 200\nrun 1\ntap AddPathButton\ntap EditWaypointsButton\ntap AddWaypointButton\ntap PathSliderCloseButton\n"
			+ "touch 512 384\ntouch 512 384");
		string linker = game.Do("tap LinkWaypointChooserUpButton\nlook");
		Assert.Contains("LinkerText (-2048, 888) text=\"Link path 2 waypoint 1 to\"", linker);
		Assert.Contains("LinkPathChooserText (-2048, 828) text=\"1\"", linker);
		Assert.Contains("LinkWaypointChooserText (-2048, 748) text=\"2\"", linker);

		game.Do("tap LinkerSetButton");
		// The link is kept on Path2's holder: its own waypoint 1 is linked to path 1's waypoint 2,
		// so {index, pathNumber, linkedIndex} is {1, 1, 2}. Single also checks there is exactly
		// one link.
		WaypointLinkInfo link = GameObject.Find("Path2").GetComponent<WaypointsLinkInfoHolder>().waypointLinkInfo.Single();
		Assert.Equal(new[] { 1, 1, 2 }, new[] { link.index, link.pathNumber, link.linkedIndex });
	}

	[Fact]
	public void SaveWritesTheLayoutUnderItsName()
	{
		Game game = OpenMapList();
		MakeMap(game);
		// Saved without leaving the editor, so the file is read while the editor is still open.
		game.Do("tap SaveButton");
		LevelBuilderRegistry.Type("MapNameField", "valley");
		game.Do("tap SaveMapSaveButton");

		MapLayout layout = Layout(MapFile(game, "valley"));
		Assert.Equal("valley", layout.MapName);
		Assert.Equal(new Rect(0, 0, 1024, 768), layout.WorldBounds);
		Assert.Equal("cave_slot", layout.BuildSlots.Single().AssetKey);
		Assert.Equal(860, layout.FoodAltar.Single().Position.X);
		// Waypoint X values must come back in the order they were added and dragged.
		Assert.Equal(new[] { 20f, 300f, 800f }, layout.Paths.Single().Waypoints.Select(w => w.Position.X));
	}

	[Fact]
	public void EditOpensTheSavedMapWithItsObjects()
	{
		Game game = OpenMapList();
		MakeMap(game);
		SaveAndExit(game, "valley");

		// Edit, then choosing a file, loads the map into the editor. Each object must come back
		// where MakeMap placed it, and the untouched cave slot is still at the centre.
		game.Do("tap EditButton");
		TapMap("valley.xml");
		string map = game.Do("scene\nlook");
		Assert.StartsWith("LevelBuilderMain", map);
		Assert.Contains("cave_slot (512, 384) sprite=cave_slot", map);
		Assert.Contains("altar (860, 250) sprite=food_altar", map);
		Assert.Contains("Waypoint1 (20, 600) sprite=waypoint", map);
		Assert.Contains("Waypoint2 (300, 600) sprite=waypoint", map);
		Assert.Contains("Waypoint3 (800, 250) sprite=waypoint", map);
	}

	[Fact]
	public void RenameAndDeleteASavedMap()
	{
		Game game = OpenMapList();
		MakeMap(game);
		SaveAndExit(game, "valley");

		// Renaming changes the file itself, so only canyon.xml is left, and it also changes the
		// MapName stored inside.
		game.Do("tap RenameButton");
		TapMap("valley.xml");
		LevelBuilderRegistry.Type("InputField", "canyon");
		Assert.Contains("text=\"canyon.xml\"", game.Do("tap InputSetButton\nlook"));
		Assert.Equal(new[] { "canyon.xml" }, Directory.GetFiles(Path.Combine(game.DataPath, "Maps")).Select(Path.GetFileName));
		Assert.Equal("canyon", Layout(MapFile(game, "canyon")).MapName);

		// Delete asks first. After Yes, the list has no buttons and the folder is empty.
		game.Do("tap DeleteButton");
		TapMap("canyon.xml");
		Assert.Contains("text=\"Are you sure you want to delete canyon.xml\"", game.Do("look"));
		Assert.DoesNotContain("LevelBuilderMapButton", game.Do("tap YesButton\nrun 0.1\nlook"));
		Assert.Empty(Directory.GetFiles(Path.Combine(game.DataPath, "Maps")));
	}

	[Fact]
	public void RenamingAMapToItsOwnNameKeepsIt()
	{
		Game game = OpenMapList();
		MakeMap(game);
		SaveAndExit(game, "valley");

		game.Do("tap RenameButton");
		TapMap("valley.xml");
		LevelBuilderRegistry.Type("InputField", "valley");
		game.Do("tap InputSetButton");
		// After renaming to the same name, the folder must still hold exactly valley.xml.
		Assert.Equal(new[] { "valley.xml" }, Directory.GetFiles(Path.Combine(game.DataPath, "Maps")).Select(Path.GetFileName));
	}

	[Fact]
	public void OpenPlaysTheMapOnTheChosenStageAndAWaveWalksItsPath()
	{
		Game game = OpenMapList();
		MakeMap(game);
		SaveAndExit(game, "valley");

		// Tapping a map with neither Edit nor Rename chosen asks for a stage to play it on.
		TapMap("valley.xml");
		Assert.Contains("InputHeader (-2048, 868) text=\"Load Stage\"", game.Do("look"));
		LevelBuilderRegistry.Type("InputField", "3");
		Assert.Equal("GameScene", game.Do("tap InputSetButton\nrun 1\nscene").Trim());
		LevelManager levels = GameHandler.Instance.LevelManager;
		// Both the chosen stage id and the custom layout reach the LevelManager, so stage 3 is
		// played on valley's map with its altar.
		Assert.Equal(3, levels.CurrentStageId);
		Assert.Equal("valley", levels.CurrentMap.Layout.MapName);
		Assert.Contains("AltarSprite (860, 250)", game.Do("look"));

		// The first wave's monsters keep to the path (20, 600), (300, 600), (800, 250), and get past its turn.
		game.Do("tap WaveIndicator(Clone)\ntap WaveIndicator(Clone)");
		// For 15 s, every capybara must lie within 20 units of one of the path's two segments each
		// second. x above 500 happens only on the second segment, past the bend at (300, 600), so
		// the furthest x shows they got round it.
		Vector2[] path = { new Vector2(20, 600), new Vector2(300, 600), new Vector2(800, 250) };
		float furthest = 0;
		for (int second = 0; second < 15; second++)
		{
			foreach (GameObject monster in Engine.AllObjects.Where(go => go.name == "capybara(Clone)"))
			{
				Vector2 at = monster.transform.position;
				Assert.True(Distance(at, path[0], path[1]) < 20 || Distance(at, path[1], path[2]) < 20, "off the path at " + at);
				furthest = Mathf.Max(furthest, at.x);
			}
			game.Do("run 1");
		}
		Assert.True(furthest > 500);
	}

	private static float Distance(Vector2 point, Vector2 from, Vector2 to)
	{
		// Projects the point onto the segment and clamps the fraction to 0..1, so a point beyond
		// an end is measured to that end. For example, (150, 610) against (20, 600)–(300, 600)
		// gives 36400 / 78400 ≈ 0.46, a nearest point of (150, 600) and a distance of 10.
		float along = Mathf.Clamp01(Vector2.Dot(point - from, to - from) / (to - from).sqrMagnitude);
		return (point - (from + (to - from) * along)).magnitude;
	}

	[Fact]
	public void SendMapsDoesNothingOnAndroid()
	{
		Game game = OpenMapList();
		MakeMap(game);
		SaveAndExit(game, "valley");
		string before = game.Do("look");
		// Errors are counted from before the tap, so only errors logged by sending maps would
		// change the count.
		int errors = Engine.Errors.Count;

		Assert.Equal(before, game.Do("tap SendMapsButton\nrun 1\nlook"));
		Assert.Equal(errors, Engine.Errors.Count);
		Assert.True(File.Exists(MapFile(game, "valley")));
	}
}

/// <summary>
/// Separate from LevelBuilderTests and without Dispose, since none of these tests sets the debug
/// flag.
/// </summary>
public class LevelBuilderRuleTests
{
	[Fact]
	public void SavedLayoutReadBackIntoTheEditorSavesTheSame()
	{
		Game game = LevelBuilderTests.OpenMapList();
		LevelBuilderTests.MakeMap(game);
		// Tiles and a turned bush are added on top of MakeMap's objects, so the round trip covers
		// filled cells and a rotation too.
		game.Do("tap FillMapButton\ntap AddAssetButton\ntap bush_01\ntap AssetMenuCloseButton\ntap RotateButton");
		LevelBuilderTests.SaveAndExit(game, "first");
		game.Do("tap EditButton");
		LevelBuilderTests.TapMap("first.xml");
		// The map read back is saved under a second name, so the two files can be compared side by
		// side.
		LevelBuilderTests.SaveAndExit(game, "second");

		string maps = Path.Combine(game.DataPath, "Maps");
		// Minus zero is zero: an angle read back as 0 is written "0", as one never turned is written "-0".
		Assert.Equal(File.ReadAllText(Path.Combine(maps, "first.xml")).Replace("<MapName>first<", "<MapName>second<").Replace(">-0<", ">0<"),
			File.ReadAllText(Path.Combine(maps, "second.xml")).Replace(">-0<", ">0<"));
	}

	[Fact]
	public void SavingUnderAnExistingNameAsksBeforeOverwriting()
	{
		Game game = LevelBuilderTests.OpenMapList();
		// An empty map is saved as valley. After an altar is added, saving again under the same
		// name brings up the overwrite prompt instead of writing the file.
		game.Do("tap BackButton\ntap SaveButton");
		LevelBuilderRegistry.Type("MapNameField", "valley");
		game.Do("tap SaveMapSaveButton\ntap AddAltarButton\ntap FoodAltarButton\ntap SaveButton\ntap SaveMapSaveButton");
		string file = Path.Combine(game.DataPath, "Maps", "valley.xml");
		Assert.Contains("File already exist.", game.Do("look"));
		Assert.DoesNotContain("<AssetKey>altar<", File.ReadAllText(file));

		// No leaves the file as it was; only a later save answered Yes writes the altar in.
		game.Do("tap NoButton");
		Assert.DoesNotContain("<AssetKey>altar<", File.ReadAllText(file));
		game.Do("tap SaveButton\ntap SaveMapSaveButton\ntap YesButton");
		Assert.Contains("<AssetKey>altar<", File.ReadAllText(file));
	}

	[Fact]
	public void AStageThatDoesNotExistIsRefused()
	{
		Game game = LevelBuilderTests.OpenMapList();
		LevelBuilderTests.MakeMap(game);
		LevelBuilderTests.SaveAndExit(game, "valley");
		LevelBuilderTests.TapMap("valley.xml");
		// No stage 99 exists, so the game stays in the map list with the Load Stage dialog still
		// open.
		LevelBuilderRegistry.Type("InputField", "99");

		Assert.Equal("LevelBuilderMapSelect", game.Do("tap InputSetButton\nrun 1\nscene").Trim());
		Assert.Contains("text=\"Load Stage\"", game.Do("look"));
	}

	[Fact]
	public void AnEmptyNewNameIsRefused()
	{
		Game game = LevelBuilderTests.OpenMapList();
		LevelBuilderTests.MakeMap(game);
		LevelBuilderTests.SaveAndExit(game, "valley");
		game.Do("tap RenameButton");
		LevelBuilderTests.TapMap("valley.xml");

		// The new name is left empty: the rename dialog stays up and the file keeps its name.
		Assert.Contains("text=\"Rename Map\"", game.Do("tap InputSetButton\nlook"));
		Assert.Equal(new[] { "valley.xml" }, Directory.GetFiles(Path.Combine(game.DataPath, "Maps")).Select(Path.GetFileName));
	}
}
