/*
 * Sets up the scene where the hero calls for help. Load spawns the WowFactor prefab and starts a
 * wave if none is running, and each cleared wave starts the next one while no wave is active. When
 * wave 5 starts, the textbox is placed on the hero and raised. Three seconds after it is up a
 * trumpet plays, and two seconds later the box is lowered and moved back under this object. The
 * listeners hold only between OnEnable and OnDisable.
 */
using UnityEngine;
using TouchScript.Hit;

public class TutorialStepWowFactor : TutorialStepBase
{
	public AudioClip waveAlertAudioClip;
	public TutorialTextboxController textBoxController; 
	private MonsterWavesHandler monsterWaveHandler;
	private WowFactor wowFactorInstance;
	
	public GameObject WowFactorPrefab;

	void Awake()
	{
		// Awake overwrites the field from Resources, replacing any prefab set in the Inspector.
		WowFactorPrefab = Resources.Load("WowFactor") as GameObject;
	}

	 
	void Start()
	{
		textBoxController.ChangeText("Oh no! I need help!");
	}
	
	void OnEnable()
	{
		textBoxController.OnAnimationUpComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate(HandleUpAnimationComplete);
		textBoxController.OnAnimationDownComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate(HandleDownAnimationComplete);
		Messenger<Wave>.AddListener("EventWaveStarted", OnWaveStarted);
		Messenger<Wave>.AddListener("EventWaveCleared", OnWaveCleared);
	}

	void OnDisable()
	{
		textBoxController.OnAnimationUpComplete = null;
		textBoxController.OnAnimationDownComplete = null;
		Messenger<Wave>.RemoveListener("EventWaveStarted", OnWaveStarted);
		Messenger<Wave>.RemoveListener("EventWaveCleared", OnWaveCleared);
	}

	public override void Load ()
	{
		base.Load();
		GameObject wowparticles = (GameObject)Instantiate(WowFactorPrefab); 
		wowFactorInstance  = wowparticles.GetComponent<WowFactor>();

		monsterWaveHandler = FindObjectOfType(typeof(MonsterWavesHandler)) as MonsterWavesHandler;
		if(!monsterWaveHandler.IsThereAnActiveWave())
		{
			monsterWaveHandler.StartNextWave();
		}
	}
	
	public override void Stop ()
	{
		base.Stop();	
	}
	
	public override void Play ()
	{
		base.Play();		
	}

	void SoundTrumpet()
	{
		HeroStateController heroController = FindObjectOfType(typeof(HeroStateController)) as HeroStateController;
		AudioSource.PlayClipAtPoint(waveAlertAudioClip, heroController.transform.position, 2);	
		Invoke("TakeDownTutorialTextBox", 2f);
	}

	void TakeDownTutorialTextBox()
	{
		textBoxController.MoveDown();
		// Reparenting under this object stops the lowered box from following the hero.
		textBoxController.transform.parent = gameObject.transform;
	}

	void HandleUpAnimationComplete()
	{
		Invoke ("SoundTrumpet", 3f);
	}

	void HandleDownAnimationComplete()
	{
	}

	void OnWaveCleared(Wave waveData)
	{
		if(!monsterWaveHandler.IsThereAnActiveWave())
		{
			monsterWaveHandler.StartNextWave();
		}
	}

	void OnWaveStarted(Wave waveData)
	{
		if(waveData.WaveId == 5)
		{
			HeroStateController heroController = FindObjectOfType(typeof(HeroStateController)) as HeroStateController;
			textBoxController.transform.parent = heroController.transform;
			// The offset is set relative to the hero, passed through TutorialPointConverter, and
			// the converted value is written back as the local position.
			textBoxController.transform.localPosition = new Vector3(75.0f, 15.0f, 0.0f);

			var screenLocation = TutorialPointConverter.ConvertToUIPosition(textBoxController.transform.localPosition);
			textBoxController.transform.localPosition = screenLocation;
			
			textBoxController.MoveUp();
		}
	}
}
