using System;
using UnityEngine;

/// <summary>
/// Takes the hits dealt to the hero, by a call or by the object's "OnTakeDamage" event, and hands
/// them on through HeroTakingDamage while enabled.
/// </summary>
public class HeroDamageReceiver : MonoBehaviour, IDamageReceiver
{
	public Action<float, GameObject> HeroTakingDamage;

	void OnEnable()
	{
		gameObject.AddEventListener<float, GameObject>(DamageReceiverMessages.EVENT_TAKE_DAMAGE, TakeDamage);
	}

	void OnDisable()
	{
		gameObject.RemoveEventListener<float, GameObject>(DamageReceiverMessages.EVENT_TAKE_DAMAGE, TakeDamage);
	}

	public void TakeDamage(float damage, GameObject caused)
	{
		if (!enabled)
		{
			return;
		}

		if (HeroTakingDamage != null)
		{
			HeroTakingDamage(damage, caused);
		}
	}
}
