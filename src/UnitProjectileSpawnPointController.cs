/*
 * Picks the world position a projectile leaves from, given the unit's facing. North uses the back
 * points, East and West the side points, South the front points, and any other value the object's
 * own position. The left or right point is chosen by whether the unit's sprite is flipped
 * horizontally.
 */
using UnityEngine;

public class UnitProjectileSpawnPointController : MonoBehaviour {
	
	public GameObject spawnBackLeft ;
	
	public GameObject spawnBackRight;
	
	public GameObject spawnFrontLeft;
	
	public GameObject spawnFrontRight;
	
	public GameObject spawnSideLeft;
	
	public GameObject spawnSideRight;

	public GameObject unit;
	
	private tk2dSpriteAnimator animator;

	// Use this for initialization
	void Start ( ) {
		animator = unit.GetComponent<tk2dSpriteAnimator>( );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public Vector3 GetSpawnPointGivenDirection( Direction direction ) {
		switch (direction)  {
			case Direction.North: return getBackSpawnPoint(); 
			case Direction.East: return getSideSpawnPoint();
			case Direction.West: return getSideSpawnPoint();
			case Direction.South: return getFrontSpawnPoint();
			default: return this.gameObject.transform.position;
		}
	}
	
	Vector3 getBackSpawnPoint() {
		// Back points map a flipped sprite to Left, while side and front points map it to Right.
		if(animator.Sprite.FlipX){
			return spawnBackLeft.transform.position;
		}else{
			return spawnBackRight.transform.position;
		}
	}
	
	Vector3 getSideSpawnPoint() {
		if(animator.Sprite.FlipX){
			return spawnSideRight.transform.position;
		}else{
			return spawnSideLeft.transform.position;
		}
	}
	
	Vector3 getFrontSpawnPoint() {
		if(animator.Sprite.FlipX){
			return spawnFrontRight.transform.position;
		}else{
			return spawnFrontLeft.transform.position;
		}
	}
}
