/*
 * Walks the player through collecting dropped flowers. Play finds a landed flower, spotlights it
 * and adds a movement restriction at it. When the spotlight's radius animation ends, the textbox
 * rises and the hero is unfrozen. Once Stop sets seeIfHeroIsNearFlower, Update sends the hero to
 * the flower once and, within 30 units, makes every flower collectable and starts a coroutine that
 * tops the flower currency up to the configured amount. When every flower has reached the HUD, the
 * currency is trimmed to that amount, the shop is enabled and the step advances.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class TutorialPickUpFlower : TutorialStepBase 
{
	public TutorialTextboxController textBoxController;
	
    /// <summary>
    /// Filled by MakeFlowersCollectable; its count is how many HUD arrivals the coroutine waits
    /// for.
    /// </summary>
    private List<FlowersController> flowers = new List<FlowersController>();
	private GameObject hero;
	private GameObject aFlower;
	private bool seeIfHeroIsNearFlower;
	private PlayerCurrency playerCurrency;
	private int requiredFlowerAmount;
	private int flowersToCollect;
	/// <summary>
	/// Incremented by OnFlowerReachedHUD; the coroutine moves on when it equals flowersToCollect.
	/// </summary>
	private int flowersCollected;

    public const string EventMoreFlowersAdded = "EventMoreFlowersAdded";
	private bool addingFlowers;
	/// <summary>
	/// Makes sure the hero is redirected to the flower at most once, whether by its first move in
	/// Update or by a spotlight click.
	/// </summary>
	private bool madeDetour;

	void Start()
	{		
		textBoxController.OnAnimationUpComplete = HandleAnimationUpComplete;
		textBoxController.OnAnimationDownComplete = HandleAnimationDownComplete;
		textBoxController.ChangeText("Flowers!");
		
		Play();
	}

	private void OnEnable()
	{
		spotlightController.OnSpotlightClicked += OnSpotlightClicked;
	}
	
	private void OnDisable()
	{
		spotlightController.OnSpotlightClicked -= OnSpotlightClicked;
		
		flowers.Clear();
	}

	void Update()
	{
		if (seeIfHeroIsNearFlower == true)
		{
			// The first time the hero starts moving, its target is replaced by the flower's
			// position.
			if (madeDetour == false && hero.GetComponent<HeroStateController>().CurrentState == HeroStateController.HeroState.Move)
			{
				madeDetour = true;
				hero.GetComponent<HeroStateController>().movementController.TargetLocation = aFlower.transform.position;
			}

			float distance = Vector2.Distance(hero.transform.position, aFlower.transform.position);
			// Clearing the flag first keeps MakeFlowersCollectable from running again on later
			// frames.
			if( distance <= 30f )
			{
				seeIfHeroIsNearFlower = false;
				
				MakeFlowersCollectable();
			}
		}
	}

	private void LookForFlower()
	{
		FlowersController[] flowers = FindObjectsOfType(typeof(FlowersController)) as FlowersController[];
		// Takes the first flower whose launch has finished.
		aFlower = flowers.ToList().Find(item => item.launchComplete == true).gameObject;
	}
	
	private void PutFlowerOnSpotlight()
	{
		SendGameElementsToLayer("Default");
		
		Vector3 vUIPosition = TutorialPointConverter.ConvertToUIPosition(aFlower.transform.position);
		
		// Puts the step 120 units right of and 70 above the flower, in UI space.
		vUIPosition.x += 120;
		vUIPosition.y += 70;
		 
		transform.position = vUIPosition;
		
		// Keeps the spotlight's own z while moving it to the flower's x and y.
		Vector3 vAFlowerPosition = new Vector3(aFlower.transform.position.x, aFlower.transform.position.y, spotlightController.FakeSpotlight.transform.position.z);
		
		spotlightController.On = true;
		spotlightController.Move(vAFlowerPosition, 10, false);
		spotlightController.ChangeRadius(20f, 50f, true);
		spotlightController.OnSpotlightAnimatedChangeRadiusEnded = OnSpotlightAnimatedChangeRadiusEnded;
		
		HeroTouchHandler hth = FindObjectOfType(typeof(HeroTouchHandler)) as HeroTouchHandler;
		// Adds a movement restriction at the flower with a value of 100; MoveOnToNextStep removes
		// it.
		hth.AddMovementRestriction(aFlower.transform.position, 100.0f);
	}
	
	private void MakeFlowersCollectable()
	{
		textBoxController.MoveDown();
		
        FlowersController[] flowers = FindObjectsOfType(typeof(FlowersController)) as FlowersController[];
        this.flowers = flowers.ToList();
		
		tutorialObjectsHandler.FreezeHero(true);
		
		GameController game = FindObjectOfType(typeof(GameController)) as GameController;
		CavemanConfigXML config = game.CurrentConfigData;
		requiredFlowerAmount = config.FlowerTutorialConfig.FlowerAmount;
		playerCurrency = FindObjectOfType(typeof(PlayerCurrency)) as PlayerCurrency;
		
		flowersToCollect = this.flowers.Count;
		
		foreach( FlowersController flower in this.flowers )
		{
			flower.FlyToHUDOnCollect = true;
			flower.OnReachedHUD = OnFlowerReachedHUD;
			flower.ToggleIsCollectable(true);
		}
		
		MapLootDropper mld = FindObjectOfType(typeof(MapLootDropper)) as MapLootDropper;
		mld.EnableCollectable(LootType.Flower, true);
		
		
		// Half the required amount is added at once with integer division, so 15 gives 7, and the
		// coroutine adds the rest one at a time.
		playerCurrency.AddCurrency(CurrencyType.Flowers, requiredFlowerAmount / 2);
		
		StartCoroutine(coAddRemainingFlowers());
	}

	IEnumerator coAddRemainingFlowers()
	{
		bool amountAchieved = false;
		// The amount is read before 1 is added, so the count ends one past the target. With a
		// target of 10 and 9 held: it reads 9 and adds to reach 10, then on the next pass reads
		// 10, adds to reach 11 and stops. MoveOnToNextStep removes the extra flower.
		while(amountAchieved == false)
		{
			int currentAmount = playerCurrency.GetCurrencyAmountForType(CurrencyType.Flowers);
			playerCurrency.AddCurrency(CurrencyType.Flowers, 1);
			
			if (currentAmount >= requiredFlowerAmount)
			{
				amountAchieved = true;
			}
			
			yield return new WaitForSeconds(0);
		}
		
		// Then waits until every flower counted when collection began has reached the HUD.
		while( flowersToCollect != flowersCollected )
		{
			yield return new WaitForSeconds(0);
		}
		
		yield return null;
		
		MoveOnToNextStep();
	}
	
	void MoveOnToNextStep()
	{
		// Sets the flower count to exactly the required amount: with 11 held and 10 required, 1 is
		// removed; if the count is short, the negative difference adds the shortfall instead.
		int removedAmount = playerCurrency.GetCurrencyAmountForType(CurrencyType.Flowers) - requiredFlowerAmount;
		playerCurrency.AddCurrency(CurrencyType.Flowers, -removedAmount);
		
		tutorialObjectsHandler.FreezeHero(true);
		tutorialObjectsHandler.EnableItemShop(true);
		HeroTouchHandler hth = FindObjectOfType(typeof(HeroTouchHandler)) as HeroTouchHandler;
		hth.RemoveMovementRestriction();
		
		AdvanceProgress();
	}
	
	/// <summary>
	/// Same layer swap as in TutorialOpenTheStore: the info and god-ability buttons move to
	/// layerName, and their sorting and position space change to match.
	/// </summary>
	private void SendGameElementsToLayer(string layerName)
	{
		List<GameObject> gos = new List<GameObject>();
	
		GameObject infoButton = GameObject.FindGameObjectWithTag("InfoButton");
		if (infoButton != null)
		{
			gos.Add(infoButton);
		}
		
		GodAbilityButtonController[] godButtons = FindObjectsOfType(typeof(GodAbilityButtonController)) as GodAbilityButtonController[];
		foreach(GodAbilityButtonController button in godButtons)
		{
			gos.Add(button.gameObject);
		}
		
		foreach(GameObject go in gos)
		{
			if (LayerMask.LayerToName(go.layer).Equals(layerName))
			{
				continue;
			}
			else
			{
				go.ChangeLayerRecursively(layerName);
				
				if (layerName.Equals("UIElements"))
				{
					go.ChangeSortingLayerRecursively("Default");
					go.ChangeSortingOrderRecursively(0);
					
					go.transform.position = TutorialPointConverter.ConvertToUIPosition(go.transform.position);
				}
				else if (layerName.Equals("Default"))
				{
					go.ChangeSortingLayerRecursively("Interactable");
					go.ChangeSortingOrderRecursively(5);
					
					go.transform.position = TutorialPointConverter.ConvertToGameScenePosition(go.transform.position);
				}
			}
		}
	}
	
	public override void Load ()
	{		
		base.Load ();
		
		HeroStateController hsc = FindObjectOfType(typeof(HeroStateController)) as HeroStateController;
		hero = hsc.gameObject;
	}
	
	public override void Play()
	{
		base.Play ();
		
		LookForFlower();
		PutFlowerOnSpotlight();
	}
	
	public override void Stop ()
	{
		base.Stop ();
		
		// Stop turns on the proximity check in Update instead of ending the step; the step ends in
		// MoveOnToNextStep.
		seeIfHeroIsNearFlower = true;
	}
	
	void HandleAnimationUpComplete()
	{
	}
	
	void HandleAnimationDownComplete()
	{
	}
	
	void OnSpotlightAnimatedChangeRadiusEnded (TutorialSpotlightController spotlight)
	{
		// Clears the callback so later radius animations do not run this again.
		spotlightController.OnSpotlightAnimatedChangeRadiusEnded = null;
		textBoxController.MoveUp();
		
		inputDispatcher.enabled = true;

		tutorialObjectsHandler.FreezeHero(false);
	}
	
	void OnSpotlightClicked()
	{
		if (madeDetour == true)
		{
			return;
		}
		
		madeDetour = true;
		hero.GetComponent<HeroStateController>().movementController.TargetLocation = aFlower.transform.position;
	}
	
	private void OnFlowerReachedHUD (GameObject flower)
	{
		tutorialObjectsHandler.ShowFlowerHUD(true);
		
		if(addingFlowers == false)
		{
			addingFlowers = true;
		}
		
		// Detaches the callback so this flower is not counted twice, then lets its destroy handler
		// remove it.
		flower.GetComponent<LootsController>().OnReachedHUD = null;
		
		if (flower.GetComponent<LootsController>().OnDestroyLoot != null)
		{
			flower.GetComponent<LootsController>().OnDestroyLoot(flower, LootType.Flower);
		}
		
		flowersCollected++;
	}
}
