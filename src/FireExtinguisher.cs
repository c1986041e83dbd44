/*
 * On completion, if the object has a FireEffect, this ends it, which stops its spread timers, and
 * resets the object's Burnable to Normal before the base completion runs.
 */
using UnityEngine;

public class FireExtinguisher : Effect {
    protected override void PrepareFX() {
        base.PrepareFX();
    }

    protected override void PlayFX() {
        base.PlayFX();
    }

    protected override void OnCompleted() {
        FireEffect fireEffect = GetComponent< FireEffect >();
        if(fireEffect != null) {
            fireEffect.EndFX();

            Burnable burnable = GetComponent< Burnable >();
            burnable.CurrentState = Burnable.State.Normal;
        }

        base.OnCompleted();
    }

    public override void EndFX() {
        base.EndFX();
    }
}
