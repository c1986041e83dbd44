/*
 * Plain data component holding a path number and a waypoint number, with no behaviour.
 */
using UnityEngine;

public class WaypointID : MonoBehaviour {
    public int pathNumber;
    public int waypointNumber;
}
