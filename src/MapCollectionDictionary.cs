using UnityEngine;

/// <summary>
/// Serializable so Unity shows and saves it in the Inspector.
/// </summary>
[System.Serializable]
public class MapCollectionData
{
    public GameObject Collection;
    public TextAsset XmlAssetObjects;
}

public class MapCollectionDictionary : MonoBehaviour 
{
    public MapCollectionData mapData;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
