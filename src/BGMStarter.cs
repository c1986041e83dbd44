/*
 * On Awake, asks the BGMPlayer singleton to play this object's clip, then mutes or unmutes it to
 * match SoundStatus.BgmOn.
 */
using UnityEngine;

public class BGMStarter : MonoBehaviour
{
	public AudioClip music;

	private void Awake()
	{
		Singleton<BGMPlayer>.Instance.Play(this.music);
		if (Singleton<SoundStatus>.Instance.BgmOn)
		{
			if (Singleton<BGMPlayer>.Instance.Mute)
			{
				Singleton<BGMPlayer>.Instance.Mute = false;
			}
		}
		else
		{
			Singleton<BGMPlayer>.Instance.Mute = true;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
