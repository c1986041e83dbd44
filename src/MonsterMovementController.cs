/*
 * Walks a monster along its WayPoints list in the XY plane, keeping z fixed, and reports direction
 * changes and arrival at the final waypoint through delegates. A state controller sets speed and
 * calls Move on each update. Move advances toward targetLocation and, once close, asks WayPoints
 * for the next point, or for the previous one while backtracking after an active path change.
 * OnActivePathChange swaps in a new waypoint list from GetUpdatedPathList and either backtracks to
 * the link point or retargets onto the new path. GetPositionAtGivenTime predicts a future position
 * by walking the remaining waypoints at the current speed.
 */
using UnityEngine;

[RequireComponent(typeof(WayPoints))]
public class MonsterMovementController : MonoBehaviour {
	
	public delegate System.Collections.Generic.List<Transform> GetActivePathListDelegate( int waveId, int laneNumber);
	/// <summary>
	/// Distance travelled but not yet applied. Move adds speed times frame time to it and clears it
	/// after each applied step.
	/// </summary>
	private float accumulate_distance;

    /// <summary>
    /// Has to be assigned before a path change that matches a link, since OnActivePathChange calls
    /// it to fetch the new list for this wave and lane.
    /// </summary>
    public GetActivePathListDelegate GetUpdatedPathList;

    public delegate void MonsterMovementDelegate();
	public MonsterMovementDelegate OnMonsterReachedEndOfWayPoint;
	public delegate void MonsterMovementDirectionDelegate(Direction direction);
	public MonsterMovementDirectionDelegate OnSetDirection;

	[HideInInspector]
	public bool isMoving;

	public Vector3 nextPositionOffset;
	
	private Vector3 targetLocation;
	private bool isEnd;
	/// <summary>
	/// True after a switch to a path whose link point the monster has already passed. Target
	/// selection then walks backward with PreviousWayPoint until none is left.
	/// </summary>
	private bool isBacktracking;

	private Vector3 temp_pos;
	
	private IMonsterAnimation animationController;
	private WayPoints waypoints;

	[HideInInspector]
	public float speed = 1f;
	
	private int waveId;
	public int WaveId {
		get { return waveId; }
		set { waveId = value; }
	}
	
	public Direction startDirection = Direction.South;
	
	#region Monobehavior methods
	
	void Awake()
	{
		animationController = GetComponent( typeof( IMonsterAnimation ) ) as IMonsterAnimation;
		waypoints = GetComponent<WayPoints>();
	}
	
	// Use this for initialization
	void Start () 
	{
		accumulate_distance = 0;
	}

    /// <summary>
    /// Scans the old link infos and keeps the last one whose pathNumber matches the new path.
    /// Example with link index 5: at current index 7 the monster backtracks; at 4 it retargets now;
    /// at 2 the list is replaced but the current target is kept. With no match, only the path
    /// number and link info change.
    /// </summary>
    public void OnActivePathChange(int pathNumber, WaypointLinkInfo[] updatedLinkInfo)
    {
        if (waypoints.ActivePathNumber.Equals(pathNumber))
        {
            return;
        }
        waypoints.ActivePathNumber = pathNumber;
        waypoints.PreviousPathLinkInfo = waypoints.PathLinkInfo;
        waypoints.PathLinkInfo = updatedLinkInfo;

        WaypointLinkInfo selected = null;
        foreach (WaypointLinkInfo info in waypoints.PreviousPathLinkInfo)
        {
            if (info.pathNumber.Equals(pathNumber))
            {
                selected = info;
            }
        }
        if (selected != null)
        {

            if (waypoints.CurrentWayPointIndex >= selected.index)
            {
                isBacktracking = true;
                waypoints.LinkInfo = selected;

                waypoints.ListOfPreviousWayPoints = waypoints.ListOfWayPoints;
                waypoints.ListOfWayPoints = this.GetUpdatedPathList(this.WaveId, waypoints.LaneNumber);
                this.Refresh();
            }
            else
            {
                waypoints.ListOfWayPoints = this.GetUpdatedPathList(this.WaveId, waypoints.LaneNumber);
                if (waypoints.CurrentWayPointIndex == selected.index - 1)
                {
                    this.UpdateTargetLocationToUpdatedPath();
                    this.UpdateDirection();
                }
            }
        }
    }

    /// <summary>
    /// Clears only the backtracking flag; the target location stays until Refresh or Move picks a
    /// new one.
    /// </summary>
    public void Reset()
    {
        isBacktracking = false;
    }

	/// <summary>
	/// Picks the next target, going backward while backtracking, then reports the direction again.
	/// </summary>
	public void Refresh()
	{
		if( isBacktracking )
			BacktrackToLinkLocation();
		else
			UpdateTargetLocation();

		UpdateDirection();
	}

	public void EditTargetLocation( Vector3 location )
	{
		targetLocation = location;
		UpdateDirection();
	}
	
	#endregion

	/// <summary>
	/// Example: at speed 2 with 0.02 s frames, 0.04 is added per call. Nothing moves for 37 calls,
	/// and on the 38th the total is about 1.52, so the monster moves up to that distance at once.
	/// </summary>
	public void Move()
	{
		isMoving = true;

        accumulate_distance += Time.deltaTime * speed;

        //movement is only applied once the accumulated distance reaches 1.5 units
        if (accumulate_distance < 1.5f )
            return;

        // The arrival radius is the pending distance, so a step that would reach the target counts
        // as arrival. On that call the position doesn't move; only the target changes.
        if ( Vector2DHelper.Is2DLocationNear( transform.position, targetLocation, accumulate_distance ))
		{
			// True when WayPoints has no further point in the current direction of travel.
			isEnd = isBacktracking ? BacktrackToLinkLocation() : UpdateTargetLocation();

			if( isEnd )
			{
				if( isBacktracking )
				{
					// When backtracking runs out, forward travel resumes on the new list. This
					// return skips the reset below, so the accumulated distance carries into the
					// next call.
					isBacktracking = false;
					Refresh();
					return;
				}
				else
					if( OnMonsterReachedEndOfWayPoint != null)
						OnMonsterReachedEndOfWayPoint();
			}
			else
			{
				UpdateDirection();
			}
		}
		else
		{
			// z comes from the current position, so only x and y change.
			temp_pos.x = targetLocation.x;
			temp_pos.y = targetLocation.y;
			temp_pos.z = transform.position.z;

			transform.position = MoveTowards_XY( transform.position, temp_pos, accumulate_distance );

        }

        accumulate_distance = 0;
	}

	/// <summary>
	/// Example: from (0,0) toward (3,4) with a step of 1.5, the distance is 5, stepsToTarget is
	/// about 3.33, and the result is (0.9,1.2). A step at or beyond the distance returns the target
	/// with the current z.
	/// </summary>
	public Vector3 MoveTowards_XY( Vector3 current , Vector3 target, float maxDistanceDelta )
	{
		Vector3 offset = target;
		offset.x = offset.x - current.x;
		offset.y = offset.y - current.y;
		offset.z = current.z ;

		Vector3 ret;

		float sqrDistance = (offset.x * offset.x) + (offset.y * offset.y);
		if (((sqrDistance == 0f) || (sqrDistance <= (maxDistanceDelta * maxDistanceDelta)))) 
		{
			ret = target;
			ret.z = current.z;
			return ret;
		}

		float distance = Mathf.Sqrt(sqrDistance);
		float stepsToTarget = distance / maxDistanceDelta;
		ret.x = current.x + (offset.x / stepsToTarget);
		ret.y = current.y + (offset.y / stepsToTarget);
		ret.z = current.z;

		return ret;
	}
	
	/// <summary>
	/// The state controllers store the reported direction through OnSetDirection. The move clip
	/// changes only when Awake found an IMonsterAnimation component.
	/// </summary>
	public void UpdateDirection()
	{
		Direction direction = ObjectDirectionHelper.GetDirection( (Vector2) transform.position, (Vector2) targetLocation );
		
		if( OnSetDirection != null )
			OnSetDirection( direction );
		
		if( animationController != null)
		{
			ChangeAnimationDirection( direction );
		}
	}
	
	/// <summary>
	/// Zeroing speed keeps movement halted until speed is set again, as the state controllers'
	/// MoveUpdate does on each update.
	/// </summary>
	public void Stop()
	{
        isMoving = false;
		
		speed = 0f;
	}
	
	/// <summary>
	/// Subtracts each leg's travel time from the budget, starting with the leg from the current
	/// position to the current waypoint, until the leftover fits inside a leg. It then places the
	/// point along that leg. If the time outlasts the last waypoint, the result is that waypoint.
	/// The result is then pulled back by the direction vector from the leg start and shifted by
	/// nextPositionOffset.
	/// </summary>
	public Vector3 GetPositionAtGivenTime( float totalTravelTime )
	{		
		Vector2 pos;
		int index = waypoints.CurrentWayPointIndex;
		Vector3 pos1 = transform.position;
		Vector2 pos2 = (Vector2) waypoints.GetWaypoint( index ).position;
		
		bool isLast = false;
		bool loop = false;

		float totalTime = totalTravelTime;
		
		while( !loop && !isLast )
		{
			float time = Vector2DHelper.TimeFromPointToPointGivenSpeed( (Vector2)pos1, pos2, speed );
			
			if( totalTime - time <= 0) 
			{
				loop = true;
			}
			else
			{
				totalTime -= time;
				
				if( index == waypoints.ListOfWayPoints.Count - 1 )
				{
					isLast = true;
				}
				else
				{
					// assign new index to next waypoint
					index++;
					
					// assign new position to be old destination (update current position)
					pos1 = pos2; 
					
					// reassign position2 to be new destination
					pos2 = (Vector2) waypoints.GetWaypoint( index ).position;
				}
			}
		}
		
		if( isLast && !loop )
		{
			pos = new Vector2( pos2.x, pos2.y );
		}
		else
		{			
			float distance = Vector2DHelper.DistanceBetwenPoints( pos1, pos2 );
			Vector2 displacement = Vector2DHelper.DisplacementVector( pos1, pos2);
			Vector2 dirNorm = Vector2DHelper.NormalizeVector( displacement, distance );
			Vector2 velocity = Vector2DHelper.VelocityVector( dirNorm, speed);
			pos = Vector2DHelper.PositionAtGivenTime( pos1, velocity, totalTime );
		}
		
		//Account for direction.. need to NOT aim at waypoints..
		Vector2 direction = Vector2DHelper.VectorDirection( pos1, pos );
		
		return new Vector3( pos.x - direction.x, pos.y - direction.y, transform.position.z ) + nextPositionOffset;
	}


    public void ChangeAnimationDirection(Direction dir)
    {
        switch (dir)
        {
            case Direction.North:
                animationController.PlayMoveNorth();
                break;
            case Direction.East:
                animationController.PlayMoveEast();
                break;
            case Direction.West:
                animationController.PlayMoveWest();
                break;
            case Direction.South:
                animationController.PlayMoveSouth();
                break;
        }
    }

    #region Private Methods

    /// <summary>
    /// Returns true when WayPoints has no next point. Otherwise it sets the target and sends it to
    /// this object and its children as the UpateWaypoint message, which needs no receiver.
    /// </summary>
    private bool UpdateTargetLocation()
	{
		Transform target = waypoints.NextWayPoint();
		
		if( target != null )
		{
			targetLocation = target.position;
			BroadcastMessage("UpateWaypoint", targetLocation, SendMessageOptions.DontRequireReceiver );
			return false;
		}
		else
		{
			return true;
		}
    }

    /// <summary>
    /// Same contract, but it takes the current waypoint on the replaced list instead of advancing.
    /// </summary>
    private bool UpdateTargetLocationToUpdatedPath()
    {
        Transform target = waypoints.UpdatedCurrentWayPoint();

        if (target != null)
        {
            targetLocation = target.position;
            BroadcastMessage("UpateWaypoint", targetLocation, SendMessageOptions.DontRequireReceiver);
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Same contract, but it walks backward through PreviousWayPoint.
    /// </summary>
    private bool BacktrackToLinkLocation()
	{

		Transform target = waypoints.PreviousWayPoint();
		
		if( target != null )
		{
			targetLocation = target.position;
			BroadcastMessage("UpateWaypoint", targetLocation, SendMessageOptions.DontRequireReceiver );
			return false;
		}
		else
		{
			return true;
		}
	}
    #endregion

}
