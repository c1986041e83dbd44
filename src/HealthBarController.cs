using System;
using UnityEngine;

/// <summary>
/// The health bar over a unit, hero, monster or barricade: shown while its health is neither full
/// nor gone, with the fill scaled to the health left. FlashRed tints the owner's sprite red for a
/// moment when it is hit.
/// </summary>
public class HealthBarController : MonoBehaviour
{
	/// <summary>
	/// The health shown; the one on this object or a parent when not set.
	/// </summary>
	public Health health;
	/// <summary>
	/// Shown and hidden with the bar; a child, so this controller keeps listening while it is
	/// hidden.
	/// </summary>
	public GameObject bar;
	/// <summary>
	/// Scaled in x from 0 (empty) to its starting scale (full).
	/// </summary>
	public Transform fill;
	/// <summary>
	/// Tinted by FlashRed; the sprite of the health's object when not set.
	/// </summary>
	public tk2dBaseSprite flashSprite;
	public float flashDuration = 0.1f;

	public Action<float> OnHealthBarShown;
	public Action OnHealthBarHiddden;

	private float fullScaleX = 1f;
	private bool flashing;
	private Color flashSpriteColor;

	private Health listened;

	void Awake()
	{
		if (fill != null)
		{
			fullScaleX = fill.localScale.x;
		}
		if (bar != null)
		{
			bar.SetActive(false);
		}
	}

	void OnEnable()
	{
		Listen();
	}

	/// <summary>
	/// Looks for the health again, for a bar given its parent after it was made.
	/// </summary>
	void Start()
	{
		Listen();
	}

	void OnDisable()
	{
		if (listened != null)
		{
			listened.OnHealthChanged -= OnHealthChanged;
			listened = null;
		}
		if (flashing)
		{
			RestoreColor();
		}
	}

	private void Listen()
	{
		if (health == null)
		{
			health = GetComponentInParent<Health>();
		}
		if (flashSprite == null && health != null)
		{
			flashSprite = health.GetComponent<tk2dBaseSprite>();
		}
		if (health != null && listened == null)
		{
			listened = health;
			listened.OnHealthChanged += OnHealthChanged;
		}
	}

	private void OnHealthChanged()
	{
		if (health.IsDead() || health.IsFullHealth())
		{
			HideHealthBar();
		}
		else
		{
			ShowHealthBar(health.Percentage());
		}
	}

	/// <summary>
	/// Shows the bar filled to percentage (0 to 1).
	/// </summary>
	public void ShowHealthBar(float percentage)
	{
		if (bar != null)
		{
			bar.SetActive(true);
		}
		if (fill != null)
		{
			Vector3 scale = fill.localScale;
			scale.x = fullScaleX * Mathf.Clamp01(percentage);
			fill.localScale = scale;
		}
		if (OnHealthBarShown != null)
		{
			OnHealthBarShown(percentage);
		}
	}

	public void HideHealthBar()
	{
		if (bar != null)
		{
			bar.SetActive(false);
		}
		if (OnHealthBarHiddden != null)
		{
			OnHealthBarHiddden();
		}
	}

	public void FlashRed()
	{
		if (flashSprite == null)
		{
			return;
		}
		if (!flashing)
		{
			flashSpriteColor = flashSprite.color;
			flashing = true;
		}
		flashSprite.color = Color.red;
		CancelInvoke("RestoreColor");
		Invoke("RestoreColor", flashDuration);
	}

	private void RestoreColor()
	{
		flashing = false;
		flashSprite.color = flashSpriteColor;
	}
}
