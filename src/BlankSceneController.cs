/*
 * Releases resources held by GameHandler, unloads unused assets and forces a garbage collection,
 * then starts an asynchronous load of the scene that GameHandler names as next.
 */
using UnityEngine;
using System.Collections;

public class BlankSceneController : MonoBehaviour 
{
	private IEnumerator Start()
	{
		Singleton<GameHandler>.Instance.UnloadResources();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		AsyncOperation asyncLoad = Application.LoadLevelAsync(Singleton<GameHandler>.Instance.NextScene);
		
		asyncLoad.allowSceneActivation = false;
		
		yield return asyncLoad.isDone;
		
		asyncLoad.allowSceneActivation = true;
	}
}
