using UnityEngine;

/// <summary>
/// Pairs a 2D Toolkit sprite with a sprite name for the build cave UI.
/// </summary>
[System.Serializable]
public class BuildCaveUISprite {
	// Key for the sprite.
	public tk2dSprite key;
	// Sprite name.
	public string spriteName;
}
