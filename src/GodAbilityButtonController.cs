using System;
using UnityEngine;

/// <summary>
/// A god ability's button on the HUD, on the object of its GodAbilityController. A tap reports
/// OnButtonClicked while the button is clickable and shown; the GodAbilityButtonsManager then sets
/// Selected, which tells the ability through OnButtonSelected and OnButtonDeselected. IsHidden hides
/// its sprite and children and takes no taps; Pulse makes it throb to draw the eye.
/// </summary>
[RequireComponent(typeof(tk2dUIItem))]
public class GodAbilityButtonController : MonoBehaviour
{
	public string buttonId;
	public bool isUnlocked;
	public float pulseSize = 0.15f;

	public Action<GodAbilityButtonController> OnButtonClicked;
	public Action<GodAbilityButtonController> OnButtonSelected;
	public Action<GodAbilityButtonController> OnButtonDeselected;

	private bool clickable = true;
	private bool hidden;
	private bool selected;
	private bool pulse;
	private Vector3 restScale;
	private tk2dUIItem uiItem;

	public bool Clickable
	{
		get { return clickable; }
		set { clickable = value; }
	}

	public bool IsHidden
	{
		get { return hidden; }
		set
		{
			hidden = value;
			uiItem.enabled = !hidden;
			GetComponent<tk2dBaseSprite>().enabled = !hidden;
			foreach (Transform child in transform)
			{
				child.gameObject.SetActive(!hidden);
			}
		}
	}

	public bool Selected
	{
		get { return selected; }
		set
		{
			if (selected == value)
			{
				return;
			}

			selected = value;
			Action<GodAbilityButtonController> changed = selected ? OnButtonSelected : OnButtonDeselected;
			if (changed != null)
			{
				changed(this);
			}
		}
	}

	public bool Pulse
	{
		get { return pulse; }
		set
		{
			if (value && !pulse)
			{
				restScale = transform.localScale;
			}
			else if (!value && pulse)
			{
				transform.localScale = restScale;
			}
			pulse = value;
		}
	}

	private void Awake()
	{
		uiItem = GetComponent<tk2dUIItem>();
	}

	private void OnEnable()
	{
		uiItem.OnClick += OnClick;
	}

	private void OnDisable()
	{
		uiItem.OnClick -= OnClick;
	}

	private void Update()
	{
		if (pulse)
		{
			transform.localScale = restScale * (1f + pulseSize * Mathf.Sin(Time.realtimeSinceStartup * 6f));
		}
	}

	private void OnClick()
	{
		if (clickable && !hidden && OnButtonClicked != null)
		{
			OnButtonClicked(this);
		}
	}
}
