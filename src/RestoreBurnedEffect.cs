/*
 * When the effect completes, after the base completion runs, sets the object's Burnable back to
 * Normal from whatever state it was in.
 */
using UnityEngine;

public class RestoreBurnedEffect : Effect {
    protected override void PrepareFX() {
        base.PrepareFX();
    }

    protected override void PlayFX() {
        base.PlayFX();
    }

    protected override void OnCompleted() {
        base.OnCompleted();

        Burnable burnable = gameObject.GetComponent< Burnable >();
        burnable.CurrentState = Burnable.State.Normal;
    }

    public override void EndFX() {
        base.EndFX();
    }
}
