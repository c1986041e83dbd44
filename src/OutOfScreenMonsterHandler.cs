/*
 * Creates an off-screen arrow for a monster when its invisibility is broadcast, and destroys that
 * arrow when the monster's visibility is broadcast. Arrows are keyed by monster in a lazily
 * created dictionary, so each monster has at most one. A new arrow is made only if the altar or
 * cave sprite is not visible, the monster is alive and at least 0.7 along its waypoints, and the
 * monster's clamped screen-edge position is on the same side as the altar's. Quit, restart and
 * continue events stop new arrows for the rest of this component's lifetime, because nothing sets
 * canAddArrow back to true.
 */
using UnityEngine;
using System.Collections.Generic;

public class OutOfScreenMonsterHandler : MonoBehaviour
{
	public GameObject arrowPrefab;
	public Camera worldCamera;
	public Camera uiCamera;

	private float yPadding = 50.0f;
	private float xPadding = 50.0f;
	/// <summary>
	/// Compared with the monster's WayPointCompletionPercentage; monsters below 0.7 get no arrow.
	/// </summary>
	private float waypointsCompletion = 0.7f;

	private Dictionary<GameObject, GameObject> arrows;
	private GameObject altarSprite;

	private bool canAddArrow = true;
	
	#region Properties
	GameObject AltarSprite
	{
		get
		{
			if (altarSprite == null)
			{
				GameObject altarObject = GameObject.FindGameObjectWithTag("GoFoodAltar");
				if (altarObject != null)
				{
					altarSprite = altarObject.transform.Find("AltarSprite").gameObject;
				}
			}
			// If no tagged altar is found, this falls back to the cave sprite, which requires an
			// object tagged GoFoodCave with a CaveSprite child.
			if (altarSprite == null)
			{
				// search for disabled version of the altar (probably it's a cave level)
				GameObject interactibleCave = GameObject.FindGameObjectWithTag("GoFoodCave");
				altarSprite = interactibleCave.transform.Find("CaveSprite").gameObject;
			}
			return altarSprite;
		}
	}

	Dictionary<GameObject,GameObject> Arrows
	{
		get
		{
			if (arrows == null)
			{
				arrows = new Dictionary<GameObject,GameObject>();
			}
			return arrows;
		}
	}
	#endregion
	
	void Start ()
	{
	
	}
	
	void Update ()
	{

	}

	void OnEnable()
	{
		Messenger<GameObject>.AddListener("EventOnBecameInvisible", OnMonsterBecameInvisible);
		Messenger<GameObject>.AddListener("EventOnBecameVisible", OnMonsterBecameVisible);
		Messenger.AddListener("EventQuitLevel", DisableArrow);
		Messenger.AddListener("EventRestartLevel", DisableArrow);
		Messenger.AddListener("EventContinue", DisableArrow);
	}

	void OnDisable()
	{
		Messenger<GameObject>.RemoveListener("EventOnBecameInvisible", OnMonsterBecameInvisible);
		Messenger<GameObject>.RemoveListener("EventOnBecameVisible", OnMonsterBecameVisible);
		Messenger.RemoveListener("EventQuitLevel", DisableArrow);
		Messenger.RemoveListener("EventRestartLevel", DisableArrow);
		Messenger.RemoveListener("EventContinue", DisableArrow);
	}

	void OnMonsterBecameVisible(GameObject monster)
	{
		if (!MonsterTags.IsAMonster(monster))
			return;

		if (Arrows.ContainsKey(monster))
		{
			GameObject go = Arrows[monster];
			// Removing the entry lets a later invisibility event create a fresh arrow.
			Arrows.Remove(monster);
			GameObject.Destroy(go);
		}
	}

	void OnDestroy()
	{
	}

	void OnMonsterBecameInvisible(GameObject monster)
	{
		if (!MonsterTags.IsAMonster(monster) || canAddArrow == false )
			return;

		if (Arrows.ContainsKey(monster))
			return;

		if (AltarSprite.GetComponent<Renderer>().isVisible)
		{
			return;
		}

		var healthComp = monster.GetComponent<Health>();
		if ( healthComp.IsDead() )
		{
 			return;
		}

		var waypoints = monster.GetComponent<WayPoints>();
		if (waypoints.WayPointCompletionPercentage < waypointsCompletion)
		{
			return;
		}

		// Out of Screen Arrow
		Vector3 screenBotLeft = uiCamera.ScreenToWorldPoint(Vector3.zero);
		Vector3 screenTopRight = uiCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));	
		screenBotLeft.x += xPadding;
		screenBotLeft.y += yPadding;
		screenTopRight.x -= xPadding;
		screenTopRight.y -= yPadding;
		
		Vector3 monsterPos = ConvertToUIPosition(monster.transform.position);
		monsterPos.z = -5.0f;
		Vector3 clampedMonsterPos = new Vector3(Mathf.Clamp(monsterPos.x, screenBotLeft.x, screenTopRight.x), Mathf.Clamp(monsterPos.y, screenBotLeft.y, screenTopRight.y));
		Vector3 altarSpritePos = ConvertToUIPosition(AltarSprite.transform.position);
		Vector3 clampedAltarSpritePos = new Vector3(Mathf.Clamp(altarSpritePos.x, screenBotLeft.x, screenTopRight.x), Mathf.Clamp(altarSpritePos.y, screenBotLeft.y, screenTopRight.y));

		// An arrow is made only when the monster's clamped point sits on the same edge the altar
		// lies toward. For example, a monster clamped to the left edge and an altar left of the
		// padded rectangle both give West.
		if (!IsOnTheSameScreenSide(clampedMonsterPos, clampedAltarSpritePos, screenBotLeft, screenTopRight))
		{
			return;
		}

		GameObject arrow = GameObject.Instantiate(arrowPrefab);
		OutOfScreenArrowController arrowController = arrow.GetComponent<OutOfScreenArrowController>();
		arrowController.objectToFollow = monster;
		arrow.transform.position = clampedMonsterPos;
		arrowController.minPosX = screenBotLeft.x;
		arrowController.maxPosX = screenTopRight.x;
		arrowController.minPosY = screenBotLeft.y;
		arrowController.maxPosY = screenTopRight.y;
		// The arrow recomputes the monster's UI position each frame through this delegate.
		arrowController.GetNewPosition = GetNewPosition;
		Arrows.Add (monster, arrow);
	}

	Vector3 GetNewPosition(GameObject monster) {
		return ConvertToUIPosition(monster.transform.position);
	}

	Vector3 ConvertToUIPosition(Vector3 monsterPos)
	{
		// Missing cameras yield the origin instead of throwing.
		if (worldCamera == null || uiCamera == null)
		{
			return Vector3.zero;
		}
		Vector3 screenPos = worldCamera.WorldToScreenPoint(monsterPos);
		Vector3 uiPos = uiCamera.ScreenToWorldPoint(screenPos);
		return uiPos;
	}
	/// <summary>
	/// Classifies each point by the edge it touches. pos1 needs exact equality with a clamped
	/// bound, so an interior point falls through to North, while pos2 uses inclusive comparisons.
	/// Checks run West, East, then South, so a corner counts as West or East.
	/// </summary>
	bool IsOnTheSameScreenSide(Vector3 pos1, Vector3 pos2, Vector2 screenBotLeft, Vector3 screenTopRight)
	{
		Direction pos1Direction;
		if (pos1.x == screenBotLeft.x)
		{
			pos1Direction = Direction.West;
		}
		else if (pos1.x == screenTopRight.x)
		{
			pos1Direction = Direction.East;
		}
		else if (pos1.y == screenBotLeft.y)
		{
			pos1Direction = Direction.South;
		}
		else
		{
			pos1Direction = Direction.North;
		}

		Direction pos2Direction;
		if (pos2.x <= screenBotLeft.x)
		{
			pos2Direction = Direction.West;
		}
		else if (pos2.x >= screenTopRight.x)
		{
			pos2Direction = Direction.East;
		}
		else if (pos2.y <= screenBotLeft.y)
		{
			pos2Direction = Direction.South;
		}
		else
		{
			pos2Direction = Direction.North;
		}

		return pos1Direction == pos2Direction;
	}

	void DisableArrow()
	{
		canAddArrow = false;
	}
}
