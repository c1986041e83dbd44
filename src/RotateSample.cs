using UnityEngine;

//The RotateSample script applies an ease between the current position and a number by which to rotate around the X axis.
public class RotateSample : MonoBehaviour {

	void Start() {
		// In iTween's RotateBy, 0.25 is a fraction of a full turn, so this swings 90 degrees on X
		// and back.
		iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
	}
}
