/*
 * Gathers monsters that enter this object's sphere trigger, and when OnAnimationPlay runs it deals
 * the same damage to each one on behalf of the attacker. It then empties the list, so each burst
 * only hits what entered since the last one. The Radius property sets the trigger's size.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


[RequireComponent(typeof(SphereCollider)) ]
public class AOEDamage : MonoBehaviour {
	
	public GameObject excludedTarget;
	public GameObject attacker;
	public float damage = 0.0f;
	
	bool shouldDetect = true;
	
	SphereCollider detector;
	
	float radius = 0.0f;
    public float Radius 
	{
		get{ return radius; }
		// The setter fetches the collider itself because it may run before Start. Negative values
		// are clamped, so -2 gives a radius of 0.
		set{ 
			if(this.detector == null) 
			{
				this.detector = GetComponent<SphereCollider>();
			} 
			radius = value; 
			if(radius < 0)
			{
				radius = 0.0f;
			}
		    this.detector.radius = this.radius;
		}
	}
	
	List<GameObject> monstersHit = new List<GameObject>();
	

	void Start () {
		detector = GetComponent<SphereCollider>();
	}
	
	void OnEnable() {
		Messenger<Dictionary<string, object>>.AddListener("EvenUnitHitTarget", OnBulletHitTarget);
	}
	
	void OnDisable() {
		Messenger<Dictionary<string, object>>.RemoveListener("EvenUnitHitTarget", OnBulletHitTarget);
	}
	
	void OnBulletHitTarget(Dictionary<string, object> hitData) {
		int id = (int) hitData["id"];
		if (gameObject.GetInstanceID() != id)
			return;
	}

	void OnAnimationPlay()
	{
		// Destroyed monsters compare equal to null in Unity, so they are dropped before
		// GetComponent is called on them.
		monstersHit.RemoveAll(item => (item == null));		
		foreach(GameObject monsterHit in monstersHit)
		{	IDamageReceiver damageReceiver = monsterHit.GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
			damageReceiver.TakeDamage(this.damage, this.attacker);
		}
		monstersHit.Clear();		
	}

	void OnTriggerEnter(Collider other) {
		if(MonsterTags.IsAMonster(other.gameObject))
		{	GameObject monster = other.gameObject;
			// A monster that leaves and re-enters is still listed only once, so it is damaged once
			// per burst.
			if(!monstersHit.Contains(monster))
			{
				monstersHit.Add(monster);
			}
		}	
	}

}
