using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Interface for item abilities
/// </summary>
public interface IItemAbility {

    /// <summary>
    /// Sets the data
    /// </summary>
    /// <param name="data">Item ability upgrade</param>
    void SetData(ItemAbilityUpgrade data);
  
    /// <summary>
    /// Plays effect of the item
    /// </summary>
    void PlayEffect();
    
    /// <summary>
    /// Sets callback for item ability completion.
    /// </summary>
    void SetCompletedDelegate(ItemAbilityDelegate del);


    /// <summary>
    /// Tags of places where the ability may spawn; compare with MapObjectTags values.
    /// </summary>
    List<string> SpawnPointRestrictionTags();
}
