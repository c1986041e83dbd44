using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The icebox item: freezes every monster within its radius for its duration (the monster's
/// MonsterDebuffHandler puts an IceboxDebuff on it), and is done.
/// </summary>
public class IceboxEffect : MonoBehaviour, IItemAbility
{
	private ItemAbilityUpgrade data;
	private ItemAbilityDelegate onCompleted;

	public void SetData(ItemAbilityUpgrade data)
	{
		this.data = data;
	}

	public void PlayEffect()
	{
		foreach (GameObject monster in MonsterArea.Around(transform.position, data.Radius))
		{
			monster.GetComponent<MonsterDebuffHandler>().AddFreezeDebuff();
			IceboxDebuff freeze = monster.GetComponent<IceboxDebuff>();
			if (freeze != null)
			{
				freeze.Duration = data.Duration;
			}
		}

		if (onCompleted != null)
		{
			onCompleted(gameObject);
		}
	}

	public void SetCompletedDelegate(ItemAbilityDelegate del)
	{
		onCompleted = del;
	}

	public List<string> SpawnPointRestrictionTags()
	{
		return new List<string>();
	}
}
