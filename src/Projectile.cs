/*
 * Moves an object along a queue of parabolic arcs, one PathData segment at a time. Launch takes
 * the first queued segment and places the object at its start. Each Update then advances t along
 * the arc once the object is within reachedDistance of its current waypoint, and eases toward that
 * waypoint. Near a segment's end, the next queued segment starts; when none remain, the object
 * raises the target-reached event and invokes the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class Projectile : MonoBehaviour
{
    public const string EVENT_TARGET_REACHED = "OnTargetReached";

    public class PathData
    {
        public float speed;
        [HideInInspector]
        public Vector3 start;
        [HideInInspector]
        public Vector3 end;
        public float reachedDistance;
        [HideInInspector]
        public float height;
        public float resolution;
    }

    public List<PathData> projectilePathData = new List<PathData>();

    public Action<Projectile> OnTargetReached;

    private PathData currentPathData;
    private bool isLaunched;
    private Transform myTransform;

    private Vector3 targetPos;
    private float speedMultiplier;
    private float t;

    void Awake()
    {
        myTransform = transform;
    }

    public void Launch()
    {
        if (isLaunched)
        {
            return;
        }

        // The first segment is taken off the list, so the list must hold at least one entry; used
        // segments never return to it.
        currentPathData = projectilePathData[0];
        projectilePathData.RemoveAt(0);
        myTransform.position = currentPathData.start;
        targetPos = currentPathData.start;
        isLaunched = true;
        t = 0;
        speedMultiplier = 0;
    }

    void OnDrawGizmos()
    {
        if(enabled == false || currentPathData == null)
        {
            return;
        }
        float range = 0.05f;
        float height = currentPathData.height;
        Gizmos.color = Color.blue;
        // Step 0.05 draws 20 straight pieces approximating the current arc in 3D.
        for (float ts = 0; ts < 1; ts += range)
        {
            Gizmos.DrawLine(GetPointOnTrail(currentPathData.start, currentPathData.end, currentPathData.height, ts), GetPointOnTrail(currentPathData.start, currentPathData.end, currentPathData.height, ts + range));
        }
    }

    public static Vector3 GetPointOnTrail(Vector3 start, Vector3 end, float height, float t)
    {
        // The offset -(2t-1)^2+1 is 0 at t=0 and t=1 and reaches 1 at t=0.5, so height is the peak
        // rise above the straight start-end line; at t=0.25 it gives 0.75*height.
        return Vector3.Lerp(start, end, t) + (Vector3.up * (-1 * Mathf.Pow((t * 2) - 1, 2) + 1) * height);
    }

    /// <summary>
    /// Same arc computed in 2D, so z is dropped.
    /// </summary>
    public static Vector2 GetPoint(Vector3 start, Vector3 end, float height, float t)
    {
        return Vector2.Lerp(start, end, t) + (Vector2.up * (-1 * Mathf.Pow((t * 2) - 1, 2) + 1) * height);
    }

    void Update()
    {
        if(isLaunched == false)
        {
            return;
        }

        if (Vector2.Distance(myTransform.position, targetPos) <= currentPathData.reachedDistance)
        {
            t += currentPathData.resolution;
            t = Mathf.Clamp01(t);
            // At t=0 this gives 1.0, at t=0.9 it gives 0.1, and at t=1 it gives 0.2, so motion
            // slows sharply late in the arc.
            speedMultiplier = 0.1f + Mathf.Abs(0.9f - t);
            targetPos = GetPoint(currentPathData.start, currentPathData.end, currentPathData.height, t);
            // Segment completion uses the 2D distance to the end point, not t reaching 1.
            if (Vector2.Distance(myTransform.position, currentPathData.end) <= currentPathData.reachedDistance)
            {
                if (projectilePathData.Count > 0)
                {
                    currentPathData = projectilePathData[0];
                    projectilePathData.RemoveAt(0);

                    t = 0;
                    speedMultiplier = 0;
                }
                else
                {
                    MessagingExtension.RaiseEvent(gameObject, EVENT_TARGET_REACHED);
                    isLaunched = false;
                    if (OnTargetReached != null)
                    {
                        OnTargetReached(this);
                    }
                }
            }
        }

        // Eases by a fixed fraction per frame, not scaled by time; a Vector2 result sets z to
        // zero.
        myTransform.position = Vector2.Lerp(myTransform.position, targetPos, currentPathData.speed * speedMultiplier);
    }

    void FixedUpdate()
    {

    }
}
