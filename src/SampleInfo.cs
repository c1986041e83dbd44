using UnityEngine;

//The SampleInfo script shows information about iTween and provides a button to load the documentation website.
public class SampleInfo : MonoBehaviour {
	/// <summary>
	/// OnGUI can run several times per frame, so the button check and OpenURL live here rather than
	/// in Update.
	/// </summary>
	void OnGUI() {
		GUILayout.Label("iTween can spin, shake, punch, move, handle audio, fade color and transparency \nand much more with each task needing only one line of code.");
		// Horizontal groups must be closed by a matching EndHorizontal, or GUILayout reports a
		// mismatch.
		GUILayout.BeginHorizontal();
		GUILayout.Label("iTween works with C#, JavaScript and Boo. For full documentation and examples visit:");
		if(GUILayout.Button("http://itween.pixelplacement.com")){ 
			Application.OpenURL("http://itween.pixelplacement.com");
		}
		GUILayout.EndHorizontal();
	}
}
