using UnityEngine;

/// <summary>
/// The enemy a projectile was fired at, set by the launcher while the projectile flies and
/// cleared when it is put away.
/// </summary>
public class ProjectileTarget : MonoBehaviour
{
	public GameObject targetEnemy;
}
