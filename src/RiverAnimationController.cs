using UnityEngine;

/// <summary>
/// Makes a water tile flow: plays the river library's clip named after the tile's sprite
/// (water_straight, water_corner, ...). ID tells the tiles apart, in the order they were fitted.
/// </summary>
public class RiverAnimationController : MonoBehaviour
{
	public int ID;
	public tk2dSpriteAnimator spriteAnimator;

	void Start()
	{
		tk2dBaseSprite sprite = spriteAnimator.Sprite;
		if (sprite != null && sprite.CurrentSprite != null)
		{
			spriteAnimator.Play(sprite.CurrentSprite.name);
		}
	}
}
