using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PersistingSoundScript : MonoBehaviour
{
	public AudioClip audioClip;

	private float audioClipLength;

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Start()
	{
		this.audioClipLength = this.audioClip.length;
		AudioSource component = base.GetComponent<AudioSource>();
		component.clip = this.audioClip;
		component.Play();
		// Destroys itself once the clip's length in seconds has passed.
		base.Invoke("ClipFinishedPlaying", this.audioClipLength);
	}

	private void ClipFinishedPlaying()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
