/*
 * Tints a cave's body and roof sprites with a translucent colour while the hero stays within its
 * horizontal span at a greater z than the cave, and restores the original colours otherwise. Range
 * events come from the hero interaction controller, subscribed only while this component is
 * enabled. isTransparent holds the current state, so colours are rewritten only when it changes.
 */
using UnityEngine;

public class CaveTransparency : MonoBehaviour {

	public HeroInteractableController heroInteractableController;
	public tk2dSprite caveBodySprite;
	public tk2dSprite caveRoofSprite;
	public Color transparentColor = new Color(1f,0.9f,0.9f,0.75f);
	public Collider myCollider;

	private Color caveBodyOriginalColor;
	private Color caveRoofOriginalColor;

	float myColliderExtentsX;
	
	Transform myTransform;

	bool isTransparent = false;

	void OnEnable()
	{
		heroInteractableController.OnHeroEnterRange += OnHeroEnter;
		heroInteractableController.OnHeroStayInRange += OnHeroStayInRange;
		heroInteractableController.OnHeroExitRange += OnHeroExit;
	}
	
	void OnDisable()
	{
		heroInteractableController.OnHeroEnterRange -= OnHeroEnter;
		heroInteractableController.OnHeroStayInRange -= OnHeroStayInRange;
		heroInteractableController.OnHeroExitRange -= OnHeroExit;
	}

	void Awake ()
	{
		// Captured before any tint so RemoveTransparency can restore them.
		caveBodyOriginalColor = caveBodySprite.color;
		caveRoofOriginalColor = caveRoofSprite.color;
	}

	void Start () 
	{
		myTransform = transform;
		// Stores the squared half-width, compared with the squared x-distance to avoid a square
		// root. A half-width of 2 gives 4, so a hero 1.5 away (2.25) counts as inside and one 2.5
		// away (6.25) as outside.
		myColliderExtentsX = myCollider.bounds.extents.x * myCollider.bounds.extents.x;
	}

	public void MakeTransparent()
	{
		caveBodySprite.color = transparentColor;
		caveRoofSprite.color = transparentColor;
	}

	public void RemoveTransparency()
	{
		caveBodySprite.color = caveBodyOriginalColor;
		caveRoofSprite.color = caveRoofOriginalColor;
	}
	
	void OnHeroEnter(GameObject hero)
	{

	}

	void OnClickAndHeroInRange()
	{

	}

	void OnHeroStayInRange(GameObject hero)
	{
		if (isTransparent)
		{
			//only allow one transparency on this side of cave
			float distToHero = myTransform.position.x - hero.transform.position.x;

			if (hero.transform.position.z < myTransform.position.z || distToHero * distToHero > myColliderExtentsX)
			{
				RemoveTransparency();
				isTransparent = false;
			}
		}
		else
		{
			//only allow transparency on one side of the cave because there is two layers
			float distToHero = myTransform.position.x - hero.transform.position.x;
			if (hero.transform.position.z > myTransform.position.z && distToHero * distToHero < myColliderExtentsX)
			{
				MakeTransparent();
				isTransparent = true;
			}
		}
	}

	void OnHeroExit(GameObject hero)
	{
		// Leaving range always restores the colours.
		if (isTransparent)
		{
			RemoveTransparency();
			isTransparent = false;
		}
	}
	
}
