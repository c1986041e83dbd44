/*
 * Wraps a Radar component to track tagged enemies near the unit's rally point and republishes its
 * enter, stay and exit reports as events. Each Update moves the object to the position last
 * reported by the melee controller's rally event, which is the origin until then. In SelfOptimized
 * mode, enter and stay reports farther from the cave radar than the two radii combined are
 * dropped. The mode comes from PlayerPrefs in Awake and follows a Messenger event afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent (typeof (Radar))]
public class UnitRadar : MonoBehaviour {
	public UnitMeleeController meleeController;

	private Radar radar;

	/// <summary>
	/// Set only through Radius, so it stays 0 until assigned, which leaves the SelfOptimized
	/// distance limit at the cave radar's radius alone.
	/// </summary>
	private float radius;

	private List<GameObject> enemiesInRange = new List<GameObject>( );

	public string[] enemyTags;

	public Action<GameObject> OnEnemyEnterRange;
	public Action<GameObject> OnEnemyExitRange;
	public Action<GameObject> OnEnemyStayInRange;

	// Used with CaveRadar to determine if the enemy is in range
	[HideInInspector]
	public CaveEnemyRadar caveRadar;

	private Vector2 rallyPosition;

	private int algoMode = (int)RallyAlgo.Team_Optimized;

	public float Radius {	
		get { return radius; }
		set {
			radius = value;
			// Depends on radar, which is fetched in Awake, so this must not be assigned before
			// Awake runs.
			radar.Radius = radius;
		}
	}

	void Start( ) {
		
	}

	void OnEnable( ) {
		meleeController.OnRallyPointReached += OnRallyPointReached;
		Messenger<int>.AddListener( RallyAlgoCheatController.EventRallyAlgoModeChanged, OnRallyAlgoChanged );
		
		// Re-reports enemies already within the radar so subscribers catch up when this component
		// is enabled.
		NotifyOfCurrentEnemies( );
	}
	
	void OnDisable( ) {
		meleeController.OnRallyPointReached -= OnRallyPointReached;
		Messenger<int>.RemoveListener( RallyAlgoCheatController.EventRallyAlgoModeChanged, OnRallyAlgoChanged );

		// On re-enable, Update places the radar at the origin until the next rally point is
		// reached.
		rallyPosition = Vector2.zero;
	}

	void Update( ) {
		// The Vector2 converts to a Vector3 with z = 0.
		transform.position = rallyPosition;
	}

	void Awake( ) {
		if( PlayerPrefs.HasKey( RallyAlgoCheatController.RallyAlgoModeKey ) ) {
			algoMode = PlayerPrefs.GetInt( RallyAlgoCheatController.RallyAlgoModeKey );
		} 

		radar = GetComponent<Radar>();
		radar.detectTags = enemyTags;
		radar.OnObjectEnter += OnEnemyEnter;
		radar.OnObjectStay += OnEnemyStay;
		radar.OnObjectExit += OnEnemyExit;
	}

	void OnEnemyEnter(GameObject enemy) {
		// The exit check below applies the same distance test only to enemies not in range, so an
		// enemy that moves beyond the combined radius is still reported as leaving.
		if( algoMode == (int)RallyAlgo.SelfOptimized &&  Vector2.Distance( enemy.transform.position, caveRadar.transform.position ) > caveRadar.Radius + radius ) {
			return;
		}


		if(!enemiesInRange.Contains(enemy)){
			enemiesInRange.Add(enemy);
		}

		if(OnEnemyEnterRange!=null){
			OnEnemyEnterRange(enemy);
		}			
	}

	void OnEnemyStay(GameObject enemy) {
		if( algoMode == (int)RallyAlgo.SelfOptimized &&  Vector2.Distance( enemy.transform.position, caveRadar.transform.position ) > caveRadar.Radius + radius ) {
			return;
		}

		if(!enemiesInRange.Contains(enemy)){
			enemiesInRange.Add(enemy);
		}
		
		if(OnEnemyStayInRange!=null){
			OnEnemyStayInRange(enemy);
		}	
	}

	void OnEnemyExit(GameObject enemy) {	
		// Example: a cave radius of 3 and a radius of 2 give a limit of 5; an untracked enemy 6
		// units from the cave radar produces no exit, while a tracked one always does.
		if( !enemiesInRange.Contains(enemy) && algoMode == (int)RallyAlgo.SelfOptimized &&  Vector2.Distance( enemy.transform.position, caveRadar.transform.position ) > caveRadar.Radius + radius ) {
			return;
		}

		if(enemiesInRange.Contains(enemy)){
			enemiesInRange.Remove(enemy);
		}
		
		if(OnEnemyExitRange!=null){
			OnEnemyExitRange(enemy);
		}			
	}

	void OnRallyPointReached( GameObject unit ) {
		rallyPosition = unit.transform.position;
	}

	void OnRallyAlgoChanged( int value ) {
		algoMode = value;
	}

	void CleanUp( ) {
		enemiesInRange.RemoveAll( delegate( GameObject item ) { 
			return item == null;
		} );

		enemiesInRange.RemoveAll( delegate( GameObject item ) { 
			return item.activeSelf == false;
		} );

		enemiesInRange.RemoveAll( delegate( GameObject item ) { 
			var health = item.GetComponent<Health>( );

			return health.IsDead( );
		} );
	}

	// force the radar to notify of all enemies it knows about at the moment OnEnemyEnter is called
	public void NotifyOfCurrentEnemies() {
		// Clearing first means the list is rebuilt purely from what the new search reports.
		enemiesInRange.Clear( );
		radar.SearchForEnemies( );
	}

}
