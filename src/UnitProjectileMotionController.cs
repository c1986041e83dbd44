/*
 * Fires pooled projectiles at an enemy along a Bezier curve and reports which enemy each one hit.
 * LaunchProjectileWithDirection takes the start from the spawn point and the end from the enemy's
 * predicted position plus a target offset. It adds a raised control point, then stores the
 * projectile's instance ID against its enemy. A global hit message or the projectile's destroy
 * callback later looks that ID up and reports or forgets the enemy. The destroy path also returns
 * the projectile to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitProjectileMotionController : MonoBehaviour {
	public delegate void ProjectileHitDelegate( GameObject hit, Vector3 location );

	public delegate void LaunchDelegate( GameObject projectile, GameObject targetEnemy );

	public GameObject BulletPrefab;

	public float BasicMaximumHeightOfProjectile = 10;
	
	public bool shouldAlwaysAddCurveToProjectile = true;
	
	public float BezierTimeScale = 0.04f;
	
	public float TimeUsedToPredictTargetNextPosition = 0.45f;
	
	public bool shouldAddOffsetToTarget = true;
	
	public ProjectileHitDelegate OnProjectileHitEnemy;
	
	public float ControlPointXPercentage = 0.45f;
	
	public float ControlPointYPercentage = 0.5f;
	
	public GameObject SpawnPoint;

	public LaunchDelegate OnWillLaunchProjectile;

	private Vector3 BulletStartPoint;
	
	private Vector3 BulletControlPoint;
	
	private Vector3 BulletEndPoint;
	
	private Dictionary<int, GameObject> BulletTargets;

	private CustomGameObjectPool objectPool;
	
	// Use this for initialization
	void Awake () {
		BulletTargets = new Dictionary<int, GameObject>( );

		// A pool is created only offline or for the owning peer; otherwise objectPool stays null
		// and launches do nothing.
		if( Network.peerType == NetworkPeerType.Disconnected ) {
			objectPool = CustomGameObjectPoolHandler.Instance.GetPoolInstance( BulletPrefab, false, 0 );
		} else {
			if( GetComponent<NetworkView>( ).isMine ) {
				objectPool = CustomGameObjectPoolHandler.Instance.GetPoolInstance( BulletPrefab, true, 0 );
			}
		}

		if( objectPool != null ) {
			objectPool.fillCount = 2;
			objectPool.Fill( );
		}
	}
	
	void Start( ) {
		
	}
	
	void OnEnable() {
		Messenger<Dictionary<string,object>>.AddListener( "EvenUnitHitTarget", OnBulletHitTarget );
	}
	
	void OnDisable () {
		Messenger<Dictionary<string,object>>.RemoveListener( "EvenUnitHitTarget", OnBulletHitTarget );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void LaunchProjectileWithDirection( GameObject targetEnemy, Direction direction ) {
		BulletStartPoint = SpawnPoint.GetComponent<UnitProjectileSpawnPointController>( ).GetSpawnPointGivenDirection( direction );		
		BulletEndPoint = GetTargetPosition( targetEnemy, direction );
		// Needs BulletStartPoint and BulletEndPoint to be set already, which the two lines above
		// do.
		BulletControlPoint = GetBulletControlPointWithBasicMaxheight( BasicMaximumHeightOfProjectile );
		
		if (objectPool != null)
		{
			GameObject projectile = objectPool.CreateInstance( BulletStartPoint );
			projectile.GetComponent<ProjectileAnimationController>( ).OnDestroyProjectile = OnDestroyBullet;
			projectile.GetComponent<ProjectileAnimationController>( ).Refresh( );

			// Dictionary.Add throws on a duplicate key, so a pooled instance's entry must be
			// removed by OnDestroyBullet before that instance is launched again.
			BulletTargets.Add( projectile.GetInstanceID( ), targetEnemy );
			
			BezierCurve bezierCurve = projectile.GetComponent<BezierCurve>( );
			bezierCurve.Refresh( );
			bezierCurve.StartPoint = BulletStartPoint;
			bezierCurve.ControlPoint = BulletControlPoint;
			bezierCurve.EndPoint = BulletEndPoint;
			bezierCurve.BezierTimeScale = GetBezierTimeScale( );

			ProjectileTarget target = projectile.GetComponent<ProjectileTarget>( );
			if( target != null ) {
				target.targetEnemy = targetEnemy;
			}

			if( OnWillLaunchProjectile != null ) {
				OnWillLaunchProjectile( projectile, targetEnemy );
			}
		}

	}

	void OnBulletHitTarget( Dictionary<string,object> hitData ) {
		if( BulletTargets == null ) {
			return;
		}

		// Every controller receives this message; IDs missing from this dictionary belong to other
		// launchers and are ignored.
		int instanceID = (int)hitData[ "id" ];

		if( BulletTargets.ContainsKey( instanceID ) ) {
			if( OnProjectileHitEnemy != null ) {
				OnProjectileHitEnemy( BulletTargets[ instanceID ], (Vector3)hitData[ "location" ] );
			}
			
			// Once the entry is removed, a second hit message for the same projectile reports
			// nothing.
			BulletTargets.Remove( instanceID );
		}
	}
	
	Vector3 GetBulletControlPointWithBasicMaxheight( float controlPointHeight ) {
		// Example: start (0,0), end (10,4), height 10 and percentages 0.45 and 0.5 give x = 4.5.
		// Half the 4-unit gap is 2, which is raised to 10, and the higher end's y of 4 is added,
		// giving (4.5, 14).
		float xDistance = BulletEndPoint.x - BulletStartPoint.x;
		float xPosition = BulletStartPoint.x + xDistance * ControlPointXPercentage;
		float yPosition = controlPointHeight;	
		
		// With this flag off, the control point sits exactly controlPointHeight above the higher
		// endpoint.
		if( shouldAlwaysAddCurveToProjectile )
		{
			float distance = Mathf.Abs( BulletEndPoint.y - BulletStartPoint.y );
			yPosition = distance * ControlPointYPercentage;
			if( yPosition < controlPointHeight ) {
				yPosition = controlPointHeight;
			}
		}
		
		if( BulletEndPoint.y > BulletStartPoint.y )
		{
			yPosition += BulletEndPoint.y;
		}
		else
		{
			yPosition += BulletStartPoint.y;
		}
		
		return new Vector3( xPosition, yPosition, BulletStartPoint.z);
	}
	
	float GetBezierTimeScale( ) {
		// The configured value is scaled by 60, so the default 0.04 becomes 2.4.
		return BezierTimeScale * 60.0f;
	}
	
	Vector3 GetTargetPosition( GameObject targetEnemy, Direction direction ) {
		// With no enemy, the curve ends at the world origin with no offset added.
		Vector3 position = new Vector3( 0, 0, 0 );
		
		if( targetEnemy != null )
		{	
			position = targetEnemy.transform.position;
			
			MonsterMovementController movementController = targetEnemy.GetComponent<MonsterMovementController>( );
			if( movementController != null )
			{
				UnitProjectileMotionController controller = this.gameObject.GetComponent<UnitProjectileMotionController>( );
				if( controller != null && movementController.isMoving )
				{
					// A moving enemy is aimed at where its movement controller predicts it will be
					// after TimeUsedToPredictTargetNextPosition seconds.
					position = movementController.GetPositionAtGivenTime( TimeUsedToPredictTargetNextPosition );
				}
			}
		}
		
		if( shouldAddOffsetToTarget && targetEnemy != null )
		{
			// The enemy is dereferenced here, so the offset is only added when the enemy exists.
			return ( position + targetEnemy.GetComponent<TargetPointController>( ).GetTargetPointGivenDirection( direction ) );
		}
		else
		{
			return position;
		}	
	}

	void OnDestroyBullet( GameObject bullet ) {
		BulletTargets.Remove( bullet.GetInstanceID( ) );

		var projectileTarget = bullet.GetComponent<ProjectileTarget>( );
		if( projectileTarget != null ) {
			projectileTarget.targetEnemy = null;
		}

		// The bullet is detached and its callback cleared before going back to the pool, so a
		// reused instance carries no link to this controller.
		bullet.transform.parent = null;
		bullet.GetComponent<ProjectileAnimationController>( ).OnDestroyProjectile = null;

		objectPool.ReturnInstance( bullet );
	}
}
