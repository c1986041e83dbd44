/*
 * Damages a target each time a cactus spike extends. While enabled it listens for
 * EventCactusSpikeExtended and plays the effect on every one. The damage source is a child object
 * holding the effect data; it is created on the first play and destroyed by EndFX.
 */
using UnityEngine;

public class CactusPrickEffect : Effect 
{
	public MapObjectEffect effectData;
	public Transform parent;
	public float damage;

	GameObject sourceOfDamage;
	IDamageReceiver damageReceiver;

	void Awake()
	{
		// If the object has no IDamageReceiver, plays still create the source object but deal no
		// damage.
		damageReceiver = GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
	}
	void OnEnable()
	{
		gameObject.AddGlobalEventListener("EventCactusSpikeExtended", OnSpikesExtended);
	}
	
	void OnDisable()
	{
		gameObject.RemoveGlobalEventListener ("EventCactusSpikeExtended", OnSpikesExtended);
	}
	protected override void PlayFX ()
	{
		base.PlayFX ();
		// Reused across plays, so repeated pricks share one source object.
		if (sourceOfDamage == null)
		{
			sourceOfDamage = new GameObject("CactusPrick");
			sourceOfDamage.transform.parent = parent;
			MapObjectEffectDataHolder dataHolder = sourceOfDamage.AddComponent<MapObjectEffectDataHolder>();
			dataHolder.mapObjectEffectData = effectData;
		}
		
		if (damageReceiver != null)
		{
			damageReceiver.TakeDamage(damage, sourceOfDamage);
		}
	}
	
	public override void EndFX ()
	{
		base.EndFX ();
		if (sourceOfDamage != null)
		{
			Destroy(sourceOfDamage);
		}
	}
	
	void OnSpikesExtended()
	{
		PlayFX ();
	}
}
