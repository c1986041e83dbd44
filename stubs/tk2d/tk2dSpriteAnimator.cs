// Stand-in for tk2dSpriteAnimator: plays clips of its library on its sprite, frame by frame at the clip's fps, and raises the frame events and the end of a clip.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField]
	private tk2dSpriteAnimation library;
	[SerializeField]
	private int defaultClipId;
	public bool playAutomatically;

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	private tk2dSpriteAnimation placeholderLibrary;
	private tk2dSpriteAnimationClip currentClip;
	private float clipTime;
	private float clipFps = -1.0f;
	private int previousStep = -1;
	private bool playing;
	private bool paused;
	private bool ignoreTimeScale;
	private int plays;
	private tk2dBaseSprite sprite;

	public tk2dSpriteAnimation Library
	{
		get { return library; }
		set { library = value; }
	}

	public int DefaultClipId
	{
		get { return defaultClipId; }
		set { defaultClipId = value; }
	}

	/// <summary>
	/// The library's clip at DefaultClipId; with no such clip, a placeholder named "default".
	/// </summary>
	public tk2dSpriteAnimationClip DefaultClip
	{
		get
		{
			tk2dSpriteAnimationClip clip = library != null ? library.GetClipById(defaultClipId) : null;
			return clip ?? GetClipByName("default");
		}
	}

	public tk2dBaseSprite Sprite
	{
		get
		{
			if (sprite == null)
			{
				sprite = GetComponent<tk2dBaseSprite>();
			}
			return sprite;
		}
	}

	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return currentClip; }
	}

	public bool Playing
	{
		get { return playing; }
	}

	public bool Paused
	{
		get { return paused; }
		set { paused = value; }
	}

	public float ClipFps
	{
		get { return clipFps; }
		set { clipFps = value; }
	}

	public float ClipTimeSeconds
	{
		get
		{
			float fps = clipFps > 0.0f ? clipFps : (currentClip != null ? currentClip.fps : 0.0f);
			return fps > 0.0f ? clipTime / fps : 0.0f;
		}
	}

	public int CurrentFrame
	{
		get { return currentClip != null && previousStep >= 0 ? FrameAt(currentClip, previousStep) : 0; }
	}

	public bool IsPlaying(string name)
	{
		return playing && currentClip != null && currentClip.name == name;
	}

	public bool IsPlaying(tk2dSpriteAnimationClip clip)
	{
		return playing && currentClip != null && currentClip == clip;
	}

	/// <summary>
	/// The clip of that name in the library; a placeholder one-frame clip when the library lacks it.
	/// </summary>
	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		if (library != null)
		{
			return library.GetClipByName(name);
		}
		if (ReferenceEquals(placeholderLibrary, null))
		{
			placeholderLibrary = new tk2dSpriteAnimation();
		}
		return placeholderLibrary.GetClipByName(name);
	}

	public tk2dSpriteAnimationClip GetClipById(int id)
	{
		return library != null ? library.GetClipById(id) : null;
	}

	public void Play()
	{
		if (currentClip == null)
		{
			currentClip = DefaultClip;
		}
		Play(currentClip);
	}

	public void Play(string name)
	{
		Play(GetClipByName(name));
	}

	public void Play(tk2dSpriteAnimationClip clip)
	{
		Play(clip, 0.0f, 0.0f);
	}

	public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
	{
		ignoreTimeScale = false;
		plays++;
		if (clip == null)
		{
			playing = false;
			return;
		}
		currentClip = clip;
		clipFps = overrideFps > 0.0f ? overrideFps : clip.fps;
		clipTime = clipStartTime * clipFps;
		previousStep = -1;
		playing = clip.wrapMode != tk2dSpriteAnimationClip.WrapMode.Single && clip.frames.Length > 0;
		if (clip.frames.Length == 0)
		{
			return;
		}
		if (!playing)
		{
			ShowFrame(clip, 0);
			return;
		}
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && clipTime >= clip.frames.Length)
		{
			// Started past its end: it shows the last frame and stops, without AnimationCompleted.
			clipTime = clip.frames.Length;
			previousStep = clip.frames.Length - 1;
			playing = false;
			ShowFrame(clip, previousStep);
			return;
		}
		Advance(0.0f);
	}

	public void PlayFromFrame(int frame)
	{
		if (currentClip == null)
		{
			currentClip = DefaultClip;
		}
		PlayFromFrame(currentClip, frame);
	}

	public void PlayFromFrame(string name, int frame)
	{
		PlayFromFrame(GetClipByName(name), frame);
	}

	public void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame)
	{
		if (clip == null)
		{
			Play(clip);
			return;
		}
		Play(clip, (frame + 0.001f) / clip.fps, 0.0f);
	}

	/// <summary>
	/// Plays the clip in real time, so it runs while the game is paused with a time scale of 0.
	/// </summary>
	public void IgnoreTimeScalePlay(tk2dSpriteAnimationClip clip)
	{
		Play(clip);
		ignoreTimeScale = true;
	}

	public void IgnoreTimeScalePlay(string name)
	{
		IgnoreTimeScalePlay(GetClipByName(name));
	}

	public void Stop()
	{
		plays++;
		playing = false;
	}

	public void StopAndResetFrame()
	{
		plays++;
		playing = false;
		if (currentClip != null && currentClip.frames.Length > 0)
		{
			ShowFrame(currentClip, 0);
		}
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	private void Start()
	{
		if (playAutomatically)
		{
			Play(DefaultClip);
		}
	}

	private void LateUpdate()
	{
		UpdateAnimation(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
	}

	/// <summary>
	/// Moves the playing clip on by deltaTime seconds.
	/// </summary>
	public void UpdateAnimation(float deltaTime)
	{
		if (!playing || paused || currentClip == null)
		{
			return;
		}
		Advance(deltaTime * clipFps);
	}

	/// <summary>
	/// Moves clip time on by frames, shows the frames it steps into and raises their events; a clip
	/// played once stops on its last frame and raises AnimationCompleted.
	/// </summary>
	private void Advance(float frames)
	{
		tk2dSpriteAnimationClip clip = currentClip;
		int play = plays;
		clipTime += frames;
		int length = clip.frames.Length;
		// A hair over, so that frames summed from 1/30 s steps land on whole frames.
		int step = (int)(clipTime + 0.0001f);
		bool completed = false;
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && step >= length)
		{
			step = length - 1;
			clipTime = length;
			completed = true;
		}
		if (previousStep >= 0 && step - previousStep > length * 2)
		{
			previousStep = step - length * 2;
		}
		for (int s = previousStep + 1; s <= step; s++)
		{
			int frame = FrameAt(clip, s);
			previousStep = s;
			ShowFrame(clip, frame);
			if (clip.frames[frame] != null && clip.frames[frame].triggerEvent && AnimationEventTriggered != null)
			{
				AnimationEventTriggered(this, clip, frame);
				if (plays != play)
				{
					return;
				}
			}
		}
		if (completed)
		{
			playing = false;
			if (AnimationCompleted != null)
			{
				AnimationCompleted(this, clip);
			}
		}
	}

	private static int FrameAt(tk2dSpriteAnimationClip clip, int step)
	{
		int length = clip.frames.Length;
		switch (clip.wrapMode)
		{
			case tk2dSpriteAnimationClip.WrapMode.Once:
				return Math.Min(step, length - 1);
			case tk2dSpriteAnimationClip.WrapMode.LoopSection:
				int start = Mathf.Clamp(clip.loopStart, 0, length - 1);
				return step < length ? step : start + (step - start) % (length - start);
			case tk2dSpriteAnimationClip.WrapMode.PingPong:
				if (length < 2)
				{
					return 0;
				}
				int period = length * 2 - 2;
				int f = step % period;
				return f < length ? f : period - f;
			default:
				return step % length;
		}
	}

	private void ShowFrame(tk2dSpriteAnimationClip clip, int frame)
	{
		tk2dSpriteAnimationFrame data = clip.frames[frame];
		if (data != null && data.spriteId >= 0 && Sprite != null)
		{
			Sprite.SetSprite(data.spriteCollection != null ? data.spriteCollection : Sprite.Collection, data.spriteId);
		}
	}
}
