/*
 * Plays the notAllowed sprite clip from its start each time PlayAnimation is called and
 * deactivates this GameObject when that clip completes; completions of other clips are ignored.
 */
using UnityEngine;

public class RestrictedController : MonoBehaviour {
	
	public string notAllowedClip = "notAllowed";
	
	private tk2dSpriteAnimator animator;
	
	void Awake () {
		animator = GetComponent<tk2dSpriteAnimator>();
		animator.AnimationCompleted += AnimationCompletedDelegated;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void PlayAnimation () {
		animator.Stop();
		animator.Play(notAllowedClip);
	}
	
	void AnimationCompletedDelegated (tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip) {
		if(clip.name.Equals(notAllowedClip)) {
			gameObject.SetActive(false);
		}
	}
}
