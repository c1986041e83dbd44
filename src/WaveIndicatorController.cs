/*
 * A UI marker for an incoming wave. It bounces while not paused, turns its arrow and plays a
 * progress animation stretched to last WaveArrivalTime seconds. Each state change is passed on to
 * optional callbacks, so other code can mirror the marker. Start announces the new marker through
 * EVENT_SPAWNED.
 */
using UnityEngine;

/// <summary>
/// Pairs a wave number with a sub-wave number to tell markers apart.
/// </summary>
public struct WaveIndicatorID
{
	public int waveId;
	public int subWaveId;

	public WaveIndicatorID(int waveId, int subWaveId)
	{
		this.waveId = waveId;
		this.subWaveId = subWaveId;
	}
}

public class WaveIndicatorController : MonoBehaviour
{
	public const string EVENT_SPAWNED = "savethecave.event.waveindicatorcontroller.spawned";
	public Transform waveIndicatorArrow;
	public tk2dSprite waveIcon;
	public tk2dSpriteAnimator waveProgressAnimator;
	public GameObject glow;
	public Transform myTransform;
	public tk2dUIItem button;
	private bool paused = false;
	private bool progressTimerStarted = false;
	public WaveIndicatorID identification;
	public string waveProgressClipName = "Progress";
	public float bounceSpeed = 0.2f;
	private bool shouldBounce = true;
	private float waveArrivalTime = 1.0f;
	public delegate Vector3 WaveIndicatorControllerDelegate(GameObject go);
	public WaveIndicatorControllerDelegate GetNewPosition;
	public System.Action<WaveIndicatorController> OnWaveIndicatorBecameVisible;
	public System.Action<WaveIndicatorController> OnWaveIndicatorBecameInvisible;
	public System.Action<WaveIndicatorID> OnIdentificationSet;
	public System.Action<Vector3> OnPositionAdjusted;
	public System.Action<float, Vector3> OnArrowAngleAdjusted;
	public System.Action<string> OnIconSpriteUpdated;
	public System.Action<float> OnArrivalTimeUpdated;
	public System.Action<bool> OnSetActive;
	public System.Action OnStartProgressAnimation;
	public System.Action OnStopProgressAnimation;

	public bool Paused
	{
		get
		{
			return this.paused;
		}

		// Pausing also freezes the progress animation and disables the button, and Update stops
		// bouncing while it is set.
		set
		{
			this.paused = value;
			this.waveProgressAnimator.Paused = this.paused;
			this.button.enabled = !this.paused;
		}
	}

	public float WaveArrivalTime
	{
		get
		{
			return this.waveArrivalTime;
		}

		set
		{
			this.waveArrivalTime = value;

			// A value of zero or below becomes 0.1, so the frame-rate division in
			// StartProgressAnimation never divides by zero. The callback gets the adjusted value.
			if (this.waveArrivalTime <= 0.0f)
			{
				this.waveArrivalTime = 0.1f;
			}

			if (this.OnArrivalTimeUpdated != null)
			{
				this.OnArrivalTimeUpdated(this.waveArrivalTime);
			}
		}
	}

	public bool ShouldBounce
	{
		get
		{
			return this.shouldBounce;
		}

		set
		{
			this.shouldBounce = value;

			// Resets the scale to 1 so the marker does not stay at a mid-bounce size.
			if (!this.shouldBounce)
			{
				this.myTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}
	}

	private void Awake()
	{
	}

	private void Start()
	{
		this.glow.SetActive(false);
		// Lets other code find and wire up this marker once it exists.
		Messenger<WaveIndicatorController>.Broadcast(EVENT_SPAWNED, this, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	private void Update()
	{
		if (this.shouldBounce && !this.paused)
		{
			this.Bounce();
		}
	}

	public void UpdateIconSprite(string iconKey)
	{
		this.waveIcon.SetSprite(iconKey);

		if (this.OnIconSpriteUpdated != null)
		{
			this.OnIconSpriteUpdated(iconKey);
		}
	}

	public void AdjustPosition(Vector3 position)
	{
		this.myTransform.position = position;

		if (this.OnPositionAdjusted != null)
		{
			this.OnPositionAdjusted(position);
		}
	}

	public void AdjustArrowAngle(float angle, Vector3 axis)
	{
		this.waveIndicatorArrow.transform.rotation = Quaternion.AngleAxis(angle, axis);

		if (this.OnArrowAngleAdjusted != null)
		{
			this.OnArrowAngleAdjusted(angle, axis);
		}
	}

	public void SetIdentification(int waveId, int subWaveId)
	{
		this.identification.waveId = waveId;
		this.identification.subWaveId = subWaveId;

		if (this.OnIdentificationSet != null)
		{
			this.OnIdentificationSet(this.identification);
		}
	}

	public void SetActive(bool value)
	{
		gameObject.SetActive(value);

		if (!value)
		{
			// Expects a SpawnWaveButton on the same object; hiding the marker stops it from
			// starting a wave.
			GetComponent<SpawnWaveButton>().canCallStartWave = false;
		}

		if (this.OnSetActive != null)
		{
			this.OnSetActive(value);
		}
	}

	public void ShowGlow()
	{
		this.glow.SetActive(true);
	}

	public void HideGlow()
	{
		this.glow.SetActive(false);
	}

	private void Bounce()
	{
		// PingPong runs between 0 and 0.2, so the target scale swings between 0.8 and 1.0. Lerp
		// uses bounceSpeed as its factor, so with 0.2 each frame closes 20% of the gap while z
		// stays the same.
		float targetScale = 0.8f + Mathf.PingPong(Time.time * this.bounceSpeed, 0.2f);
		this.myTransform.localScale = Vector3.Lerp(base.transform.localScale, new Vector3(targetScale, targetScale, this.myTransform.localScale.z), this.bounceSpeed);
	}

	public void StartProgressAnimation()
	{
		// The flag stops a second call from restarting the animation before it completes or is
		// stopped.
		if (!this.progressTimerStarted)
		{
			if (this.OnStartProgressAnimation != null)
			{
				this.OnStartProgressAnimation();
			}

			this.progressTimerStarted = true;
			this.waveProgressAnimator.gameObject.SetActive(true);
			this.waveProgressAnimator.AnimationCompleted += this.WaveProgressAnimationCompleted;

			tk2dSpriteAnimationClip clip = this.waveProgressAnimator.GetClipByName(this.waveProgressClipName);
			int numFrames = (int)clip.frames.LongLength;
			// Sets the clip's frame rate so the whole clip lasts the arrival time. Example: 20
			// frames over 5 seconds give 4 frames per second.
			float fps = (float)numFrames / this.waveArrivalTime;

			clip.fps = fps;
			this.waveProgressAnimator.Play(clip);
		}
	}

	public void StopProgressAnimation()
	{
		if (this.OnStopProgressAnimation != null)
		{
			this.OnStopProgressAnimation();
		}

		this.progressTimerStarted = false;
		this.waveProgressAnimator.Stop();
	}

	public float AnimationProgressRemainingTime()
	{
		if (!this.waveProgressAnimator.Playing)
		{
			return 0.0f;
		}

		// Arrival time minus the seconds already played in the clip. Example: 5 - 2 gives 3
		// seconds left.
		return this.WaveArrivalTime - this.waveProgressAnimator.ClipTimeSeconds;
	}

	private void WaveProgressAnimationCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		// Hides the animator and clears the flag so StartProgressAnimation can run again.
		anim.gameObject.SetActive(false);
		this.progressTimerStarted = false;
	}

	private void GameObjectBecameVisible()
	{
		if (this.OnWaveIndicatorBecameVisible != null)
		{
			this.OnWaveIndicatorBecameVisible(this);
		}
	}

	private void GameObjectBecameInvisible()
	{
		if (this.OnWaveIndicatorBecameInvisible != null)
		{
			this.OnWaveIndicatorBecameInvisible(this);
		}
	}
}
