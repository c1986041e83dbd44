/*
 * Subscribes an empty click handler to the tk2dUIItem found on this object at Start.
 */
using UnityEngine;

public class AddWaypointController : MonoBehaviour
{
	private tk2dUIItem					button;
	
	
	private void Start()
	{
		button							= GetComponent<tk2dUIItem>();
		button.OnClick					+= OnButtonClicked;
	}
	
	private void Update()
	{
	}
	
	private void OnButtonClicked()
	{
	}
}
