using System.Collections.Generic;
using UnityEngine;

// A set of sound clips looked up by name: those set on it, else the clip of that name in Resources.
public class SoundHandler : MonoBehaviour
{
	public AudioClip[] sounds = new AudioClip[0];

	private Dictionary<string, AudioClip> byName;

	public AudioClip GetSound(string key)
	{
		if (byName == null)
		{
			byName = new Dictionary<string, AudioClip>();
			foreach (AudioClip sound in sounds)
			{
				if (sound != null)
				{
					byName[sound.name] = sound;
				}
			}
		}
		AudioClip clip;
		if (!byName.TryGetValue(key, out clip))
		{
			clip = Resources.Load(key, typeof(AudioClip)) as AudioClip;
			byName[key] = clip;
		}
		return clip;
	}
}
