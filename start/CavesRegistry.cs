using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The Caves area's prefabs (caves, their warriors and projectiles, the construction site, the
/// build menu and the cave controls), and its objects in the level scene.
/// </summary>
public static class CavesRegistry
{
	/// <summary>
	/// The config's caves: cave key, the warrior it trains, whether the warrior fights hand to hand.
	/// </summary>
	public static readonly (string cave, string warrior, bool melee)[] Caves =
	{
		("gruntCave", "gruntWarrior", true),
		("spearCave", "spearWarrior", true),
		("tankCave", "tankWarrior", true),
		("slingerCave", "slingerWarrior", false),
		("mudthrowerCave", "mudthrowerWarrior", false),
		("fireCave", "fireWarrior", false),
		("modernCave", "modernWarrior", false),
		("artilleryCave", "artilleryWarrior", false),
	};

	/// <summary>
	/// A cave's build button prefab: its key with a capital, as the tutorial finds it
	/// (SlingerCaveButton).
	/// </summary>
	public static string ButtonPrefab(string caveKey)
	{
		return char.ToUpperInvariant(caveKey[0]) + caveKey.Substring(1) + "Button";
	}

	public static void Register()
	{
		foreach ((string cave, string warrior, bool melee) in Caves)
		{
			string caveKey = cave, warriorKey = warrior;
			bool isMelee = melee;
			Engine.RegisterPrefab(caveKey, () => CavePrefab.Build(caveKey, isMelee));
			Engine.RegisterPrefab(ButtonPrefab(caveKey), () => BuildCaveOptionPrefab.Build(caveKey));
			Engine.RegisterPrefab(warriorKey, () => UnitPrefab.Build(warriorKey, isMelee));
			if (!isMelee)
			{
				Engine.RegisterPrefab(warriorKey + "Projectile", () => UnitProjectilePrefab.Build(warriorKey));
			}
		}
		Engine.RegisterPrefab("CaveSlot", CaveSlotPrefab.Build);
		Engine.RegisterPrefab("BuildCaveUI", BuildCaveUIPrefab.Build);
		Engine.RegisterPrefab("CaveConstruction", CaveConstructionPrefab.Build);
		Engine.RegisterPrefab("CaveControlsUI", CaveControlsUIPrefab.Build);
		Engine.RegisterPrefab("RallyPoint", () => RallyPointPrefab.Build("RallyPoint", true));
		Engine.RegisterPrefab("RangedRallyPoint", () => RallyPointPrefab.Build("RangedRallyPoint", false));
		Engine.RegisterPrefab("RestrictedMarker", RestrictedMarkerPrefab.Build);
		Engine.RegisterPrefab("ExperienceBar", ExperienceBarPrefab.Build);
	}

	/// <summary>
	/// Called by the level scene's builder once GameController's object is built: the cave and slot
	/// managers under CavesAndSlotsHandler, sharing one cave sound controller, and in debug builds the
	/// rally algorithm cheat button on the HUD.
	/// </summary>
	public static void AddToGameScene(GameObject gameController)
	{
		CavesAndSlotsHandler handler = gameController.GetComponent<GameController>().cavesAndSlotsHandler;
		GameObject holder = handler.gameObject;
		holder.AddComponent<SoundPlayer>();
		CaveUISoundController sound = holder.AddComponent<CaveUISoundController>();
		sound.BuildSoundKeys = new[] { "cave_build" };
		sound.RallyPointSoundKeys = new[] { "cave_rally" };
		sound.SellSoundKeys = new[] { "cave_sell" };
		sound.UpgradeSoundKeys = new[] { "cave_upgrade" };
		sound.PopupSoundKeys = new[] { "cave_popup" };

		CaveConstructionManager construction = Build.Object<CaveConstructionManager>("CaveConstructionManager", holder);
		construction.constructionPrefab = Build.Asset<GameObject>("CaveConstruction");
		construction.soundController = sound;

		handler.cavesManager = Build.Object<CavesManager>("CavesManager", holder);
		handler.cavesManager.constructionManager = construction;
		handler.cavesManager.soundController = sound;

		handler.caveSlotsManager = Build.Object<CaveSlotsManager>("CaveSlotsManager", holder);
		handler.caveSlotsManager.caveSlotPrefab = Build.Asset<GameObject>("CaveSlot");
		handler.caveSlotsManager.soundController = sound;

		if (Debug.isDebugBuild)
		{
			tk2dUIItem cheat = Build.Button("RallyAlgoCheat", GameObject.Find("WaveAndCurrencyHUD"), new Vector3(460, -330, 0));
			cheat.gameObject.AddComponent<RallyAlgoCheatController>();
			Build.Text("RallyAlgoCheatLabel", cheat.gameObject, "Rally");
		}
	}

	/// <summary>
	/// Sets a private [SerializeField] field, as the inspector does (e.g. a Radar's radius, which its
	/// Radius setter can't take before Awake).
	/// </summary>
	public static void Serialized(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// A finger held on the active object named name for seconds, then lifted (the cave controls'
	/// upgrade and sell fill their circle while held). False when nothing active has that name.
	/// </summary>
	public static bool Hold(string name, float seconds)
	{
		GameObject target = Engine.AllObjects.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
		if (target == null)
		{
			return false;
		}
		Camera camera = Camera.allCameras.FirstOrDefault(c => (c.cullingMask & (1 << target.layer)) != 0) ?? Camera.main;
		Vector3 screen = camera.WorldToScreenPoint(target.transform.position);
		Vector2 point = new Vector2(screen.x, screen.y);
		Input.QueueTouch(point, TouchPhase.Began);
		Engine.Run(seconds);
		Input.QueueTouch(point, TouchPhase.Ended);
		Engine.Tick();
		return true;
	}
}
