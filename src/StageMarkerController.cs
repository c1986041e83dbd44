/*
 * Controls one stage marker on the level map, made of ground, cave, torch, glow, rank, sparkle and
 * transition children that are shown or hidden by toggling their holders. Awake caches the
 * animators and hides every optional part. Button presses fade the glow in and out, and a click is
 * passed on through OnMarkerClicked. The clear animation hides the cave and plays the transition
 * clip; TransitionDone then shows the cave again with the cleared sprite.
 */
using UnityEngine;

public class StageMarkerController : MonoBehaviour {
		
	public delegate void StageMarkerControllerDelegate (StageMarkerController marker);
	/// <summary>
	/// Receives the clicked marker itself, so one listener can serve every marker on the map.
	/// </summary>
	public StageMarkerControllerDelegate OnMarkerClicked;
	
	/// <summary>
	/// Sprite name looked up in the cave sprite's collection by both SetCleared and TransitionDone.
	/// </summary>
	public string clearedCaveSpriteId = "cave_transition_0007";
	
	public GameObject glowHolder;
	public GameObject rankHolder;
	public GameObject groundHolder;
	public GameObject sparkleHolder;
	public GameObject caveHolder;
	public GameObject transitionHolder;
	public GameObject torchHolder;
	
	public RankController rankController;
	public tk2dUIItem button;
	
	[HideInInspector]
	public StageInfo stageInfo;
	
	private FadeAnimation fadeAnimation;
	
	private tk2dSpriteAnimator transition;
	
	private tk2dSpriteAnimator torchBurn;
	
	private tk2dSpriteAnimator groundIndicatorRevolve;
		
	void Awake () 
	{
		fadeAnimation = glowHolder.GetComponent<FadeAnimation>();
		
		transition = transitionHolder.GetComponent<tk2dSpriteAnimator>();
		// Subscribed in Awake so that the completion handler is in place before any call to
		// PlayClearAnimation.
		transition.AnimationCompleted += TransitionDone;
		
		torchBurn = torchHolder.GetComponent<tk2dSpriteAnimator>();
		
		groundIndicatorRevolve = groundHolder.GetComponent<tk2dSpriteAnimator>();
		
		// The ground and cave holders keep their scene state; every other optional part starts
		// hidden.
		transitionHolder.SetActive(false);
		glowHolder.SetActive(false);
		rankHolder.SetActive(false);
		sparkleHolder.SetActive(false);
		torchHolder.SetActive(false);
	}
	
	// Use this for initialization
	void Start () 
	{
		button.OnClick += OnButtonClick;
		button.OnDown += OnButtonDown;
		button.OnUp += OnButtonUp;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void TransitionDone (tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		transitionHolder.SetActive(false);
		caveHolder.SetActive(true);
		tk2dSprite sprite = caveHolder.GetComponent<tk2dSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName(clearedCaveSpriteId);
	}
	
	public void ShowGlow ()
	{
		glowHolder.SetActive(true);
		fadeAnimation.fadeType = FadeAnimation.FadeType.FadeIn;
		fadeAnimation.StartFade();
	}
	
	public void HideGlow ()
	{
		// The glow holder is activated for the fade-out too, and nothing here deactivates it once
		// the fade ends.
		glowHolder.SetActive(true);
		fadeAnimation.fadeType = FadeAnimation.FadeType.FadeOut;
		fadeAnimation.StartFade();
	}
	
	public void SetRank(RankStar rank)
	{
		rankHolder.SetActive(true);
		rankController.SetRank(rank);
	}
	
	public void SetRankAnimated(RankStar rank)
	{
		rankHolder.SetActive(true);
		rankController.SetRankAnimated(rank);
	}
	
	public void SetCleared ()
	{
		tk2dSprite sprite = caveHolder.GetComponent<tk2dSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName(clearedCaveSpriteId);
	}
	
	/// <summary>
	/// The rank stars animate in while the transition plays; the cave stays hidden until
	/// TransitionDone shows it with the cleared sprite.
	/// </summary>
	public void PlayClearAnimation (RankStar rank)
	{
		caveHolder.SetActive(false);
		groundHolder.SetActive(true);
		rankHolder.SetActive(true);
		torchHolder.SetActive(false);
		glowHolder.SetActive(false);
		sparkleHolder.SetActive(false);
		transitionHolder.SetActive(false);
		
		rankController.SetRankAnimated(rank);
		
		transitionHolder.SetActive(true);
		transition.Play();
	}
	
	public void PlayUnlockAnimation ()
	{
		groundHolder.SetActive(true);
		caveHolder.SetActive(true);
		torchHolder.SetActive(true);
		rankHolder.SetActive(false);
		glowHolder.SetActive(false);
		sparkleHolder.SetActive(false);
		transitionHolder.SetActive(false);
		
		// The cave's legacy Animation plays its default clip alongside the tk2d torch and
		// ground-indicator animators.
		Animation anim = caveHolder.GetComponent<Animation>();
		anim.Play();
		
		torchBurn.Play();
		groundIndicatorRevolve.Play();
	}
	
	public void HideRank ()
	{
		rankHolder.SetActive(false);
	}
	
	public void HideTransition ()
	{
		transitionHolder.SetActive(false);
	}
	
	public void ShowSparkle ()
	{
		sparkleHolder.SetActive(true);
		ParticleEmitter emitter = sparkleHolder.GetComponent<ParticleEmitter>();
		emitter.emit = true;
	}
	
	public void HideSparkle ()
	{
		// Only stops emission; the sparkle holder itself stays active.
		ParticleEmitter emitter = sparkleHolder.GetComponent<ParticleEmitter>();
		emitter.emit = false;
	}
	
	void OnButtonClick ()
	{
		if (OnMarkerClicked != null )
			OnMarkerClicked(this);
	}
	
	void OnButtonDown ()
	{
		ShowGlow ();
	}
	
	void OnButtonUp ()
	{
		HideGlow ();
	}
	
}
