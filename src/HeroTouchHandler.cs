using System;
using UnityEngine;

/// <summary>
/// Turns a tap on the map into didTap with the screen point to walk to. A finger that drags
/// (pans the camera) or lands on a UI control is no tap, nor is one that goes down while a god
/// ability or an item is selected (it aims the ability). The point is kept inside WorldRect and,
/// while a movement restriction is set, inside its circle.
/// </summary>
public class HeroTouchHandler : MonoBehaviour
{
	public Action<Vector3> didTap;

	/// <summary>
	/// Set by tutorials and the freeze of the hero; canMove is cleared while the hero is down.
	/// </summary>
	public bool disableTouch;
	public bool canMove = true;

	/// <summary>
	/// The map's bounds in world units; an empty rect leaves taps as they are.
	/// </summary>
	public Rect WorldRect;

	/// <summary>
	/// How far in pixels a finger may slide and still count as a tap.
	/// </summary>
	public float tapTolerance = 20f;

	private ScreenInputDispatcher screenInputDispatcher;

	private bool godAbilitySelected;
	private bool itemAbilitySelected;

	private bool pressed;
	private bool dragged;
	private Vector3 pressPosition;

	private bool hasMovementRestriction;
	private Vector3 restrictionCenter;
	private float restrictionRadius;

	public ScreenInputDispatcher ScreenInputDispatcher
	{
		get { return screenInputDispatcher; }
		set
		{
			if (screenInputDispatcher == value)
			{
				return;
			}

			Unsubscribe();
			screenInputDispatcher = value;

			if (enabled)
			{
				Subscribe();
			}
		}
	}

	public void AddMovementRestriction(Vector3 center, float radius)
	{
		hasMovementRestriction = true;
		restrictionCenter = center;
		restrictionRadius = radius;
	}

	public void RemoveMovementRestriction()
	{
		hasMovementRestriction = false;
	}

	void OnEnable()
	{
		Subscribe();
		Messenger<string>.AddListener("EventGodAbilitySelected", OnGodAbilitySelected);
		Messenger<string>.AddListener("EventGodAbilityCancelled", OnGodAbilityCancelled);
		Messenger<string, Vector3, GodAbilityUpgrade>.AddListener("EventGodAbilityCast", OnGodAbilityCast);
		Messenger.AddListener("savethecave.event.item.ability.prepared", OnItemAbilitySelected);
		Messenger.AddListener("savethecave.event.item.ability.cancelled", OnItemAbilityCancelled);
	}

	void OnDisable()
	{
		Unsubscribe();
		Messenger<string>.RemoveListener("EventGodAbilitySelected", OnGodAbilitySelected);
		Messenger<string>.RemoveListener("EventGodAbilityCancelled", OnGodAbilityCancelled);
		Messenger<string, Vector3, GodAbilityUpgrade>.RemoveListener("EventGodAbilityCast", OnGodAbilityCast);
		Messenger.RemoveListener("savethecave.event.item.ability.prepared", OnItemAbilitySelected);
		Messenger.RemoveListener("savethecave.event.item.ability.cancelled", OnItemAbilityCancelled);
		pressed = false;
	}

	private void OnGodAbilitySelected(string godAbilityKey)
	{
		godAbilitySelected = true;
	}

	private void OnGodAbilityCancelled(string godAbilityKey)
	{
		godAbilitySelected = false;
	}

	private void OnGodAbilityCast(string godAbilityKey, Vector3 location, GodAbilityUpgrade abilityData)
	{
		godAbilitySelected = false;
	}

	private void OnItemAbilitySelected()
	{
		itemAbilitySelected = true;
	}

	private void OnItemAbilityCancelled()
	{
		itemAbilitySelected = false;
	}

	private void Subscribe()
	{
		if (screenInputDispatcher == null)
		{
			return;
		}

		screenInputDispatcher.OnTouchBegan += OnTouchBegan;
		screenInputDispatcher.OnTouchMoved += OnTouchMoved;
		screenInputDispatcher.OnTouchEnded += OnTouchEnded;
		screenInputDispatcher.OnTouchCancelled += OnTouchCancelled;
		screenInputDispatcher.EventMouseDown += Press;
		screenInputDispatcher.EventMouseMoved += Drag;
		screenInputDispatcher.EventMouseUp += Release;
	}

	private void Unsubscribe()
	{
		if (screenInputDispatcher == null)
		{
			return;
		}

		screenInputDispatcher.OnTouchBegan -= OnTouchBegan;
		screenInputDispatcher.OnTouchMoved -= OnTouchMoved;
		screenInputDispatcher.OnTouchEnded -= OnTouchEnded;
		screenInputDispatcher.OnTouchCancelled -= OnTouchCancelled;
		screenInputDispatcher.EventMouseDown -= Press;
		screenInputDispatcher.EventMouseMoved -= Drag;
		screenInputDispatcher.EventMouseUp -= Release;
	}

	private void OnTouchBegan(Touch touch)
	{
		Press(touch.position);
	}

	private void OnTouchMoved(Touch touch)
	{
		Drag(touch.position);
	}

	private void OnTouchEnded(Touch touch)
	{
		Release(touch.position);
	}

	private void OnTouchCancelled(Touch touch)
	{
		pressed = false;
	}

	private void Press(Vector3 position)
	{
		pressed = !godAbilitySelected && !itemAbilitySelected;
		dragged = false;
		pressPosition = position;
	}

	private void Drag(Vector3 position)
	{
		if (pressed && !Vector2DHelper.Is2DLocationNear(position, pressPosition, tapTolerance))
		{
			dragged = true;
		}
	}

	private void Release(Vector3 position)
	{
		if (!pressed)
		{
			return;
		}

		pressed = false;
		Drag(position);

		if (dragged || disableTouch || !canMove || didTap == null || Camera.main == null)
		{
			return;
		}

		if (IsOverUI(position))
		{
			return;
		}

		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
		Vector3 target = Restrict(worldPoint);

		if (target != worldPoint)
		{
			position = Camera.main.WorldToScreenPoint(target);
			position.z = 0f;
		}

		didTap(new Vector3(position.x, position.y, 0f));
	}

	/// <summary>
	/// Pulls a world point into the restriction circle and the world bounds.
	/// </summary>
	private Vector3 Restrict(Vector3 point)
	{
		if (hasMovementRestriction)
		{
			Vector2 offset = new Vector2(point.x - restrictionCenter.x, point.y - restrictionCenter.y);
			if (offset.magnitude > restrictionRadius)
			{
				offset = offset.normalized * restrictionRadius;
				point = new Vector3(restrictionCenter.x + offset.x, restrictionCenter.y + offset.y, point.z);
			}
		}

		if (WorldRect.width > 0f && WorldRect.height > 0f)
		{
			point = new Vector3(Mathf.Clamp(point.x, WorldRect.xMin, WorldRect.xMax), Mathf.Clamp(point.y, WorldRect.yMin, WorldRect.yMax), point.z);
		}

		return point;
	}

	/// <summary>
	/// True when a camera that draws the UIElements layer has a collider of that layer under the
	/// point.
	/// </summary>
	private bool IsOverUI(Vector3 position)
	{
		int layer = LayerMask.NameToLayer("UIElements");
		if (layer < 0)
		{
			return false;
		}

		int mask = 1 << layer;
		RaycastHit hit;
		foreach (Camera camera in Camera.allCameras)
		{
			if ((camera.cullingMask & mask) != 0 && Physics.Raycast(camera.ScreenPointToRay(position), out hit, 10000f, mask))
			{
				return true;
			}
		}

		return false;
	}
}
