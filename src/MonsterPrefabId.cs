using UnityEngine;

public class MonsterPrefabId : MonoBehaviour {

	/// <summary>
	/// Used as the criteria key when MonsterMeleeStateController reads move speed.
	/// </summary>
	public string MonsterKey;
	public int MonsterId;
	public int MonsterSpawnId;
	public int MonsterWaveId;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
