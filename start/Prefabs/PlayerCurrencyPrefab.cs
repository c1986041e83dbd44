using UnityEngine;

/// <summary>
/// PlayerCurrency (PlayerCurrencyHandler's playerCurrencyPrefab): the level's pebbles. In a
/// networked game the server's count goes to the clients and their pickups and spending to the
/// server, through its view (its id comes from NetworkPlayerCurrencyHandler).
/// </summary>
public static class PlayerCurrencyPrefab
{
	public static GameObject Build()
	{
		PlayerCurrency currency = global::Build.Object<PlayerCurrency>("PlayerCurrency");
		currency.gameObject.AddComponent<NetworkView>();
		currency.gameObject.AddComponent<NetworkPlayerCurrency>().playerCurrency = currency;
		return currency.gameObject;
	}
}
