/*
 * Keeps the list of effects on an object and ends them on request. AddEffect assigns its OnExpired
 * handler to each effect, so an effect that ends on its own is removed from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectsController : MonoBehaviour {

    private List<Effect> effects;
    public List<Effect> Effects {
        get { 
            if (this.effects == null) {
                this.effects = new List<Effect> ();
            }
            return effects;
        }
    }

    #region ADD
    public void AddEffect (Effect effect) {
        if (effect == null) { return; }

        // There is no duplicate check: adding the same effect twice lists it twice. The effect's
        // previous OnExpired handler is replaced.
        Effects.Add (effect);
        effect.OnExpired = this.OnExpired;
    }
    #endregion

    #region REMOVE
    public void RemoveEffect (Effect effect) {
        if (effect == null) { return; }

        if (Effects.Contains (effect) == true) {
            // The effect is removed before EndFX, so the OnExpired callback that EndFX raises
            // finds nothing left to remove.
            Effects.Remove (effect);
            effect.RemoveAllModifiers ();
            effect.EndFX ();
        }
    }

    public void RemoveEffect<T> (params StatID[] modifierIDs) {
        if (this.ContainsEffect<T> ()) {
            // Matches the exact runtime type only; subclasses of T are not included.
            List<Effect> effectListOfType = Effects.FindAll (item => item.GetType() == typeof(T));
            for (int i = 0; i < effectListOfType.Count; i++) {
                Effect effect = effectListOfType [i];
                effect.RemoveAllModifiers ();
                effect.EndFX ();
                Effects.Remove (effect);
            }
        }
    }

    public void OnExpired (Effect effect) {
        if (Effects.Contains (effect) == true) {
            Effects.Remove (effect);
        }
    }

    public void RemoveAllEffects () {
        // Drops entries whose components were already destroyed, which Unity compares equal to
        // null.
        Effects.RemoveAll (item => item == null);

        while (this.Effects.Count > 0) {
            if (Effects [0] != null) {
                Effect effect = Effects [0];
                Effects.RemoveAt (0);
                effect.RemoveAllModifiers ();
                effect.EndFX ();
            }
        }
    }
    #endregion

    public bool ContainsEffect<T> () {
        List<Effect> effectListOfType = Effects.FindAll (item => item.GetType() == typeof(T));
        return effectListOfType.Count > 0;
    }
}
