/*
 * Sets its own Burnable burning, raises a take-damage event with damage and damageSource each time
 * it plays, and spreads fire to objects it touches. Each tagged contact with a Burnable gets a
 * coroutine, kept in affectedBurnables, that waits out that contact's fire resistance and then
 * adds a new FireEffect to it if it is still Normal. When a contact returns to Normal, its timer
 * restarts. Leaving contact, disabling the object or ending the effect stops the timers, lowers
 * each contact's FireSourceInContact and forces expires on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TagFrenzy;
using UnityEngine;

public class FireEffect : Effect {
    public float damage = 10f;
    public bool continuousBurning = false;
    public GameObject damageSource = null;
    public float fireSpread = 5f;
    public List<string> detectTags = new List<string>();

    private Burnable myBurnable = null;
    /// <summary>
    /// Holds one running timer per Burnable in contact. A key is present exactly while this effect
    /// is subscribed to that Burnable's OnNormalized and has raised its FireSourceInContact.
    /// </summary>
    private Dictionary<Burnable, Coroutine> affectedBurnables = new Dictionary<Burnable, Coroutine>();

    void OnEnable() {
        gameObject.AddEventListener< GameObject >("EventOnObjectEnter", OnObjectEnter);
        gameObject.AddEventListener< GameObject >("EventOnObjectExit", OnObjectExit);
    }

    void OnDisable() {
        gameObject.RemoveEventListener< GameObject >("EventOnObjectEnter", OnObjectEnter);
        gameObject.RemoveEventListener< GameObject >("EventOnObjectExit", OnObjectExit);
        
        CleanUp();
    }

    protected override void PrepareFX() {
        base.PrepareFX();

        Burnable targetBurnable = gameObject.GetComponent< Burnable >();
        targetBurnable.CurrentState = Burnable.State.Burning;

        // contacts
        Trigger trigger = GetComponent<Trigger>();
        List<Collider> contacts = trigger.Contacts;
        foreach (Collider contact in contacts) {
            OnObjectEnter(contact.gameObject);
        }


        // This is the same component as targetBurnable. Spread coroutines read it only after their
        // first wait, so assigning it after the loop still reaches them.
        myBurnable = GetComponent< Burnable >();
    }
    protected override void PlayFX() {
        base.PlayFX();

        gameObject.RaiseEvent< float, GameObject >(DamageReceiverMessages.EVENT_TAKE_DAMAGE, damage, damageSource);
    }

    protected override void OnCompleted() {
        base.OnCompleted();
        myBurnable.CurrentState = Burnable.State.Burned;
    }
    
    public override void EndFX() {
        CleanUp();
        base.EndFX();
    }


    #region Target Search
    /// <summary>
    /// An empty detectTags list detects nothing; otherwise one shared tag is enough.
    /// </summary>
    private bool ShouldDetect(GameObject go) {
        // 1. no detect tag no detect
        if(detectTags.Count == 0)
            return false;

        // 2. one of GameObject's tag is in the detectTags
        return detectTags.Intersect(go.tags()).Any();
    }

    private void OnObjectEnter(GameObject go) {
        if (!ShouldDetect(go))
            return;

        Burnable burnable = go.GetComponent<Burnable>();
        if (burnable == null)
            return;

        // A Burnable already tracked is ignored, so repeated enter events neither start a second
        // timer nor count this source twice.
        if (affectedBurnables.ContainsKey(burnable))
            return;

        Coroutine coroutine = StartCoroutine(ConsumeBurnResistance(burnable));

        affectedBurnables.Add(burnable, coroutine);
        burnable.OnNormalized += ScheduleConsumeBurnResistance;
        burnable.FireSourceInContact++;
    }

    void OnObjectExit(GameObject go) {
        if (!ShouldDetect(go))
            return;

        Burnable burnable = go.GetComponent<Burnable>();
        if (burnable == null)
            return;

        if (!affectedBurnables.ContainsKey(burnable))
            return;

        Cleanup(burnable);
        affectedBurnables.Remove(burnable);
    }

    /// <summary>
    /// Runs on OnNormalized. The timer restarts from the full delay, and the new coroutine is
    /// started before the old one is stopped and replaced.
    /// </summary>
    void ScheduleConsumeBurnResistance(Burnable burnable) {
        Coroutine coroutine = StartCoroutine(ConsumeBurnResistance(burnable));

        Coroutine previousCoroutine = affectedBurnables[burnable];
        StopCoroutine(previousCoroutine);

        affectedBurnables[burnable] = coroutine;
    }
    
    private IEnumerator ConsumeBurnResistance(Burnable burnable) {
        // For example, resistance 8 and fireSpread 5 give a 3 second wait; resistance 3 gives -2,
        // which is clamped to 0.
        float effectiveResistance = burnable.fireResistance - fireSpread;
        if (effectiveResistance < 0)
            effectiveResistance = 0;

        yield return new WaitForSeconds(effectiveResistance);

        if (burnable.CurrentState == Burnable.State.Normal) {
            burnable.expires = !continuousBurning;

            FireEffect burnEffect = burnable.gameObject.AddComponent< FireEffect >();
            burnEffect.detectTags = burnable.detectTags;
            burnEffect.fireSpread = burnable.fireSpread;
            
            // These defaults come from this effect and are overridden by this object's Burnable
            // burn damage and source when it has one.
            burnEffect.damage = damage;
            burnEffect.damageSource = gameObject;
            if (myBurnable != null) {
                burnEffect.damage = myBurnable.burnDamage;
                burnEffect.damageSource = myBurnable.DamageSource;
            }

            burnEffect.Duration = burnable.BurnTimeWithAllowance();

            EffectsController effectsController = burnable.gameObject.GetComponent< EffectsController >();
            effectsController.AddEffect(burnEffect);

            burnEffect.PlayEffect(1.0f, burnable.expires);
        }
    }

    void CleanUp() {
        // Cleanup(burnable) does not change the dictionary, so iterating its keys here is allowed;
        // the dictionary is cleared afterwards.
        foreach(Burnable burnable in affectedBurnables.Keys) {
            Cleanup(burnable);
        }

        affectedBurnables.Clear();
    }

    void Cleanup(Burnable burnable) {
        Coroutine coroutine = affectedBurnables[burnable];
        StopCoroutine(coroutine);
        
        burnable.OnNormalized -= ScheduleConsumeBurnResistance;
        burnable.FireSourceInContact--;
        
        // A burnable set to keep burning gets an extinguisher added. Setting expires afterwards
        // means a later cleanup does not add another.
        if(!burnable.expires) {
            burnable.AddFireExtinguisher();
        }

        burnable.expires = true;
    }
    #endregion
}
