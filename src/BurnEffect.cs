/*
 * An Effect with a damage value; its overrides only call the base Effect behaviour.
 */
using UnityEngine;

public class BurnEffect : Effect {

    public float damage;

    void Awake () {
    }

    protected override void PrepareFX () {
        base.PrepareFX ();
    }

    protected override void PlayFX () {

        base.PlayFX ();
    }

    public override void EndFX() {
        base.EndFX();
    }
}
