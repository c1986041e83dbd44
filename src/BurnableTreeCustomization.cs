/*
 * Turns tree map objects into objects that can burn. Each public call reads the "tree" burnable
 * settings and the "wildFire" effect from gameConfig once, then gives every tree a Burnable
 * (reused if one is already there) and copies those values onto it. Visuals are then set by the
 * TreeTypeHolder that must already be on the tree. Path trees find their trunk, their leaves and
 * the burned-state offset by child names. Decoration trees use their own sprite. Every tree also
 * gets a BoxTrigger that shares the Burnable's detect tags, an EffectsController, and a
 * NetworkBurnable whenever the network peer is not disconnected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BurnableTreeCustomization : MapObjectCustomization
{
    /// <summary>
    /// These two keys are also object names: a tree whose name contains "burnt" and equals one of
    /// them starts already burned, using that sprite.
    /// </summary>
    public const string BURNED_TREE_SMALL_SPRITE_KEY = "burnt_tree_small";
    public const string BURNED_TREE_BIG_SPRITE_KEY = "burnt_tree_big";

    public const string BURNING_TREE_SMALL_ANIMATION_NAME = "BurningTreeSmall";
    public const string BURNING_TREE_BIG_ANIMATION_NAME = "BurningTreeBig";
    public const string BURNING_TREE_ANIMATION_CLIP_KEY = "Burn";

    public const string BURNABLE_TREE_CONFIG_KEY = "tree";
    public const string WILD_FIRE_DATA_KEY = "wildFire";

    /// <summary>
    /// Batch variant: the config is read once for the whole list, and any category other than Tree
    /// leaves the list untouched.
    /// </summary>
    public override void Customize(MapObjectCategory category, List<GameObject> mapObjects)
    {
        if (category == MapObjectCategory.Tree)
        {
            // Both config results are used in CustomizeTree without a null check, so the "tree"
            // and "wildFire" entries must exist.
            BurnableObject burnableData = gameConfig.GetBurnableObjectWithKey(BURNABLE_TREE_CONFIG_KEY);
            MapObjectEffect wildFireData = gameConfig.GetMapObjectEffect(WILD_FIRE_DATA_KEY);
            foreach (GameObject tree in mapObjects)
            {
                CustomizeTree(tree, burnableData, wildFireData);
            }
        }
    }

    /// <summary>
    /// Single-object variant with the same lookups and the same category filter.
    /// </summary>
    public override void Customize(MapObjectCategory category, GameObject mapObject)
    {
        if (category == MapObjectCategory.Tree)
        {
            BurnableObject burnableData = gameConfig.GetBurnableObjectWithKey(BURNABLE_TREE_CONFIG_KEY);
            MapObjectEffect wildFireData = gameConfig.GetMapObjectEffect(WILD_FIRE_DATA_KEY);
            CustomizeTree(mapObject, burnableData, wildFireData);
        }
    }

    private void CustomizeTree(GameObject tree, BurnableObject burnableData, MapObjectEffect wildFireData)
    {
        // A new list is built for each tree. The same list instance is assigned to the Burnable
        // and also handed to the trigger's AddDetectTags, so both start with the same six tags,
        // including "Tree" and "Tar".
        List<string> detectTags = new List<string>();
        detectTags.Add("Tree");
        detectTags.Add("Hero");
        detectTags.Add("monsterFlying");
        detectTags.Add("monsterGround");
        detectTags.Add("CavemanMelee");
        detectTags.Add("Tar");

        // Reusing an existing Burnable means a repeat run overwrites its settings. The
        // EffectsController and NetworkBurnable further down are added on every call.
        Burnable burnable = tree.GetComponent<Burnable>();
        if (burnable == null)
        {
            burnable = tree.AddComponent<Burnable>();
        }

        burnable.detectTags = detectTags;
        burnable.fireResistance = burnableData.FireResistance;
        burnable.burnTime = burnableData.BurnTime;
        burnable.fireSpread = burnableData.FireSpread;
        burnable.burnTimeAllowance = burnableData.BurnTimeAllowance;
        burnable.restoreTime = burnableData.RestoreTime;
        burnable.restoreTimeAllowance = burnableData.RestoreTimeAllowance;
        burnable.mapObjectEffectData = wildFireData;
        // Burn damage comes from the wildfire effect's DamagePerSecond, not from the burnable
        // settings.
        burnable.burnDamage = wildFireData.DamagePerSecond;
        // canBeRestored is set here from config, but the "burnt" branches below set it back to
        // false for trees that start burned.
        burnable.canBeRestored = burnableData.CanBeRestored;

        // The holder is read without a null check, so it must be added before this runs.
        // TreeCustomization adds it before delegating here.
        TreeTypeHolder treeTypeHolder = tree.GetComponent<TreeTypeHolder>();
        if (treeTypeHolder.type.Equals(TreeTypeHolder.TreeType.Path))
        {
            CustomizeForTreeInPath(tree, burnable);
        }
        else if (treeTypeHolder.type.Equals(TreeTypeHolder.TreeType.Decoration))
        {
            CustomizeForTreeOutsideOfPath(tree, burnable);
        }

        // When TreeSlowCustomization ran first and added a BoxTrigger, this finds that same
        // trigger and adds the burn tags to it.
        BoxTrigger triggerZone = tree.GetComponent<BoxTrigger>();
        if (triggerZone == null)
        {
            triggerZone = tree.AddComponent<BoxTrigger>();
        }

        triggerZone.AddDetectTags(detectTags);
        // burnable.gameObject is the tree itself, so the EffectsController lands on the tree.
        burnable.gameObject.AddComponent<EffectsController>();

        // Any peer type other than Disconnected (for example server or client) attaches the
        // network component.
        if (Network.peerType != NetworkPeerType.Disconnected)
        {
            NetworkBurnable networkBurnable = tree.AddComponent<NetworkBurnable>();
        }
    }

    /// <summary>
    /// Only four names get path-specific visuals. Any child that is not found simply leaves the
    /// matching Burnable field as it was.
    /// </summary>
    private void CustomizeForTreeInPath(GameObject tree, Burnable burnable)
    {
        // need burning animation in tree case
        Transform burningAnimationParent = null;
        // Base offset of the burning effect. It changes only for the big trees when their main
        // leaves exist: tree_1 gives (0,0,-0.01)+(15,-45,-0.01) = (15,-45,-0.02), and tree_2 gives
        // (5,-30,-0.01).
        Vector3 burningVFXPosition = new Vector3(0, 0, -0.01f);

        if (tree.name.Equals("tree a") || tree.name.Equals("tree b"))
        {
            // Both small trees share one burned sprite and the small burning animation.
            burnable.burnedStateSpriteKey = BURNED_TREE_SMALL_SPRITE_KEY;
            burnable.burningAnimationPrefab = GetBurningAnimation(BURNING_TREE_SMALL_ANIMATION_NAME);

            GameObject leaves = null;
            GameObject trunk = null;

            if (tree.name.Equals("tree a"))
            {
                // The leaves are hidden while burned and also act as the parent for the burning
                // animation. The trunk is the sprite that gets swapped.
                leaves = tree.FindChildWithName("tree_a_leaves");
                trunk = tree.FindChildWithName("tree_a_trunk");

                if (trunk != null)
                {
                    burnable.burnableSprite = trunk.GetComponent<tk2dSprite>();
                    burnable.normalStateSpriteKey = "tree_a_trunk";
                    // The trunk's local position is recorded so the burned-state position can be
                    // derived from it below.
                    burnable.normalStatePosition = trunk.transform.localPosition;
                }
            }
            else if (tree.name.Equals("tree b"))
            {
                leaves = tree.FindChildWithName("tree_b_leaves_m");
                trunk = tree.FindChildWithName("tree_b_trunk");

                if (trunk != null)
                {
                    burnable.burnableSprite = trunk.GetComponent<tk2dSprite>();
                    burnable.normalStateSpriteKey = "tree_b_trunk";
                    burnable.normalStatePosition = trunk.transform.localPosition;
                }

                // The side leaves of tree b are added to disableVisuals without the null check
                // used for the trunk and main leaves.
                burnable.disableVisuals.Add(tree.FindChildWithName("tree_b_leaves_sl"));
                burnable.disableVisuals.Add(tree.FindChildWithName("tree_b_leaves_sr"));
            }

            if (leaves != null)
            {
                burnable.disableVisuals.Add(leaves);
                // The burning animation is parented to the leaves. When no leaves are found, the
                // parent stays null.
                burningAnimationParent = leaves.transform;
            }

            // The burned sprite sits 7 units lower than the trunk. For example, a trunk at
            // (2,10,0) gives a burned position of (2,3,0).
            burnable.burnedStatePosition = burnable.normalStatePosition + new Vector3(0, -7.0f, 0);
        }
        else if (tree.name.Equals("tree_1") || tree.name.Equals("tree_2"))
        {
            burnable.burnedStateSpriteKey = BURNED_TREE_BIG_SPRITE_KEY;
            burnable.burningAnimationPrefab = GetBurningAnimation(BURNING_TREE_BIG_ANIMATION_NAME);

            GameObject leaves = null;
            GameObject trunk = null;

            if (tree.name.Equals("tree_1"))
            {
                leaves = tree.FindChildWithName("tree_1_leaves_m");

                if (leaves != null)
                {
                    // Moves the tree_1 effect to where its leaf crown is. The -0.01 on z is added
                    // to the base value.
                    burningVFXPosition = burningVFXPosition + new Vector3(15f, -45, -0.01f);
                }

                trunk = tree.FindChildWithName("tree_1_trunk");

                if (trunk != null)
                {
                    burnable.burnableSprite = trunk.GetComponent<tk2dSprite>();
                    burnable.normalStateSpriteKey = "tree_1_trunk";
                    burnable.normalStatePosition = trunk.transform.localPosition;
                }

                // Side leaves of tree_1 are added whether or not the main leaves were found.
                burnable.disableVisuals.Add(tree.FindChildWithName("tree_1_leaves_sl"));
                burnable.disableVisuals.Add(tree.FindChildWithName("tree_1_leaves_sr"));
            }
            else if (tree.name.Equals("tree_2"))
            {
                leaves = tree.FindChildWithName("tree_2_leaves");

                if (leaves != null)
                {
                    burningVFXPosition = burningVFXPosition + new Vector3(5f, -30f, 0f);
                }

                trunk = tree.FindChildWithName("tree_2_trunk");

                if (trunk != null)
                {
                    burnable.burnableSprite = trunk.GetComponent<tk2dSprite>();
                    burnable.normalStateSpriteKey = "tree_2_trunk";
                    burnable.normalStatePosition = trunk.transform.localPosition;
                }
            }

            if (leaves != null)
            {
                // For both big trees, the "bush" child is hidden together with the main leaves,
                // but only when those leaves exist.
                burnable.disableVisuals.Add(tree.FindChildWithName("bush"));
                burnable.disableVisuals.Add(leaves);
                burningAnimationParent = leaves.transform;
            }

            // Big trees drop the burned sprite by 12 units, so a trunk at (0,20,0) burns at
            // (0,8,0).
            burnable.burnedStatePosition = burnable.normalStatePosition + new Vector3(0, -12, 0);
        }
        else if (tree.name.Contains("burnt"))
        {
            // Trees placed already burnt can never be restored and start in the Burned state. A
            // "burnt" name that matches neither key still ends up Burned, but with no burned
            // sprite key set.
            burnable.canBeRestored = false;

            if (tree.name.Equals(BURNED_TREE_SMALL_SPRITE_KEY))
            {
                burnable.burnedStateSpriteKey = BURNED_TREE_SMALL_SPRITE_KEY;
            }
            else if (tree.name.Equals(BURNED_TREE_BIG_SPRITE_KEY))
            {
                burnable.burnedStateSpriteKey = BURNED_TREE_BIG_SPRITE_KEY;
            }

            burnable.CurrentState = Burnable.State.Burned;
        }

        // These three values are set for every path tree, including burnt and unmatched names. An
        // unmatched name keeps a null parent and the base effect offset.
        burnable.burningAnimationClipName = BURNING_TREE_ANIMATION_CLIP_KEY;
        burnable.burningAnimationParent = burningAnimationParent;
        burnable.burningEffectPosition = burningVFXPosition;
    }

    /// <summary>
    /// Decoration trees are a single sprite: the whole object's tk2dSprite is swapped. No visuals
    /// are hidden, no burned position offset is set, and no animation parent is assigned.
    /// </summary>
    private void CustomizeForTreeOutsideOfPath(GameObject tree, Burnable burnable)
    {
        burnable.burnableSprite = tree.GetComponent<tk2dSprite>();
        // The object's own name serves as the normal-state sprite key, for example "tree_1".
        burnable.normalStateSpriteKey = tree.name;


        if (tree.name.Equals("tree a") || tree.name.Equals("tree b"))
        {
            burnable.burnedStateSpriteKey = BURNED_TREE_SMALL_SPRITE_KEY;
            burnable.burningAnimationPrefab = GetBurningAnimation(BURNING_TREE_SMALL_ANIMATION_NAME);
            
        }
        else if (tree.name.Equals("tree_1") || tree.name.Equals("tree_2"))
        {
            burnable.burnedStateSpriteKey = BURNED_TREE_BIG_SPRITE_KEY;
            burnable.burningAnimationPrefab = GetBurningAnimation(BURNING_TREE_BIG_ANIMATION_NAME);
        }
        else if (tree.name.Contains("burnt"))
        {
            // Same starting-burned rule as for path trees.
            burnable.canBeRestored = false;
            
            if (tree.name.Equals(BURNED_TREE_SMALL_SPRITE_KEY))
            {
                burnable.burnedStateSpriteKey = BURNED_TREE_SMALL_SPRITE_KEY;
            }
            else if (tree.name.Equals(BURNED_TREE_BIG_SPRITE_KEY))
            {
                burnable.burnedStateSpriteKey = BURNED_TREE_BIG_SPRITE_KEY;
            }
            
            burnable.CurrentState = Burnable.State.Burned;
        }

        burnable.burningAnimationClipName = BURNING_TREE_ANIMATION_CLIP_KEY;
        // A fixed effect offset of 37 units up, used for every decoration tree whatever its size.
        burnable.burningEffectPosition = new Vector3(0, 37f, -0.01f);
    }
}
