/*
 * Popup introducing a new monster: assigning Data fills its icon, name, type line, capitalised
 * stat ratings and weakness tip. Awake caches the child components and hooks the close button, so
 * Data must be assigned after Awake has run; Start grays out the camera and broadcasts the opened
 * event. Closing runs through CloseButtonClicked, which canClosePopup can block, then the
 * AnimatePopUp close, and OnClosePopupFinished broadcasts the closed event before the base
 * handling. While pulse is on, Update grows and shrinks the close button each frame.
 */
using UnityEngine;
using System;

public class NewMonsterStatsPopUp : StandardPopupController 
{
	public const string EventNewMonsterStatsPopupOpened 	= "EventNewMonsterStatsPopupOpened";
	public const string EventNewMonsterStatsPopupClosed 	= "EventNewMonsterStatsPopupClosed";
	
	public GameObject closeButton;
	public GameObject nameHolder;
	public GameObject iconHolder;
	public GameObject typeHolder;
	public GameObject statBoxHolder;
	public GameObject tipHolder;
	
	public UnitsAssetData unitsAssetData;
	
	private NewMonsterData data; // this is the monster definition that will be passed to the popup
	private tk2dTextMesh nameTextMesh;
	private tk2dTextMesh typeTextMesh;
	
	private tk2dSprite iconSprite;
	
	private NewMonsterStatBox statBox;
	private NewMonsterTip monsterTip;
	
	private bool pulse;
	
	public bool canClosePopup = true;
	
	private bool enlarge = true;
	
	public NewMonsterData Data {
		get { return data; }
		set { 
			data = value; 
			// Assigning null only stores it and leaves the view as it was.
			if(data != null) {
				UpdateView();
			}
		}
	}
	
	void UpdateView () 
	{
		iconSprite.SetSprite(unitsAssetData.GetMonsterAssetData(data.key).monsterSprite);
		
		nameTextMesh.text = data.name;
		nameTextMesh.Commit();
		
		typeTextMesh.text = data.type + " Type";
		typeTextMesh.Commit();
		
		// Upper-cases the first letter of each rating, e.g. "fast" becomes "Fast"; each rating
		// string must be non-empty for Substring.
		statBox.attackStatText = data.rating.AttackRating.Substring(0, 1).ToUpper() + data.rating.AttackRating.Substring(1, data.rating.AttackRating.Length - 1);
		statBox.defenseStatText = data.rating.HealthRating.Substring(0, 1).ToUpper() + data.rating.HealthRating.Substring(1, data.rating.HealthRating.Length - 1);
		statBox.speedStatText = data.rating.SpeedRating.Substring(0, 1).ToUpper() + data.rating.SpeedRating.Substring(1, data.rating.SpeedRating.Length - 1);
		
		monsterTip.UpdateData(data);
	}
	
	protected void Start () 
	{
		base.Start();
		
		Messenger<bool>.Broadcast("EventGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("EventNewMonsterUIClicked", MessengerMode.DONT_REQUIRE_LISTENER);
		
		Messenger.Broadcast(EventNewMonsterStatsPopupOpened, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	protected void Awake () 
	{
		base.Awake();
		
		disableBGM = false;
		
		nameTextMesh = nameHolder.GetComponent<tk2dTextMesh>();
		typeTextMesh = typeHolder.GetComponent<tk2dTextMesh>();
		
		iconSprite = iconHolder.GetComponent<tk2dSprite>();
		
		statBox = statBoxHolder.GetComponent<NewMonsterStatBox>();
		
		monsterTip = tipHolder.GetComponent<NewMonsterTip>();
		
		tk2dUIItem closeButtonUIItem = closeButton.GetComponent<tk2dUIItem>();
		// Subscribed once here, so the handler stays attached for the life of the popup.
		closeButtonUIItem.OnClick += CloseButtonClicked;
	}
	
	void OnEnable () 
	{
	}
	
	void Update () 
	{
		if(pulse)
		{
			Vector3 closeButtonPos = closeButton.transform.localScale;
			
			if(enlarge)
			{
				// Scale changes by 0.015 per frame and is checked after the change: from 1.0 it
				// takes about 24 frames to pass 1.35 and turn, and about as many to fall back to
				// 1.0.
				closeButtonPos += new Vector3(0.015f, 0.015f, 0f);
			}
			else
			{
				closeButtonPos -= new Vector3(0.015f, 0.015f, 0f);
			}
			
			closeButton.transform.localScale = closeButtonPos;
			
			if(enlarge)
			{
				if(closeButtonPos.x >= 1.35f)
				{
					enlarge = false;
				}
			}
			else
			{
				if(closeButtonPos.x <= 1f)
				{
					enlarge = true;
				}
			}
		}
	}
	
	void OnDisable () 
	{
	}

	/// <summary>
	/// While canClosePopup is false, taps and ClosePopup are both ignored.
	/// </summary>
	void EnableCloseButton (bool value)
	{
		canClosePopup = value;
	}

	void CloseButtonClicked ()
	{
		if(!canClosePopup)
		{
			return;
		}
		
		// Disabling the button's UI item ignores further taps while the close animation runs.
		closeButton.GetComponent<tk2dUIItem>().enabled = false;
		
		// Undoes the gray-out broadcast in Start.
		Messenger<bool>.Broadcast("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		
		AnimatePopUp animatePopUp = gameObject.GetComponent<AnimatePopUp>();
		animatePopUp.ClosePopUp();
	}
	
	public override void OnClosePopupFinished ()
	{
		Messenger.Broadcast(EventNewMonsterStatsPopupClosed, MessengerMode.DONT_REQUIRE_LISTENER);
		
		base.OnClosePopupFinished();
	}
	
	public void PulseCloseButton (bool value)
	{
		pulse = value;
		
		if(!pulse)
		{
			// Stopping the pulse snaps the button back to normal scale; otherwise it would stay at
			// whatever size the last frame left.
			closeButton.transform.localScale = Vector3.one;
		}
	}
	
	public void ClosePopup ()
	{
		// Closing from code takes the same path, so canClosePopup still applies.
		CloseButtonClicked();
	}
}
