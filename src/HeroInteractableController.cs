/*
 * Tracks whether an allowed hero is inside this object's radar range and turns clicks into
 * OnClickAndHeroInRange, either at once when the hero is in range or later when the hero arrives.
 * Radar enter, stay and exit events are filtered by HeroID against AllowedHeroIDs, which Awake
 * seeds with 0, and by the Interactable flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroInteractableController : MonoBehaviour
{
	public System.Action<GameObject> OnHeroEnterRange;
	public System.Action OnClickAndHeroInRange;
	public System.Action<GameObject> OnHeroExitRange;
	public System.Action<GameObject> OnHeroStayInRange;

	public Radar radar;
	public string heroTag = "Hero";

	public tk2dUIItem button;

	public List<int> AllowedHeroIDs = new List<int>(); 

	bool heroInRange,
		hasClickQueue,
		interactable = true;

	public bool Interactable
	{
		get
		{
			return interactable;
		}

		set
		{
			// Turning it off disables the button and drops any queued click; turning it back on
			// rescans the radar so a hero already inside is reported again.
			if(interactable != value)
			{
				interactable = value;
				button.enabled = interactable;

				if(!interactable)
				{
					hasClickQueue = false;
				}
				else if(interactable)
				{
					radar.SearchForEnemies();
				}
			}
		}
	}

	public bool IsHeroInRange
	{
		get
		{
			return heroInRange;
		}
	}

	void Awake()
	{
		radar.OnObjectEnter += OnHeroEnter;
		radar.OnObjectStay += OnHeroStay;
		radar.OnObjectExit += OnHeroExit;
		radar.detectTags = new string[]{ heroTag };
		button.OnClick += OnClick;
		AllowedHeroIDs.Add(0);
	}

	void Start()
	{
	}

	public void RecheckForNearbyHero()
	{
		radar.SearchForEnemies();
	}

	void OnHeroEnter(GameObject hero)
	{
		if(!AllowedHeroIDs.Contains(hero.GetComponent<HeroStateController>().HeroID))
		{
			return;
		}

		if(!interactable)
		{
			return;
		}


		// Ignores repeated enter events, so OnHeroEnterRange fires once for each entry.
		if(heroInRange)
		{
			return;
		}

		heroInRange = true;

		if(OnHeroEnterRange != null)
		{
			OnHeroEnterRange(hero);
		}

		// A click made before the hero arrived is delivered here, once, after the enter event.
		if(hasClickQueue)
		{
			hasClickQueue = false;
			if(OnClickAndHeroInRange != null)
			{
				OnClickAndHeroInRange();
			}
		}
	}

	void OnHeroStay(GameObject hero)
	{
		if(!AllowedHeroIDs.Contains(hero.GetComponent<HeroStateController>().HeroID))
		{
			return;
		}

		if(!interactable)
		{
			return;
		}

		if(OnHeroStayInRange != null)
		{
			OnHeroStayInRange(hero);
		}
	}

	void OnHeroExit(GameObject hero)
	{
		if(!AllowedHeroIDs.Contains(hero.GetComponent<HeroStateController>().HeroID))
		{
			return;
		}

		// Cleared before the interactable check, so a hero that leaves while interaction is off is
		// not still counted as in range.
		heroInRange = false;

		if(!interactable)
		{
			return;
		}

		hasClickQueue = false;

		if(OnHeroExitRange != null)
		{
			OnHeroExitRange(hero);
		}
	}

	void OnClick()
	{
		if(!interactable)
		{
			return;
		}

		// A click out of range is queued rather than lost, and it is cleared again by an exit or
		// by turning interaction off.
		if(!heroInRange)
		{
			hasClickQueue = true;
		}
		else
		{
			hasClickQueue = false;
			if(OnClickAndHeroInRange != null)
			{
				OnClickAndHeroInRange();
			}
		}
	}
}
