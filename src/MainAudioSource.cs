/*
 * Lazily creates one "MainAudioSource" GameObject with this component and a new AudioSource the
 * first time Instance is read, and returns that same component on later reads.
 */
using UnityEngine;

public class MainAudioSource : MonoBehaviour
{
	private static MainAudioSource instance;

	public AudioSource audioSource;

	public static MainAudioSource Instance
	{
		get
		{
			if (MainAudioSource.instance == null)
			{
				GameObject gameObject = new GameObject("MainAudioSource");
				MainAudioSource.instance = gameObject.AddComponent<MainAudioSource>();
				MainAudioSource.instance.audioSource = MainAudioSource.instance.gameObject.AddComponent<AudioSource>();
			}
			return MainAudioSource.instance;
		}
	}
}
