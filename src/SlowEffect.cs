/*
 * Slows movement by adding a MoveSpeed modifier when prepared, and shows an optional animation
 * while the effect plays. The animation object is created once, parented to the character and
 * offset. It is hidden when movement stops and shown again when movement is detected. Tutorial
 * pause messages hide it, and game resume messages hide it when movement was detected; EndFX
 * destroys it.
 */
using UnityEngine;

public class SlowEffect : Effect {
    public string name;
    public float slow = 0f;

    public float slowStack = 0f;
    public Modifier.ModifierType modifierType;

    public GameObject slowEffectAnimationPrefab = null;
    
    private bool isAnimating = false;
    private tk2dSpriteAnimator spriteAnimator;

    private bool movementDetected = false;

    protected override void PrepareFX() {
        Modifier modifier = new Modifier();

        // For example, slow 0.3 gives amount 0.7, and slowStack 0.1 gives subsequentStackAmount
        // 0.9.
        modifier.amount = 1.0f - slow;
        modifier.subsequentStackAmount = 1.0f - slowStack;
        modifier.type = modifierType;

        AddModifier(StatID.MoveSpeed, modifier);
        
        base.PrepareFX();
    }

    protected override void PlayFX() {
        base.PlayFX();
        
        // isAnimating keeps repeated plays from calling AddAnimation again until EndFX clears it.
        if(!isAnimating) {
            isAnimating = true;
            
            AddAnimation();
        }
    }

    public override void EndFX() {
        base.EndFX();
        isAnimating = false;

        RemoveAnimation();
    }

    void OnEnable() {
        gameObject.AddEventListener("EventMovementDetected", OnMovementDetected);
        gameObject.AddEventListener("EventMovementStopped", OnMovementStopped);
        Messenger.AddListener("EventTutorialGamePause", TutorialPause);
        Messenger.AddListener("EventGameResumed", TutorialResume);
    }

    void OnDisable() {
        gameObject.RemoveEventListener("EventMovementDetected", OnMovementDetected);
        gameObject.RemoveEventListener("EventMovementStopped", OnMovementStopped);
        Messenger.RemoveListener("EventTutorialGamePause", TutorialPause);
        Messenger.RemoveListener("EventGameResumed", TutorialResume);
    }

    #region Animation
    private void AddAnimation() {
        // The object is built only once; later calls just restart the existing animator.
        if (spriteAnimator == null && slowEffectAnimationPrefab != null) {
            GameObject slowEffectAnimationGO = (GameObject) Instantiate(slowEffectAnimationPrefab, transform.position, Quaternion.identity);
            slowEffectAnimationGO.transform.parent = transform;

            Vector3 localPosition = slowEffectAnimationGO.transform.localPosition;
            localPosition.x = localPosition.x + 1;
            localPosition.y = localPosition.y - 5;
            localPosition.z = -1;
            slowEffectAnimationGO.transform.localPosition = localPosition;
            
            // If the prefab has no tk2dSpriteAnimator, this stays null, and the created object is
            // then never played, hidden or destroyed by this class.
            spriteAnimator = slowEffectAnimationGO.GetComponent< tk2dSpriteAnimator >();
        }

        if(spriteAnimator != null) {
            spriteAnimator.Play();
        }
    }

    private void RemoveAnimation() {
        if(spriteAnimator != null) {
            spriteAnimator.Stop();
            // Destroying the child object and clearing the reference lets the next AddAnimation
            // build a fresh one.
            GameObject.Destroy(spriteAnimator.gameObject);
            spriteAnimator = null;
        }
    }
    #endregion

    void OnMovementDetected() {
        if(spriteAnimator != null) {
            // Recorded only while an animator exists; TutorialResume reads it.
            movementDetected = true;

            // If the animation is already visible, return without restarting playback.
            if(spriteAnimator.gameObject.activeSelf) return;

            spriteAnimator.gameObject.SetActive(true);
            spriteAnimator.Play();
        }
    }

    void OnMovementStopped() {
        movementDetected = false;

        if(spriteAnimator != null) {
            spriteAnimator.Stop();
            spriteAnimator.gameObject.SetActive(false);
        }
    }
#region Tutorial Hack
    //Extreme hack, but trying to handle the character walk animator
    void TutorialPause() {
	    if(spriteAnimator != null) {
            spriteAnimator.Stop();
            spriteAnimator.gameObject.SetActive(false);
        }
    }
    void TutorialResume() {
        // Acts only when movement was last reported as detected and has not stopped since.
        if(movementDetected && spriteAnimator != null) {
            spriteAnimator.Stop();
            spriteAnimator.gameObject.SetActive(false);
        }
    }
#endregion
}
