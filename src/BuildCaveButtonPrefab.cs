/*
 * Inspector pair that maps a cave key to the button prefab built for it.
 */
using System;
using UnityEngine;

[Serializable]
public class BuildCaveButtonPrefab
{
    public string caveKey;
    public GameObject prefab;
}
