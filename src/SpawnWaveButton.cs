/*
 * Two-tap control for calling the next monster wave early. The first tap arms it through
 * canCallStartWave, lights the indicator glow and may open the wave info popup; a second tap on
 * the button or the popup starts the wave, either through OnStartWaveButtonPressed or directly on
 * the game controller with a pebble reward. While armed, every touch and mouse event from the
 * assigned ScreenInputDispatcher is hit-tested, and one landing off both the button and the popup
 * disarms it and hides the popup. A wave starting by other means also disarms it.
 */
using UnityEngine;
using System;

public class SpawnWaveButton : MonoBehaviour 
{
	public const  string EventSpawnWaveButtonClicked = "EventSpawnWaveButtonClicked";
    public const string EventWaveInfoShown = "EventWaveInfoShown";

    [SerializeField]
    public GameObject WaveIndicatorTouchDelayPrefab;
    public WaveIndicatorController waveIndicatorController;
	
    public const  string WaveInfoPopUpTag = "WaveIndicatorInfoPopUp";

    public GameObject waveIndicatorArrowGameObject;
    private GameController gameController;

    /// <summary>
    /// True between the first and second tap; cleared by a wave start, a tap elsewhere, or the
    /// second tap.
    /// </summary>
    public bool canCallStartWave = false;

    public Action<WaveIndicatorID, Action<WaveInfoPopupController>> ShowWaveInfoPopup;
    public Action<WaveIndicatorID> HideWaveInfoPopup;
    public tk2dUIItem button;

    private Action<WaveInfoPopupController> OnShowNextWaveInfoPopupComplete;

    public Action<WaveIndicatorID, float> OnStartWaveButtonPressed;
    public Action<Vector3, float> OnStartSpawnReward;

    private ScreenInputDispatcher screenInputDispatcher;


    /// <summary>
    /// Replaced in Start by the game config value and passed on to OnStartWaveButtonPressed.
    /// </summary>
    public float automaticStartWaveTime = 20.0f;
    public bool enableTouch = true;

    public bool canShowWaveInfoPopup = true;

    public ScreenInputDispatcher ScreenInputDispatcher
    {
        get
        {
            return screenInputDispatcher;
        }
        set
        {
            // Moves all six handlers from the old dispatcher to the new one; skipping an unchanged
            // value keeps the same dispatcher from being subscribed twice.
            if (screenInputDispatcher == value)
                return;

            if (screenInputDispatcher != null)
            {
                screenInputDispatcher.OnTouchBegan -= OnTouchBegan;
                screenInputDispatcher.OnTouchMoved -= OnTouchBegan;
                screenInputDispatcher.OnTouchEnded -= OnTouchEnded;

                screenInputDispatcher.EventMouseDown -= EventMouseDown;
                screenInputDispatcher.EventMouseUp -= EventMouseUp;
                screenInputDispatcher.EventMouseMoved -= EventMouseMoved;
            }

            screenInputDispatcher = value;

            screenInputDispatcher.OnTouchBegan += OnTouchBegan;
            screenInputDispatcher.OnTouchMoved += OnTouchBegan;
            screenInputDispatcher.OnTouchEnded += OnTouchEnded;

            screenInputDispatcher.EventMouseDown += EventMouseDown;
            screenInputDispatcher.EventMouseUp += EventMouseUp;
            screenInputDispatcher.EventMouseMoved += EventMouseMoved;
        }
    }
	
	void Start () 
    {
        gameController = GameObject.FindObjectOfType(typeof(GameController)) as GameController;

        // A GameController must be in the scene by Start, because its config is read straight
        // away.
        automaticStartWaveTime = gameController.CurrentConfigData.FloatValueFromGameConfigKey("multiplayerAutomaticStartWaveTime");

        button.OnClick += OnButtonClicked;
	}

    void OnEnable()
    {
		Messenger<Wave>.AddListener("EventWaveStarted", OnWaveStarted);

        // Resubscribes after a disable when a dispatcher was already set; OnDisable removes the
        // same handlers, so they are not doubled.
        if(screenInputDispatcher != null)
        {
            screenInputDispatcher.OnTouchBegan += OnTouchBegan;
            screenInputDispatcher.OnTouchMoved += OnTouchBegan;
            screenInputDispatcher.OnTouchEnded += OnTouchEnded;

            screenInputDispatcher.EventMouseDown += EventMouseDown;
            screenInputDispatcher.EventMouseUp += EventMouseUp;
            screenInputDispatcher.EventMouseMoved += EventMouseMoved;
        }
    }

    void OnDisable()
    {
		Messenger<Wave>.RemoveListener("EventWaveStarted", OnWaveStarted);

        if(screenInputDispatcher != null)
        {
            screenInputDispatcher.OnTouchBegan -= OnTouchBegan;
            screenInputDispatcher.OnTouchMoved -= OnTouchBegan;
            screenInputDispatcher.OnTouchEnded -= OnTouchEnded;

            screenInputDispatcher.EventMouseDown -= EventMouseDown;
            screenInputDispatcher.EventMouseUp -= EventMouseUp;
            screenInputDispatcher.EventMouseMoved -= EventMouseMoved;
        }
    }

    void OnDestroy()
    {
        gameController = null;
    }

    public void SpawnPebbleReward()
    {
        if(OnStartSpawnReward != null)
        {
            // Hands this button's position and the indicator's remaining animation time to the
            // listener.
            OnStartSpawnReward(transform.position, waveIndicatorController.AnimationProgressRemainingTime());
        }
    }

    void OnWaveStarted(Wave wave)
    {
        if(HideWaveInfoPopup != null)
        {
            HideWaveInfoPopup(waveIndicatorController.identification);
        }
        
        // A wave that starts by any route disarms the button.
        canCallStartWave = false;
    } 


    void OnTouchBegan(Touch touch)
    {
        ProcessScreenInput(touch.position);
    }
    
    void OnTouchMoved(Touch touch)
    {
        ProcessScreenInput(touch.position);
    }
    
    void OnTouchEnded(Touch touch)
    {
        ProcessScreenInput(touch.position);
    }
    
    void EventMouseDown(Vector3 location)
    {
        ProcessScreenInput(location);
    }

    void EventMouseMoved(Vector3 location)
    {
        ProcessScreenInput(location);
    }

    void EventMouseUp(Vector3 location)
    {
        ProcessScreenInput(location);
    }

    void OnButtonClicked()
    {
        // With enableTouch off, taps change nothing, including the armed state.
        if(!enableTouch)
            return;

        // if enabled to start wave, call wave
        if (canCallStartWave)
        {
            if(HideWaveInfoPopup != null)
            {
                HideWaveInfoPopup(waveIndicatorController.identification);
            }

            // A touch-delay object is placed at the button and given the same input dispatcher.
            GameObject triggerGO = GameObject.Instantiate(WaveIndicatorTouchDelayPrefab) as GameObject;
            WaveIndicatorTouchDelay wavecallManager = triggerGO.GetComponent<WaveIndicatorTouchDelay>();
            wavecallManager.ScreenInputDispatcher = screenInputDispatcher;
            triggerGO.transform.position = gameObject.transform.position;

            Messenger.Broadcast(EventSpawnWaveButtonClicked, MessengerMode.DONT_REQUIRE_LISTENER);
  
            // A listener, if set, takes over starting the wave; otherwise the wave starts here and
            // the pebble reward is offered.
            if(OnStartWaveButtonPressed != null)
            {
                OnStartWaveButtonPressed(waveIndicatorController.identification, automaticStartWaveTime);
            }
            else
            {
                gameController.MonsterWaveHandler.StartNextWave();
                SpawnPebbleReward();
            }

            canCallStartWave = false;
        }
        else
        {
            if(ShowWaveInfoPopup != null && canShowWaveInfoPopup)
            {
                // When the popup is ready, its tap is wired back to OnButtonClicked, so tapping
                // the popup counts as the second tap.
                OnShowNextWaveInfoPopupComplete = ShowNextWaveInfoPopupComplete;
                Messenger.Broadcast(EventWaveInfoShown, MessengerMode.DONT_REQUIRE_LISTENER);
                ShowWaveInfoPopup(waveIndicatorController.identification, OnShowNextWaveInfoPopupComplete);
            }

            // The button arms even when no popup is shown.
            canCallStartWave = true;
            waveIndicatorController.ShowGlow();
        }
    }

    void ShowNextWaveInfoPopupComplete(WaveInfoPopupController waveInfoPopupController)
    {
        waveInfoPopupController.OnWavePopupInfoTapped = OnButtonClicked;
    }

	bool IsHittingButtonCollider(Vector3 location)
	{
        // Checks every hit up to 1500 units along the ray, so the button counts even behind other
        // colliders; hits on objects tagged as the wave info popup count as well. Needs a main
        // camera.
        Ray touchRay = Camera.main.ScreenPointToRay(location);
        RaycastHit[] hitGameObjList = Physics.RaycastAll(touchRay, 1500);

        if(hitGameObjList != null)
        {
            foreach(RaycastHit hitInfo in hitGameObjList)
            {
                if(button.gameObject.Equals(hitInfo.collider.gameObject))
                {
                    return true;
                }

                if(hitInfo.collider.gameObject.tag.Equals(WaveInfoPopUpTag))
                {
                    return true;
                }
            }
        }

        return false;
	}

    void ProcessScreenInput(Vector3 location)
    {
        // Screen input matters only while armed.
        if (!canCallStartWave)
            return;

        // Input that lands off the button and popup cancels the armed state and hides the popup.
        if (!IsHittingButtonCollider(location))
        {
            if(HideWaveInfoPopup != null)
            {
                HideWaveInfoPopup(waveIndicatorController.identification);
            }

            canCallStartWave = false;
            waveIndicatorController.HideGlow();
        }
    }
}
