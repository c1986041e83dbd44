using UnityEngine;

/// <summary>
/// Marks a unit's projectile; its flight is the BezierCurve's and its hit the
/// ProjectileAnimationController's. The network projectile controller keeps a reference to it.
/// </summary>
public class ProjectileMotionController : MonoBehaviour
{
}
