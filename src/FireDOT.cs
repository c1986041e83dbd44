/*
 * Burning effect. It tints the sprite orange when prepared, deals a fixed damage with no attacker
 * each time it plays, and turns the sprite white again when it ends.
 */
using UnityEngine;

public class FireDOT : Effect {

	Color color;
	
	tk2dSprite sp;
	
	IDamageReceiver damageReceiver;
	
	public float damage = 100;
	
	void Awake() {
		color = new Color(1, 0.37f, 0.17f);
		
		sp = GetComponent<tk2dSprite>();
		
		damageReceiver = GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
	}
	
	protected override void PrepareFX() {
		sp.color = color;
		
		base.PrepareFX();
	}
	
	protected override void PlayFX() {
		base.PlayFX();
		
		// Take some damage.
		damageReceiver.TakeDamage(damage, null);
	}
	
	public override void EndFX() {
		base.EndFX();
		
		// The tint is reset only if it is still this effect's orange, so a colour set by something
		// else in the meantime stays.
		if(sp.color == color) {
			sp.color = new Color(1, 1, 1);
		}
    }

}
