using UnityEngine;

//The MoveSample script applies an ease between the GameObject it's attached to and a specified number of units on the X axis.
public class MoveSample : MonoBehaviour {
	
	void Start() {
		// Moves 2 units along X and back forever; the 0.1 s delay staggers it from RotateSample's
		// 0.4 s start.
		iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
	}
}
