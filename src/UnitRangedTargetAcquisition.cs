/*
 * Keeps a list of the enemies a radar reports in range and picks a target from them through an
 * ITargetPrioritization component on the same object. The radar callbacks and the
 * EventObjectHasDied message keep the list current. The choice is run again whenever an enemy is
 * added or the current target leaves or dies, and also on a repeating timer. A new target is
 * adopted only when OnChangeTarget accepts it; when nothing is found, OnNoTargetAvailable is
 * called and the target is cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitRangedTargetAcquisition : MonoBehaviour {
    public delegate bool ChangeTargetDelegate(GameObject target);

    private const float INITIAL_DELAY = 2f;

    private List<GameObject> enemiesInSight;
    private GameObject currentTarget;
    private ITargetPrioritization targetPrioritization;
    private CaveEnemyRadar caveRadar;

    public ChangeTargetDelegate OnChangeTarget;
    public Action OnNoTargetAvailable;

    private float searchInterval = 1.0f;
    public float SearchInterval {
        get {
            return searchInterval;
        }
        set {
            // Setting this while enabled restarts the repeating search, which again waits
            // INITIAL_DELAY before its first run.
            searchInterval = value;
            if (enabled) {
                CancelInvoke("UpdateTarget");
                InvokeRepeating("UpdateTarget", INITIAL_DELAY, searchInterval);
            }
        }
    }

    public CaveEnemyRadar CaveRadar {
        set {
            // Unhooks the old radar before switching. The new one is hooked only while enabled,
            // since OnEnable hooks it otherwise, and it is then asked to report the enemies
            // already in range.
            if (caveRadar) {
                caveRadar.OnEnemyEnterRange -= OnEnemyInRange;
                caveRadar.OnEnemyStayInRange -= OnEnemyInRange;
                caveRadar.OnEnemyExitRange -= OnEnemyExitRange;
            }

            caveRadar = value;
            if (caveRadar && enabled) {
                caveRadar.OnEnemyEnterRange += OnEnemyInRange;
                // Enemies that stay in range go to the same handler; AddEnemy ignores any that are
                // already listed.
                caveRadar.OnEnemyStayInRange += OnEnemyInRange;
                caveRadar.OnEnemyExitRange += OnEnemyExitRange;
                caveRadar.NotifyOfCurrentEnemies();
            }
        }
    }

    void OnEnable() {
        Messenger<GameObject>.AddListener("EventObjectHasDied", OnObjectDied);
        if (caveRadar) {
            caveRadar.OnEnemyEnterRange += OnEnemyInRange;
            caveRadar.OnEnemyStayInRange += OnEnemyInRange;
            caveRadar.OnEnemyExitRange += OnEnemyExitRange;
        }
        InvokeRepeating("UpdateTarget", INITIAL_DELAY, searchInterval);
    }

    void OnDisable() {
        Messenger<GameObject>.RemoveListener("EventObjectHasDied", OnObjectDied);
        if (caveRadar) {
            caveRadar.OnEnemyEnterRange -= OnEnemyInRange;
            caveRadar.OnEnemyStayInRange -= OnEnemyInRange;
            caveRadar.OnEnemyExitRange -= OnEnemyExitRange;
        }
        CancelInvoke("UpdateTarget");
    }

    void Awake() {
        enemiesInSight = new List<GameObject>();
        targetPrioritization = GetComponent(typeof(ITargetPrioritization)) as ITargetPrioritization;
    }

    public void Refresh() {
        // Clearing the target first makes the prioritized choice count as a change, so
        // OnChangeTarget is asked again even for the same enemy.
        currentTarget = null;
        UpdateTarget();
    }

    public void SetCurrentEnemy(GameObject enemy) {
        // Sets the target without consulting OnChangeTarget.
        currentTarget = enemy;
    }

    void OnEnemyInRange(GameObject enemy) {
        if (enemy == null) {
            return;
        }

        // Expects a Health component on every reported enemy; dead enemies are not listed.
        Health health = enemy.GetComponent<Health>();
        if (health.IsDead()) {
            return;
        }

        // The target is worked out again only when the enemy was newly added.
        if (AddEnemy(enemy)) {
            UpdateTarget();
        }
    }

    void OnEnemyExitRange(GameObject enemy) {
        RemoveEnemy(enemy);

        // Is our current target out?
        if (currentTarget == enemy) {
            currentTarget = null;
            UpdateTarget();
        }
    }

    void OnObjectDied(GameObject objectDied) {
        RemoveEnemy(objectDied);

        if (objectDied == currentTarget) {
            currentTarget = null;
            UpdateTarget();
        }
    }

    bool AddEnemy(GameObject enemy) {
        if (!enemiesInSight.Contains(enemy)) {
            enemiesInSight.Add(enemy);
            return true;
        }
        return false;
    }

    void RemoveEnemy(GameObject enemy) {
        if (enemiesInSight.Contains(enemy)) {
            enemiesInSight.Remove(enemy);
        }
    }

    void UpdateTarget() {
        GameObject target = targetPrioritization.GetPriority(enemiesInSight);
        if (target != null) {
            if (currentTarget != target) {
                // Without an OnChangeTarget handler, or when it returns false, the current target
                // stays as it was.
                if (OnChangeTarget != null && OnChangeTarget(target)) {
                    currentTarget = target;
                }
            }
        } else if (target == null) {
            if (OnNoTargetAvailable != null) {
                OnNoTargetAvailable();
            }
            currentTarget = null;
        }
    }
}
