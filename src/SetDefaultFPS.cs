using UnityEngine;
 using System;
 using System.Runtime.CompilerServices;
 using System.Security.Permissions;
 
public class SetDefaultFPS : MonoBehaviour {
	
	public int FPS = 60;

	// Use this for initialization
	void Start () {
		// Also reseeds Random from the seconds into the day, so runs started at different times
		// differ.
		Application.targetFrameRate = FPS;
		
		int cur = (int)System.DateTime.Now.TimeOfDay.TotalSeconds;
        UnityEngine.Random.seed = cur; 
	}
	
	// Update is called once per frame
	void Update () {
	}
}
