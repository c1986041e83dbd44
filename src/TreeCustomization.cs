/*
 * Entry point for tree map objects. It adds a TreeTypeHolder to each tree and decides whether the
 * tree is on the path, using a raycast that looks for colliders tagged "PathObjects". It then
 * passes the tree on to TreeSlowCustomization and then BurnableTreeCustomization, in that order.
 * Decoration trees, and path trees with an unknown name, are customized in place. Path trees named
 * "tree a", "tree b", "tree_1" or "tree_2" are replaced by a prefab instance: it is placed by
 * subtracting a per-type offset, customized in the original's place, and the original is
 * destroyed. The counter hands out treeID values in processing order.
 */
using System.Collections.Generic;
using UnityEngine;
using TagFrenzy;

public class TreeCustomization : MapObjectCustomization
{
    public const string TREE_A_PREFAB = "Tree_A";
    public const string TREE_B_PREFAB = "Tree_B";
    public const string TREE_1_PREFAB = "Tree_1";
    public const string TREE_2_PREFAB = "Tree_2";

    /// <summary>
    /// Increases by one for every Tree-category object, whatever branch it takes. IDs therefore
    /// depend only on the order in which trees reach Customize (0, 1, 2, ...).
    /// </summary>
    private int counter = 0;

    /// <summary>
    /// If these are not assigned, they are created on first use and share this object's gameConfig.
    /// </summary>
    public TreeSlowCustomization treeSlowCustomization;
    public BurnableTreeCustomization burnableTreeCustomization;

    /// <summary>
    /// Subtracted from the original's world position. For example, "tree a" at (100,50,0) yields a
    /// replacement at (99.3177,55.363,0).
    /// </summary>
    public Vector3 TREE_A_POSITION_OFFSET = new Vector3(0.6823f, -5.363f, 0);
    public Vector3 TREE_B_POSITION_OFFSET = new Vector3(-0.5761f, -7.4637f, 0);
    public Vector3 TREE_1_POSITION_OFFSET = new Vector3(-1.0f, -20.0f, 0);
    public Vector3 TREE_2_POSITION_OFFSET = new Vector3(0.0882f, -9.0286f, 0);

    public override void Customize(MapObjectCategory category, GameObject mapObject)
    {
        if(treeSlowCustomization == null)
        {
            treeSlowCustomization = new TreeSlowCustomization();
            treeSlowCustomization.gameConfig = this.gameConfig;
        }

        if(burnableTreeCustomization == null)
        {
            burnableTreeCustomization = new BurnableTreeCustomization();
            burnableTreeCustomization.gameConfig = this.gameConfig;
        }

        if (category == MapObjectCategory.Tree)
        {
            GameObject replacedGameObject = null;
            // The holder is added before anything else because BurnableTreeCustomization reads its
            // type.
            TreeTypeHolder treeTypeHolder = mapObject.AddComponent<TreeTypeHolder>();
            if (!IsTreeInPath(mapObject))
            {
                treeTypeHolder.type = TreeTypeHolder.TreeType.Decoration;
                treeTypeHolder.treeID = counter;

                // The slow setup runs first so that its BoxTrigger, when it adds one, is the
                // trigger the burnable setup then extends.
                treeSlowCustomization.Customize(MapObjectCategory.Tree, mapObject);
                burnableTreeCustomization.Customize(MapObjectCategory.Tree, mapObject);
                // Decoration trees take their ID and return here, skipping the replacement logic
                // below.
                counter++;
                return;
            }
            else
            {
                treeTypeHolder.type = TreeTypeHolder.TreeType.Path;
            }

                if (mapObject.name.Equals("tree a"))
                {
                    // GetPrefab is tried first. If it returns nothing, the main asset of the
                    // tree's asset bundle is used, located through the AssetsChecker's URL and
                    // version.
                    GameObject treeAPrefab = GetPrefab(TREE_A_PREFAB);
                    if (treeAPrefab == null)
                    {
                        AssetBundleInfo assetBundleInfo = GameHandler.Instance.AssetsChecker.GetAssetBundleInfo(TREE_A_PREFAB);
                        treeAPrefab = AssetBundleManager.Instance.GetAssetBundle(new AssetBundleDownloaderInfo(assetBundleInfo.URL, assetBundleInfo.Version)).mainAsset as GameObject;
                    }
                    replacedGameObject = GameObject.Instantiate(treeAPrefab) as GameObject;
                    // The name is copied because BurnableTreeCustomization picks child names and
                    // sprites by tree name.
                    replacedGameObject.name = mapObject.name;
                    // The replacement keeps the original's parent, so it stays in the same
                    // hierarchy.
                    replacedGameObject.transform.parent = mapObject.transform.parent;
                    
                    Vector3 position = mapObject.transform.position;
                    position -= TREE_A_POSITION_OFFSET;
                    replacedGameObject.transform.position = position;
                }
                else if (mapObject.name.Equals("tree b"))
                {
                    GameObject treeBPrefab = GetPrefab(TREE_B_PREFAB);
                    if (treeBPrefab == null)
                    {
                        AssetBundleInfo assetBundleInfo = GameHandler.Instance.AssetsChecker.GetAssetBundleInfo(TREE_B_PREFAB);
                        treeBPrefab = AssetBundleManager.Instance.GetAssetBundle(new AssetBundleDownloaderInfo(assetBundleInfo.URL, assetBundleInfo.Version)).mainAsset as GameObject;
                    }
                    replacedGameObject = GameObject.Instantiate(treeBPrefab) as GameObject;
                    replacedGameObject.name = mapObject.name;
                    replacedGameObject.transform.parent = mapObject.transform.parent;
                    
                    Vector3 position = mapObject.transform.position;
                    position -= TREE_B_POSITION_OFFSET;
                    replacedGameObject.transform.position = position;
                }
                else if (mapObject.name.Equals("tree_1"))
                {
                    GameObject tree1Prefab = GetPrefab(TREE_1_PREFAB);
                    if (tree1Prefab == null)
                    {
                        AssetBundleInfo assetBundleInfo = GameHandler.Instance.AssetsChecker.GetAssetBundleInfo(TREE_1_PREFAB);
                        tree1Prefab = AssetBundleManager.Instance.GetAssetBundle(new AssetBundleDownloaderInfo(assetBundleInfo.URL, assetBundleInfo.Version)).mainAsset as GameObject;
                    }
                    replacedGameObject = GameObject.Instantiate(tree1Prefab) as GameObject;
                    replacedGameObject.name = mapObject.name;
                    replacedGameObject.transform.parent = mapObject.transform.parent;
                    
                    Vector3 position = mapObject.transform.position;
                    position -= TREE_1_POSITION_OFFSET;
                    replacedGameObject.transform.position = position;
                }
                else if (mapObject.name.Equals("tree_2"))
                {
                    GameObject tree2Prefab = GetPrefab(TREE_2_PREFAB);
                    if (tree2Prefab == null)
                    {
                        AssetBundleInfo assetBundleInfo = GameHandler.Instance.AssetsChecker.GetAssetBundleInfo(TREE_2_PREFAB);
                        tree2Prefab = AssetBundleManager.Instance.GetAssetBundle(new AssetBundleDownloaderInfo(assetBundleInfo.URL, assetBundleInfo.Version)).mainAsset as GameObject;
                    }
                    replacedGameObject = GameObject.Instantiate(tree2Prefab) as GameObject;
                    replacedGameObject.name = mapObject.name;
                    replacedGameObject.transform.parent = mapObject.transform.parent;
                    
                    Vector3 position = mapObject.transform.position;
                    position -= TREE_2_POSITION_OFFSET;
                    replacedGameObject.transform.position = position;
                }
                else
                {
                    // no prefab is defined for this tree, so it is customized in place
                    treeTypeHolder.treeID = counter;
                    // The original keeps the Path holder set above and is customized where it
                    // stands.
                    treeSlowCustomization.Customize(MapObjectCategory.Tree, mapObject);
                    burnableTreeCustomization.Customize(MapObjectCategory.Tree, mapObject);
                }

            if (replacedGameObject != null)
            {
                // The replacement gets its own Path holder carrying the same ID the original would
                // have had.
                TreeTypeHolder replacedTreeTypeHolder = replacedGameObject.AddComponent <TreeTypeHolder>();
                replacedTreeTypeHolder.type = TreeTypeHolder.TreeType.Path;
                replacedTreeTypeHolder.treeID = counter;
                
                treeSlowCustomization.Customize(MapObjectCategory.Tree, replacedGameObject);
                burnableTreeCustomization.Customize(MapObjectCategory.Tree, replacedGameObject);
                
                // Unity defers Destroy until the end of the frame, so the original still exists
                // for the rest of this frame.
                GameObject.Destroy(mapObject);
            }

            counter++;
        }
    }

    public override void Customize(MapObjectCategory category, List<GameObject> mapObjects)
    {
        if (category == MapObjectCategory.Tree)
        {
            foreach (GameObject tree in mapObjects)
            {
                // Each tree goes through the single-object path, so IDs follow the list order.
                this.Customize(category, tree);
            }
        }
    }

    private bool IsTreeInPath(GameObject mapObject)
    {
        Vector3 origin = mapObject.transform.position;
        // The ray starts from a fixed depth of -100 at the tree's x and y. It runs 10000 units
        // along the main camera's forward direction, and any hit tagged "PathObjects" marks the
        // tree as a path tree.
        origin.z = -100;
        RaycastHit[] hitInfos = Physics.RaycastAll(origin, Camera.main.transform.TransformDirection(Vector3.forward), 10000.0f);
        for (int i = 0; i < hitInfos.Length; i++)
        {
            if (hitInfos[i].collider.gameObject.CompareTag("PathObjects"))
            {
                return true;
            }
        }

        return false;
    }
}
