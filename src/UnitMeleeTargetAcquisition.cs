/*
 * Keeps a list of enemies reported by a radar and picks which one the melee unit should attack. In
 * Team_Optimized mode the handlers listen to the UnitRadar, and otherwise to the CaveEnemyRadar.
 * The mode is read from PlayerPrefs in Awake and switched later by a Messenger event. Enter, stay,
 * exit and death events update enemiesInSight. Whenever the target is lost or absent, UpdateTarget
 * ranks the list by how many attackers each enemy already has and offers the best one through
 * OnChangeTarget.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Comparer = System.Collections.Generic.Comparer<UnityEngine.GameObject>;
using System.Linq;

public class UnitMeleeTargetAcquisition : MonoBehaviour {
	public delegate bool ChangeTargetDelegate(GameObject target);

	private List<GameObject> enemiesInSight = new List<GameObject>( );

	/// <summary>
	/// Set only through SetCurrentEnemy or after OnChangeTarget accepts a candidate; while it is
	/// null, the next in-range report triggers retargeting.
	/// </summary>
	private GameObject currentEnemy;

	private UnitRadar unitRadar;
	private CaveEnemyRadar caveRadar;

	private Vector3 rallyPosition;

	public ChangeTargetDelegate OnChangeTarget;
	public Action OnNoTargetAvailable;
	public Action OnCurrentTargetOutOfRange;

	private int algoMode = (int)RallyAlgo.Team_Optimized;

	public UnitRadar UnitRadar {
		// Handlers are removed from the old radar before it is replaced, so it stops calling into
		// this component; they are re-added to the new one only outside SelfOptimized mode.
		set {
			if( unitRadar ) {
				unitRadar.OnEnemyEnterRange -= OnEnemyInRange;
				unitRadar.OnEnemyExitRange -= OnEnemyExitRange;
				unitRadar.OnEnemyStayInRange -= OnEnemyInRange;
			}

			unitRadar = value;

			if( algoMode == (int)RallyAlgo.SelfOptimized ) {
				return;
			}

			if( unitRadar ) {
				unitRadar.OnEnemyEnterRange += OnEnemyInRange;
				unitRadar.OnEnemyExitRange += OnEnemyExitRange;
				unitRadar.OnEnemyStayInRange += OnEnemyInRange;
			}
		}
	}

	public CaveEnemyRadar CaveRadar {
		set {
			if( caveRadar ) {
				caveRadar.OnEnemyEnterRange -= OnEnemyInRange;
				caveRadar.OnEnemyStayInRange -= OnEnemyInRange;
				caveRadar.OnEnemyExitRange -= OnEnemyExitRange;
			}

			caveRadar = value;

			if( algoMode == (int)RallyAlgo.Team_Optimized ) {
				return;
			}

			if( caveRadar ) {
				caveRadar.OnEnemyEnterRange += OnEnemyInRange;
				caveRadar.OnEnemyStayInRange += OnEnemyInRange;
				caveRadar.OnEnemyExitRange += OnEnemyExitRange;

				// Unlike the unit radar setter, attaching a cave radar asks it to re-report its
				// current enemies, so the list fills without waiting for fresh enter events.
				caveRadar.NotifyOfCurrentEnemies( );
			}
		}
	}

	public void SetCurrentEnemy( GameObject enemy ) {
		currentEnemy = enemy;
	}

	void Awake( ) {
		if( PlayerPrefs.HasKey( RallyAlgoCheatController.RallyAlgoModeKey ) ) {
			algoMode = PlayerPrefs.GetInt( RallyAlgoCheatController.RallyAlgoModeKey );
		} 

		enemiesInSight = new List<GameObject>( );
	}

	void Start( ) {
		
	}

	/// <summary>
	/// OnDisable strips every radar handler, so enabling again re-subscribes whichever radar
	/// matches the current mode.
	/// </summary>
	void OnEnable( ) {
		Messenger<GameObject>.AddListener( "EventObjectHasDied", OnObjectDied );
		Messenger<int>.AddListener( RallyAlgoCheatController.EventRallyAlgoModeChanged, OnRallyAlgoChanged );

		if( caveRadar && algoMode == (int)RallyAlgo.SelfOptimized ) {
			caveRadar.OnEnemyEnterRange += OnEnemyInRange;
			caveRadar.OnEnemyStayInRange += OnEnemyInRange;
			caveRadar.OnEnemyExitRange += OnEnemyExitRange;
		}

		if( unitRadar && algoMode == (int)RallyAlgo.Team_Optimized ) {
			unitRadar.OnEnemyEnterRange += OnEnemyInRange;
			unitRadar.OnEnemyStayInRange += OnEnemyInRange;
			unitRadar.OnEnemyExitRange += OnEnemyExitRange;
		}
	}

	void OnDisable( ) {
		Messenger<GameObject>.RemoveListener( "EventObjectHasDied", OnObjectDied );
		Messenger<int>.RemoveListener( RallyAlgoCheatController.EventRallyAlgoModeChanged, OnRallyAlgoChanged );

		if( unitRadar ) {
			unitRadar.OnEnemyEnterRange -= OnEnemyInRange;
			unitRadar.OnEnemyStayInRange -= OnEnemyInRange;
			unitRadar.OnEnemyExitRange -= OnEnemyExitRange;
		}

		if( caveRadar ) {
			caveRadar.OnEnemyEnterRange -= OnEnemyInRange;
			caveRadar.OnEnemyStayInRange -= OnEnemyInRange;
			caveRadar.OnEnemyExitRange -= OnEnemyExitRange;
		}

		ClearEnemies( );
	}

	public void ClearEnemies( ) {
		enemiesInSight.Clear( );
	}

	public void Refresh( ) {
		// Clearing the target first lets the re-reported enemies reach UpdateTarget through
		// OnEnemyInRange.
		currentEnemy = null;

		caveRadar.NotifyOfCurrentEnemies( );
		unitRadar.NotifyOfCurrentEnemies( );
	}

	void OnEnemyInRange( GameObject enemy ) {
		var enemyHealth = enemy.GetComponent<Health>( );
		if( enemyHealth.IsDead( ) ) {
			return;
		}

		var result = AddEnemy( enemy );

		// Any reported enemy triggers retargeting while the unit has no target, so repeated
		// stay events cost nothing once a target is held.
		if( currentEnemy == null ) {
			UpdateTarget( );
		}
	}

	void OnEnemyExitRange( GameObject enemy ) {
		RemoveEnemy( enemy );

		if( enemy == currentEnemy ) {
			// The listener runs while currentEnemy still points at the departed enemy; only
			// afterwards is it cleared and a replacement sought.
			if( OnCurrentTargetOutOfRange != null ) {
				OnCurrentTargetOutOfRange( );
			}

			currentEnemy = null;
			UpdateTarget( );
		}
	}

	void OnObjectDied( GameObject objectDied ) {
		RemoveEnemy( objectDied );

		if( objectDied == currentEnemy ) {
			currentEnemy = null;
			UpdateTarget( );
		}
	}

	bool AddEnemy( GameObject enemy ) {
		if( !enemiesInSight.Contains( enemy ) ) {
			enemiesInSight.Add( enemy );

			return true;
		}

		return false;
	}

	void RemoveEnemy( GameObject enemy ) {
		if( enemiesInSight.Contains( enemy ) ) {
			enemiesInSight.Remove( enemy );
		}
	}

	void UpdateTarget( ) {
		var target = GetPriorityTarget( );

		// A candidate is adopted only when OnChangeTarget exists and returns true, so with no
		// delegate the unit never holds a target. A candidate equal to the current target changes
		// nothing.
		if( target != null && currentEnemy != target ) {
			if( OnChangeTarget != null && OnChangeTarget( target ) ) {
				currentEnemy = target;
			}
		} else if( target == null ) {
			if( OnNoTargetAvailable != null ) {
				OnNoTargetAvailable( );
			}

			currentEnemy = null;
		}
	}

	GameObject GetPriorityTarget( ) {
		SortEnemies( enemiesInSight );

		if( currentEnemy != null ) {
			// In order for the unit to switch targets, it has to find another target with at least 2 less units shooting it.
			// This way it can prevent swapping back and force all the time.
			var current = currentEnemy.GetComponent<MonsterMeleeCombat>( );
			var top = enemiesInSight.First( ).GetComponent<MonsterMeleeCombat>( );

			// Example: the current target has 5 attackers. A top candidate with 3 gives 4 <= 3,
			// which is false, so the unit switches; a candidate with 4 gives 4 <= 4, so it stays.
			if( current.EnemyCount( ) - 1 <= top.EnemyCount( ) ) {
				return currentEnemy;
			} else {
				return enemiesInSight.First( );
			} 
		} else if( enemiesInSight.Count > 0 ) {
			return enemiesInSight.First( );
		}

		return null;
	}

	void SortEnemies( List<GameObject> enemies ) {
		// Null entries go first because the later filters and the comparer dereference each item.
		CleanNullObjects( enemies );
		CleanInactiveObjects( enemies );
		CleanDeadEnemies( enemies );

		// Sorts ascending by MonsterMeleeCombat.EnemyCount, so the least-attacked enemy comes
		// first; List.Sort is unstable, so tied enemies may come out in any order.
		enemies.Sort( delegate( GameObject x , GameObject y ) {
			var xCombat = x.GetComponent<MonsterMeleeCombat>( );
			var yCombat = y.GetComponent<MonsterMeleeCombat>( );

			return xCombat.EnemyCount( ).CompareTo( yCombat.EnemyCount( ) );
		} );
	}

	void CleanInactiveObjects( List<GameObject> list ) {
		list.RemoveAll( delegate( GameObject item ) { 
			return item.activeSelf == false;
		} );
	}

	void CleanNullObjects( List<GameObject> list ) {
		list.RemoveAll( delegate( GameObject item ) { 
			return item == null;
		} );
	}

	void CleanDeadEnemies( List<GameObject> list ) {
		if( list.Count == 0 ) {
			return;
		}

		list.RemoveAll( delegate( GameObject item ) { 
			var health = item.GetComponent<Health>( );

			return health.IsDead( );
		} );
	}

	void OnRallyAlgoChanged( int value ) {
		// Moves all three handlers from one radar to the other; removing a handler that isn't
		// attached does nothing for C# delegates.
		algoMode = value;

		if( algoMode == (int)RallyAlgo.Team_Optimized ) {
			caveRadar.OnEnemyEnterRange -= OnEnemyInRange;
			caveRadar.OnEnemyStayInRange -= OnEnemyInRange;
			caveRadar.OnEnemyExitRange -= OnEnemyExitRange;

			unitRadar.OnEnemyEnterRange += OnEnemyInRange;
			unitRadar.OnEnemyStayInRange += OnEnemyInRange;
			unitRadar.OnEnemyExitRange += OnEnemyExitRange;
		} else {
			caveRadar.OnEnemyEnterRange += OnEnemyInRange;
			caveRadar.OnEnemyStayInRange += OnEnemyInRange;
			caveRadar.OnEnemyExitRange += OnEnemyExitRange;

			unitRadar.OnEnemyEnterRange -= OnEnemyInRange;
			unitRadar.OnEnemyStayInRange -= OnEnemyInRange;
			unitRadar.OnEnemyExitRange -= OnEnemyExitRange;
		}
	}

}
