/*
 * Hides the object tree when its world y reaches offsetY or lower and shows it again above,
 * switching once per crossing.
 */
using UnityEngine;

public class ItemMainHudObjectHider : MonoBehaviour {

	bool hidden;

	public float offsetY = 563f; //by pixel

	void Start () {

	}
	
	void Update () {
		var posY = (gameObject.transform.position.y - offsetY);
		if(!hidden && posY <= 0){
			hidden = true;
			gameObject.HideRecursively(true);
		}else if(hidden & posY > 0)
        {
			hidden = false;
			gameObject.ShowRecursively(true);
		}
	}
}
