/*
 * Makes trees slow the objects that move through them. It makes sure each tree has a Trigger (a
 * BoxTrigger if none exists), registers the MapTree config's affected tags on it, and attaches a
 * TreeSlowEffectPlacer filled from the "treeAerialSlow" effect. The config is read before the
 * category filter, on every call.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreeSlowCustomization : MapObjectCustomization
{
    public const string TREE_SLOW_EFFECT_KEY = "treeAerialSlow";

    public override void Customize(MapObjectCategory category, GameObject mapObject)
    {
        InteractableMapObject mapObjectData = gameConfig.GetMapObjectWithType(InteractableMapObjectType.MapTree);
        MapObjectEffect effectData = gameConfig.GetMapObjectEffect(TREE_SLOW_EFFECT_KEY);

        if (category != MapObjectCategory.Tree)
        {
            return;
        }

        CustomizeTree(mapObject, mapObjectData, effectData);
    }

    public override void Customize(MapObjectCategory category, List<GameObject> mapObjects)
    {
        InteractableMapObject mapObjectData = gameConfig.GetMapObjectWithType(InteractableMapObjectType.MapTree);
        MapObjectEffect effectData = gameConfig.GetMapObjectEffect(TREE_SLOW_EFFECT_KEY);

        if (category != MapObjectCategory.Tree)
        {
            return;
        }

        CustomizeTrees(mapObjects, mapObjectData, effectData);
    }

    private void CustomizeTree(GameObject tree, InteractableMapObject mapObjectData, MapObjectEffect effectData)
    {
        Trigger trigger = tree.GetComponent<Trigger>();
        if (trigger == null)
        {
            // When a tree has no trigger, this BoxTrigger is later found and extended by
            // BurnableTreeCustomization.
            trigger = tree.AddComponent<BoxTrigger>();
        }
        trigger.AddDetectTags(mapObjectData.affectedTags);

        // Added on every call, so customizing the same tree twice adds two placers.
        TreeSlowEffectPlacer treeSlowEffectPlacer = tree.AddComponent<TreeSlowEffectPlacer>();
        treeSlowEffectPlacer.slow = effectData.SpeedModifier;
        treeSlowEffectPlacer.slowStack = effectData.SpeedModifierStack;
        treeSlowEffectPlacer.modifierType = Modifier.ModifierType.Multiplicative;
        // The placer refers to the config's own tag list rather than a copy.
        treeSlowEffectPlacer.detectTags = mapObjectData.affectedTags;
    }

    private void CustomizeTrees(List<GameObject> trees, InteractableMapObject mapObjectData, MapObjectEffect effectData)
    {
        foreach (GameObject tree in trees)
        {
            CustomizeTree(tree, mapObjectData, effectData);
        }
    }
}
