using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The hero's hurt spells. A hit that does not knock the hero out makes it hurting for
/// hurtCooldownDuration, blinking for blinkDuration. A knock-out (PlayHurtAnimation) keeps it down
/// on the hurt clip for deathTime, raises OnHeroGotUp, then runs the same hurting spell.
/// </summary>
public class HeroHurtHandler : MonoBehaviour
{
	public float blinkDuration = 1f;
	public float blinkInterval = 0.1f;
	public float hurtCooldownDuration = 1f;
	public float deathTime = 5f;

	public Action OnHeroGotUp;

	private Health health;
	private HeroAnimationController animationController;
	private tk2dBaseSprite sprite;
	private bool isHurting;
	private bool knockedOut;

	public bool IsHurting
	{
		get { return isHurting; }
	}

	void Awake()
	{
		health = GetComponent<Health>();
		animationController = GetComponent<HeroAnimationController>();
		sprite = GetComponent<tk2dBaseSprite>();
	}

	void OnEnable()
	{
		if (health != null)
		{
			health.OnHealthReduced += OnHealthReduced;
		}
	}

	void OnDisable()
	{
		if (health != null)
		{
			health.OnHealthReduced -= OnHealthReduced;
		}
	}

	/// <summary>
	/// Knocks the hero out: the hurt clip plays and the hero stays down for deathTime.
	/// </summary>
	public void PlayHurtAnimation()
	{
		StopAllCoroutines();
		SetVisible(true);
		knockedOut = true;
		isHurting = true;

		if (animationController != null)
		{
			animationController.PlayHurt();
		}

		StartCoroutine(coKnockedOut());
	}

	private void OnHealthReduced(float damage)
	{
		// The blow that knocks the hero out is left to PlayHurtAnimation.
		if (knockedOut || health.IsDead())
		{
			return;
		}

		StopAllCoroutines();
		SetVisible(true);
		StartCoroutine(coHurting());
	}

	IEnumerator coKnockedOut()
	{
		yield return new WaitForSeconds(deathTime);

		knockedOut = false;

		if (OnHeroGotUp != null)
		{
			OnHeroGotUp();
		}

		yield return StartCoroutine(coHurting());
	}

	IEnumerator coHurting()
	{
		isHurting = true;
		StartCoroutine(coBlink());

		yield return new WaitForSeconds(hurtCooldownDuration);

		isHurting = false;
	}

	/// <summary>
	/// Dims and restores the sprite every blinkInterval until blinkDuration has passed.
	/// </summary>
	IEnumerator coBlink()
	{
		float elapsed = 0f;
		float interval = Mathf.Max(blinkInterval, 0.01f);
		bool visible = true;

		while (elapsed < blinkDuration)
		{
			visible = !visible;
			SetVisible(visible);
			yield return new WaitForSeconds(interval);
			elapsed += interval;
		}

		SetVisible(true);
	}

	private void SetVisible(bool visible)
	{
		if (sprite != null)
		{
			Color color = sprite.color;
			color.a = visible ? 1f : 0.2f;
			sprite.color = color;
		}
	}
}
