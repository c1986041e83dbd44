/*
 * Fills a clipped progress bar on a repeating timer and raises ProgressCompleted once the value
 * passes full. StartProgress depends on Start having found the fill sprite.
 */
using UnityEngine;

public class ConstructionProgressController : MonoBehaviour
{
	public GameObject progressbarBGHolder,
		progressbarFillHolder;

	private float progressTracker;

	/// <summary>
	/// With these defaults each tick adds 0.00625 every 0.01 seconds, so the bar fills in about 160
	/// ticks, roughly 1.6 seconds after the 0.1 second delay.
	/// </summary>
	private float progressIncrement = 0.00625f,
		progressInterval = 0.01f;

	private tk2dClippedSprite progressFill;

	public System.Action ProgressCompleted;

	public float ProgressIncrement
	{
		get
		{
			return progressIncrement;
		}

		set
		{
			// Negative values are ignored; the interval only takes effect on the next
			// StartProgress call.
			if(value >= 0)
			{
				progressIncrement = value;
			}
		}
	}

	public float ProgressInterval
	{
		get
		{
			return progressInterval;
		}

		set
		{
			if(value >= 0)
			{
				progressInterval = value;
			}
		}
	}

	void Start()
	{
		progressFill = progressbarFillHolder.GetComponent<tk2dClippedSprite>();
	}

	public void StartProgress()
	{
		progressTracker = 0 ;

		InvokeRepeating("AddProgress", 0.1f, progressInterval);
	}

	void AddProgress()
	{
		// The check is strictly greater than 1, and the bar is forced to full before completion in
		// case the last drawn value fell short.
		if(progressTracker > 1)
		{
			CancelInvoke("AddProgress");

            if (progressFill._clipTopRight.x < 1)
            {
                progressFill.clipTopRight = new Vector2(1, progressFill._clipTopRight.y);
            }

			if(ProgressCompleted != null)
			{
				ProgressCompleted();
			}

			return;
		}

		// The current value is drawn before it is increased, so the bar shows the previous step.
		progressFill.clipTopRight = new Vector2(progressTracker, progressFill._clipTopRight.y);
		progressTracker += progressIncrement;
	}
}
