/*
 * Hides every object in objectsToHide when the tutorial-started message arrives and shows them
 * again on tutorial-ended. objectsToDestroy are destroyed only when DestroyAllObjects is called.
 * The listeners exist only while this component is enabled.
 */
using UnityEngine;

public class TutorialUIHandler : MonoBehaviour 
{
	public GameObject[] objectsToHide;
	public GameObject[] objectsToDestroy;

	void Start () 
	{
	
	}
	
	void Update ()
	{
	
	}
	
	void OnEnable ()
	{
        Messenger.AddListener(TutorialMessages.EVENT_STARTED, HideAllObjects);
        Messenger.AddListener(TutorialMessages.EVENT_ENDED, ShowAllObjects);
	}

	void OnDisable ()
	{
		Messenger.RemoveListener(TutorialMessages.EVENT_STARTED, HideAllObjects);
		Messenger.RemoveListener(TutorialMessages.EVENT_ENDED, ShowAllObjects);
	}
	
	public void HideAllObjects()
	{
		foreach (GameObject go in objectsToHide)
		{
			go.HideRecursively(true, false);
		}
	}
	
	public void ShowAllObjects()
	{
		// Shows the same array that HideAllObjects hid.
		foreach (GameObject go in objectsToHide)
		{
			go.ShowRecursively(true, true);
		}
	}

	public void DestroyAllObjects()
    {
		foreach (GameObject go in objectsToDestroy)
        {
			Destroy(go);
		}
	}

}
