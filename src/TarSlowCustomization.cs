/*
 * Makes tar map objects slow the objects that pass through them. It makes sure each tar has a
 * Trigger, registers the Tar config's affected tags on it, and attaches a TarSlowEffectPlacer with
 * the "tarSlow" effect's speed values. The placer does the actual slowing at runtime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TarSlowCustomization : MapObjectCustomization
{
    public const string TAR_SLOW_EFFECT_KEY = "tarSlow";

    /// <summary>
    /// The config is read before the category check, so the lookups run even for calls that are
    /// then ignored.
    /// </summary>
    public override void Customize(MapObjectCategory category, GameObject mapObject)
    {
        InteractableMapObject mapObjectData = gameConfig.GetMapObjectWithType(InteractableMapObjectType.Tar);
        MapObjectEffect effectData = gameConfig.GetMapObjectEffect(TAR_SLOW_EFFECT_KEY);

        if (category != MapObjectCategory.Tar)
        {
            return;
        }

        CustomizeTar(mapObject, mapObjectData, effectData);
    }

    public override void Customize(MapObjectCategory category, List<GameObject> mapObjects)
    {
        InteractableMapObject mapObjectData = gameConfig.GetMapObjectWithType(InteractableMapObjectType.Tar);
        MapObjectEffect effectData = gameConfig.GetMapObjectEffect(TAR_SLOW_EFFECT_KEY);

        if (category != MapObjectCategory.Tar)
        {
            return;
        }

        CustomizeTars(mapObjects, mapObjectData, effectData);
    }

    private void CustomizeTars(List<GameObject> tars, InteractableMapObject mapObjectData, MapObjectEffect effectData)
    {
        foreach (GameObject tar in tars)
        {
            CustomizeTar(tar, mapObjectData, effectData);
        }
    }

    private void CustomizeTar(GameObject tar, InteractableMapObject mapObjectData, MapObjectEffect effectData)
    {
        // Any existing Trigger subtype is kept. Otherwise, objects whose name contains "curve" get
        // a MeshTrigger and all others get a BoxTrigger.
        Trigger trigger = tar.GetComponent<Trigger>();
        if (trigger == null)
        {
            if (tar.name.Contains("curve"))
            {
                trigger = tar.AddComponent<MeshTrigger>();
            }
            else
            {
                trigger = tar.AddComponent<BoxTrigger>();
            }
        }
        // The placer's detectTags field is assigned the config's own list object, so every tar's
        // placer refers to that one list.
        trigger.AddDetectTags(mapObjectData.affectedTags);

        // The placer is added without checking for an existing one, so each run on the same tar
        // adds another.
        TarSlowEffectPlacer tarSlowEffectPlacer = tar.AddComponent<TarSlowEffectPlacer>();
        tarSlowEffectPlacer.slow = effectData.SpeedModifier;
        tarSlowEffectPlacer.slowStack = effectData.SpeedModifierStack;
        // Multiplicative is fixed here; the effect config supplies only the amounts.
        tarSlowEffectPlacer.modifierType = Modifier.ModifierType.Multiplicative;
        tarSlowEffectPlacer.detectTags = mapObjectData.affectedTags;
    }
}
