/*
 * Groups map objects by category. Scorched-earth objects are read from the children of a holder
 * transform each time they are queried. Exploding volcanoes are kept in a list that grows only
 * through AddObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapHolderHandler : MonoBehaviour
{
    public GameObject scorchedEarthHolder;
    public GameObject volcanoesHolder;
	
    private List<GameObject> explodingVolcanoes = new List<GameObject>();
	
    public List<GameObject> GetObjects (MapObjectCategory category)
    {
        switch (category) {
        case MapObjectCategory.ScorchedEarth:
            // A new list is built on each call, so callers can change it without touching the
            // holder's children.
            List<GameObject> list = new List<GameObject> ();
            foreach (Transform item in scorchedEarthHolder.transform)
                list.Add (item.gameObject);
            return list;
        case MapObjectCategory.ExplodingVolcano:
            // This returns the stored list itself, so a caller that edits it changes this
            // handler's contents.
            return explodingVolcanoes;
        }
        return null;
    }
	
    public void AddObject (MapObjectCategory category, GameObject mapObject)
    {
        switch (category) {
        case MapObjectCategory.ScorchedEarth:
            break;
        case MapObjectCategory.ExplodingVolcano:
            explodingVolcanoes.Add (mapObject);
            break;
        }
    }
}
