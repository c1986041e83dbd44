using System.Collections.Generic;
using System.Linq;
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
			case 2:
				LevelTwo();
				break;
			case 5:
				LevelFive();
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
		ui.objectsToHide = new[] { GameObject.Find("WaveAndCurrencyHUD") };
		ui.objectsToDestroy = new GameObject[0];

		TutorialSpotlightController spotlight = global::Build.Object<TutorialSpotlightController>("TutorialSpotlight");
		spotlight.overlay = global::Build.Sprite("Overlay", spotlight.gameObject, "tutorial_overlay").gameObject;
		spotlight.overlay.GetComponent<Renderer>().sortingLayerName = "UILayer";
		spotlight.FakeSpotlight = global::Build.Sprite("FakeSpotlight", spotlight.gameObject, "tutorial_spotlight").gameObject;
		spotlight.FakeSpotlight.transform.position = new Vector3(0, 0, -550);
		// A flat disc just behind the circle's place: a target lit where it stands is nearer and
		// takes the tap.
		BoxCollider disc = spotlight.FakeSpotlight.AddComponent<BoxCollider>();
		disc.size = new Vector3(2, 2, 0);
		disc.center = new Vector3(0, 0, 0.5f);
		spotlight.FakeSpotlight.AddComponent<tk2dUIItem>();
	}

	/// <summary>
	/// Level 1: the welcome popup, then this is you, the altar, the first cave, the first wave,
	/// the monster alert, the rally, the pebble, the elk and the tank cave, intercepting (the hero
	/// at the first cave, whose rally sets the game going again), the god abilities and the rocks.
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
		handler.tutorialSteps = Steps(root, typeof(TutorialStepThisIsYou), typeof(TutorialStepProtectOurFood), typeof(TutorialStepMoveToBuildWildCave),
			typeof(TutorialStepSpawnCavePopup), typeof(TutorialStepDoubleTapToBeginBattle), typeof(TutorialStepMonsterAlertAppears),
			typeof(TutorialStepMonsterDescriptionClose), typeof(TutorialStepPrepareRallyPoint), typeof(TutorialStepSetRally), typeof(TutorialStepShrewDied),
			typeof(TutorialStepElkAppears), typeof(TutorialStepNeedsStrongerWarrior), typeof(TutorialStepSpawnCavePopup), typeof(TutorialStepSetTankCaveRally),
			typeof(TutorialStepInterceptMonsters), typeof(TutorialStepPrepareRallyPoint), typeof(TutorialStepSetRally), typeof(TutorialStepShowGodAbilityButton),
			typeof(TutorialStepHighlightRock));
		foreach (TutorialStepSpawnCavePopup caveInfo in handler.tutorialSteps.OfType<TutorialStepSpawnCavePopup>())
		{
			caveInfo.popupPrefab = global::Build.Asset<GameObject>("TutorialCaveInfoPopup");
		}
		TutorialStepShowGodAbilityButton godAbility = handler.tutorialSteps.OfType<TutorialStepShowGodAbilityButton>().First();
		godAbility.handPointerPrefab = handler.handPointerPrefab;
		godAbility.tutorialGodAbilityPopupPrefab = global::Build.Asset<GameObject>("TutorialGodAbilityPopup");
		// The monster description step sets its own local place (-1735, 957): its parent stands so
		// that its textbox points down at the stats popup's close button (220, 200).
		Transform descriptionClose = handler.tutorialSteps.OfType<TutorialStepMonsterDescriptionClose>().First().transform;
		descriptionClose.parent = global::Build.Object("MonsterDescriptionPlace", root).transform;
		descriptionClose.parent.localPosition = new Vector3(1955, -667, 0);
		// The god ability step teaches the rock slide, so its intro popup is left out (and marked seen).
		Object.FindObjectOfType<GameController>().excludeGodAbilityIntros.Add("rockSlide");
	}

	/// <summary>
	/// Level 2: four groups that run side by side, each skipped once its key is saved: flowers and
	/// the store, items, selling a tower, the ranged attack.
	/// </summary>
	private static void LevelTwo()
	{
		GameObject root = global::Build.Object("Level2Tutorial");
		root.AddComponent<TutorialObjectsHandler>();
		TutorialLevelTwoHandler handler = root.AddComponent<TutorialLevelTwoHandler>();
		handler.FlowerAndStoreTutorialSteps = Steps(root, typeof(TutorialWaitForFlowerToDrop), typeof(TutorialPickUpFlower), typeof(TutorialOpenTheStore), typeof(TutorialSelectFireball), typeof(TutorialBuyMoreFireballs));
		handler.ItemTutorialSteps = Steps(root, typeof(TutorialHighlightStartWave), typeof(TutorialWaitForMonsters), typeof(TutorialUseFireballOnMonster), typeof(TutorialDeselectFireball));
		handler.SellTowerTutorialSteps = Steps(root, typeof(TutorialSelectGruntCave), typeof(TutorialSellGruntCave), typeof(TutorialBuildMudCave));
		handler.RangedAttackTutorialSteps = Steps(root, typeof(TutorialIntroduceSlinger), typeof(TutorialHighlightRock));

		// The store step stands below and left of the store (bottom right): its textbox stands above
		// it, its arrow by the store. The sell step's hand shows the hold on the sell button; the
		// slinger step's points at the slinger's build button.
		((TutorialOpenTheStore)handler.FlowerAndStoreTutorialSteps[2]).textBoxController.transform.localPosition = new Vector3(0, 190, 0);
		TutorialTextboxController sell = ((TutorialSellGruntCave)handler.SellTowerTutorialSteps[1]).textBoxController;
		sell.handPointerController = HandPointer(sell.transform);
		TutorialBuildMudCave mudCave = (TutorialBuildMudCave)handler.SellTowerTutorialSteps[2];
		mudCave.theOtherTextBox = TutorialRegistry.Textbox(mudCave.gameObject);
		TutorialIntroduceSlinger slinger = (TutorialIntroduceSlinger)handler.RangedAttackTutorialSteps[0];
		slinger.slingerIntroductionPrefab = global::Build.Asset<GameObject>("TutorialNewCaveAvailablePopup");
		slinger.handPointerController = HandPointer(slinger.transform);
		slinger.handPointerController.gameObject.SetActive(false);
		slinger.textBoxController.handPointerController = HandPointer(slinger.textBoxController.transform);
		TutorialHighlightRock rock = (TutorialHighlightRock)handler.RangedAttackTutorialSteps[1];
		rock.otherTextBoxController = TutorialRegistry.Textbox(rock.gameObject);
	}

	/// <summary>
	/// Level 5: repairing the bone barricade (with the sale and the new item) and upgrading a
	/// cave; the waves start again when both are done.
	/// </summary>
	private static void LevelFive()
	{
		GameObject root = global::Build.Object("Level5Tutorial");
		root.AddComponent<TutorialObjectsHandler>();
		TutorialLevelFiveHandler handler = root.AddComponent<TutorialLevelFiveHandler>();
		handler.repairBarricadeSteps = Steps(root, typeof(TutorialHealTheBoneBarricade), typeof(TutorialShowSale), typeof(TutorialIntroduceNewItem));
		handler.upgradeCaveSteps = Steps(root, typeof(TutorialStepCaveBuilt), typeof(TutorialStepUpgradeByDance), typeof(TutorialStepUpgradingTakesTime), typeof(TutorialStepTapAndHold), typeof(TutorialStepStrongerCave));
	}

	private static HandPointerController HandPointer(Transform parent)
	{
		HandPointerController hand = Object.Instantiate(global::Build.Asset<GameObject>("HandPointer")).GetComponent<HandPointerController>();
		hand.transform.parent = parent;
		return hand;
	}

	private static List<TutorialStepBase> Steps(GameObject handler, params System.Type[] types)
	{
		return types.Select(type => TutorialRegistry.Step(handler, type)).ToList();
	}

	/// <summary>
	/// Level 3 (in GameScene): the rock throw introduction.
	/// </summary>
	public static void LevelThree()
	{
		TutorialLevelThreeHandler handler = global::Build.Object<TutorialLevelThreeHandler>("Level3Tutorial");
		handler.objectsHandler = handler.gameObject.AddComponent<TutorialObjectsHandler>();
		TutorialStepIntroduceRockThrow rockThrow = TutorialRegistry.Step<TutorialStepIntroduceRockThrow>(handler.gameObject);
		rockThrow.tutorialHeroThrowPopupPrefab = global::Build.Asset<GameObject>("TutorialHeroThrowPopup");
		handler.steps = new List<TutorialStep> { new TutorialStep { gameObject = rockThrow.gameObject } };
	}
}
