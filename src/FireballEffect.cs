using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fireball item: falls for fallTime seconds where it is cast, then hits every monster within
/// its radius for its damage, and is done.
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

		if (onCompleted != null)
		{
			onCompleted(gameObject);
		}
	}
}
