/*
 * Slows detected objects inside a tree's trigger using a counted "treeSlow" SlowEffect, the same
 * way the tar placer does. It also shakes the tree. The first qualifying entry turns on the leaf
 * children that carry tk2dAnimationAdapter and starts a loop that replays the object's Animation
 * every 0.5 s. When enemyCount falls to zero or below, the loop stops and the leaves are turned
 * off. Burnable state events switch canShake, so a burned tree does not start shaking and a
 * restored one can again.
 */
using System.Collections.Generic;
using System.Linq;
using TagFrenzy;
using UnityEngine;

/*
 * This class will place slow effect component on the object on enter with
 * tag that's specified in detectTags list
 */
public class TreeSlowEffectPlacer : MonoBehaviour
{
    public const string TREE_SLOW_NAME = "treeSlow";

    public float slow;
    public float slowStack;
    public Modifier.ModifierType modifierType;
    public List<string> detectTags = new List<string>();

    /// <summary>
    /// Found in Start. When null, the tree never shakes.
    /// </summary>
    private Animation treeAnimation;
    /// <summary>
    /// Raised only when a new treeSlow effect is created, yet lowered on every detected exit, so it
    /// can drop below zero. The end-of-shake test uses &lt;= 0.
    /// </summary>
    int enemyCount = 0;

    private bool isShaking = false;

    /// <summary>
    /// Gathered once in Start.
    /// </summary>
    List<GameObject> treeLeaves = new List<GameObject>();

    private bool canShake = true;

    private void Start()
    {
        treeAnimation = this.GetComponent<Animation>();

        // Without includeInactive, GetComponentsInChildren returns only active children, so leaves
        // that are inactive at Start are never toggled.
        tk2dAnimationAdapter[] allAniamtionAdapters = this.gameObject.GetComponentsInChildren<tk2dAnimationAdapter>();
        foreach (tk2dAnimationAdapter aanimationAdapter in allAniamtionAdapters)
        {
            treeLeaves.Add(aanimationAdapter.gameObject);
        }
            
    }
    private void OnEnable()
    {
        gameObject.AddEventListener<GameObject>("EventOnObjectEnter", OnObjectEnter);
        gameObject.AddEventListener<GameObject>("EventOnObjectExit", OnObjectExit);

        gameObject.AddEventListener("EventStateNormal", OnBurnableStateNormal);
        gameObject.AddEventListener("EventStateBurning", OnBurnableStateBurning);
        gameObject.AddEventListener("EventStateBurned", OnBurnableStateBurned);
    }

    private void OnDisable()
    {
        gameObject.RemoveEventListener<GameObject>("EventOnObjectEnter", OnObjectEnter);
        gameObject.RemoveEventListener<GameObject>("EventOnObjectExit", OnObjectExit);

        gameObject.RemoveEventListener("EventStateNormal", OnBurnableStateNormal);
        gameObject.RemoveEventListener("EventStateBurning", OnBurnableStateBurning);
        gameObject.RemoveEventListener("EventStateBurned", OnBurnableStateBurned);

        // remove slow effect and counters on exit
        List<Collider> contacts = GetComponent<Trigger>().Contacts;
        if (contacts != null)
        {
            foreach (Collider contact in contacts)
            {
                OnObjectExit(contact.gameObject);
            }
        }
    }

    /* Animation Adapter Refreshes Map Object Renderer when enabled
     * and it will impact tar rendering queue. So we enable animation
     * adapter when tree starts to shake and enemy enters*/
    private void EnableAnimationAdapter(bool value)
    {
        foreach (GameObject treeLeave in treeLeaves)
        {
            // Turns the entire leaf objects on or off, not just the adapter components.
            treeLeave.SetActive(value);
        }
    }

    private bool ShouldDetect(GameObject go)
    {
        if (detectTags.Count == 0)
        {
            return false;
        }
        else
        {
            return detectTags.Intersect(go.tags()).Any();
        }
    }

    private void ShakeTree()
    {        
        treeAnimation.Play();
        // Invoking by name reschedules this same method, so the animation restarts every 0.5 s
        // until CancelInvoke("ShakeTree").
        Invoke("ShakeTree", 0.5f);
    }

    /*
     * Enter and exit callbacks
     * */
    private void OnObjectEnter(GameObject go)
    {
        if (!ShouldDetect(go))
        {
            return;
        }

        // begin shake
        if (!isShaking && canShake && treeAnimation != null)
        {
            EnableAnimationAdapter(true);
            isShaking = true;
            ShakeTree();
        }

        SlowEffect[] slowEffects = go.GetComponents<SlowEffect>();
        if (slowEffects != null)
        {
            foreach (SlowEffect effect in slowEffects)
            {
                if (effect.name.Equals(TREE_SLOW_NAME))
                {
                    effect.StackCounter++;
                    return;
                }
            }
        }

        EffectsController effectsController = go.GetComponent<EffectsController>();
        if (effectsController == null)
        {
            return;
        }

        // Only objects that get a fresh effect are counted. Stacked re-entries and objects without
        // an EffectsController are not.
        enemyCount++;
        SlowEffect slowEffect = go.AddComponent<SlowEffect>();
        slowEffect.slow = slow;
        slowEffect.slowStack = slowStack;
        slowEffect.modifierType = modifierType;

        slowEffect.name = TREE_SLOW_NAME;
        slowEffect.StackCounter++;
        effectsController.AddEffect(slowEffect);
        slowEffect.PlayEffect(false);

    }

    private void OnObjectExit(GameObject go)
    {
        if (!ShouldDetect(go))
        {
            return;
        }

        // The shake stops as soon as the count reaches zero or below, before the slow bookkeeping
        // below.
        enemyCount--;
        
        // end shake
        if (enemyCount <= 0 && isShaking && treeAnimation != null)
        {
            treeAnimation.Stop();
            EnableAnimationAdapter(false);
            isShaking = false;
            CancelInvoke("ShakeTree");
        }

        SlowEffect[] slowEffects = go.GetComponents<SlowEffect>();
        if (slowEffects != null)
        {
            foreach (SlowEffect effect in slowEffects)
            {
                if (effect.name.Equals(TREE_SLOW_NAME))
                {
                    effect.StackCounter--;
                    if (effect.StackCounter <= 0)
                    {
                        effect.EndFX();
                    }
                }
            }
        }
    }

    private void OnBurnableStateNormal()
    {
        // canShake only blocks starting a shake. A shake that is already running continues until
        // the count drops.
        canShake = true;
    }

    /// <summary>
    /// The Burning state changes nothing, so a burning tree can still start shaking.
    /// </summary>
    private void OnBurnableStateBurning()
    {

    }

    private void OnBurnableStateBurned()
    {
        canShake = false;
    }
}
