/*
 * A water trigger that slows tagged ground monsters, heroes and units while they are inside it. On
 * entry it adds a WaterSlowEffect with a multiplicative MoveSpeed modifier, unless the object
 * already has one. On exit it removes that modifier and destroys the effect. While an object stays
 * inside, any MudthrowerEffect on it is stripped.
 */
using UnityEngine;


public class WaterTileEffect : MonoBehaviour
{
    public float slow;
    /// <summary>
    /// Takes the slow factor from effectData.SpeedModifier, or 0.3 when no data is given. If Init
    /// is never called, the serialized slow value is used.
    /// </summary>
    public void Init (MapObjectEffect effectData)
    {
        if(effectData != null)
             slow = effectData.SpeedModifier;
        else
             slow = 0.3f;
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerStay(Collider collider)
    {
        if (collider.gameObject.CompareTag(MonsterTags.monsterGround) ||
            collider.gameObject.CompareTag("Hero") ||
            collider.gameObject.CompareTag("Unit"))
        {
            EffectsController effectsController = collider.gameObject.GetComponent<EffectsController>();
            MudthrowerEffect effect = collider.gameObject.GetComponent<MudthrowerEffect>();

            // Water clears a mud slow: its MoveSpeed modifier is removed, it is taken off the
            // controller, and its FX is ended.
            if (effect != null)
            {
                effect.RemoveModifier(StatID.MoveSpeed);
                effectsController.RemoveEffect(effect);
                effect.EndFX();
            }
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag(MonsterTags.monsterGround) ||
            collider.gameObject.CompareTag("Hero") ||
            collider.gameObject.CompareTag("Unit"))
        {
            var effect = collider.gameObject.GetComponent<WaterSlowEffect>();

            // An object that already carries a WaterSlowEffect, from this tile or another, is not
            // slowed a second time.
            if (effect != null)
            {
                return;
            }

            // The object must have an EffectsController, which is fetched and used below without a
            // null check.
            effect = collider.gameObject.AddComponent<WaterSlowEffect>();

            Modifier modifier = new Modifier();
            modifier.amount = slow;
            modifier.type = Modifier.ModifierType.Multiplicative;

            effect.AddModifier(StatID.MoveSpeed, modifier);

            EffectsController effectsController = collider.gameObject.GetComponent<EffectsController>();
            effectsController.AddEffect(effect);
            effect.PlayEffect(false);
        }
    }

    private void OnTriggerExit(Collider collider)
    {

        if (collider.gameObject.CompareTag(MonsterTags.monsterGround) ||
            collider.gameObject.CompareTag("Hero") ||
            collider.gameObject.CompareTag("Unit"))
        {
            var effect = collider.gameObject.GetComponent<WaterSlowEffect>();

            if (effect == null)
            {
                return;
            }

            // Undoes the entry steps in reverse: modifier first, then controller registration,
            // then the component itself.
            effect.RemoveModifier(StatID.MoveSpeed);

            EffectsController effectsController = collider.gameObject.GetComponent<EffectsController>();
            effectsController.RemoveEffect(effect);
            Destroy(effect);

        }
    }
}
