using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TutorialScene: the level scene with a tutorial on top, chosen by the stage: level 1 (the first
/// launch), level 2 and level 5. Each handler gets its steps in the order their code plays them;
/// the spotlight and the UI handler are shared. Level 3 plays in GameScene (LevelThree).
/// </summary>
public static class TutorialScene
{
	public static void Build()
	{
		GameScene.Build();
		Shared();
		switch (GameHandler.Instance.LevelManager.CurrentStageId)
		{
			case 1:
				LevelOne();
				break;
		}
	}

	/// <summary>
	/// The UI handler hides the HUD while a tutorial starts; the spotlight is a dark overlay with
	/// a lit, tappable circle.
	/// </summary>
	private static void Shared()
	{
		TutorialUIHandler ui = global::Build.Object<TutorialUIHandler>("TutorialUIHandler");
		ui.objectsToHide = new[] { GameObject.Find("HUD") };
		ui.objectsToDestroy = new GameObject[0];

		TutorialSpotlightController spotlight = global::Build.Object<TutorialSpotlightController>("TutorialSpotlight");
		spotlight.overlay = global::Build.Sprite("Overlay", spotlight.gameObject, "tutorial_overlay").gameObject;
		spotlight.overlay.GetComponent<Renderer>().sortingLayerName = "UILayer";
		spotlight.FakeSpotlight = global::Build.Sprite("FakeSpotlight", spotlight.gameObject, "tutorial_spotlight").gameObject;
		spotlight.FakeSpotlight.transform.position = new Vector3(0, 0, -550);
		spotlight.FakeSpotlight.AddComponent<SphereCollider>().radius = 1;
		spotlight.FakeSpotlight.AddComponent<tk2dUIItem>();
	}

	/// <summary>
	/// Level 1: the welcome popup, then this is you, the altar, the first cave, the first wave,
	/// the monster alert, the rally, the pebble, the elk and the tank cave, intercepting, the god
	/// abilities and the rocks.
	/// </summary>
	private static void LevelOne()
	{
		GameObject root = global::Build.Object("Level1Tutorial");
		root.AddComponent<TutorialObjectsHandler>();
		root.AddComponent<TutorialWaypointsHandler>();
		TutorialLevelOneHandlerNew handler = root.AddComponent<TutorialLevelOneHandlerNew>();
		handler.handPointerPrefab = global::Build.Asset<GameObject>("HandPointer");
		handler.welcomeTutorialPrefab = global::Build.Asset<GameObject>("TutorialWelcomePopup");
		handler.grayOverlayPrefab = global::Build.Asset<GameObject>("TutorialGrayOverlay");
		GameObject hand = handler.handPointerPrefab;
		TutorialStepSpawnCavePopup caveInfo = TutorialRegistry.Step<TutorialStepSpawnCavePopup>(root);
		caveInfo.popupPrefab = global::Build.Asset<GameObject>("TutorialCaveInfoPopup");
		TutorialStepSpawnCavePopup tankCaveInfo = TutorialRegistry.Step<TutorialStepSpawnCavePopup>(root);
		tankCaveInfo.popupPrefab = caveInfo.popupPrefab;
		TutorialStepShowGodAbilityButton godAbility = TutorialRegistry.Step<TutorialStepShowGodAbilityButton>(root);
		godAbility.handPointerPrefab = hand;
		godAbility.tutorialGodAbilityPopupPrefab = global::Build.Asset<GameObject>("TutorialGodAbilityPopup");
		List<TutorialStepBase> steps = new List<TutorialStepBase>
		{
			TutorialRegistry.Step<TutorialStepThisIsYou>(root),
			TutorialRegistry.Step<TutorialStepProtectOurFood>(root),
			TutorialRegistry.Step<TutorialStepMoveToBuildWildCave>(root),
			caveInfo,
			TutorialRegistry.Step<TutorialStepDoubleTapToBeginBattle>(root),
			TutorialRegistry.Step<TutorialStepMonsterAlertAppears>(root),
			TutorialRegistry.Step<TutorialStepMonsterDescriptionClose>(root),
			TutorialRegistry.Step<TutorialStepPrepareRallyPoint>(root),
			TutorialRegistry.Step<TutorialStepSetRally>(root),
			TutorialRegistry.Step<TutorialStepShrewDied>(root),
			TutorialRegistry.Step<TutorialStepElkAppears>(root),
			TutorialRegistry.Step<TutorialStepNeedsStrongerWarrior>(root),
			tankCaveInfo,
			TutorialRegistry.Step<TutorialStepSetTankCaveRally>(root),
			TutorialRegistry.Step<TutorialStepInterceptMonsters>(root),
			godAbility,
			TutorialRegistry.Step<TutorialStepHighlightRock>(root),
		};
		// Built out of order above; the handler plays them in the list's order.
		handler.tutorialSteps = steps;
	}

	/// <summary>
	/// Level 3 (in GameScene): the rock throw introduction.
	/// </summary>
	public static void LevelThree()
	{
	}
}
