/*
 * Keeps one looping AudioSource for background music on the singleton's object. Play swaps in a
 * clip and starts it at volume 0.45, unless a clip with the same name is already playing. Mute
 * only toggles the source's mute flag, while SoundOn starts or stops playback outright.
 */
using System;
using UnityEngine;

public class BGMPlayer : Singleton<BGMPlayer>
{
	private AudioSource audioSrc;

	private bool mute;

	private bool soundOn = true;

	public bool Mute
	{
		get
		{
			return this.mute;
		}
		set
		{
			this.mute = value;
			if (this.audioSrc != null)
			{
				this.audioSrc.mute = this.mute;
			}
		}
	}

	public bool SoundOn
	{
		get
		{
			return this.soundOn;
		}
		set
		{
			this.soundOn = value;
			if (this.soundOn)
			{
				if (!this.audioSrc.isPlaying)
				{
					this.audioSrc.Play();
				}
				this.audioSrc.mute = false;
			}
			else
			{
				this.audioSrc.Stop();
			}
		}
	}

	private void Awake()
	{
		// The source is added before Setup runs, so Setup's first branch finds it and sets it to
		// loop.
		base.gameObject.AddComponent<AudioSource>();
		this.Setup();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void Play(AudioClip bgm)
	{
		// Matching is by clip name, so a second Play call for a same-named clip that is still
		// playing does not restart it.
		if (this.audioSrc.clip != null && this.audioSrc.clip.name.Equals(bgm.name) && this.audioSrc.isPlaying)
		{
			return;
		}
		this.audioSrc.clip = bgm;
		this.audioSrc.volume = 0.45f;
		this.audioSrc.Play();
	}

	private void Setup()
	{
		if (this.audioSrc == null)
		{
			this.audioSrc = base.gameObject.GetComponent<AudioSource>();
			this.audioSrc.loop = true;
		}
		// This branch runs only when GetComponent found no AudioSource on the object.
		if (this.audioSrc == null)
		{
			this.audioSrc = base.gameObject.AddComponent<AudioSource>();
			this.audioSrc.playOnAwake = false;
			this.audioSrc.loop = true;
		}
	}
}
