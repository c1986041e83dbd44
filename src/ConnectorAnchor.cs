/// <summary>
/// A point of a footprint trail and how many prints lead up to it from the point before.
/// </summary>
public class ConnectorAnchor
{
	public Vector3Serializable Position = new Vector3Serializable();
	public int ConnectorFootStepCount;

	public ConnectorAnchor()
	{
	}

	public ConnectorAnchor(Vector3Serializable position, int connectorFootStepCount)
	{
		Position = position;
		ConnectorFootStepCount = connectorFootStepCount;
	}
}
