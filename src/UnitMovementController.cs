/*
 * Steps a unit toward targetLocation in the XY plane each time MoveUpdate is called, keeping its
 * own z, and turns the walk animation to match the direction of travel; arrival is signalled
 * through OnTargetLocationReached.
 */
using UnityEngine;

public class UnitMovementController : MonoBehaviour  
{
	public delegate void UnitMovementDelegate();

	// Initial startup direction
	public Direction startDirection;

	public Direction currentDirection;

	// where the game target is located
	[HideInInspector]
	public Vector3 targetLocation;
	
	// The speed for the game object to move at
	public float speed;
	
	// delegate casted when the unit reaches target
	public UnitMovementDelegate OnTargetLocationReached;

	private IUnitAnimation animationController;

	void Awake() {
		currentDirection = startDirection;
	}
	
	void Start()
	{
		// Looked up in Start, so MoveUpdate calls made before Start move the unit without changing
		// its animation.
		animationController = this.GetComponent(typeof(IUnitAnimation)) as IUnitAnimation;
	}

	public void MoveUpdate(){
		if( !enabled ) {
			return;
		}

		if( Vector2DHelper.Is2DLocationNear( transform.position, targetLocation, 0.5f ) )
		{
			// Within 0.5 units the callback fires on every call and the unit does not move until
			// targetLocation changes.
			if (OnTargetLocationReached != null)
				OnTargetLocationReached( );
		}
		else
		{
			Direction dir = ObjectDirectionHelper.GetDirection( transform.position, targetLocation );
			
			if( animationController != null )
			{
				ChangeAnimationDirection( dir );
			}

			currentDirection = dir;

			// MoveTowards never overshoots; for example, speed 2 with a 0.02 s frame moves at most
			// 0.04 units.
			transform.position = Vector3.MoveTowards(transform.position, new Vector3( targetLocation.x, targetLocation.y, transform.position.z ), Time.deltaTime * speed);
		}
	}

	void ChangeAnimationDirection( Direction dir ) {
		if( animationController == null ) {
			return;
		}

		switch (dir)
		{
			case Direction.North: animationController.PlayMoveNorth(); break;
			case Direction.East: animationController.PlayMoveEast(); break;
			case Direction.West: animationController.PlayMoveWest(); break;
			case Direction.South: animationController.PlayMoveSouth(); break;
		}
	}
}
