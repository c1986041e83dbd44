using UnityEngine;

/// <summary>
/// UI status controller.
/// 
/// This is a script for controlling basic UI controllers like popups and menus. Each UI controller needs to have this script attached
/// to them in order to be hidden or destroyed when the UIs it listens to are shown.
/// </summary>
public class UIStatusController : MonoBehaviour
{
	/// <summary>
	/// The name of the UI, used to identify the UI to show and hide. Alternative for not having to use
	/// GameObject instance that might be reused (destroyed and created again).
	/// </summary>
	public string UIName;
	
	/// <summary>
	/// The UI statuses to listen for. If any of them are active, this UI will be hided, shown again when there are no
	/// more active statuses in the list.
	/// </summary>
	public string[] Listen;
	
	/// <summary>
	/// Whether or not this UI should be hidden when statuses are added to the list.
	/// </summary>
	public bool ShouldHide = false;
	
	/// <summary>
	/// Whether or not this UI should be stackable. If it is stackable, it will not be destroyed if another
	/// UI that its listening to is active. Will still be hidden.
	/// </summary>
	public bool Stackable = true;

	/// <summary>
	/// Should this game object broadcast an event if it gets disabled? If this is false, then it will broadcast an
	/// event when it gets destroyed.
	/// </summary>
	public bool ShouldBroadcastOnDisable = true;
	
	private bool isActive = true;

	private int shownCount = 0;

	void Awake()
	{
		// An empty name from the inspector is not null, so this fallback applies only to a name
		// never set.
		if (UIName == null)
		{
			UIName = gameObject.name;
		}
		
		Messenger<string>.AddListener("EventUIPopupAdded", OnUIPopupAdded);
		Messenger<string>.AddListener("EventUIPopupRemoved", OnUIPopupRemoved);
		
		// Remembers the starting state so it can be restored when the listened UIs go away.
		isActive = gameObject.activeSelf;
	}
	
	void OnEnable()
	{
		// Every enable, including the first, tells listeners this UI has appeared.
		Messenger<string>.Broadcast("EventUIPopupAdded", UIName, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	void OnDisable()
	{
		if (ShouldBroadcastOnDisable)
		{
			Messenger<string>.Broadcast("EventUIPopupRemoved", UIName, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}
	
	void OnDestroy()
	{
		Messenger<string>.RemoveListener("EventUIPopupAdded", OnUIPopupAdded);
		Messenger<string>.RemoveListener("EventUIPopupRemoved", OnUIPopupRemoved);
		
		// When disable does not broadcast, destruction does, so exactly one removal event is sent
		// per object.
		if (!ShouldBroadcastOnDisable)
		{
			Messenger<string>.Broadcast("EventUIPopupRemoved", UIName, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}
	
	/// <summary>
	/// A stackable UI is hidden only if ShouldHide is set; a non-stackable one is destroyed
	/// whatever ShouldHide says.
	/// </summary>
	private void UpdateUIStatusOnShow()
	{
		if (Stackable)
		{
			if (ShouldHide)
			{
				// Saves the state before the first hiding so a later removal restores it rather than forcing
				// it on.
				if (shownCount == 0)
				{
					isActive = gameObject.activeSelf;
				}
				shownCount++;
				gameObject.SetActive(false);
			}
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	private void UpdateUIStatusOnHide()
	{
		// Restores only once no listened UIs that hid this one are still shown.
		if (shownCount > 0)
		{
			shownCount--;
			if (shownCount == 0)
			{
				gameObject.SetActive(isActive);
			}
		}
	}
	
	private void OnUIPopupAdded(string uiName)
	{
		// Listen must not be null; a name listed twice triggers the update twice.
		foreach (string listenValue in Listen)
		{
			if (uiName.Equals(listenValue))
			{
				UpdateUIStatusOnShow();
			}
		}
	}
	
	private void OnUIPopupRemoved(string uiName)
	{
		foreach (string listenValue in Listen)
		{
			if (uiName.Equals(listenValue))
			{
				UpdateUIStatusOnHide();
			}
		}
	}
}
