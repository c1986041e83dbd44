using UnityEngine;

/// <summary>
/// Delegate for item ability.
/// </summary>
public delegate void ItemAbilityDelegate(GameObject effect);
