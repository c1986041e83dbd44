/*
 * Syncs the game config from the server when this component starts, and again each time the app
 * resumes after Start has run.
 */
using UnityEngine;

public class ConfigSync : MonoBehaviour {
	/// <summary>
	/// Set at the end of Start so that a resume callback arriving before Start does not trigger a
	/// second sync.
	/// </summary>
	bool started;

	private void Start() {
		Singleton<GameHandler>.Instance.CavemanConfig.SyncFromServer ();
		started = true;
	}

	private void OnApplicationPause(bool pause) {
		if (!pause && started) {
			Singleton<GameHandler>.Instance.CavemanConfig.SyncFromServer ();
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
