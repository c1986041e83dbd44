/// <summary>
/// Represents the different states of populated enemies
/// </summary>
public enum MonsterState  {
  /// <summary>
  /// The populated enemy is in idle state
  /// </summary>
  Idle = 0,


  /// <summary>
  /// The populated enemy is in attack state
  /// </summary>
  Attack = 1,


  /// <summary>
  /// The populated enemy is in moving state
  /// </summary>
  Move = 2,


  /// <summary>
  /// The populated enemy is in death state
  /// </summary>
  Die = 3,


  /// <summary>
  /// The populated enemy is in freeze state
  /// </summary>
  Freeze = 4
}
