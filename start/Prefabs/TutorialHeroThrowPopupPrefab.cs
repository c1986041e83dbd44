using UnityEngine;

/// <summary>
/// TutorialHeroThrowPopup: level 3's introduction of the hero's rock throw, a preview and a Got
/// It button whose dust settles before the popup closes.
/// </summary>
public static class TutorialHeroThrowPopupPrefab
{
	public static GameObject Build()
	{
		TutorialHeroThrowPopUpController popup = LevelMapRegistry.Popup<TutorialHeroThrowPopUpController>("TutorialHeroThrowPopup");
		GameObject root = popup.gameObject;
		popup.popUpAnimation = root.GetComponent<AnimatePopUp>();
		global::Build.Text("HeroThrowText", root, "Stand by rocks and your hero throws stones at the monsters!").transform.localPosition = new Vector3(0, 150, 0);
		popup.spriteAnimator = global::Build.Sprite("HeroThrowPreview", root, "hero_throw_preview").gameObject.AddComponent<tk2dSpriteAnimator>();

		tk2dUIItem button = LevelMapRegistry.LabelButton("HeroThrowGotItButton", root, new Vector3(0, -180, 0), "Got it!");
		ButtonWithDustController dust = button.gameObject.AddComponent<ButtonWithDustController>();
		dust.titleTextMesh = button.GetComponent<tk2dTextMesh>();
		dust.backgroundSprite = global::Build.Sprite("ButtonBackground", button.gameObject, "upgradeButtonBG");
		dust.dustAnimator = global::Build.Sprite("Dust", button.gameObject, "dust").gameObject.AddComponent<tk2dSpriteAnimator>();
		popup.buttonController = dust;
		return root;
	}
}
