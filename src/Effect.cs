/*
 * Base for timed gameplay effects that carry per-stat modifiers and overridable visual hooks.
 * PlayEffect marks the effect started, starts the Expiration coroutine when it should expire, and
 * calls PrepareFX and then PlayFX, or repeats PlayFX on a timer. Modifiers apply only between
 * starting and expiring. EndFX stops repetition, invokes OnExpired, marks the effect expired and
 * destroys the component, whether it is reached through expiration or called directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Effect : MonoBehaviour {

    public delegate void EffectDelegate(Effect effect);

    public int StackCounter = 0;

    private float duration = 0.0f;
    private float timeStarted = 0.0f;

    protected bool isExpired = false;
    protected bool isStarted = false;

    private Dictionary<StatID, Modifier> modifiers;
    private Coroutine expirationRoutine;
    
    public EffectDelegate OnExpired;
    
    public float Duration {
        get {
            return duration;
        }

        set {
            duration = value;
            // Negative durations become zero. Changing the duration on a running effect restarts
            // Expiration, so the full new duration counts from now while timeStarted stays
            // unchanged.
            if (duration <= 0) {
                duration = 0;
            }
            if (isStarted == true && isExpired == false) {
                if (expirationRoutine != null) { StopCoroutine (expirationRoutine); }
                expirationRoutine = StartCoroutine(Expiration());
            }
        }
    }

    public float RemainingTime {
        get {
            // Not clamped: with duration 10 started 3 s ago it returns 7, and it turns negative
            // once the elapsed time passes the duration.
            float timeElapsed = Time.time - timeStarted;
            return duration - timeElapsed;
        }
    }

    public bool IsExpired {
        get { return isExpired; }
    }

    public Dictionary<StatID, Modifier> Modifiers {
        get 
        {
            if (modifiers == null)
                modifiers = new Dictionary<StatID, Modifier> ();
            return modifiers;
        }
    }

    private void OnDisable () {
        CancelInvoke ();
    }

    #region MODIFIERS
    public void AddModifier (StatID statID, Modifier mod) {
        // The first modifier for a stat wins; later ones for the same stat are ignored until it is
        // removed.
        if (Modifiers.ContainsKey (statID) == false) {
            Modifiers.Add (statID, mod);
        }
    }

    public void RemoveModifier (StatID statID) {
        if (Modifiers.ContainsKey (statID) == true) {
            Modifiers.Remove (statID);
        }
    }

    public void RemoveAllModifiers () {
        Modifiers.Clear ();
    }
    #endregion

    public bool HasStatID(StatID statID) {
        return Modifiers.ContainsKey(statID);
    }

    #region EFFECTOR
    public float ApplySubsequentStackStatModifier (StatID StatID, float currentValue, string criteria) {
        // always return the original value when not active
        if (isExpired == true || isStarted == false) { return currentValue; }

        if (Modifiers.ContainsKey (StatID) == true) {
            Modifier mod = Modifiers [StatID];
            // A modifier counts when its criteria equal the requested one or are CRITERIA_NONE.
            // This method uses subsequentStackAmount instead of amount.
            if (mod.criteria.Equals (criteria) == true || mod.criteria.Equals (Modifier.CRITERIA_NONE) == true) {
                switch (mod.type) {
                case Modifier.ModifierType.Additive:
                    currentValue += mod.subsequentStackAmount;
                    break;
                case Modifier.ModifierType.Multiplicative:
                    currentValue *= mod.subsequentStackAmount;
                    break;
                }
            }
        }
        return currentValue;
    }

    public float ApplyStatModifier (StatID statID, float currentValue, string criteria) {
        // always return the original value when not active
        if (isExpired == true || isStarted == false) { return currentValue; }

        if (Modifiers.ContainsKey (statID) == true) {
            Modifier mod = Modifiers [statID];
            if (mod.criteria.Equals (criteria) == true || mod.criteria.Equals (Modifier.CRITERIA_NONE) == true) {
                // Example: current 5 with an Additive amount of 2 gives 7, and a Multiplicative
                // amount of 0.5 gives 2.5. Any other type leaves the value unchanged.
                switch (mod.type) {
                case Modifier.ModifierType.Additive:
                    currentValue += mod.amount;
                    break;
                case Modifier.ModifierType.Multiplicative:
                    currentValue *= mod.amount;
                    break;
                }
            }
        }
        return currentValue;
    }
    #endregion

    #region PLAY FX
    public void PlayEffect (bool shouldExpire = true) {
        // Each effect plays at most once; a started or expired effect ignores further calls.
        if (isStarted == true || isExpired == true) { return; }

        isStarted = true;
        // Coroutines cannot start on an inactive GameObject, so expiration is scheduled only while
        // it is active.
        if (shouldExpire == true && gameObject.activeSelf == true) { expirationRoutine = this.StartCoroutine (Expiration ()); }
        timeStarted = Time.time;

        PrepareFX ();
        PlayFX ();
    }

    private IEnumerator DelayedPlayEffect (float delay, bool shouldExpire) {
        yield return new WaitForSeconds (delay);
        PlayEffect (shouldExpire);
    }

    public void PlayEffect (float repeatRate, bool shouldExpire = true) {
        if (isStarted == true || isExpired == true) { return; }

        isStarted = true;

        if (shouldExpire == true) { expirationRoutine = this.StartCoroutine (Expiration ()); }
            
        timeStarted = Time.time;

        PrepareFX ();

        // PlayFX is invoked by name, first after 0.1 s and then every repeatRate seconds, until
        // EndFX or OnDisable cancels it.
        InvokeRepeating ("PlayFX", 0.1f, repeatRate);
    }

    private IEnumerator DelayedPlayEffect (float delay, float repeatRate, bool shouldExpire) {
        yield return new WaitForSeconds (delay);
        PlayEffect (repeatRate, shouldExpire);
    }

    public void PlayEffectAfterDelay(float delay, bool shouldExpire = true) {
        StartCoroutine (DelayedPlayEffect (delay, shouldExpire));
    }

    public void PlayEffectAfterDelay(float repeatRate, float delay, bool shouldExpire = true) {
        StartCoroutine(DelayedPlayEffect(delay, repeatRate, shouldExpire));
    }

    protected virtual void PrepareFX () {
    }

    protected virtual void PlayFX () {	
    }
    #endregion

    #region END FX
    protected virtual void OnCompleted () {
    }
    
    public virtual void EndFX () {
        CancelInvoke ("PlayFX");

        // OnExpired fires before the component is destroyed, which lets EffectsController drop it
        // from its list.
        if (OnExpired != null) {
            OnExpired (this);
        }

        isExpired = true;
        Destroy (this);
    }
    #endregion

    public void ExtendDuration(float extraTime) {
        // Goes through the Duration setter, so a running effect restarts its timer with the longer
        // total.
        Duration += extraTime;
    }

    public void StopExpiration () {
        // The effect then stays active until EndFX is called directly.
        if (expirationRoutine != null) { StopCoroutine (expirationRoutine); }
    }

    #region COROUTINES
    IEnumerator Expiration () {
        // Duration is read once, when the wait starts. OnCompleted runs only on this natural
        // expiry, not when EndFX is called directly.
        yield return new WaitForSeconds (Duration);

        OnCompleted ();
        EndFX ();
    }
    #endregion
}
