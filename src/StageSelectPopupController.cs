/*
 * Shows a stage's preview, name and star rank in a popup with close and battle buttons. Start
 * calls PauseHandler.Pause with this object, broadcasts a camera gray-out and opens the popup
 * animation. Closing cancels the gray-out and plays the close animation; when that ends, the popup
 * resumes through the pause handler and destroys itself. Battle mutes background music and raises
 * OnBattleClicked, leaving any scene change to the listener.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StageSelectRankSprite
{
	public Rank rank;
	public string spriteName;
}

public class StageSelectPopupController : MonoBehaviour {

	public delegate void StageSelectPopupDelegate ();
	
	public StageSelectPopupDelegate OnBattleClicked;
	public StageSelectPopupDelegate OnCloseClicked;
	
	public tk2dSprite mapPreview;
	public tk2dTextMesh levelNameTextMesh;
	
	public tk2dUIItem closeButton;
	public tk2dUIItem battleButton;
	
	public GameObject rankHolder;
	public RankController rankController;
		
	private Dictionary<Rank, string> rankSpriteDictionary;
	
	public string PreviewSpriteName
	{
		get {return previewSpriteName;}
		// Skips unchanged values; a null name is stored but leaves the current preview sprite as
		// it is.
		set 
		{
			if (value != previewSpriteName)
			{
				previewSpriteName = value;
				if (previewSpriteName != null)
				{
					mapPreview.spriteId = mapPreview.GetSpriteIdByName(previewSpriteName);
				}
			}
		}
	}
	
	public RankStar Rank
	{
		get {return rank;}
		// Unlike the other setters, this one always applies, even for an unchanged rank, and it
		// reveals the rank holder that Awake hid.
		set
		{
			rankHolder.SetActive(true);
			rank = value;
			rankController.SetRank(rank);
		}
	}
	
	public string StageName
	{
		get {return stageName;}
		set 
		{
			if (stageName != value)
			{
				stageName = value;
				if (stageName != null)
				{
					levelNameTextMesh.text = stageName;
					levelNameTextMesh.Commit();
				}
			}
		}
	}
	
	private string previewSpriteName;
	
	private RankStar rank;
	
	private string stageName;
	
	public AudioClip toBattleAudioClip;
	public GameObject persistingSoundPrefab;
	
	// Use this for initialization 
	void Awake () 
	{
		rankHolder.SetActive(false);
	}
	// Use this for initialization
	void Start ()
	{
		closeButton.OnClick += OnCloseButtonClicked;
		battleButton.OnClick += OnBattleButtonClicked;			
				
		Singleton<GameHandler>.Instance.PauseHandler.Pause(gameObject, false, false, true);		
		Messenger<bool>.Broadcast("EventGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		
		AnimatePopUp anim = gameObject.GetComponent<AnimatePopUp>();
		anim.OnOpenPopUpFinished += OpenPopUpFinished;
		anim.OnClosePopUpFinished += ClosePopUpFinished;
		anim.OpenPopUp();
	}
	
	void OnDestroy ()
	{
	}
	
	void OnCloseButtonClicked () 
	{
		// The button component is disabled before the close animation starts, and OnCloseClicked
		// fires at once, before the popup is destroyed.
		closeButton.enabled = false;
		Messenger<bool>.Broadcast("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		AnimatePopUp anim = gameObject.GetComponent<AnimatePopUp>();
		anim.ClosePopUp();
		if (OnCloseClicked != null)
			OnCloseClicked();
		
	}	
	
	void OnBattleButtonClicked () 
	{
		Singleton<SoundStatus>.Instance.BgmMute = true;
		
		if (OnBattleClicked != null)
			OnBattleClicked();
	}
	
	void OnPreviewButtonClicked ()
	{
		battleButton.GetComponent<Collider>().enabled = false;
		
		if (OnBattleClicked != null) 
			OnBattleClicked();
	}	
	
	void OpenPopUpFinished ()
	{
	}
	
	void ClosePopUpFinished ()
	{
		// Resume matches the Pause in Start and runs before the popup destroys itself.
		Singleton<GameHandler>.Instance.PauseHandler.Resume(gameObject);
		Destroy(gameObject);
	}
}
