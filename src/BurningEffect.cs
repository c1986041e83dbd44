/*
 * Sets a target on fire and damages it each time the effect plays. The first play after start or
 * after EndFX spawns one flame under parent, and the burning flag stops later plays from spawning
 * more. Every play passes damage to the target's IDamageReceiver, with the flame as the source.
 * EndFX stops and destroys the flame and clears the flag.
 */
using UnityEngine;

public class BurningEffect : Effect 
{
	public GameObject burningEffectPrefab;
	public Transform parent;
	public float damage;
	public MapObjectEffect effectData;
	GameObject burningFlameObject;
	IDamageReceiver damageReceiver;
	bool burning;
	void Awake()
	{
		// Looked up on the same object; if none is found, plays still show the flame but deal no
		// damage.
		damageReceiver = GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
	}

	void OnDestroy()
	{
		burningEffectPrefab = null;
	}

	protected override void PlayFX ()
	{
		base.PlayFX ();

		if (!burning)
		{
			burning = true;
			Burn();
		}

		if (damageReceiver != null)
		{
			// With no prefab set, no flame is made and the source passed here is null.
			damageReceiver.TakeDamage(damage, burningFlameObject);
		}
	}

	public override void EndFX ()
	{
		base.EndFX ();
		burning = false;
		if (burningFlameObject != null)
		{
			burningFlameObject.GetComponent<tk2dSpriteAnimator>().Stop();
			Destroy(burningFlameObject);
		}
	}
	void Burn()
	{
		if (burningEffectPrefab != null)
		{
			burningFlameObject = GameObject.Instantiate(burningEffectPrefab, parent.transform.position, Quaternion.identity) as GameObject;
			// The flame carries the effect data, so a receiver can read from the source object
			// which effect hurt it.
			burningFlameObject.GetComponent<MapObjectEffectDataHolder>().mapObjectEffectData = effectData;
			burningFlameObject.transform.parent = parent;
			Vector3 pos = burningFlameObject.transform.position;
			// Moved to z -5 and 5 units below the parent: a parent at (10, 20, 0) gives a flame at
			// (10, 15, -5).
			pos.z = -5f;
			pos.y = pos.y - 5f;
			burningFlameObject.transform.position = pos;
			burningFlameObject.GetComponent<tk2dSpriteAnimator>().Play();
		}
	}
}
