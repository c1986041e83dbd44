/*
 * Builds a grid of BoxCollider cells centered on each waypoint. If no waypoints are assigned, it
 * uses the children of the "GoWaypoints" tagged object. Each waypoint's PathSize rectangle is
 * split into Rows by Columns cells, and every cell becomes a child of this object.
 */
using UnityEngine;
using System.Collections.Generic; 

/// <summary>
/// Serializable so that Rows and Columns can be edited in the inspector.
/// </summary>
[System.Serializable] 
public class GridSize {
    public int Rows;
    public int Columns; 
}

public class PathGridGenerator : MonoBehaviour {
    public GameObject[] WayPoints;
    public GridSize PathGridSize;
    /// <summary>
    /// Only the width and height are used; the rectangle's x and y are ignored.
    /// </summary>
    public Rect PathSize;

    // Use this for initialization
    void Start () {
        if (WayPoints.Length == 0) {
            AddDefaultWayPoints();
        }

        GenerateGrid();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void AddDefaultWayPoints() {
        GameObject wayPoints = GameObject.FindGameObjectWithTag("GoWaypoints");
        
        // With no tagged object, WayPoints stays empty and no cells are built.
        if (wayPoints != null) {
            List<GameObject> list = new List<GameObject>(); 
            foreach(Transform child in wayPoints.transform) {
                list.Add(child.gameObject);
            }

            WayPoints = list.ToArray(); 
        }
    }

    void GenerateGrid() {
        foreach(GameObject wayPoint in WayPoints) {
            float width = this.PathSize.width / PathGridSize.Columns;
            float height = this.PathSize.height / PathGridSize.Rows;

            // The first cell's center is the waypoint minus half the full size plus half a cell.
            // With a width of 90 and 3 columns, cells are 30 wide, the first center is at x-30,
            // and the centers fall at x-30, x and x+30.
            Vector2 begining = new Vector2(wayPoint.transform.position.x - ((width * PathGridSize.Columns) / 2) + (width / 2), wayPoint.transform.position.y - (height * PathGridSize.Rows) / 2 + (height / 2));

            for(int i = 0; i < this.PathGridSize.Rows; i++) {
                for(int j = 0; j < this.PathGridSize.Columns; j++) {
                    GameObject grid = new GameObject("Grid");
                    grid.transform.parent = gameObject.transform; 

                    BoxCollider box = (BoxCollider)grid.AddComponent(typeof(BoxCollider));
                    Vector3 size = new Vector3(width, height, 1);

                    box.size = size;

                    // Columns step along x and rows step upward along y.
                    Vector2 position = begining + new Vector2(j * width,i * height);
                    // The position comes from a Vector2, so every cell sits at z 0.
                    grid.transform.position = position;
                }
            }
        }
    }

    void GenerateEntireGrid() {

    }
}
