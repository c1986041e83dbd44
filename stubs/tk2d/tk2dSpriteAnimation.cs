// Stand-in for tk2dSpriteAnimation: a library of clips found by name; a name it lacks gets a placeholder clip.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public int GetClipIdByName(string name)
	{
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i] != null && clips[i].name == name)
			{
				return i;
			}
		}
		return -1;
	}

	public tk2dSpriteAnimationClip GetClipById(int id)
	{
		return id >= 0 && id < clips.Length ? clips[id] : null;
	}

	/// <summary>
	/// The clip of that name; one the library lacks is added as a placeholder, so later asks get the same clip.
	/// </summary>
	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		int id = GetClipIdByName(name);
		if (id != -1)
		{
			return clips[id];
		}
		List<tk2dSpriteAnimationClip> all = new List<tk2dSpriteAnimationClip>(clips);
		tk2dSpriteAnimationClip clip = tk2dSpriteAnimationClip.Placeholder(name);
		all.Add(clip);
		clips = all.ToArray();
		return clip;
	}
}
