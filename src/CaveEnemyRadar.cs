/*
 * Tracks the enemies the attached Radar reports and keeps a list of those whose position lies
 * inside the world bounds, raising enter, stay and exit actions for listeners. Radar events arrive
 * through handlers subscribed in OnEnable. Enemies seen outside the bounds wait in a second list
 * that Update polls until they move inside or leave. Both lists are pruned of destroyed and dead
 * objects before they are read or polled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Represents a cave enemy radar.
/// </summary>
[RequireComponent(typeof(Radar))]
public class CaveEnemyRadar : MonoBehaviour
{
    /// <summary>
    /// Only enemiesOutsideCombatZone gets a list here; enemiesInRange is created in Awake and again
    /// on demand by the EnemiesInRange getter.
    /// </summary>
    private List<GameObject> enemiesInRange, enemiesOutsideCombatZone = new List<GameObject>();
    private float radius;

    public Action<GameObject> OnEnemyEnterRange;
    public Action<GameObject> OnEnemyStayInRange;
    public Action<GameObject> OnEnemyExitRange;

    /// <summary>
    /// The world bounds.
    /// </summary>
    public Rect worldBounds = new Rect(0, 0, 1024, 768);

    /// <summary>
    /// The world edge offset.
    /// </summary>
    public float worldEdgeOffset = 20;

    /// <summary>
    /// The enemy tags that the radar can detect.
    /// </summary>
    public string[] enemyTags;

    /// <summary>
    /// The combat type that is represented by the radar.
    /// </summary>
    public CombatType combatType;

    /// <summary>
    /// The current radar.
    /// </summary>
    public Radar radar;

    /// <summary>
    /// Gets the enemies currently in range.
    /// </summary>
    /// <value>The enemies in range.</value>
    public List<GameObject> EnemiesInRange
    {
        get
        {
            // Recreates the list if it is read before Awake, then prunes destroyed and dead
            // entries so callers see only live enemies.
            if (enemiesInRange == null)
            {
                enemiesInRange = new List<GameObject>();
            }

            CleanNullObjects(enemiesInRange);
            CleanDeadEnemies(enemiesInRange);

            return enemiesInRange;
        }
    }

    /// <summary>
    /// Gets or sets the radar radius.
    /// </summary>
    /// <value>The radius.</value>
    public float Radius
    {
        get { return radius; }
        set
        {
            radius = value;
            // Forwards the value to the radar so its detection range follows this setting.
            radar.Radius = radius;
        }
    }

    void Awake()
    {
        enemiesInRange = new List<GameObject>();
        // Pushes the configured tags to the radar so it reports only those objects.
        radar.detectTags = enemyTags;
    }

    void Start()
    {
    }

    void Update()
    {
        if (enemiesOutsideCombatZone.Count > 0)
        {
            MonitorEnemiesOutsideCombatZone();
        }
    }

    private void NotifyRadarActivated()
    {
        gameObject.SendMessageUpwards("RadarOnlineNotification", SendMessageOptions.DontRequireReceiver);
    }

    private void OnEnable()
    {
        // Removed again in OnDisable, so a disabled component stops changing the lists and raising
        // actions.
        radar.OnObjectEnter += OnEnemyEnter;
        radar.OnObjectStay += OnEnemyStay;
        radar.OnObjectExit += OnEnemyExit;
    }

    private void OnDisable()
    {
        radar.OnObjectEnter -= OnEnemyEnter;
        radar.OnObjectStay -= OnEnemyStay;
        radar.OnObjectExit -= OnEnemyExit;
    }

    private void OnEnemyEnter(GameObject enemy)
    {
        if (enemy == null)
        {
            return;
        }

        // An enemy detected outside the bounds is not reported yet; it is queued and promoted
        // later by MonitorEnemiesOutsideCombatZone.
        if (IsInsideCombatZone(enemy))
        {
            enemiesInRange.Add(enemy);

            if (OnEnemyEnterRange != null)
            {
                OnEnemyEnterRange(enemy);
            }
        }
        else
        {
            if (!enemiesOutsideCombatZone.Contains(enemy))
            {
                enemiesOutsideCombatZone.Add(enemy);
            }
        }
    }

    private void OnEnemyStay(GameObject enemy)
    {
        if (enemy == null)
        {
            return;
        }

        if (IsInsideCombatZone(enemy))
        {
            // A stay event can admit an enemy that was outside the bounds on entry; the Contains
            // check keeps it from being listed twice.
            if (!enemiesInRange.Contains(enemy))
            {
                enemiesInRange.Add(enemy);
            }

            if (OnEnemyStayInRange != null)
            {
                OnEnemyStayInRange(enemy);
            }
        }
    }

    private void OnEnemyExit(GameObject enemy)
    {
        if (enemy == null)
        {
            return;
        }

        if (enemiesInRange.Contains(enemy))
        {
            enemiesInRange.Remove(enemy);
        }

        // The exit action is raised even for an enemy that was only ever in the outside list.
        enemiesOutsideCombatZone.Remove(enemy);

        if (OnEnemyExitRange != null)
        {
            OnEnemyExitRange(enemy);
        }
    }

    private void MonitorEnemiesOutsideCombatZone()
    {
        CleanNullObjects(enemiesOutsideCombatZone);
        CleanDeadEnemies(enemiesOutsideCombatZone);

        foreach (var enemy in enemiesOutsideCombatZone)
        {
            // An enemy that has crossed into the bounds joins the in-range list and raises the
            // stay action, not the enter action.
            if (IsInsideCombatZone(enemy))
            {
                if (!enemiesInRange.Contains(enemy))
                {
                    enemiesInRange.Add(enemy);
                }

                if (OnEnemyStayInRange != null)
                {
                    OnEnemyStayInRange(enemy);
                }
            }
        }

        // Promoted enemies are removed after the loop, because removing them inside the foreach
        // would invalidate the enumerator.
        enemiesOutsideCombatZone.RemoveAll(item => enemiesInRange.Contains(item));
    }

    private void CleanNullObjects(List<GameObject> list)
    {
        list.RemoveAll(item => item == null);
    }

    private void CleanDeadEnemies(List<GameObject> list)
    {
        list.RemoveAll((GameObject item) =>
        {
            var health = item.GetComponent<Health>();
            return health.IsDead();
        });
    }

    private bool IsInsideCombatZone(GameObject enemy)
    {
        var collider = enemy.GetComponent<Collider>();
        var colliderBounds = new Bounds(Vector3.zero, Vector3.zero);

        if (collider != null)
        {
            colliderBounds = collider.bounds;
            // Widens the collider's x and y half-sizes by worldEdgeOffset; the test below uses
            // only x and y. Without a collider the extents stay zero and only the position is
            // tested.
            colliderBounds.extents = new Vector3(colliderBounds.extents.x + worldEdgeOffset, colliderBounds.extents.y + worldEdgeOffset, colliderBounds.extents.z);
        }

        var enemyPosition = enemy.transform.position;

        // The widened box must lie strictly inside worldBounds. Example: with the default width
        // 0..1024, a collider half-width of 10 and an offset of 20, the half-width becomes 30, so
        // x must be above 30 and below 994.
        bool checkBounds = (enemyPosition.x - colliderBounds.extents.x) > worldBounds.xMin &&
                  (enemyPosition.x + colliderBounds.extents.x) < worldBounds.xMax &&
                  (enemyPosition.y - colliderBounds.extents.y) > worldBounds.yMin &&
                  (enemyPosition.y + colliderBounds.extents.y) < worldBounds.yMax;

        return checkBounds;
    }


    /// <summary>
    /// Notifies of current enemies.
    /// </summary>
    public void NotifyOfCurrentEnemies()
    {
        // Replays the enter action for each live enemy currently in range; the getter prunes the
        // list first.
        foreach (var enemy in EnemiesInRange)
        {
            if (OnEnemyEnterRange != null)
            {
                OnEnemyEnterRange(enemy);
            }
        }
    }

    public GameObject GetEnemyNearestToAltar()
    {
        CleanNullObjects(enemiesInRange);
        CleanDeadEnemies(enemiesInRange);

        if (enemiesInRange.Count > 0)
        {
            // Sorts in place by ascending waypoint completion, so the last entry is the enemy
            // furthest along its path; this reorders enemiesInRange.
            enemiesInRange.Sort(delegate(GameObject x, GameObject y)
            {
                return x.GetComponent<WayPoints>().WayPointCompletionPercentage.CompareTo(y.GetComponent<WayPoints>().WayPointCompletionPercentage);
            });

            return enemiesInRange.Last();
        }

        return null;
    }

}
