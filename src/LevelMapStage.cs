using System.Collections.Generic;

/// <summary>
/// One stage on the map: its marker position, the waypoints of the footprint trail that leads to
/// it from the stage before, and how many prints lead up to the marker.
/// </summary>
public class LevelMapStage
{
	public int StageId;
	public Vector3Serializable Position = new Vector3Serializable();
	public int ConnectorFootStepCount;
	public List<ConnectorAnchor> ConnectorAnchors = new List<ConnectorAnchor>();
}
