using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The monsters (ground and flying) of an area of the map, and a hit on one, for the god abilities
/// and items cast on a spot.
/// </summary>
public static class MonsterArea
{
	public static List<GameObject> Around(Vector3 center, float radius)
	{
		List<GameObject> monsters = new List<GameObject>();
		foreach (string tag in new[] { MonsterTags.monsterGround, MonsterTags.monsterFlying })
		{
			foreach (GameObject monster in GameObject.FindGameObjectsWithTag(tag))
			{
				if (Vector2.Distance(monster.transform.position, center) <= radius)
				{
					monsters.Add(monster);
				}
			}
		}
		return monsters;
	}

	public static void Hit(GameObject monster, float damage)
	{
		IDamageReceiver damageReceiver = monster.GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
		damageReceiver.TakeDamage(damage, null);
	}

	/// <summary>
	/// Whether a screen point falls on the HUD (a collider of the UIElements layer, through the
	/// camera that draws it), where a tap is no cast.
	/// </summary>
	public static bool IsOnHUD(Vector3 screenPosition)
	{
		int layer = LayerMask.NameToLayer("UIElements");
		tk2dCamera uiCamera = tk2dCamera.CameraForLayer(layer);
		RaycastHit hit;
		return uiCamera != null && Physics.Raycast(uiCamera.GetComponent<Camera>().ScreenPointToRay(screenPosition), out hit, Mathf.Infinity, 1 << layer);
	}
}
