using System;
using UnityEngine;

/// <summary>
/// Hit points of anything that can be hurt. Reaching zero raises OnHealthDead once and tells
/// everyone through "EventObjectHasDied".
/// </summary>
public class Health : MonoBehaviour
{
	public float MaxHP = 100f;

	public Action OnHealthChanged;
	public Action<float> OnHealthReduced;
	public Action OnHealthDead;
	public Action OnHealthFull;

	private float currentHP;

	/// <summary>
	/// Setting it writes the value as it is, without events (the hero's set-up and network copies
	/// use it).
	/// </summary>
	public float CurrentHP
	{
		get { return currentHP; }
		set { currentHP = value; }
	}

	void Awake()
	{
		currentHP = MaxHP;
	}

	public bool IsDead()
	{
		return currentHP <= 0f;
	}

	public bool IsFullHealth()
	{
		return currentHP >= MaxHP;
	}

	/// <summary>
	/// Current hit points as a fraction of MaxHP, 0 to 1.
	/// </summary>
	public float Percentage()
	{
		return MaxHP > 0f ? Mathf.Clamp01(currentHP / MaxHP) : 0f;
	}

	/// <summary>
	/// Takes hit points off; nothing happens to something already dead.
	/// </summary>
	public void Reduce(float amount)
	{
		if (IsDead() || amount <= 0f)
		{
			return;
		}

		currentHP = Mathf.Max(0f, currentHP - amount);

		if (OnHealthReduced != null)
		{
			OnHealthReduced(amount);
		}
		if (OnHealthChanged != null)
		{
			OnHealthChanged();
		}
		if (IsDead())
		{
			if (OnHealthDead != null)
			{
				OnHealthDead();
			}
			Messenger<GameObject>.Broadcast("EventObjectHasDied", gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	/// <summary>
	/// Heals up to MaxHP; the dead are not healed.
	/// </summary>
	public void Add(float amount)
	{
		if (IsDead() || amount <= 0f || IsFullHealth())
		{
			return;
		}

		currentHP = Mathf.Min(MaxHP, currentHP + amount);

		if (OnHealthChanged != null)
		{
			OnHealthChanged();
		}
		if (IsFullHealth() && OnHealthFull != null)
		{
			OnHealthFull();
		}
	}

	public void RecoverFullHealth()
	{
		currentHP = MaxHP;

		if (OnHealthChanged != null)
		{
			OnHealthChanged();
		}
		if (OnHealthFull != null)
		{
			OnHealthFull();
		}
	}
}
