using System;

// A 3D vector that XmlSerializer can write.
[Serializable]
public class Vector3Serializable
{
	public float x;
	public float y;
	public float z;
}
