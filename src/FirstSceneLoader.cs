/*
 * Shows the loading screen with no title and no appear animation, and loads stage 1 through the
 * level manager. It then picks the first scene from the saved tutorial progress and loads it
 * asynchronously. Before activating the scene it asks for the landing screen with a one-second
 * delay.
 */
using UnityEngine;
using System.Collections;

public class FirstSceneLoader : MonoBehaviour 
{
	private IEnumerator Start()
	{
		Singleton<GameHandler>.Instance.SplashScreenHandler.ShowLoadingScene(false,false);
		
		string sceneToLoad = string.Empty;
		
		Singleton<GameHandler>.Instance.LevelManager.LoadStageAndMap(1);
		// Only a saved value of exactly 1 leads to the level map. A missing key or any other
		// value, such as 0 or 2, sends the player to the tutorial.
		if(PlayerPrefs.HasKey("tutorialLevelComplete"))
		{
			int currentLevel = PlayerPrefs.GetInt("tutorialLevelComplete");
			if(currentLevel != 1)
			{
				sceneToLoad = "TutorialScene";
			}
			else
			{
				sceneToLoad = "LevelMap";
			}
		}
		else
		{
			sceneToLoad = "TutorialScene";
		}
		
		AsyncOperation asyncLoad = Application.LoadLevelAsync(sceneToLoad);
		
		asyncLoad.allowSceneActivation = false;
		
		yield return asyncLoad.isDone;
		
		Singleton<GameHandler>.Instance.SplashScreenHandler.ShowLandingScene(1.0f);
		asyncLoad.allowSceneActivation = true;
	}
}
