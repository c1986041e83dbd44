using System;
using UnityEngine;

/// <summary>
/// The tutorial's spotlight: a dark overlay with a lit circle, FakeSpotlight, whose world position
/// and radius (its scale) can be set at once or animated at a speed in units a second of real
/// time. An animated move or radius change calls its ended action in a later frame, so a handler
/// assigned right after the call is still reached. While a step listens to OnSpotlightClicked, a
/// tap on FakeSpotlight's tk2dUIItem raises it; otherwise FakeSpotlight's collider is off and the
/// lit target takes the tap where it shows. On shows or hides the overlay and the circle without
/// stopping animations.
/// </summary>
public class TutorialSpotlightController : MonoBehaviour
{
	public GameObject FakeSpotlight;
	public GameObject overlay;
	public float radius = 50f;

	public Action<TutorialSpotlightController> OnSpotlightAnimatedChangeRadiusEnded;
	public Action<TutorialSpotlightController> OnSpotlightAnimatedMoveEnded;
	public event Action OnSpotlightClicked;

	bool on;
	bool moving;
	Vector3 moveTarget;
	float moveSpeed;
	bool resizing;
	float targetRadius;
	float radiusSpeed;

	public bool On
	{
		get { return on; }
		set
		{
			on = value;
			overlay.SetActive(value);
			FakeSpotlight.SetActive(value);
		}
	}

	void Awake()
	{
		FakeSpotlight.GetComponent<tk2dUIItem>().OnClick += HandleSpotlightClick;
		On = false;
		ApplyRadius();
	}

	void Update()
	{
		FakeSpotlight.GetComponent<Collider>().enabled = OnSpotlightClicked != null;
		if (moving)
		{
			Vector3 position = Vector3.MoveTowards(FakeSpotlight.transform.position, moveTarget, Step(moveSpeed));
			FakeSpotlight.transform.position = position;
			if (position == moveTarget)
			{
				moving = false;
				if (OnSpotlightAnimatedMoveEnded != null)
				{
					OnSpotlightAnimatedMoveEnded(this);
				}
			}
		}

		if (resizing)
		{
			radius = Mathf.MoveTowards(radius, targetRadius, Step(radiusSpeed));
			ApplyRadius();
			if (radius == targetRadius)
			{
				resizing = false;
				if (OnSpotlightAnimatedChangeRadiusEnded != null)
				{
					OnSpotlightAnimatedChangeRadiusEnded(this);
				}
			}
		}
	}

	/// <summary>
	/// Moves the circle's centre to position, z included; animated at speed units a second, or at
	/// once (ending in the next frame) when speed is 0.
	/// </summary>
	public void Move(Vector3 position, float speed = 1000f, bool animated = true)
	{
		if (animated)
		{
			moving = true;
			moveTarget = position;
			moveSpeed = speed;
		}
		else
		{
			moving = false;
			FakeSpotlight.transform.position = position;
		}
	}

	/// <summary>
	/// Sets the circle's radius; animated at speed units a second, or at once (ending in the next
	/// frame) when speed is 0.
	/// </summary>
	public void ChangeRadius(float newRadius, float speed, bool animated = true)
	{
		if (animated)
		{
			resizing = true;
			targetRadius = newRadius;
			radiusSpeed = speed;
		}
		else
		{
			resizing = false;
			radius = newRadius;
			ApplyRadius();
		}
	}

	float Step(float speed)
	{
		return speed > 0f ? speed * Time.unscaledDeltaTime : float.MaxValue;
	}

	void ApplyRadius()
	{
		FakeSpotlight.transform.localScale = new Vector3(radius, radius, 1f);
	}

	void HandleSpotlightClick()
	{
		if (OnSpotlightClicked != null)
		{
			OnSpotlightClicked();
		}
	}
}
