/*
 * An effect that deals its damage once each time its FX plays, through the IDamageReceiver found
 * on its own GameObject in Awake.
 */
using UnityEngine;

public class RockSlideDebrisEffect : Effect
{
    public float damage;

    private IDamageReceiver damageReceiver;

    void Awake()
    {
        damageReceiver = GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
    }

    protected override void PlayFX ()
    {
        base.PlayFX();

        damageReceiver.TakeDamage(damage, null);
   
    }

    public override void EndFX ()
    {
        base.EndFX();
    
    }
}
