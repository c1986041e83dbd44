using System.Collections;
using UnityEngine;

public static class CoroutineUtilities
{
	// Waits in real time, so it also ends while the time scale is 0.
	public static IEnumerator WaitForRealTime(float delay)
	{
		float end = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
	}
}
