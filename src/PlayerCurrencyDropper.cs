using UnityEngine;

/// <summary>
/// Takes pebbles off the player when the hero is knocked out and scatters them on the ground
/// around the hero as pebble loot, which the hero can pick back up before it expires.
/// </summary>
public class PlayerCurrencyDropper : MonoBehaviour
{
	public const string EventHeroDroppedPebble = "EventHeroDroppedPebble";

	public PlayerCurrency playerCurrency;
	public MapLootDropper mapLootDropper;
	public Loot pebbleLootData;

	/// <summary>
	/// Share of the pebbles held, in percent, that DropPebbles() drops (rounded down).
	/// </summary>
	public float defaultPercentDropped = 10f;

	void Start()
	{
		FindLevelObjects();
	}

	public void DropPebbles()
	{
		FindLevelObjects();

		if (playerCurrency == null)
		{
			return;
		}

		DropPebbles(Mathf.FloorToInt(playerCurrency.Pebbles * defaultPercentDropped * 0.01f));
	}

	/// <summary>
	/// Drops that many pebbles, or all the player holds if fewer.
	/// </summary>
	public void DropPebbles(int amount)
	{
		FindLevelObjects();

		if (playerCurrency == null)
		{
			return;
		}

		amount = Mathf.Min(amount, playerCurrency.Pebbles);
		if (amount <= 0)
		{
			return;
		}

		playerCurrency.DeductCurrency(CurrencyType.Pebbles, amount);

		if (mapLootDropper != null)
		{
			mapLootDropper.AddLoot(LootType.Pebble, transform.position, amount, pebbleLootData, LootDropper.pauseLootExpiration, true);
		}

		Messenger<int>.Broadcast(EventHeroDroppedPebble, amount, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// Takes what was not set in the inspector from the level's GameController.
	/// </summary>
	private void FindLevelObjects()
	{
		if (playerCurrency != null && mapLootDropper != null && pebbleLootData != null)
		{
			return;
		}

		GameController gameController = FindObjectOfType(typeof(GameController)) as GameController;
		if (gameController == null)
		{
			return;
		}

		if (playerCurrency == null)
		{
			playerCurrency = gameController.PlayerCurrency;
		}

		if (mapLootDropper == null)
		{
			mapLootDropper = gameController.MapLootDropper;
		}

		if (pebbleLootData == null && gameController.CurrentConfigData != null)
		{
			pebbleLootData = gameController.CurrentConfigData.GetLoot("pebble");
		}
	}
}
