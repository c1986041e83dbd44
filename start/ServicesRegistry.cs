using UnityEngine;

/// <summary>
/// The Services area's scenes and prefabs.
/// </summary>
public static class ServicesRegistry
{
	public static void Register()
	{
	}
}
