using UnityEngine;

/// <summary>
/// Has no behaviour yet; both methods are empty.
/// </summary>
public class UnitMeleeEnemyCollisionDetection : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
