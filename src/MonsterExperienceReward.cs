using UnityEngine;

/// <summary>
/// Holds the experience granted for this monster; the value is set on the component.
/// </summary>
public class MonsterExperienceReward : MonoBehaviour {

	public int ExperienceReward;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
