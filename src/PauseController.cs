using UnityEngine;

// Pauses and resumes the game for its object through the GameHandler's PauseHandler, in the way
// set on it.
public class PauseController : MonoBehaviour
{
	public bool grayOut = true;
	public bool muteBgm;
	public bool freezeTime = true;

	public void Pause()
	{
		Singleton<GameHandler>.Instance.PauseHandler.Pause(gameObject, grayOut, muteBgm, freezeTime);
	}

	public void Resume()
	{
		Singleton<GameHandler>.Instance.PauseHandler.Resume(gameObject);
	}
}
