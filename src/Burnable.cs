/*
 * Tracks whether a map object is normal, burning, burned or unburnable and applies each state's
 * visuals and callbacks through CurrentState. Each state has enter, update and exit handlers named
 * after its State value. Entering Normal, Burning or Burned raises the matching message event and
 * invokes OnNormalized, OnBurning or OnBurned. Enabling resets the object to Normal, and a health
 * death event switches it to Unburnable. Start must run before Burned is entered with
 * canBeRestored set, because it caches the EffectsController that registers the restore effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Burnable : FiniteStateMachineBase {
    public const string EVENT_STATE_NORMAL = "EventStateNormal";
    public const string EVENT_STATE_BURNING = "EventStateBurning";
    public const string EVENT_STATE_BURNED = "EventStateBurned";

    public enum State {Normal = 1, Burning = 2, Burned = 3, Unburnable = 4}

    public List<String> detectTags = new List<string>();

    [Header("Configuration")]
    public bool expires = true;
    public bool canBeRestored = true;
    public float fireSpread = 5.0f;
    public float fireResistance = 5.0f;
    public float restoreTime = 10.0f;
    public float restoreTimeAllowance;
    public float burnTime = 10.0f;
    public float burnTimeAllowance;
    public float burnDamage = 1.0f;
    public MapObjectEffect mapObjectEffectData;
    /// <summary>
    /// These objects are shown while Normal and hidden while Burned.
    /// </summary>
    public List<GameObject> disableVisuals = new List<GameObject>();

    [Header("Burned Visual")]
    public tk2dSprite burnableSprite;
    public string normalStateSpriteKey;
    public Vector3 normalStatePosition;
    public string burnedStateSpriteKey;
    public Vector3 burnedStatePosition;

    [Header("Burning Visual")]
    public BurnAnimationController burningAnimationPrefab;
    public Transform burningAnimationParent;
    public Vector3 burningEffectPosition;
    public float burningEffectRotation;
    public string burningAnimationClipName;

    public int FireSourceInContact
    {
        get { return fireSourceInContact; }
        set {
            fireSourceInContact = value;
            // Counts below zero are stored as zero, so extra decrements cannot drive the count
            // negative.
            if (fireSourceInContact < 0) {
                fireSourceInContact = 0;
            }

            if ((State)CurrentState == State.Burning && fireSourceInContact == 0) {
            }
        }
    }

    public GameObject DamageSource
    {
        get { return damageSource; }
    }

    /// <summary>
    /// Invoked at the end of the matching enter handlers; unset callbacks are skipped.
    /// </summary>
    public System.Action<Burnable> OnNormalized;
    public System.Action<Burnable> OnBurned;
    public System.Action<Burnable> OnBurning;

    private BurnAnimationController burningAnimationInstance;
    private int fireSourceInContact;

    private EffectsController effectsController;
    private GameObject damageSource;

    void OnEnable () {
        // Enabling always restarts from Normal, including a pooled object that was burned or
        // unburnable.
        CurrentState = State.Normal;

        MessagingExtension.AddEventListener(gameObject, "EventOnHealthDied", OnHealthDead);
    }

    void OnDisable () {
        MessagingExtension.RemoveEventListener(gameObject, "EventOnHealthDied", OnHealthDead);
    }

    void Start() {
        effectsController = GetComponent<EffectsController> ();

        // A child object created here carries a MapObjectEffectDataHolder with
        // mapObjectEffectData, and DamageSource exposes it.
        damageSource = new GameObject ("burnableDamageSource");
        damageSource.transform.parent = transform;

        MapObjectEffectDataHolder dataHolder = damageSource.AddComponent<MapObjectEffectDataHolder> ();
        dataHolder.mapObjectEffectData = mapObjectEffectData;
    }

    public float RestoreTimeWithAllowance() {
        // Float Random.Range includes both ends, and Range(0, 2) with ints returns 0 or 1, so the
        // allowance is a random magnitude with a random sign. Example: restoreTime 10 and
        // allowance 2 give a value from 8 to 12.
        float allowance = UnityEngine.Random.Range (0, restoreTimeAllowance);
        int sign = UnityEngine.Random.Range(0, 2);
        if (sign == 1) {
            allowance *= -1;
        }

        return restoreTime + allowance;
    }

    /// <summary>
    /// Applies the same random spread to burnTime, using burnTimeAllowance.
    /// </summary>
    public float BurnTimeWithAllowance() {
        float allowance = UnityEngine.Random.Range (0, burnTimeAllowance);
        int sign = UnityEngine.Random.Range(0, 2);
        if (sign == 1) {
            allowance *= -1;
        }

        return burnTime + allowance;
    }

    #region NORMAL_STATE
    IEnumerator NormalEnterState() {
        MessagingExtension.RaiseEvent (gameObject, EVENT_STATE_NORMAL);

        if (burnableSprite != null) {
            burnableSprite.SetSprite(normalStateSpriteKey);

            // A zero vector means the sprite keeps its current local position rather than moving
            // to the origin.
            if (normalStatePosition.Equals(Vector3.zero) == false) {
                burnableSprite.transform.localPosition = normalStatePosition;
            }
        }

        foreach (GameObject go in disableVisuals) {
            go.SetActive (true);
        }

        if (OnNormalized != null) { OnNormalized (this); }
        yield break;
    }

    void NormalUpdate() {
    }

    IEnumerator NormalExitState() {
        yield break;
    }
    #endregion

    #region BURNING_STATE
    IEnumerator BurningEnterState() {
        MessagingExtension.RaiseEvent (gameObject, EVENT_STATE_BURNING);

        #region event
        if (burningAnimationPrefab != null) {
            // The animation is instantiated once and reused afterwards; later burns reactivate it,
            // since BurningExitState deactivates it. Its parent falls back to this transform.
            if (burningAnimationInstance == null) {
                burningAnimationInstance = Instantiate(burningAnimationPrefab) as BurnAnimationController;

                if (burningAnimationParent != null) {
                    burningAnimationInstance.transform.parent = burningAnimationParent;
                } else {
                    burningAnimationInstance.transform.parent = transform;
                }

                if (burningEffectPosition.Equals(Vector3.zero) == false) {
                    burningAnimationInstance.transform.localPosition = burningEffectPosition;
                }

                // Sets the world rotation about the z axis to burningEffectRotation degrees.
                burningAnimationInstance.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, burningEffectRotation));
            } else {
                burningAnimationInstance.gameObject.SetActive(true);
            }

            burningAnimationInstance.Play (burningAnimationClipName);
        }
        #endregion

        if (OnBurning != null) { OnBurning (this); }
        yield break;
    }

    void BurningUpdate() {

    }

    IEnumerator BurningExitState() {
        // Stops and hides the burning animation, keeping the instance for the next burn.
        if (burningAnimationInstance != null) {
            burningAnimationInstance.Stop();
            burningAnimationInstance.gameObject.SetActive(false);
        }
        yield break;
    }
    #endregion

    #region BURNED_STATE
    IEnumerator BurnedEnterState() {
        MessagingExtension.RaiseEvent (gameObject, EVENT_STATE_BURNED);

        #region event
        if (burnableSprite != null) {
            burnableSprite.SetSprite(burnedStateSpriteKey);
            if (burnedStatePosition.Equals(Vector3.zero) == false) {
                burnableSprite.transform.localPosition = burnedStatePosition;
            }
        }

        foreach (GameObject go in disableVisuals) {
            go.SetActive (false);
        }

        // The randomized duration is set before PlayEffect, so the expiration timer starts with
        // it. Registering with the controller lets the effect be removed from its list when it
        // ends.
        if (this.canBeRestored) {
            RestoreBurnedEffect restoreBurntEffect = this.gameObject.AddComponent<RestoreBurnedEffect>();
            restoreBurntEffect.Duration = RestoreTimeWithAllowance ();
            effectsController.AddEffect (restoreBurntEffect);
            restoreBurntEffect.PlayEffect (true);
        }
        #endregion

        if (OnBurned != null) { OnBurned (this); }
        yield break;
    }

    void BurnedUpdate() {
    }

    IEnumerator BurnedExitState() {
        yield break;
    }
    #endregion

    #region UNBURNABLE_STATE
    IEnumerator UnburnableEnterState() {
        // Ends any fire and extinguisher effects found on this object.
        FireEffect existingFireEffect = GetComponent<FireEffect> ();
        if (existingFireEffect != null) {
            existingFireEffect.EndFX ();
        }

        FireExtinguisher extinguisherEffect = GetComponent<FireExtinguisher> ();
        if (extinguisherEffect != null) {
            extinguisherEffect.EndFX();
        }

        // The return to Normal waits the plain restoreTime, without the random allowance used
        // after burning.
        if (canBeRestored) {
            StartCoroutine (ConvertToBurnable (restoreTime));
        }

        yield break;
    }

    IEnumerator ConvertToBurnable(float time) {
        yield return new WaitForSeconds (time);
        CurrentState = State.Normal;
    }

    void UnburnableUpdate() {
    }

    IEnumerator UnburnableExitState() {
        yield break;
    }
    #endregion

    public void AddFireExtinguisher() {
        FireExtinguisher existingExtinguisher = gameObject.GetComponent<FireExtinguisher> ();
        FireEffect existingFireeffect = gameObject.GetComponent<FireEffect> ();

        if (existingExtinguisher != null) {
            // If a fire effect remains, this resets the extinguisher to end when the fire would.
            if (existingFireeffect != null) {
                existingExtinguisher.Duration = existingFireeffect.RemainingTime;
            }
        } else if (existingFireeffect != null) {
            existingExtinguisher = gameObject.AddComponent<FireExtinguisher> ();
            existingExtinguisher.Duration = existingFireeffect.RemainingTime;
            effectsController.AddEffect (existingExtinguisher);
            existingExtinguisher.PlayEffect (true);
        }
    }

    private void OnHealthDead() {
        // Death makes the object Unburnable whatever its current state.
        CurrentState = State.Unburnable;
    }
}
