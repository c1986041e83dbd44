using UnityEngine;

/// <summary>
/// Marks a monster portrait prefab with the monster icon key it shows.
/// </summary>
public class EncyclopediaPortraitData : MonoBehaviour
{
	public string key;
}
