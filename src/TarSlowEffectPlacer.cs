/*
 * Slows objects while they are inside tar by keeping one "tarSlow" SlowEffect per detected object.
 * Overlaps are counted in StackCounter. The first entry creates the effect and plays it through
 * the object's EffectsController. Later entries only raise the counter. Each exit lowers it and
 * ends the effect once it reaches zero or below. Disabling the placer unregisters the event
 * listeners and replays an exit for every current contact of the Trigger, so no counters are left
 * behind.
 */
using System.Collections.Generic;
using System.Linq;
using TagFrenzy;
using UnityEngine;

/*
 * This class will place slow effect component on the object on enter with
 * tag that's specified in detectTags list
 */
public class TarSlowEffectPlacer : MonoBehaviour
{
    public const string TAR_SLOW_NAME = "tarSlow";

    /// <summary>
    /// Both values are copied into each newly created SlowEffect; changing them later does not
    /// affect effects already created.
    /// </summary>
    public float slow;
    public float slowStack;
    public Modifier.ModifierType modifierType;
    /// <summary>
    /// An empty list turns detection off completely; see ShouldDetect.
    /// </summary>
    public List<string> detectTags = new List<string>();

    private void OnEnable()
    {
        gameObject.AddEventListener<GameObject>("EventOnObjectEnter", OnObjectEnter);
        gameObject.AddEventListener<GameObject>("EventOnObjectExit", OnObjectExit);
    }

    private void OnDisable()
    {
        gameObject.RemoveEventListener<GameObject>("EventOnObjectEnter", OnObjectEnter);
        gameObject.RemoveEventListener<GameObject>("EventOnObjectExit", OnObjectExit);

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

    private bool ShouldDetect(GameObject go)
    {
        if (detectTags.Count == 0)
        {
            return false;
        }
        else
        {
            // An object counts as detected when it shares at least one TagFrenzy tag with
            // detectTags.
            return detectTags.Intersect(go.tags()).Any();
        }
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

        // The effect is matched by name. With two overlapping tar patches: entering A creates the
        // effect with counter 1, entering B raises it to 2, leaving A drops it to 1, and leaving B
        // drops it to 0 and ends it.
        SlowEffect[] slowEffects = go.GetComponents<SlowEffect>();
        if (slowEffects != null)
        {
            foreach (SlowEffect effect in slowEffects)
            {
                if (effect.name.Equals(TAR_SLOW_NAME))
                {
                    effect.StackCounter++;
                    return;
                }
            }
        }

        // Objects without an EffectsController are never slowed, and no counter is started for
        // them.
        EffectsController effectsController = go.GetComponent<EffectsController>();
        if (effectsController == null)
        {
            return;
        }

        SlowEffect slowEffect = go.AddComponent<SlowEffect>();
        slowEffect.slow = slow;
        slowEffect.slowStack = slowStack;
        slowEffect.modifierType = modifierType;

        slowEffect.name = TAR_SLOW_NAME;
        // The new effect starts at a count of 1 for this entry.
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

        SlowEffect[] slowEffects = go.GetComponents<SlowEffect>();
        if (slowEffects != null)
        {
            foreach (SlowEffect effect in slowEffects)
            {
                // The loop does not stop at the first match, so every component named "tarSlow" is
                // decremented.
                if (effect.name.Equals(TAR_SLOW_NAME))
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
}
