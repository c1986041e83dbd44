using UnityEngine;

/// <summary>
/// The level builder's grid over the map: a line every smallStep (a stronger one every largeStep)
/// from (startX, startY, startZ) across gridSizeX by gridSizeY world units. Only drawn, so here it
/// keeps the values.
/// </summary>
public class GridController : MonoBehaviour
{
	public float gridSizeX = 1024;
	public float gridSizeY = 768;
	public float smallStep = 100;
	public float largeStep = 100;
	public float startX;
	public float startY;
	public float startZ;
}
