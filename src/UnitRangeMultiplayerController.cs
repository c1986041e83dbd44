/*
 * Gives callers two commands for a ranged unit: AttackTarget always sets the combat target but
 * enters Attack only while fighting is allowed, and ReturnToPosition forces Idle.
 */
using UnityEngine;

public class UnitRangeMultiplayerController : MonoBehaviour
{
	public UnitRangedCombat combatController;

	public UnitRangedStateController rangeController;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void AttackTarget(GameObject target){
		combatController.targetEnemy=target;
		if(rangeController.CanFight){
			rangeController.CurrentState=UnitRangedStateController.UnitState.Attack;
		}
	}

	public void ReturnToPosition(){
		rangeController.CurrentState=UnitRangedStateController.UnitState.Idle;
	}
}
