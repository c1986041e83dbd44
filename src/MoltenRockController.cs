using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TagFrenzy;

/// <summary>
/// A rock thrown by the volcano. Where it lands it turns the scorched earth tile it was aimed at
/// into lava, hurts whoever of damageTags stands within impactRadius by damage, and is gone.
/// </summary>
[RequireComponent(typeof(Projectile))]
public class MoltenRockController : MonoBehaviour
{
	public const string SCORCHED_EARTH_TAG = "ScorchedEarth";

	public float damage;
	public float impactRadius = 40f;
	public List<string> damageTags = new List<string> { "monsterGround", "Hero", "CavemanMelee" };

	void OnEnable()
	{
		gameObject.AddEventListener(Projectile.EVENT_TARGET_REACHED, OnLanded);
	}

	void OnDisable()
	{
		gameObject.RemoveEventListener(Projectile.EVENT_TARGET_REACHED, OnLanded);
	}

	private void OnLanded()
	{
		Vector2 landing = transform.position;
		Transformable scorchedEarth = null;
		float nearest = float.MaxValue;
		List<IDamageReceiver> hurt = new List<IDamageReceiver>();

		foreach (Collider hit in Physics.OverlapSphere(transform.position, impactRadius))
		{
			GameObject go = hit.gameObject;
			if (go == gameObject)
			{
				continue;
			}

			// Only the nearest tile turns, so a rock never takes a neighbour aimed at by another.
			Transformable transformable = go.GetComponent<Transformable>();
			if (transformable != null && go.tags().Contains(SCORCHED_EARTH_TAG))
			{
				float distance = Vector2.Distance(landing, go.transform.position);
				if (distance < nearest)
				{
					nearest = distance;
					scorchedEarth = transformable;
				}
				continue;
			}

			if (!damageTags.Contains(go.tag) && !damageTags.Intersect(go.tags()).Any())
			{
				continue;
			}
			IDamageReceiver receiver = go.GetComponentInParent(typeof(IDamageReceiver)) as IDamageReceiver;
			if (receiver != null && !hurt.Contains(receiver))
			{
				hurt.Add(receiver);
				receiver.TakeDamage(damage, gameObject);
			}
		}

		if (scorchedEarth != null)
		{
			scorchedEarth.SetForm(TransformableScorchedEarthCustomization.LAVA_FORM_KEY);
		}

		Destroy(gameObject);
	}
}
