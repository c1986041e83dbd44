/*
 * Plays a cave's build-up in two stages: the body animation runs first, and when it completes the
 * roof is shown and animated, after which OnAnimationCompleted is raised if it has a subscriber.
 * Awake hides both parts, so Play or direct SetActive calls are needed to reveal them.
 */
using UnityEngine;

public class CaveConstructionAnimation : MonoBehaviour {
	
	public GameObject caveBody;
	public GameObject caveRoof;
	public System.Action OnAnimationCompleted;

	public static string caveBodyAnimClipName = string.Empty;
	public static string caveRoofAnimClipName = string.Empty;
	private tk2dSpriteAnimator caveBodyAnimator;
	private tk2dSpriteAnimator caveRoofAnimator;

	private void Awake () {
		this.caveBodyAnimator = this.caveBody.GetComponent<tk2dSpriteAnimator>();
		this.caveBodyAnimator.AnimationCompleted += CaveBodyAnimationCompleted;
		
		this.caveRoofAnimator = this.caveRoof.GetComponent<tk2dSpriteAnimator>();
		this.caveRoofAnimator.AnimationCompleted += CaveRoofAnimationCompleted;
		
		this.caveBody.SetActive(false);
		this.caveRoof.SetActive(false);
	}

	private void Start () {
	}

	public void Play(){
		this.caveBody.SetActive(true);
		this.caveBodyAnimator.Play();
	}

	/// <summary>
	/// Chained from the body animator's completion event; the roof stays hidden until this point.
	/// </summary>
	private void CaveBodyAnimationCompleted(tk2dSpriteAnimator anim,tk2dSpriteAnimationClip clip){
		this.caveRoof.SetActive(true);
		this.caveRoofAnimator.Play();
	}

	private void CaveRoofAnimationCompleted(tk2dSpriteAnimator anim,tk2dSpriteAnimationClip clip){
		if (this.OnAnimationCompleted != null)
		{
			this.OnAnimationCompleted();
		}
	}
}
