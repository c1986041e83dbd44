// Stand-in for tk2dSpriteAnimationFrame: one frame of a clip, its sprite and the event it triggers.
using System;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId = -1;
	public bool triggerEvent;
	public string eventInfo = "";
	public int eventInt;
	public float eventFloat;
}
