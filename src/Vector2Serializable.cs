using System;

// A 2D point that XmlSerializer can write.
[Serializable]
public class Vector2Serializable
{
	public float X;
	public float Y;
}
