/*
 * A trigger sphere that starts with radius zero and grows to its set radius when PlayEffect runs.
 * Each ground monster that enters it gets a QuakeDOT with this damage and duration. The object
 * destroys itself duration seconds after PlayEffect.
 */
using System.Collections;
using UnityEngine;

public class QuakeAfterShockEffect : MonoBehaviour {
	public float damage;
	public float duration;
	public float radius;
	
	private SphereCollider sphereCollider;
	private bool isPlaying;
	
	void Awake() {
		sphereCollider = GetComponent<SphereCollider>();
		sphereCollider.radius = 0;
	}
	
	void Start() {
	}
	
	void OnTriggerEnter(Collider collider) {
		if (collider.gameObject.CompareTag(MonsterTags.monsterGround)) {
			QuakeDOT quakeDOT = collider.gameObject.AddComponent<QuakeDOT>();
			quakeDOT.Duration = duration;
			quakeDOT.damage = damage;
			quakeDOT.PlayEffect(1f, true);
		}
	}
	
	public void PlayEffect() {
		if (isPlaying) {
			return;
		}
		
		isPlaying = true;
		sphereCollider.radius = radius;
		StartCoroutine("Expiration");
	}
	

	IEnumerator Expiration() {
		yield return new WaitForSeconds(duration);
		Destroy(this.gameObject);
	}
}
