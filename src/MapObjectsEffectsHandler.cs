/*
 * Finds the child sprite objects under named scene objects at start. It gives each one an
 * InteractableMapObjectTypeHolder, fills the holder's type and affected tags from cavemanConfig,
 * and listens to its interaction start and stop events. On ice, a start adds an IceSlideEffect to
 * the affected object's EffectsController, or adds a stack to the one it has. A FireballEffect on
 * ice, or on water on a snow map, adds or resets an IceMeltEffect on the holder. A stop removes
 * one stack and takes the slide effect off once no stacks remain. keyPairs links holder names and
 * map object types to the effect keys used to look up config data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapObjectsEffectsHandler : MonoBehaviour
{
    /// <summary>
    /// Names of scene GameObjects found with GameObject.Find; each direct child of a found object
    /// gets its own interactable holder.
    /// </summary>
    public List<string> dynamicMapObjectTypeNames;

    /// <summary>
    /// Decides which config entry water sprites get in GetWaterInteractableTypeData, and whether a
    /// fireball touching water melts ice.
    /// </summary>
    public MapType mapType;

    public string burningEffectPrefabName = "BurningEffect";

    public string waterEffectPrefabName = "WaterEffect";

    public CavemanConfigXML cavemanConfig;

    /// <summary>
    /// Searched by holder name in GetMapObjectType and by map object type in GetEffectKey; in both,
    /// the first matching entry in array order wins.
    /// </summary>
    public TypeAndEffectKeyPair[] keyPairs;

    public GameObject burningEffectPrefab;

    public GameObject waterEffectPrefab;

    /// <summary>
    /// Every holder this handler has subscribed to, kept so OnDisable can unsubscribe from each
    /// one.
    /// </summary>
    public List<InteractableMapObjectTypeHolder> interactableObjectHolders = new List<InteractableMapObjectTypeHolder>();

    void Start()
    {
        // Builds and subscribes all holders once, when the component first starts.
        AddInteractableMapObjectHolders();
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        // Detaches both handlers from every tracked holder, so this component gets no more
        // interaction callbacks while disabled.
        foreach (var holder in interactableObjectHolders)
        {
            holder.OnMapObjectInteractionStart -= OnMapObjectInteractionStart;
            holder.OnMapObjectInteractionStop -= OnMapObjectInteractionStop;
        }

        burningEffectPrefab = null;
    }

    void AddInteractableMapObjectHolders ( )
    {
        foreach (var typeName in dynamicMapObjectTypeNames)
        {
            var typeGameObject = GameObject.Find(typeName);

            // An object whose name contains "Tree" is skipped whole, so none of its children gets
            // a holder.
            if (typeGameObject != null && typeGameObject.name.Contains("Tree"))
            {
                continue;
            }

           
            if (typeGameObject != null)
            {
                foreach (Transform spriteHolder in typeGameObject.transform)
                {
                    // Children whose name contains "tar" get no holder in this loop.
                    if (spriteHolder.gameObject.name.Contains("tar"))
                    {
                        continue;
                    }

                    // Each qualifying child gets its own holder, which raises the start and stop
                    // events handled below.
                    InteractableMapObjectTypeHolder holder = spriteHolder.gameObject.AddComponent<InteractableMapObjectTypeHolder>();

                    // Water sprites take their config from the map type and the child's name.
                    // Every other type name is first mapped through keyPairs, falling back to
                    // Water when no pair matches.
                    if (typeName.Equals("WaterSprites"))
                    {
                        var interactableMapObject = GetWaterInteractableTypeData(mapType, spriteHolder.gameObject.name);
                        holder.mapObjectType = interactableMapObject.MapObjectType;
                        holder.affectedTags = interactableMapObject.affectedTags;
                    }
                    else
                    {
                        var mapObjectType = GetMapObjectType(typeName);
                        var interactableMapObject = cavemanConfig.GetMapObjectWithType(mapObjectType);
                        holder.mapObjectType = interactableMapObject.MapObjectType;
                        holder.affectedTags = interactableMapObject.affectedTags;
                    }

                    interactableObjectHolders.Add(holder);

                    holder.OnMapObjectInteractionStart += OnMapObjectInteractionStart;
                    holder.OnMapObjectInteractionStop += OnMapObjectInteractionStop;
                }
            }
        }
    }

    private void OnMapObjectInteractionStart(GameObject objectHolder, GameObject affectedObject, InteractableMapObjectType objectType)
    {
        // Objects on the "Hero" layer get no map effects, on either start or stop.
        if (LayerMask.LayerToName(affectedObject.layer) == "Hero")
        {
            return;
        }

        var health = affectedObject.GetComponent<Health>();

        // A dead object that is not tagged Hero only has its melee animation resumed, if it has a
        // melee controller. No effect is applied to it.
        if (health != null)
        {
            //check if it is a corpse
            if (health.IsDead() && affectedObject.tag != "Hero")
            {
                //then we need to resume it's animation
                var meleeAnimController = affectedObject.gameObject.GetComponent<MonsterMeleeAnimationController>();

                if (meleeAnimController != null)
                {
                    meleeAnimController.Resume();
                }
            
                //we do not need to proceed with the effect
                return;
            }
        }

        EffectsController effectsController = affectedObject.GetComponent<EffectsController>();

        // A Hero-tagged object with no EffectsController of its own is redirected to its parent.
        // All later steps, including where components are added, use the parent.
        if (effectsController == null && affectedObject.tag == "Hero")
        {
            affectedObject = affectedObject.transform.parent.gameObject;
            effectsController = affectedObject.GetComponent<EffectsController>();
        }

        // Looked up for every type before the switch, though only the Ice branch reads it.
        var effectData = cavemanConfig.GetMapObjectEffect(GetEffectKey(objectType));

        switch (objectType)
        {
            case InteractableMapObjectType.Water:

                // Only fireballs on a snow map melt anything here. The melt duration comes from
                // the Ice effect entry, not from this interaction's effectData.
                if (affectedObject.CompareTag("FireballEffect") && mapType == MapType.Snow)
                {
                    var iceMeltEffect = objectHolder.gameObject.GetComponent<IceMeltEffect>();

                    if (iceMeltEffect == null)
                    {
                        var ice = cavemanConfig.GetMapObjectEffect(GetEffectKey(InteractableMapObjectType.Ice));
                        // A new melt component is started and then reset at once; an existing one
                        // is only reset.
                        iceMeltEffect = objectHolder.gameObject.AddComponent<IceMeltEffect>();
                        iceMeltEffect.duration = ice.Duration;
                        iceMeltEffect.StartMeltEffect(objectHolder);
                        iceMeltEffect.ResetMeltEffect(objectHolder);
                    }
                    else
                    {
                        iceMeltEffect.ResetMeltEffect(objectHolder);
                    }
                }
                
                break;

            case InteractableMapObjectType.Ice:


                // The first ice contact adds the slide effect. Each further contact while it is
                // active increments StackCounter, so leaving one of several overlapping ice
                // holders keeps the slide going.
                if (effectsController != null && !effectsController.ContainsEffect<IceSlideEffect>())
                {
                    AddIceSlideEffectToObject(affectedObject, effectsController, effectData);
                }
                else if (effectsController != null && effectsController.ContainsEffect<IceSlideEffect>())
                {
                    var iceSlideEffect = affectedObject.gameObject.GetComponent<IceSlideEffect>();
                    iceSlideEffect.StackCounter++;
                }

                // Unlike the water branch, a fireball melts ice on any map type, and the duration
                // comes from this interaction's own effectData.
                if (affectedObject.CompareTag("FireballEffect"))
                {
                    var iceMeltEffect = objectHolder.gameObject.GetComponent<IceMeltEffect>();

                    if (iceMeltEffect == null)
                    {
                        iceMeltEffect = objectHolder.gameObject.AddComponent<IceMeltEffect>();
                        iceMeltEffect.duration = effectData.Duration;
                        iceMeltEffect.StartMeltEffect(objectHolder);
                        iceMeltEffect.ResetMeltEffect(objectHolder);
                    }
                    else
                    {
                        iceMeltEffect.ResetMeltEffect(objectHolder);
                    }
                }
                break;

            default:
                break;
        }
    }

    private void OnMapObjectInteractionStop(GameObject objectHolder, GameObject affectedObject, InteractableMapObjectType objectType)
    {
        // Uses the same layer, corpse and Hero-parent filters as the start handler, so the stop
        // lands on the same object the slide effect was added to.
        if (LayerMask.LayerToName(affectedObject.layer) == "Hero")
        {
            return;
        }

        var health = affectedObject.GetComponent<Health>();
        
        if (health != null)
        {
            //check if it is a corpse
            if (health.IsDead() && affectedObject.tag != "Hero")
            {
                //we do not need to proceed with the effect
                return;
            }
        }
        
        EffectsController effectsController = affectedObject.GetComponent<EffectsController>();
        
        if (effectsController == null && affectedObject.tag == "Hero")
        {
            affectedObject = affectedObject.transform.parent.gameObject;
            effectsController = affectedObject.GetComponent<EffectsController>();
        }

        if (effectsController != null)
        {
            switch (objectType)
            {
                case InteractableMapObjectType.Ice:
                    var iceSlideEffect = affectedObject.GetComponent<IceSlideEffect>();

                    if (iceSlideEffect != null)
                    {
                        iceSlideEffect.StackCounter--;

                        // Worked example: entering two ice holders gives StackCounter 2. Leaving
                        // one drops it to 1 and the effect stays. Leaving the second drops it to
                        // 0, which resumes the animation and removes the effect.
                        if (iceSlideEffect.StackCounter <= 0 && effectsController.ContainsEffect<IceSlideEffect>())
                        {
                            iceSlideEffect.ResumeAnimation();
                            // Removal is keyed by StatID.MoveSpeed, the stat whose modifier
                            // AddIceSlideEffectToObject added.
                            effectsController.RemoveEffect<IceSlideEffect>(StatID.MoveSpeed);
                        }
                    }

                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Maps a water sprite to its config entry by map type. Returns null for any map type not
    /// listed in the switch.
    /// </summary>
    private InteractableMapObject GetWaterInteractableTypeData(MapType mapType, string objectName)
    {
        InteractableMapObject interactableMapObject = null;

        switch (mapType)
        {
            case MapType.Grass:
                interactableMapObject = cavemanConfig.GetMapObjectWithType(InteractableMapObjectType.Water);
                break;

            case MapType.Desert:
                // On desert maps, a child whose name contains "tar" maps to Tar and any other
                // child maps to Water.
                if (objectName.Contains("tar"))
                {
                    interactableMapObject = cavemanConfig.GetMapObjectWithType(InteractableMapObjectType.Tar);
                }
                else
                {
                    interactableMapObject = cavemanConfig.GetMapObjectWithType(InteractableMapObjectType.Water);
                }
                break;

            case MapType.Volcano:
                interactableMapObject = cavemanConfig.GetMapObjectWithType(InteractableMapObjectType.Lava);
                break;

            case MapType.Snow:
                interactableMapObject = cavemanConfig.GetMapObjectWithType(InteractableMapObjectType.Ice);
                break;
        }

        return interactableMapObject;
    }

    /// <summary>
    /// Returns the MapObjectType whose dynamic sprite holder name
    /// matches the given name.
    /// </summary>
    private InteractableMapObjectType GetMapObjectType(string holderName)
    {
        var pairs = keyPairs.Where(pair => pair.dynamicSpriteHolderName.Equals(holderName));
        if (pairs.Count() > 0)
        {
            return pairs.First().interactableMapObjectType;
        }

        // With no pair matching the holder name, Water is the result.
        return InteractableMapObjectType.Water;
    }

    /// <summary>
    /// Accepts the map object type, retrieves the effectKey
    /// </summary>
    private string GetEffectKey(InteractableMapObjectType mapObjectType)
    {
        var effectKey = string.Empty;

        // Several pairs may share one type; only the first pair's key is used. With no match, the
        // empty key is what gets passed to the config lookup.
        var pairs = keyPairs.Where(pair => pair.interactableMapObjectType == mapObjectType);
       
        if (pairs.Count() > 0)
        {
            effectKey = pairs.First().key;
        }
       
        return effectKey;
    }

    /// <summary>
    /// Gives a spawned debris object's existing holder the RockDebris type and that type's config
    /// tags. It then tracks and subscribes the holder like those made at start. The debris must
    /// already carry an InteractableMapObjectTypeHolder.
    /// </summary>
    private void OnRockSlideDebrisSpawned (GameObject debris)
    {
        var holder = debris.GetComponent<InteractableMapObjectTypeHolder>();
        holder.mapObjectType = InteractableMapObjectType.RockDebris;

        holder.affectedTags = cavemanConfig.GetMapObjectWithType(holder.mapObjectType).affectedTags;

        interactableObjectHolders.Add(holder);
        holder.OnMapObjectInteractionStart += OnMapObjectInteractionStart;
        holder.OnMapObjectInteractionStop += OnMapObjectInteractionStop;
    }

    /// <summary>
    /// Builds a multiplicative MoveSpeed modifier from effectData.SpeedModifier and registers the
    /// effect with the controller. It then plays the effect without the flag and switches the
    /// object's animation state.
    /// </summary>
    void AddIceSlideEffectToObject ( GameObject affectedObject, EffectsController effectsController, MapObjectEffect effectData )
    {
        var iceSlideEffect = affectedObject.gameObject.AddComponent<IceSlideEffect>();

        Modifier modifier = new Modifier();
        modifier.amount = effectData.SpeedModifier;
        modifier.type = Modifier.ModifierType.Multiplicative;
        
        iceSlideEffect.AddModifier(StatID.MoveSpeed, modifier);
        
        effectsController.AddEffect(iceSlideEffect);
        iceSlideEffect.PlayEffect(false);

        iceSlideEffect.ChangeObjectAnimationState();

        // Counts the contact that created the effect, matching the decrement in
        // OnMapObjectInteractionStop.
        iceSlideEffect.StackCounter++;
    }

}
