using UnityEngine;

/// <summary>
/// Fires copies of projectilePrefab (a Projectile) along one arc from a start to an end point.
/// </summary>
public class ProjectileLauncher : MonoBehaviour
{
	public GameObject projectilePrefab;

	/// <summary>
	/// How close the projectile must come to each point of its arc before it heads for the next.
	/// </summary>
	public float reachedDistance = 1f;

	public Projectile LaunchProjectile(float speed, float height, Vector3 start, Vector3 end, float resolution)
	{
		GameObject instance = (GameObject)Instantiate(projectilePrefab, start, Quaternion.identity);
		Projectile projectile = instance.GetComponent<Projectile>();

		Projectile.PathData path = new Projectile.PathData();
		path.speed = speed;
		path.height = height;
		path.start = start;
		path.end = new Vector3(end.x, end.y, start.z);
		path.resolution = resolution;
		path.reachedDistance = reachedDistance;

		projectile.projectilePathData.Add(path);
		projectile.Launch();

		return projectile;
	}
}
