// Stand-in for tk2dSpriteAnimationClip: a named list of frames played at fps with a wrap mode.
using System;

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		LoopSection,
		Once,
		PingPong,
		RandomFrame,
		RandomLoop,
		Single
	}

	public string name = "Default";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30.0f;
	public int loopStart;
	public WrapMode wrapMode = WrapMode.Loop;

	/// <summary>
	/// The clip given for art that isn't here: one frame, played once at 30 fps.
	/// </summary>
	internal static tk2dSpriteAnimationClip Placeholder(string name)
	{
		return new tk2dSpriteAnimationClip
		{
			name = name,
			frames = new tk2dSpriteAnimationFrame[] { new tk2dSpriteAnimationFrame() },
			wrapMode = WrapMode.Once
		};
	}
}
