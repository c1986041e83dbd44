using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fireball item: falls for fallTime seconds where it is cast, then hits every monster within
/// its radius for its damage, sets fire to what can burn there, and is done.
/// </summary>
public class FireballEffect : MonoBehaviour, IItemAbility
{
	public float fallTime = 0.5f;

	private ItemAbilityUpgrade data;
	private ItemAbilityDelegate onCompleted;

	public void SetData(ItemAbilityUpgrade data)
	{
		this.data = data;
	}

	public void PlayEffect()
	{
		StartCoroutine(Fall());
	}

	public void SetCompletedDelegate(ItemAbilityDelegate del)
	{
		onCompleted = del;
	}

	public List<string> SpawnPointRestrictionTags()
	{
		return new List<string>();
	}

	private IEnumerator Fall()
	{
		yield return new WaitForSeconds(fallTime);

		foreach (GameObject monster in MonsterArea.Around(transform.position, data.Radius))
		{
			MonsterArea.Hit(monster, data.Damage);
		}
		SetFire();

		if (onCompleted != null)
		{
			onCompleted(gameObject);
		}
	}

	/// <summary>
	/// What can burn within the radius (trees, tar, monsters, cavemen) catches fire, as from a
	/// burning neighbour: it burns for its own burn time and spreads the fire on.
	/// </summary>
	private void SetFire()
	{
		foreach (Burnable burnable in FindObjectsOfType<Burnable>())
		{
			if (burnable.CurrentState != Burnable.State.Normal || Vector2.Distance(burnable.transform.position, transform.position) > data.Radius)
			{
				continue;
			}

			FireEffect fire = burnable.gameObject.AddComponent<FireEffect>();
			fire.detectTags = burnable.detectTags;
			fire.fireSpread = burnable.fireSpread;
			fire.damage = burnable.burnDamage;
			fire.damageSource = burnable.DamageSource;
			fire.Duration = burnable.BurnTimeWithAllowance();
			burnable.GetComponent<EffectsController>().AddEffect(fire);
			fire.PlayEffect(1f, burnable.expires);
		}
	}
}
