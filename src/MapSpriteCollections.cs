/*
 * Exposes an inspector array pairing map collection GameObjects with XML TextAssets; Start and
 * Update are empty.
 */
using UnityEngine;

[System.Serializable]
public class MapAssetCollectionPair
{
    public GameObject Collection;
    public TextAsset XmlAssetObjects;
}

public class MapSpriteCollections : MonoBehaviour {

    public MapAssetCollectionPair[] MapAssetCollections;

    void Start() {
    }

    void Update()
    {
    }
}
