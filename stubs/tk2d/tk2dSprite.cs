// Stand-in for tk2dSprite: the plain sprite, with its static AddComponent helper.
using System;
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
	public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
	{
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.SetSprite(spriteCollection, spriteId);
		return sprite;
	}

	public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, string spriteName)
	{
		return AddComponent(go, spriteCollection, spriteCollection.GetSpriteIdByName(spriteName));
	}
}
