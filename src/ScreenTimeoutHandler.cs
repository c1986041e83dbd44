/*
 * Keeps the screen from sleeping for 180 seconds after startup, a level load, resuming from pause
 * or any touch, then hands sleep back to the system setting. Each trigger stops the running
 * countdown and starts a fresh one, so the window restarts from zero.
 */
using UnityEngine;

using System.Collections;
using TouchScript;

public class ScreenTimeoutHandler : MonoBehaviour {

	public const int screenTimeoutDuration = 180; // 3 minutes = 3 * 60 = 180s

	private bool timerRunning;
	private IEnumerator timerRoutine;

	void Start () {
		StopTimer();
		StartCoroutine(timerRoutine = StartTimer());
	}

	void OnLevelWasLoaded (int level) {
		StopTimer();
		StartCoroutine(timerRoutine = StartTimer());
	}

	void OnApplicationPause (bool pause) {
		StopTimer();
		if (!pause) {
			StartCoroutine(timerRoutine = StartTimer());
		}
	}
	
	void OnEnable () {
		TouchManager.Instance.TouchesBegan += HandleTouchesBegan;
	}

	void HandleTouchesBegan (object sender, TouchEventArgs e) {
		StopTimer();
		StartCoroutine(timerRoutine = StartTimer());
	}

	IEnumerator StartTimer () {
		timerRunning = true;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Real time is used so the countdown keeps running while Time.timeScale is zero.
		float stopTime = Time.realtimeSinceStartup + screenTimeoutDuration; // 3 minutes

		while (Time.realtimeSinceStartup < stopTime) {
			yield return 0;
		}

		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		timerRunning = false;
	}

	void StopTimer () {
		if (timerRunning) {
			StopCoroutine(timerRoutine);
			timerRunning = false;
		}
	}
}
