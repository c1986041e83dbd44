/*
 * Pairs a food cave theme with a prefab name, serializable for Unity inspector fields.
 */
using UnityEngine;

[System.Serializable]
public struct FoodCavePrefab {
    public FoodCaveTheme theme;
    public string prefabName;
}
