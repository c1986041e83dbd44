using System;
using UnityEngine;

/// <summary>
/// The controls over a built cave. Holding upgrade or sell until the circle fills confirms it; an
/// upgrade the player can't pay for is refused through OnInsufficientFunds. Tapping rally starts
/// placing the rally point. The cave fills in the level data and currency and does the work in
/// its handlers of these events.
/// </summary>
public class CaveControlsUIController : MonoBehaviour
{
	public CaveControlsButtonController upgradeButton;
	public CaveControlsButtonController sellButton;
	public CaveControlsButtonController rallyButton;

	[HideInInspector]
	public int caveSlotId;

	[HideInInspector]
	public StoreManager storeManager;

	public Action OnSetRally;
	public Action OnSell;
	public Action OnClose;
	public Action OnUpgradeStart;
	public Action OnUpgradeStop;
	public Action OnUpgradeComplete;
	public Action OnInsufficientFunds;

	private CaveLevel currentLevelData;
	private CaveLevel nextLevelData;
	private int currentPebbles;
	private int currentFlowers;
	private bool isOpen;

	public bool IsOpen
	{
		get { return isOpen; }
	}

	/// <summary>
	/// The cave's level now; the sell button shows its refund.
	/// </summary>
	public CaveLevel CurrentLevelData
	{
		get { return currentLevelData; }
		set
		{
			currentLevelData = value;
			sellButton.SetPrice(currentLevelData.SellAmount, currentLevelData.SellType, true);
		}
	}

	/// <summary>
	/// The level an upgrade leads to; the upgrade button shows its cost.
	/// </summary>
	public CaveLevel NextLevelData
	{
		get { return nextLevelData; }
		set
		{
			nextLevelData = value;
			UpdateUpgradePrice();
		}
	}

	public int CurrentPebbles
	{
		get { return currentPebbles; }
		set
		{
			currentPebbles = value;
			UpdateUpgradePrice();
		}
	}

	public int CurrentFlowers
	{
		get { return currentFlowers; }
		set
		{
			currentFlowers = value;
			UpdateUpgradePrice();
		}
	}

	public bool SellAvailable
	{
		get { return sellButton.Available; }
		set { sellButton.Available = value; }
	}

	public bool RallyAvailable
	{
		get { return rallyButton.Available; }
		set { rallyButton.Available = value; }
	}

	public bool EnableUpgradeButton
	{
		get { return upgradeButton.Available; }
		set { upgradeButton.Available = value; }
	}

	void Awake()
	{
		upgradeButton.progressController.OnProgressStart += OnUpgradeProgressStart;
		upgradeButton.progressController.OnProgressStop += OnUpgradeProgressStop;
		upgradeButton.progressController.OnProgressCompleted += OnUpgradeProgressCompleted;
		sellButton.progressController.OnProgressCompleted += OnSellProgressCompleted;
		rallyButton.button.OnClick += OnRallyClicked;
	}

	public void Open()
	{
		isOpen = true;
		Messenger<CaveControlsUIController>.Broadcast("EventCaveControlsOpened", this, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// The owner hides the controls in its OnClose handler.
	/// </summary>
	public void Close()
	{
		if (!isOpen)
		{
			return;
		}

		isOpen = false;
		Messenger<CaveControlsUIController>.Broadcast("EventCaveControlsClosed", this, MessengerMode.DONT_REQUIRE_LISTENER);

		if (OnClose != null)
		{
			OnClose();
		}
	}

	public void ShowUpgradeButton(bool show)
	{
		upgradeButton.gameObject.SetActive(show);
	}

	public void ShowRallyButton(bool show)
	{
		rallyButton.gameObject.SetActive(show);
	}

	private bool CanAfford(CaveLevel levelData)
	{
		int balance = levelData.CostType == CurrencyType.Flowers ? currentFlowers : currentPebbles;
		return balance >= levelData.CostAmount;
	}

	private void UpdateUpgradePrice()
	{
		if (nextLevelData == null)
		{
			return;
		}

		upgradeButton.SetPrice(nextLevelData.CostAmount, nextLevelData.CostType, CanAfford(nextLevelData));
	}

	private void OnUpgradeProgressStart()
	{
		if (OnUpgradeStart != null)
		{
			OnUpgradeStart();
		}
	}

	private void OnUpgradeProgressStop()
	{
		if (OnUpgradeStop != null)
		{
			OnUpgradeStop();
		}
	}

	/// <summary>
	/// The next level's preview goes away either way; only a payable upgrade completes.
	/// </summary>
	private void OnUpgradeProgressCompleted()
	{
		OnUpgradeProgressStop();

		if (!CanAfford(nextLevelData))
		{
			if (OnInsufficientFunds != null)
			{
				OnInsufficientFunds();
			}
			return;
		}

		if (OnUpgradeComplete != null)
		{
			OnUpgradeComplete();
		}
	}

	private void OnSellProgressCompleted()
	{
		if (OnSell != null)
		{
			OnSell();
		}
	}

	private void OnRallyClicked()
	{
		if (OnSetRally != null)
		{
			OnSetRally();
		}
	}
}
