/*
 * Component carrying MapObjectEffect data; Burnable attaches one to its damage source.
 */
using UnityEngine;

public class MapObjectEffectDataHolder : MonoBehaviour {

    public MapObjectEffect mapObjectEffectData;
}
