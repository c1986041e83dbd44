using System;
using UnityEngine;

/// <summary>
/// Takes the hits dealt to a monster off its health and tells who cares: OnDamageTaken before,
/// "EventMonsterHealthReduced" after. Also answers the "OnTakeDamage" object event.
/// </summary>
[RequireComponent(typeof(Health))]
public class MonsterDamageReceiver : MonoBehaviour, IDamageReceiver
{
	public Action<float, GameObject> OnDamageTaken;

	private Health health;

	void Awake()
	{
		health = GetComponent<Health>();
	}

	void OnEnable()
	{
		gameObject.AddEventListener<float, GameObject>(DamageReceiverMessages.EVENT_TAKE_DAMAGE, TakeDamage);
	}

	void OnDisable()
	{
		gameObject.RemoveEventListener<float, GameObject>(DamageReceiverMessages.EVENT_TAKE_DAMAGE, TakeDamage);
	}

	public void TakeDamage(float damage)
	{
		TakeDamage(damage, null);
	}

	/// <summary>
	/// A dead monster takes no more damage.
	/// </summary>
	public void TakeDamage(float damage, GameObject caused)
	{
		if (health.IsDead())
		{
			return;
		}

		if (OnDamageTaken != null)
		{
			OnDamageTaken(damage, caused);
		}

		health.Reduce(damage);

		Messenger<GameObject, float>.Broadcast("EventMonsterHealthReduced", gameObject, damage, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
