/// <summary>
/// The list of possible animation states a monster may be in
/// </summary>
public enum ObjectAnimationState {
  /// <summary>
  /// Represents the monster's idle state
  /// </summary>
  Idle = 0,


  /// <summary>
  /// Represents the monster's attacking state
  /// </summary>
  Attack = 1,


  /// <summary>
  /// Represents the monster's moving state
  /// </summary>
  Move = 2,


  /// <summary>
  /// Represents the monster's death state
  /// </summary>
  Die = 3,


  /// <summary>
  /// Represents the monster's freeze state
  /// </summary>
  Freeze = 4,


  /// <summary>
  /// Represents the monster's other state
  /// </summary>
  Other = 5
}
