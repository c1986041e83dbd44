using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The Tutorial area's scenes and prefabs: the tutorial level scene (levels 1, 2 and 5 by the
/// stage), the level-3 handler in the level scene, the tutorial's popups, the hand pointer and the
/// step builder the scenes share.
/// </summary>
public static class TutorialRegistry
{
	public static void Register()
	{
		Engine.RegisterScene("TutorialScene", TutorialScene.Build);
		Engine.RegisterPrefab("HandPointer", TutorialHandPointerPrefab.Build);
		Engine.RegisterPrefab("WowFactor", TutorialWowFactorPrefab.Build);
		Engine.RegisterPrefab("TutorialWelcomePopup", TutorialWelcomePopupPrefab.Build);
		Engine.RegisterPrefab("TutorialGrayOverlay", TutorialGrayOverlayPrefab.Build);
		Engine.RegisterPrefab("TutorialCaveInfoPopup", TutorialCaveInfoPopupPrefab.Build);
		Engine.RegisterPrefab("TutorialGodAbilityPopup", TutorialGodAbilityPopupPrefab.Build);
		Engine.RegisterPrefab("TutorialHeroThrowPopup", TutorialHeroThrowPopupPrefab.Build);
		Engine.RegisterPrefab("TutorialNewCaveAvailablePopup", TutorialNewCaveAvailablePopupPrefab.Build);
		Engine.RegisterPrefab("CaveUpgradeTutorialManager", CaveUpgradeTutorialManagerPrefab.Build);
		Engine.RegisterPrefab("CaveUpgradeAlertPopup", CaveUpgradeAlertPopupPrefab.Build);
		Engine.RegisterPrefab(CaveUpgradeTutorialManagerPrefab.FlowerAlerts[0], () => CaveUpgradeFlowerAlertPrefab.Build(CaveUpgradeTutorialManagerPrefab.FlowerAlerts[0], "Tap and hold Upgrade to finish it at once with flowers.", "Next"));
		Engine.RegisterPrefab(CaveUpgradeTutorialManagerPrefab.FlowerAlerts[1], () => CaveUpgradeFlowerAlertPrefab.Build(CaveUpgradeTutorialManagerPrefab.FlowerAlerts[1], "Here are some flowers for free: pick them up!", "Got it"));
		Animation.RegisterClipEndEvent(HandPointerTap, "OnFingerTap");
		Animation.RegisterClipEndEvent(TutorialGodAbilityPopupPrefab.IconsClip, "OnIconsDoneMoving");
		Animation.RegisterClipEndEvent(TutorialGodAbilityPopupPrefab.IconsClip, "OnAnimationComplete");
	}

	public const string HandPointerTap = "HandPointerTap";

	/// <summary>
	/// Called by the level scene's builder once GameController's object is built: on stage 3 the
	/// rock throw introduction.
	/// </summary>
	public static void AddToGameScene(GameObject gameController)
	{
		if (GameHandler.Instance.LevelManager.CurrentStageId == 3)
		{
			TutorialScene.LevelThree();
		}
	}

	/// <summary>
	/// A tutorial step under its handler, disabled until the handler loads it, with its textbox
	/// (set on the step's textbox field, whatever the step calls it: textbox, textBox or
	/// textBoxController, an object or its controller).
	/// </summary>
	public static T Step<T>(GameObject handler) where T : TutorialStepBase
	{
		return (T)Step(handler, typeof(T));
	}

	public static TutorialStepBase Step(GameObject handler, Type type)
	{
		GameObject holder = Build.Object(type.Name, handler);
		holder.layer = LayerMask.NameToLayer("UIElements");
		TutorialStepBase step = (TutorialStepBase)holder.AddComponent(type);
		step.enabled = false;
		step.restrictedUITag = new string[0];
		TutorialTextboxController textbox = Textbox(holder);
		foreach (string name in new[] { "textbox", "textBox", "textBoxController" })
		{
			FieldInfo field = type.GetField(name);
			if (field != null)
			{
				field.SetValue(step, field.FieldType == typeof(GameObject) ? (object)textbox.gameObject : textbox);
			}
		}
		return step;
	}

	public static TutorialTextboxController Textbox(GameObject parent)
	{
		TutorialTextboxController textbox = Build.Object<TutorialTextboxController>("Textbox", parent);
		textbox.gameObject.layer = LayerMask.NameToLayer("UIElements");
		textbox.bubble = Build.Object("Bubble", textbox.gameObject);
		Build.Sprite("Box", textbox.bubble, "tutorial_textbox");
		textbox.textMesh = Build.Text("Text", textbox.bubble, "");
		textbox.arrow = Build.Sprite("Arrow", textbox.bubble, "tutorial_arrow").gameObject;
		textbox.arrow.transform.localPosition = new Vector3(0, -60, 0);
		return textbox;
	}
}
