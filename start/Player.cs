using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// What the Unity player does for the game: sets up the engine stand-in, registers the scenes and
/// prefabs, loads Landing and carries out the start's commands.
/// </summary>
public static class Player
{
	public static void Start(string dataPath)
	{
		Engine.Reset();
		if (Environment.GetEnvironmentVariable("GAME_DEBUG") == "1")
		{
			Engine.IsDebugBuild = true;
		}
		Engine.DataPath = Path.GetFullPath(dataPath);
		Directory.CreateDirectory(Engine.DataPath);
		// The data folder is the phone's file system root too, so the code's relative Android paths
		// ("data/data/<package>/files/") land inside it.
		Environment.CurrentDirectory = Engine.DataPath;
		LayerMask.RegisterLayer(0, "Default");
		LayerMask.RegisterLayer(5, "UI");
		LayerMask.RegisterLayer(8, "UIElements");
		LayerMask.RegisterLayer(9, "Interactable");
		Registry.RegisterAll();
		Application.LoadLevel("Landing");
		Engine.Tick();
	}

	/// <summary>
	/// Carries out one command line; false once the script says quit.
	/// </summary>
	public static bool Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return true;
		}
		switch (words[0])
		{
			case "run":
				Engine.Run(Number(words[1]));
				break;
			case "tap":
				Tap(string.Join(" ", words.Skip(1)), output);
				break;
			case "touch":
				Input.QueueTap(new Vector2(Number(words[1]), Number(words[2])));
				Engine.Tick();
				Engine.Tick();
				break;
			case "drag":
				Input.QueueDrag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])));
				break;
			case "hold":
				if (!CavesRegistry.Hold(words[1], Number(words[2])))
				{
					output.WriteLine("nothing active named " + words[1]);
				}
				break;
			case "type":
				Type(words[1], string.Join(" ", words.Skip(2)), output);
				break;
			case "look":
				Look(output);
				break;
			case "scene":
				output.WriteLine(Application.loadedLevelName);
				break;
			case "quit":
				return false;
			default:
				if (!ServicesRegistry.Execute(words, output))
				{
					output.WriteLine("unknown command: " + words[0]);
				}
				break;
		}
		return true;
	}

	private static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Taps the active object named name: its tk2dUIItem, or its collider through the camera that
	/// draws its layer. A disabled collider can't be tapped, as on the phone.
	/// </summary>
	private static void Tap(string name, TextWriter output)
	{
		GameObject target = Engine.AllObjects.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
		if (target == null)
		{
			output.WriteLine("nothing active named " + name);
			return;
		}
		Collider collider = target.GetComponent<Collider>();
		if (collider != null && !collider.enabled)
		{
			output.WriteLine(name + " can't be tapped now");
			return;
		}
		tk2dUIItem item = target.GetComponent<tk2dUIItem>();
		if (item != null)
		{
			item.SimulateTap();
			Engine.Tick();
			return;
		}
		Camera camera = Camera.allCameras.FirstOrDefault(c => (c.cullingMask & (1 << target.layer)) != 0) ?? Camera.main;
		Vector3 screen = camera.WorldToScreenPoint(target.transform.position);
		Input.QueueTap(new Vector2(screen.x, screen.y));
		Engine.Tick();
		Engine.Tick();
	}

	/// <summary>
	/// Types text into the active text field named name, as the phone's keyboard would.
	/// </summary>
	private static void Type(string name, string text, TextWriter output)
	{
		GameObject field = Engine.AllObjects.FirstOrDefault(go => go.activeInHierarchy && go.name == name && go.GetComponent<tk2dUITextInput>() != null);
		if (field == null)
		{
			output.WriteLine("no text field named " + name);
			return;
		}
		field.GetComponent<tk2dUITextInput>().Text = text;
		Engine.Tick();
	}

	/// <summary>
	/// Prints each active object that shows a text or a sprite: name, position, sprite and text.
	/// </summary>
	private static void Look(TextWriter output)
	{
		foreach (GameObject go in Engine.AllObjects.Where(o => o.activeInHierarchy))
		{
			tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
			tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
			if ((text == null || !text.enabled) && (sprite == null || !sprite.enabled))
			{
				continue;
			}
			Vector3 p = go.transform.position;
			string line = string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.#}, {2:0.#})", go.name, p.x, p.y);
			if (sprite != null && sprite.CurrentSprite != null)
			{
				line += " sprite=" + sprite.CurrentSprite.name;
			}
			if (text != null)
			{
				line += " text=\"" + text.text + "\"";
			}
			output.WriteLine(line);
		}
	}
}
