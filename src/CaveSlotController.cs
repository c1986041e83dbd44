/*
 * Drives one buildable cave slot. When a hero is in range of the slot's HeroInteractableController
 * and the player clicks, it toggles a build UI created from a prefab. It fills that UI with the
 * flower and pebble balances and the cave data, and passes the chosen cave key on through
 * OnBuildCave. Each range, open and close step is reported through the Action fields and through
 * Messenger broadcasts, so other components, such as a network controller, can react. The occupied
 * and occupantLocalHero flags decide which hero may use the slot. Selecting a god or item ability
 * while the UI is open closes the UI and turns interaction off until the ability is cast or
 * cancelled.
 */
using System;
using UnityEngine;

public class CaveSlotController : MonoBehaviour
{
	/// <summary>
	/// Build callback signature: the slot itself and the key of the cave chosen in the build UI.
	/// </summary>
	public delegate void BuildCaveSlotDelegate(CaveSlotController caveSlot, string buildCaveKey);

	/// <summary>
	/// Called on every open to supply the cave levels shown in the build UI.
	/// </summary>
	public delegate CaveLevel[] CaveDataDelegate();

	/// <summary>
	/// True from OpenBuildCaveUI until CloseBuildCaveUI; each of those methods returns early if the
	/// flag already has the value it would set.
	/// </summary>
	public bool isBuildUiOpen;

	/// <summary>
	/// Instantiated from buildCaveUIPrefab on the first open, then reused on later opens by
	/// reactivating its GameObject.
	/// </summary>
	private BuildCaveUIController buildCaveUIController;

	/// <summary>
	/// OnDisable and OpenBuildCaveUI read this without a null check, so the PlayerCurrency property
	/// has to be assigned before either runs.
	/// </summary>
	private PlayerCurrency playerCurrency;

	public GameObject buildCaveUIPrefab;

	public int caveSlotId;

	public Action<CaveSlotController> OnOpenCaveSlotUI;

	public Action<CaveSlotController> OnCloseCaveSlotUI;

	public Action<CaveSlotController> OnCaveSlotUIOpened;

	public Action<CaveSlotController> OnCaveSlotUIClosed;

	public Action<CaveSlotController, Vector3> OnHeroEnterCaveSlotRange;

	public Action<CaveSlotController, Vector3> OnHeroExitCaveSlotRange;

	public CaveSlotController.BuildCaveSlotDelegate OnBuildCave;

	public CaveSlotController.CaveDataDelegate CaveData;

	public tk2dSprite sprite;

	public HeroInteractableController heroInteractableController;

	public CaveUISoundController soundController;

	/// <summary>
	/// While true, a hero entering range is ignored. When the occupant is also not local, clicks
	/// and range exits are ignored too.
	/// </summary>
	public bool occupied;

	/// <summary>
	/// The first hero to enter range claims the slot; only an exit by that same hero clears it.
	/// </summary>
	public GameObject occupantHero;

	[SerializeField]
	private bool blink;

	/// <summary>
	/// Clicks only toggle the UI while this is true.
	/// </summary>
	private bool isHeroInRange;

	/// <summary>
	/// God and item ability flags: while either is set, interaction stays off, and both must be
	/// false before the slot turns interaction back on.
	/// </summary>
	private bool godAbilitySelected;

	private bool itemAbilitySelected;

	private bool interactable = true;

	public string normalSpriteName = "buildableSlot";

	public string pressedSpriteName = "buildableSlot_p";

	/// <summary>
	/// Defaults to true, so when nothing sets it, whichever hero occupies the slot counts as local.
	/// </summary>
	public bool occupantLocalHero = true;

	public bool Interactable
	{
		get
		{
			return this.interactable;
		}
		set
		{
			this.interactable = value;
			// Forwards to the interactable controller, which is what actually gates range and
			// click events.
			this.heroInteractableController.Interactable = this.interactable;
		}
	}

	public PlayerCurrency PlayerCurrency
	{
		get
		{
			return this.playerCurrency;
		}
		set
		{
			this.playerCurrency = value;
			if (this.playerCurrency != null)
			{
				// Lets an open build UI follow pebble changes while it is showing.
				this.playerCurrency.OnPebbleChange += new Action<int>(this.OnPebbleChange);
			}
		}
	}

	public bool Blink
	{
		get
		{
			return this.blink;
		}
		set
		{
			this.blink = value;
			if (this.blink)
			{
				this.StartBlink();
			}
			else
			{
				this.StopBlink();
			}
		}
	}

	private void OnEnable()
	{
		this.heroInteractableController.OnHeroEnterRange += new Action<GameObject>(this.OnHeroEnterRange);
		this.heroInteractableController.OnClickAndHeroInRange += new Action(this.OnClickAndHeroInRange);
		this.heroInteractableController.OnHeroExitRange += new Action<GameObject>(this.OnHeroExitRange);
		// Every enable resets the slot to its normal sprite, so a slot disabled while highlighted
		// comes back unhighlighted.
		this.sprite.spriteId = this.sprite.GetSpriteIdByName(this.normalSpriteName);
		Messenger.AddListener("EventTutorialGamePause", new Callback(this.OnTutorialGamePause));
		Messenger<string>.AddListener("EventGodAbilitySelected", new Callback<string>(this.OnGodAbilitySelected));
		Messenger<string>.AddListener("EventGodAbilityCancelled", new Callback<string>(this.OnGodAbilityCancelled));
		Messenger<string, Vector3, GodAbilityUpgrade>.AddListener("EventGodAbilityCast", new Callback<string, Vector3, GodAbilityUpgrade>(this.OnGodAbilityCast));
		Messenger.AddListener("savethecave.event.item.ability.prepared", new Callback(this.OnItemAbilitySelected));
		Messenger.AddListener("savethecave.event.item.ability.cancelled", new Callback(this.OnItemAbilityCancelled));
		// Flower balances come from the store's currency events, while pebbles come from
		// PlayerCurrency.
		Soomla.Store.StoreEvents.OnCurrencyBalanceChanged += new Action<Soomla.Store.VirtualCurrency, int, int>(this.OnCurrencyBalanceChanged);
	}

	private void OnDisable()
	{
		this.heroInteractableController.OnHeroEnterRange -= new Action<GameObject>(this.OnHeroEnterRange);
		this.heroInteractableController.OnClickAndHeroInRange -= new Action(this.OnClickAndHeroInRange);
		this.heroInteractableController.OnHeroExitRange -= new Action<GameObject>(this.OnHeroExitRange);
		this.playerCurrency.OnPebbleChange -= new Action<int>(this.OnPebbleChange);
		Messenger.RemoveListener("EventTutorialGamePause", new Callback(this.OnTutorialGamePause));
		Messenger<string>.RemoveListener("EventGodAbilitySelected", new Callback<string>(this.OnGodAbilitySelected));
		Messenger<string>.RemoveListener("EventGodAbilityCancelled", new Callback<string>(this.OnGodAbilityCancelled));
		Messenger<string, Vector3, GodAbilityUpgrade>.RemoveListener("EventGodAbilityCast", new Callback<string, Vector3, GodAbilityUpgrade>(this.OnGodAbilityCast));
		Messenger.RemoveListener("savethecave.event.item.ability.prepared", new Callback(this.OnItemAbilitySelected));
		Messenger.RemoveListener("savethecave.event.item.ability.cancelled", new Callback(this.OnItemAbilityCancelled));
		Soomla.Store.StoreEvents.OnCurrencyBalanceChanged -= new Action<Soomla.Store.VirtualCurrency, int, int>(this.OnCurrencyBalanceChanged);
	}

	private void StartBlink()
	{
		// Starts immediately and repeats every 0.35 s; since each tick flips alpha, one full
		// on-off cycle takes 0.7 s.
		base.InvokeRepeating("BlinkAction", 0f, 0.35f);
	}

	private void StopBlink()
	{
		base.CancelInvoke("BlinkAction");
		Color color = this.sprite.color;
		// Alpha is forced back to 1 after cancelling, so stopping never leaves the sprite hidden.
		color.a = 1f;
		this.sprite.color = color;
	}

	private void BlinkAction()
	{
		// Alpha at or below 0 becomes 1 and anything above 0 becomes 0; for example, a sprite at
		// alpha 0.5 goes to 0 first.
		float a = (this.sprite.color.a <= 0f) ? 1 : 0;
		Color color = this.sprite.color;
		color.a = a;
		this.sprite.color = color;
	}

	public void OpenBuildCaveUI()
	{
		if (this.isBuildUiOpen)
		{
			return;
		}
		if (this.OnOpenCaveSlotUI != null)
		{
			// Raised before the UI is created or opened, so a listener hears about the open before
			// the build UI shows.
			this.OnOpenCaveSlotUI(this);
		}
		if (this.buildCaveUIController == null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.buildCaveUIPrefab);
			Vector3 position = base.transform.position;
			// Only x and y follow the slot; z keeps the prefab's own value.
			position.z = gameObject.transform.position.z;
			gameObject.transform.position = position;
			this.buildCaveUIController = gameObject.GetComponent<BuildCaveUIController>();
			this.buildCaveUIController.OnClosed += new Action(this.OnBuildUIClosed);
			this.buildCaveUIController.OnOpened += new Action(this.OnBuildUIOpened);
			this.buildCaveUIController.OnBuildCave += new Action<string>(this.OnBuild);
		}
		else
		{
			this.buildCaveUIController.gameObject.SetActive(true);
		}
		// Balances and cave data are refreshed on every open, not only on creation, so a reused UI
		// shows current values.
		this.buildCaveUIController.CurrentFlowers = Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID);
		this.buildCaveUIController.CurrentPebbles = this.playerCurrency.Pebbles;
		this.buildCaveUIController.CaveData = this.CaveData();
		this.isBuildUiOpen = true;
		this.buildCaveUIController.Open();
		this.soundController.PlayPopupSound();
	}

	public void CloseBuildCaveUI()
	{
		if (!this.isBuildUiOpen)
		{
			return;
		}
		if (this.OnCloseCaveSlotUI != null)
		{
			// Listeners are told before the UI closes, matching the order used in OpenBuildCaveUI.
			this.OnCloseCaveSlotUI(this);
		}
		this.buildCaveUIController.Close();
		this.soundController.PlayPopupSound();
		this.isBuildUiOpen = false;
	}

	public void HighlightCaveSlot()
	{
		this.sprite.spriteId = this.sprite.GetSpriteIdByName(this.pressedSpriteName);
	}

	public void UnHighlightCaveSlot()
	{
		this.sprite.spriteId = this.sprite.GetSpriteIdByName(this.normalSpriteName);
	}

	private void OnHeroEnterRange(GameObject hero)
	{
		// The first hero in range claims the slot; later heroes are ignored until it leaves.
		if (this.occupantHero != null)
		{
			return;
		}
		if (this.occupied)
		{
			return;
		}
		this.occupantHero = hero;
		this.isHeroInRange = true;
		if (this.OnHeroEnterCaveSlotRange != null)
		{
			this.OnHeroEnterCaveSlotRange(this, hero.transform.position);
		}
	}

	private void OnClickAndHeroInRange()
	{
		if (!this.isHeroInRange)
		{
			return;
		}
		if (this.occupied && !this.occupantLocalHero)
		{
			return;
		}
		// Each click toggles the UI, so a second click on an open slot closes it.
		if (this.isBuildUiOpen)
		{
			this.CloseBuildCaveUI();
		}
		else
		{
			this.OpenBuildCaveUI();
		}
		// Broadcast after every toggle, opening or closing; DONT_REQUIRE_LISTENER means no
		// listener is needed.
		Messenger<CaveSlotController>.Broadcast("EventCaveSlotInRange", this, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	private void OnHeroExitRange(GameObject hero)
	{
		// Only the hero that claimed the slot can release it.
		if (this.occupantHero != hero)
		{
			return;
		}
		if (this.occupied && !this.occupantLocalHero)
		{
			return;
		}
		this.occupantHero = null;
		this.isHeroInRange = false;
		// CloseBuildCaveUI returns at once if the UI was not open.
		this.CloseBuildCaveUI();
		if (this.OnHeroExitCaveSlotRange != null)
		{
			this.OnHeroExitCaveSlotRange(this, hero.transform.position);
		}
	}

	private void OnBuildUIOpened()
	{
		Messenger<CaveSlotController>.Broadcast("EventBuildHutOpen", this, MessengerMode.DONT_REQUIRE_LISTENER);
		if (this.OnCaveSlotUIOpened != null)
		{
			this.OnCaveSlotUIOpened(this);
		}
	}

	private void OnBuildUIClosed()
	{
		// The UI is hidden rather than destroyed, so OpenBuildCaveUI can reactivate the same
		// instance.
		this.buildCaveUIController.gameObject.SetActive(false);
		Messenger.Broadcast("EventBuildHutClose", MessengerMode.DONT_REQUIRE_LISTENER);
		if (this.OnCaveSlotUIClosed != null)
		{
			this.OnCaveSlotUIClosed(this);
		}
	}

	private void OnBuild(string caveKey)
	{
		if (this.OnBuildCave != null)
		{
			this.OnBuildCave(this, caveKey);
		}
		// This calls the UI's Close directly rather than CloseBuildCaveUI, so isBuildUiOpen and
		// OnCloseCaveSlotUI are left untouched here.
		this.buildCaveUIController.Close();
	}

	private void OnPebbleChange(int pebble)
	{
		// Before the first open there is no UI to update; the next open reads the pebble balance
		// itself.
		if (this.buildCaveUIController != null)
		{
			this.buildCaveUIController.CurrentPebbles = pebble;
		}
	}

	private void OnCurrencyBalanceChanged(Soomla.Store.VirtualCurrency virtualCurrency, int currentBalance, int amountAdded)
	{
		// Only the flower currency matters here; every other currency change is ignored.
		if (virtualCurrency.ItemId.Equals(IAPManager.FLOWER_CURRENCY_ID) && this.buildCaveUIController != null)
		{
			this.buildCaveUIController.CurrentFlowers = currentBalance;
		}
	}

	private void OnTutorialGamePause()
	{
		this.CloseBuildCaveUI();
	}

	private void OnGodAbilitySelected(string godAbilityKey)
	{
		// Acts only when a hero is in range with the UI open. It marks the ability, closes the UI,
		// drops the highlight, reports a range exit at Vector3.zero and turns interaction off.
		if (this.heroInteractableController.IsHeroInRange && this.isBuildUiOpen)
		{
			this.godAbilitySelected = true;
			this.CloseBuildCaveUI();
			this.UnHighlightCaveSlot();
			if (this.OnHeroExitCaveSlotRange != null)
			{
				this.OnHeroExitCaveSlotRange(this, Vector3.zero);
			}
			this.Interactable = false;
		}
		// If an item ability is already pending, the god flag is set as well, so both must clear
		// before the slot turns interaction back on.
		if (this.itemAbilitySelected)
		{
			this.godAbilitySelected = true;
		}
	}

	private void OnGodAbilityCancelled(string godAbilityKey)
	{
		// Only a god ability that actually closed this slot's UI (or joined a pending item
		// ability) is undone here.
		if (this.heroInteractableController.IsHeroInRange && this.godAbilitySelected)
		{
			this.godAbilitySelected = false;
			// Once the god flag is cleared, this passes only when no item ability is still
			// pending.
			if (!this.godAbilitySelected && !this.itemAbilitySelected)
			{
				this.Interactable = true;
				this.HighlightCaveSlot();
				// Calling the click handler directly reopens the build UI, because
				// CloseBuildCaveUI left isBuildUiOpen false.
				this.OnClickAndHeroInRange();
			}
		}
	}

	private void OnGodAbilityCast(string godAbilityKey, Vector3 location, GodAbilityUpgrade abilityData)
	{
		// Casting restores the slot exactly as cancelling does, reopening the UI for the hero
		// still in range.
		if (this.heroInteractableController.IsHeroInRange && this.godAbilitySelected)
		{
			this.godAbilitySelected = false;
			if (!this.godAbilitySelected && !this.itemAbilitySelected)
			{
				this.Interactable = true;
				this.HighlightCaveSlot();
				this.OnClickAndHeroInRange();
			}
		}
	}

	private void OnItemAbilitySelected()
	{
		// Item abilities use the same close-and-disable steps as god abilities, but track them in
		// a separate flag.
		if (this.heroInteractableController.IsHeroInRange && this.isBuildUiOpen)
		{
			this.itemAbilitySelected = true;
			this.CloseBuildCaveUI();
			this.UnHighlightCaveSlot();
			if (this.OnHeroExitCaveSlotRange != null)
			{
				this.OnHeroExitCaveSlotRange(this, Vector3.zero);
			}
			this.Interactable = false;
		}
		// Joining a pending god ability means both flags must clear before interaction returns.
		if (this.godAbilitySelected)
		{
			this.itemAbilitySelected = true;
		}
	}

	private void OnItemAbilityCancelled()
	{
		if (this.heroInteractableController.IsHeroInRange && this.itemAbilitySelected)
		{
			this.itemAbilitySelected = false;
			// Interaction comes back only when no god ability is still pending.
			if (!this.godAbilitySelected && !this.itemAbilitySelected)
			{
				this.Interactable = true;
				this.HighlightCaveSlot();
				this.OnClickAndHeroInRange();
			}
		}
	}
}
