/*
 * Shows the game-over or level-done text object when the matching Messenger event arrives.
 * Listeners are added in OnEnable and removed in OnDisable, so the events only reach this
 * component while it is enabled.
 */
using UnityEngine;

public class GameMessagesUIController : MonoBehaviour {

	public GameObject GameOverTextObject;
	public GameObject GameEndedTextObject;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		Messenger.AddListener("EventGameOver",new Callback(OnGameOver));
		Messenger.AddListener("EventLevelDone",new Callback(OnLevelDone));
	}

	void OnDisable()
	{
		Messenger.RemoveListener("EventGameOver",new Callback(OnGameOver));
		Messenger.RemoveListener("EventLevelDone",new Callback(OnLevelDone));
	}

	private void OnGameOver()
	{
		// Nothing here hides the text again, so it stays visible after the first event.
		GameOverTextObject.SetActive(true);
	}

	private void OnLevelDone()
	{
		GameEndedTextObject.SetActive(true);
	}
}
