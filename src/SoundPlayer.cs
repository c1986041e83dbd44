using UnityEngine;

// Plays sound effects by name from its SoundHandler on its object's AudioSource, when sound effects
// are on.
public class SoundPlayer : MonoBehaviour
{
	public SoundHandler SoundHandler;

	private AudioSource source;

	public bool SoundOn
	{
		get { return Singleton<SoundStatus>.Instance.SfxOn; }
	}

	public void PlaySound(string key, float pitch, float volume)
	{
		if (!SoundOn || SoundHandler == null)
		{
			return;
		}
		AudioClip clip = SoundHandler.GetSound(key);
		if (clip == null)
		{
			return;
		}
		if (source == null)
		{
			source = GetComponent<AudioSource>();
			if (source == null)
			{
				source = gameObject.AddComponent<AudioSource>();
				source.playOnAwake = false;
			}
		}
		source.PlayOneShot(clip, volume);
	}
}
