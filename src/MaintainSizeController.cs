/*
 * Scales this object inversely to camera zoom each frame, using scale = 1 - zoom percentage, so
 * 25% zoom gives 0.75. It starts almost invisible and stays that way if no CameraZoomer-tagged
 * object exists.
 */
using UnityEngine;

public class MaintainSizeController : MonoBehaviour {

	private GameObject CameraZoomer;
	
	private void Start () {
		this.transform.localScale = new Vector3(0.0001f,0.0001f,1.0f);
		
		CameraZoomer = GameObject.FindGameObjectWithTag("CameraZoomer");
	}
	
	private void Update () {
		if ( CameraZoomer == null ) {
			return;
		}
		
		float percent = 1.0f - CameraZoomer.GetComponent<CameraPanController>().GetPercentageOfZoom();
		this.transform.localScale = new Vector3(percent,percent,1.0f);
	}
}
