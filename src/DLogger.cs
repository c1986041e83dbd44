using UnityEngine;

// Debug-build logging: prints only when Debug.isDebugBuild. Safe to call from the save thread.
public static class DLogger
{
	private static readonly object gate = new object();

	public static bool isDebugBuild
	{
		get { return Debug.isDebugBuild; }
	}

	public static void Log(object message)
	{
		if (isDebugBuild)
		{
			lock (gate)
			{
				Debug.Log(message);
			}
		}
	}

	public static void LogError(object message)
	{
		if (isDebugBuild)
		{
			lock (gate)
			{
				Debug.LogError(message);
			}
		}
	}
}
