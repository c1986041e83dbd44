using Soomla.Store;
using UnityEngine;

/// <summary>
/// The Store area: the store stand-in begins afresh at each launch, and the level scene's cheats
/// button with its HUD (debug builds only).
/// </summary>
public static class StoreRegistry
{
	public static void Register()
	{
		// A launch starts as a new process does: no store events subscribed, the market answering
		// unpaid. (The balances are in PlayerPrefs and stay.)
		typeof(StoreEvents).TypeInitializer.Invoke(null, null);
		MarketStandIn.AnswerPaid = false;
		Engine.RegisterPrefab("CheatsHud", CheatsHudPrefab.Build);
	}

	/// <summary>
	/// Called by the level scene's builder once GameController's object is built: the button that
	/// opens and closes the cheats HUD, in debug builds.
	/// </summary>
	public static void AddToGameScene(GameObject gameController)
	{
		if (!Debug.isDebugBuild)
		{
			return;
		}
		tk2dUIItem button = Build.Button("CheatsButton", null, new Vector3(460, 250, 0));
		button.gameObject.AddComponent<tk2dTextMesh>().text = "Cheats";
		button.gameObject.AddComponent<Cheats>().cheatsHudPrefab = Build.Asset<GameObject>("CheatsHud");
	}
}
