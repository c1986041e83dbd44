using System;
using UnityEngine;

/// <summary>
/// Reports a live ground monster bumping into the hero: within collidableDistance in x and y and
/// within collidableZDistance in depth. Checked every frame while CanGetHurt.
/// </summary>
public class HeroMonsterCollisionHandler : MonoBehaviour
{
	public bool CanGetHurt;
	public float collidableDistance = 25f;
	public float collidableZDistance = 0.5f;

	public Action<GameObject> OnCollidedWithMonster;

	void Update()
	{
		if (!CanGetHurt || OnCollidedWithMonster == null)
		{
			return;
		}

		Vector3 position = transform.position;
		foreach (GameObject monster in GameObject.FindGameObjectsWithTag(MonsterTags.monsterGround))
		{
			Vector3 monsterPosition = monster.transform.position;
			if (!Vector2DHelper.Is2DLocationNear(position, monsterPosition, collidableDistance)
				|| Mathf.Abs(monsterPosition.z - position.z) > collidableZDistance)
			{
				continue;
			}

			Health monsterHealth = monster.GetComponent<Health>();
			if (monsterHealth != null && monsterHealth.IsDead())
			{
				continue;
			}

			OnCollidedWithMonster(monster);
			return;
		}
	}
}
