/*
 * Torch position for one cave orientation.
 */
using System;
using UnityEngine;

[Serializable]
public class TorchData
{
	public FoodCaveOrientation orientation;
	public Vector2 position;
}
