/*
 * Food holder local position to use for one cave orientation.
 */
using System;
using UnityEngine;

[Serializable]
public class FoodHolderData
{
	public FoodCaveOrientation orientation;
	public Vector3 position;
}
