using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The abstraction of a method for target prioritization.
/// </summary>
public interface ITargetPrioritization {
  /// <summary>
  /// Returns the ideal enemy target.
  /// </summary>
  /// 
  /// <param name="enemiesInSight">
  /// A <see cref="List<GameObject>"/> of enemies visible.
  /// </param>
  /// 
  /// <returns>
  /// The ideal <see cref="GameObject"/> to target in the <see cref="List<GameObject>"/>
  /// of <paramref name="enemiesInSight"/>.
  /// </returns>
  GameObject GetPriority (List<GameObject> enemiesInSight);
}
