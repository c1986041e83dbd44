using UnityEngine;

/// <summary>
/// Links a unit to its spawn slot by caveSlotId and to itself by unitId.
/// </summary>
public class UnitIdController : MonoBehaviour {

    public int caveSlotId;
    public int unitId;
    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
	
	}
}
