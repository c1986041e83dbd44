using UnityEngine;

/// <summary>
/// HandPointer: a pointing hand on the UI camera whose tap clip (HandPointerTap, 0.5 s) calls
/// OnFingerTap as the finger touches (the tutorial handlers' handPointerPrefab).
/// </summary>
public static class TutorialHandPointerPrefab
{
	public static GameObject Build()
	{
		GameObject root = global::Build.Sprite("HandPointer", null, "hand_pointer").gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		HandPointerController hand = root.AddComponent<HandPointerController>();
		hand.pointerAnimation = root.AddComponent<Animation>();
		hand.pointerAnimation.playAutomatically = false;
		hand.pointerAnimation.clip = new AnimationClip { name = TutorialRegistry.HandPointerTap };
		return root;
	}
}
