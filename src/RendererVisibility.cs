using UnityEngine;

/// <summary>
/// Relays this renderer's visibility changes to another object, which must be assigned before
/// either event.
/// </summary>
public class RendererVisibility : MonoBehaviour
{
	public GameObject gameObjectToNotify;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnBecameVisible()
	{
		gameObjectToNotify.SendMessage( "GameObjectBecameVisible", SendMessageOptions.DontRequireReceiver );
	}

	void OnBecameInvisible()
	{
		gameObjectToNotify.SendMessage( "GameObjectBecameInvisible", SendMessageOptions.DontRequireReceiver );
	}
}
