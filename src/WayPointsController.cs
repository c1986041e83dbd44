/*
 * Keeps an ordered list of path GameObjects under Paths, each carrying a WaypointsLinkInfoHolder
 * and a random color, and spawns waypoint prefabs as numbered children of the active path. Awake
 * creates the list and color map; if LoadPaths runs before Start, Start finds paths already
 * present and adds no default path. Paths are addressed by a 1-based number, their list index plus
 * one, and link records store these numbers. A waypoint can open the linker prefab through
 * OnSpawnWaypointLinker, and its Set button stores a WaypointLinkInfo on the source path,
 * replacing any earlier link to the same target path.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class WayPointsController : MonoBehaviour

{
	public GameObject Paths;
	public GameObject WayPointPrefab;
	public GameObject WayPointLinkerPrefab;

	/// <summary>
	/// Instantiated on first use, then only reactivated on later requests.
	/// </summary>
	private GameObject waypointLinker;
	private GameObject activeWaypoint;

	public int PathCount
	{
		get
		{
			return pathCount;
		}
	}

	/// <summary>
	/// Raised by each path added and lowered by each removal; its value also forms the new path's
	/// name suffix.
	/// </summary>
	private int pathCount;
	private List<GameObject> paths;
	private GameObject activePath;
	private Dictionary<GameObject, Color> pathColor;

	public int GetActivePathNumber()
	{
		// Gives 0 when activePath is null or not in the list, because IndexOf returns -1.
		return paths.IndexOf(activePath) + 1;
	}

	private void Start()
	{
		if (paths.Count == 0)
		{
			GameObject path = new GameObject("Path" + ++pathCount);
			path.AddComponent<WaypointsLinkInfoHolder>();
			path.transform.position = Vector3.zero;
			path.transform.parent = Paths.transform;
			paths.Add(path);
			activePath = path;
			pathColor.Add(activePath, new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f)));
		}
	}
	
	private void Awake()
	{
		paths = new List<GameObject>();
		pathColor = new Dictionary<GameObject, Color>();
	}


	public void LoadPaths(PathObject[] paths)
	{
		foreach (PathObject path in paths)
		{
			OnAddPath(path);		
			
			foreach (WaypointObject wp in path.Waypoints)
			{
				// The label comes from the active path's current child count, so waypoints are
				// numbered 1, 2, 3 in load order.
				int count = activePath.transform.childCount + 1;
				GameObject waypoint = (GameObject)Instantiate(WayPointPrefab);
				waypoint.SetActive(true);
				waypoint.name = "Waypoint" + count;
				WaypointScript waypointScript = waypoint.GetComponent<WaypointScript>();
				waypointScript.SetText(count.ToString());
				waypointScript.SetColor(pathColor[activePath]);
				waypointScript.OnSpawnWaypointLinker = OnSpawnWaypointLinker;
				waypoint.transform.parent = activePath.transform;
				Vector3 pos = new Vector3(wp.Position.X, wp.Position.Y, 0.0f);
				// The loaded position supplies only X and Y; every waypoint is placed at z -100.
				pos.z = -100;
				waypoint.transform.position = pos;
				waypoint.layer = LayerMask.NameToLayer("Interactable");
			}
		}
	}

	public GameObject AddWayPoint()
	{
		int count = activePath.transform.childCount + 1;
		GameObject waypoint = (GameObject)Instantiate(WayPointPrefab);
		waypoint.SetActive(true);
		waypoint.name = "Waypoint" + (count);
		WaypointScript script = waypoint.GetComponent<WaypointScript>();
		script.SetText(count.ToString());
		script.SetColor(pathColor[activePath]);
		script.OnSpawnWaypointLinker = OnSpawnWaypointLinker;
		waypoint.transform.parent = activePath.transform;
		// Spawns at the world point under the screen center, then the depth is forced to -100 like
		// loaded waypoints.
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		pos.z = -100;
		waypoint.transform.position = pos;
		waypoint.layer = LayerMask.NameToLayer("Interactable");

		return waypoint;
	}

	private void OnAddWayPointButtonPressed()
	{
		int count = activePath.transform.childCount + 1;
		GameObject waypoint = (GameObject)Instantiate(WayPointPrefab);
		waypoint.SetActive(true);
		waypoint.name = "Waypoint" + (count);
		WaypointScript script = waypoint.GetComponent<WaypointScript>();
		script.SetText(count.ToString());
		script.SetColor(pathColor[activePath]);
		script.OnSpawnWaypointLinker = OnSpawnWaypointLinker;
		waypoint.transform.parent = activePath.transform;
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		pos.z = -100;
		waypoint.transform.position = pos;
	}

	public void AddPath()
	{
		pathCount++;
		GameObject path = new GameObject("Path" + pathCount);
		path.AddComponent<WaypointsLinkInfoHolder>();

		path.transform.position = Vector3.zero;
		path.transform.parent = Paths.transform;
		paths.Add(path);
		activePath = path;
		pathColor.Add(activePath, new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f)));
	}

	private void OnAddPath(PathObject pathObject)
	{
		pathCount++;
		GameObject path = new GameObject("Path" + pathCount);
		WaypointsLinkInfoHolder info = path.AddComponent<WaypointsLinkInfoHolder>();
		if (pathObject.LinkInfo != null)
		{
			info.waypointLinkInfo = pathObject.LinkInfo;
		}
		path.transform.position = Vector3.zero;
		path.transform.parent = Paths.transform;
		paths.Add(path);
		activePath = path;
		pathColor.Add(activePath, new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f)));
	}

	public void RemovePath()
	{
		// At least one path is kept. Only the last path is removed, and the new last path becomes
		// active.
		if (pathCount == 1)
			return;

		pathCount--;
		GameObject path = paths[paths.Count - 1];
		paths.RemoveAt(paths.Count - 1);
		pathColor.Remove(path);
		Destroy(path);

		if (paths.Count > 0)
		{
			activePath = paths[paths.Count - 1];
		}
		else
		{
			activePath = null;
		}

		// paths.Count + 1 is the number the removed path had, so links that target it are stripped
		// from the remaining paths.
		CleanLinkerInfo(paths.Count + 1);
	}

	public void ChangeActivePath(int pathNumber)
	{
		// Numbers outside 1 to the path count are ignored, and the active path stays as it was.
		if (pathNumber > 0 && pathNumber <= paths.Count)
		{
			activePath = paths[pathNumber - 1];
		}
	}

	public Color GetPathColor(int path)
	{
		// path is 1-based; 0 or a value above the path count makes the list indexer throw.
		GameObject mpath = paths[path - 1];
		return pathColor[mpath];
	}

	public int GetActivePathWaypointsCount(int path)
	{
		GameObject mpath = paths[path - 1];
		return mpath.transform.childCount;
	}

	private void OnRemovePath() 
	{
		if (pathCount == 1)
			return;

		pathCount--;
		GameObject path = paths[paths.Count - 1];
		paths.RemoveAt(paths.Count - 1);
		pathColor.Remove(path);
		Destroy(path);

		if (paths.Count > 0)
		{
			activePath = paths[paths.Count - 1];
		}
		else
		{
			activePath = null;
		}
		
		CleanLinkerInfo(paths.Count + 1);
	}

	public void DeleteWaypoint()
	{
		if ((activePath.transform.childCount) == 0)
			return;

		GameObject waypoint = activePath.transform.GetChild(activePath.transform.childCount - 1).gameObject;
		Destroy(waypoint);
	}

	private void OnDeleteWayPointButtonPressed()
	{
		if ((activePath.transform.childCount) == 0)
			return;

		GameObject waypoint = activePath.transform.GetChild(activePath.transform.childCount - 1).gameObject;
		Destroy(waypoint);
	}

	public void ClearLink(int pathNumber)
	{
		paths.ForEach(path =>
		{
			// Compares the name's last character with pathNumber as text, so a path named Path3
			// matches pathNumber 3.
			if (path.name[path.name.Length - 1].ToString() == pathNumber.ToString())
			{
				WaypointsLinkInfoHolder info = path.GetComponent<WaypointsLinkInfoHolder>();

				if (info != null && info.waypointLinkInfo != null)
				{
					info.waypointLinkInfo = null;
				}
			}
		});
	}

	private void OnDoubleTap(Vector3 location)
	{
		if (activeWaypoint != null)
		{
			activeWaypoint = null;
		}
	}

	private void CleanLinkerInfo(int pathNumber)
	{
		paths.ForEach(path =>
		{
			WaypointsLinkInfoHolder info = path.GetComponent<WaypointsLinkInfoHolder>();

			if (info != null && info.waypointLinkInfo != null)
			{
				List<WaypointLinkInfo> infoList = info.waypointLinkInfo.ToList();
				// Drops every link record whose target is pathNumber and keeps the rest in their
				// order.
				infoList.RemoveAll(i => i.pathNumber.Equals(pathNumber));
				info.waypointLinkInfo = infoList.ToArray();
			}
		});
	}

	private void OnSpawnWaypointLinker(WaypointScript waypointScript)
	{
		// A link needs a second path to point at, so with one path nothing opens.
		if (PathCount <= 1)
			return;

		if (waypointLinker == null)
		{
			waypointLinker = (GameObject)Instantiate(WayPointLinkerPrefab);
		}
		else
		{
			waypointLinker.SetActive(true);
		}

		GameObject waypoint = waypointScript.gameObject;
		WaypointLinkerController script =
			waypointLinker.GetComponent<WaypointLinkerController>();
		// The source path number is read from the last character of the parent path's name, e.g.
		// Path2 gives 2.
		int activePath = int.Parse(waypoint.transform.parent.name[waypoint.transform.parent.name.Length - 1].ToString());
		script.GetActivePathWaypointsCount = GetActivePathWaypointsCount;
		script.GetPathColor = GetPathColor;

		script.collectionChooser.CollectionCount = (PathCount);
		// Restricting the path chooser to the waypoint's own path keeps the user from choosing
		// that path as the link target.
		script.collectionChooser.RestrictedNumber = activePath;
		script.waypointChooser.RestrictedNumber = 0;

		script.SetDisplayText(activePath.ToString(),
			waypoint.name[waypoint.name.Length - 1].ToString());
		script.OnSetButtonClick = OnWaypointLinkerSet;
	}

	private void OnWaypointLinkerSet(int[] linkerData)
	{
		// linkerData is read as source path number, waypoint index, target path number and linked
		// waypoint index, in that order.
		WaypointLinkInfo linker = new WaypointLinkInfo();
		linker.index = linkerData[1];
		linker.pathNumber = linkerData[2];
		linker.linkedIndex = linkerData[3];
		int path = linkerData[0];
		GameObject parent = paths[path - 1];

		if (parent != null)
		{
			List<WaypointLinkInfo> list;

			WaypointsLinkInfoHolder info = parent.GetComponent<WaypointsLinkInfoHolder>();

			if (info != null)
			{
				list = info.waypointLinkInfo != null ? info.waypointLinkInfo.ToList() : new List<WaypointLinkInfo>();

				// A path keeps at most one link per target path; a new link replaces the old one.
				list.RemoveAll(i => i.pathNumber.Equals(linker.pathNumber));

				list.Add(linker);
				info.waypointLinkInfo = list.ToArray();
			}
		}
	}
}
