/*
 * Holds a pebble drop penalty that starts at 1, and raises OnPebbleDropPenaltyUpdate with the new
 * value whenever the setter receives a different one.
 */
using UnityEngine;

public class MonsterPebbleDropPenalty : MonoBehaviour {

	private int pebbleDropPenalty = 1;

    public System.Action<int> OnPebbleDropPenaltyUpdate;
	
	public int PebbleDropPenalty{
		set
		{
			// Assigning the current value is ignored and raises nothing.
			if(pebbleDropPenalty != value)
			{
				pebbleDropPenalty = value;

				if(OnPebbleDropPenaltyUpdate != null)
				{
					OnPebbleDropPenaltyUpdate(pebbleDropPenalty);
				}
			}
		}
		get
		{ 
			return pebbleDropPenalty;
		}
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
