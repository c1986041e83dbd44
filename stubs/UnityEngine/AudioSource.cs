// Stand-in for UnityEngine.AudioSource: plays nothing; isPlaying holds for the clip's length in scaled time.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool playing;
		bool paused;
		float endTime;
		float pausedLeft;
		float oneShotEndTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		public bool isPlaying
		{
			get { return playing && (loop || Time.time < endTime) || Time.time < oneShotEndTime; }
		}

		public void Play()
		{
			playing = clip != null;
			paused = false;
			endTime = Time.time + (clip != null ? clip.length : 0f);
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			oneShotEndTime = 0f;
		}

		public void Pause()
		{
			if (playing)
			{
				pausedLeft = Mathf.Max(0f, endTime - Time.time);
				playing = false;
				paused = true;
			}
		}

		public void UnPause()
		{
			if (paused)
			{
				playing = true;
				paused = false;
				endTime = Time.time + pausedLeft;
			}
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null)
			{
				oneShotEndTime = Mathf.Max(oneShotEndTime, Time.time + clip.length);
			}
		}

		/// <summary>
		/// This is empty; Unity plays the clip from a temporary object it creates at the position.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}

		void OnEnable()
		{
			if (playOnAwake && clip != null)
			{
				Play();
			}
		}

		void OnDisable()
		{
			Stop();
		}
	}
}
