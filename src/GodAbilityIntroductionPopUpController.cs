/*
 * Shows god-ability introductions in a single popup, and each ability key is shown at most once
 * across sessions because the key itself is saved in PlayerPrefs when displayed. Preview, icon and
 * name come from GodAbilityInfos, while description and tip come from currentConfig, which must be
 * set before the first ShowIntro. popUpStarted is never cleared in this class, so StartPopUp runs
 * at most once per instance. The way the game is paused after the open animation depends on the
 * network state.
 */
using System.Collections.Generic;
using System;
using UnityEth;
using UnityEngine;

[Serializable]
public class GodAbilityIntroInfo
{
    public string Key;
    public string PreviewName;
    public string IconName;
    public string AbilityName;
}

// for intro to god ability
// flow:
// ShowIntro (add a key value to pending intro list) -> if popup not started
// StartPopup -> consume first pending intro -> set Message grayout true -> show popup -> OnOpenPopup -> wait until user clicked button -> OnClick -> go through pending intro
// -> ConsumePendingIntros -> no more pending intros -> broadcast cancel grayout camera -> ClosePopup -> OnClosePopup
public class GodAbilityIntroductionPopUpController : MonoBehaviour {
    /// <summary>
    /// PlayerPrefs key set once every entry in GodAbilityInfos has been seen.
    /// </summary>
    public const string AllIntrosPlayed = "AllIntrosPlayed";
    public tk2dUIItem closeButton;
    public List<Transform> GodAbilityPreviews;
    public List<GodAbilityIntroInfo> GodAbilityInfos = new List<GodAbilityIntroInfo>();    
    public tk2dSprite GodAbilityIconImage;
    public tk2dTextMesh GodAbilityName;
    public tk2dTextMesh GodAbilityDescription;
    public tk2dTextMesh GodAbilityTip;

    public Action<GodAbilityIntroductionPopUpController> OnPopUpClosed;

    /// <summary>
    /// Queued in arrival order; index 0 is displayed next.
    /// </summary>
    private List<string> pendingIntros = new List<string>(); //List of Godability Key
    /// <summary>
    /// Key currently on screen, or empty once the queue is exhausted; HasPendingIntros reads it.
    /// </summary>
    private string activeIntroKey = string.Empty;

    private AnimatePopUp popUpAnimation;
    private bool popUpStarted = false;

    public CavemanConfigXML currentConfig;

    void Awake()
    {
        popUpAnimation = GetComponent<AnimatePopUp>();
    }

    void OnDestroy()
    {
        currentConfig = null;
        closeButton = null;
        GodAbilityIconImage = null;
        GodAbilityName = null;
        GodAbilityDescription = null;
        GodAbilityTip = null;
    }

    void OnEnable()
    {
        popUpAnimation.OnOpenPopUpFinished += OnOpenPopUpAnimationFinished;
        popUpAnimation.OnClosePopUpFinished += OnClosePopUpAnimationFinished;
        closeButton.OnClick += OnClick;
    }
    void OnDisable()
    {
        popUpAnimation.OnOpenPopUpFinished -= OnOpenPopUpAnimationFinished;
        popUpAnimation.OnClosePopUpFinished -= OnClosePopUpAnimationFinished;
        closeButton.OnClick -= OnClick;
    }

    void UpdatePopUp(string godAbilityKey)
    {
        // If the key has no info entry, preview, icon and name keep their previous content, but
        // the config description is still applied.
        var godAbilityInfo  = GetInfo(godAbilityKey);     
        if(godAbilityInfo != null)
        {
            // switch previews            
            foreach(Transform preview in GodAbilityPreviews)
            {
                // The preview is matched by GameObject name; every non-matching preview is
                // deactivated.
                if(godAbilityInfo.PreviewName.Equals(preview.gameObject.name))
                {
                    preview.gameObject.SetActive(true);
                }
                else
                {
                    preview.gameObject.SetActive(false);
                }
            }
            // switch icon            
            GodAbilityIconImage.SetSprite(godAbilityInfo.IconName);
            // switch name            
            GodAbilityName.text = godAbilityInfo.AbilityName;
            GodAbilityName.Commit();
        }        
        var godAbilityDetails = currentConfig.GetGodAbility(godAbilityKey);
        if(godAbilityDetails != null)
        {
            // switch description            
            GodAbilityDescription.text = godAbilityDetails.Description;            
            GodAbilityDescription.Commit();
            // switch tip            
            GodAbilityTip.text = godAbilityDetails.SubDescription;            
            GodAbilityTip.Commit();
        }      
    }
    
    private void StartPopUp()
    {
        popUpStarted = true;
        ConsumePendingIntros();
        Messenger<bool>.Broadcast("EventGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);        
        
        popUpAnimation.OpenPopUp();        
    }

    private void ConsumePendingIntros()
    {
        if (pendingIntros.Count > 0)
        {
            var introKey = pendingIntros[0];
            activeIntroKey = introKey;
            UpdatePopUp(introKey);
            // The intro is marked as seen as soon as it is displayed, not when it is dismissed.
            PlayerPrefs.SetInt(introKey, 1);//mark this intro as shown
            PlayerPrefs.Save();
            pendingIntros.Remove(introKey);
            ValidateIntrosShown();
        }
        else
        {
            activeIntroKey = string.Empty;
            // Resumes the pause applied in OnOpenPopUpAnimationFinished before closing.
            Singleton<GameHandler>.Instance.PauseHandler.Resume(gameObject);
            Messenger<bool>.Broadcast("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER); 
            popUpAnimation.ClosePopUp();
        }
    }

    public void ShowIntro(string godAbilityKey)
    {
        // check this godAbilityKey already been shown or not.
        if(!pendingIntros.Contains(godAbilityKey) && !PlayerPrefs.HasKey(godAbilityKey))
        {
            pendingIntros.Add(godAbilityKey);
            if(!popUpStarted)
            {            
                StartPopUp();
            }   
        }
    }

    public bool HasPendingIntros()
    {
        // Stays true while the last intro is on screen, even with an empty queue.
        return pendingIntros.Count > 0 || activeIntroKey.Length > 0;
    }

    void OnOpenPopUpAnimationFinished()
    {
        // Pause arguments by case: disconnected gets (true, false, true); a server with clients,
        // or a client, gets (false, false, false); a server with no clients gets (false, false,
        // true).
        if (Network.peerType != NetworkPeerType.Disconnected) // multiplayer        
        {
            if(Network.isServer && Network.connections.Length > 0 || Network.isClient)
            {
                Singleton<GameHandler>.Instance.PauseHandler.Pause(gameObject, false, false, false);
            }
            else // in single player in multiplayer scene, pause the game.
            {
                Singleton<GameHandler>.Instance.PauseHandler.Pause(gameObject, false, false, true);
            }
        }
        else
        {
            Singleton<GameHandler>.Instance.PauseHandler.Pause(gameObject, true, false, true);
        }
    }

    void OnClosePopUpAnimationFinished()
    {
        if(OnPopUpClosed != null)
        {
            OnPopUpClosed(this);
        }
    }

    void OnClick()
    {
        ConsumePendingIntros();
    }

    void ValidateIntrosShown()
    {
        // Example: with three infos, seeing two sets nothing and seeing the third sets
        // AllIntrosPlayed. An empty list matches 0 == 0 and sets the flag on the first consume.
        int introsSeen = 0;
        foreach(GodAbilityIntroInfo info in GodAbilityInfos)
        {
            if(PlayerPrefs.HasKey(info.Key))
            {
                introsSeen++;
            }
        }
        if(introsSeen == GodAbilityInfos.Count)//all intros are played
        {
            PlayerPrefs.SetInt(AllIntrosPlayed, 1);//consider it as a mark of seeing all intros regardless of the god abilities count in config file
            PlayerPrefs.Save();
        }
    }

    GodAbilityIntroInfo GetInfo(string key)
    {
        // Returns null when no entry has this key; UpdatePopUp then skips the visual switch.
        return GodAbilityInfos.Find(item => item.Key.Equals(key));
    }
}
