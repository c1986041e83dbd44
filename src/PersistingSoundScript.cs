/*
 * Plays audioClip once on its own AudioSource, keeps the object alive across scene loads, and
 * destroys it once the clip's length in seconds has passed.
 */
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
		AudioSource audioSource = base.GetComponent<AudioSource>();
		audioSource.clip = this.audioClip;
		audioSource.Play();
		// Invoke runs on scaled time, so a time scale of 0 postpones the destroy even though the
		// audio keeps playing.
		base.Invoke("ClipFinishedPlaying", this.audioClipLength);
	}

	private void ClipFinishedPlaying()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
