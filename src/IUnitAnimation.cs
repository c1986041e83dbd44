/// <summary>
/// Interface for all the things the unit animator can animate
/// </summary>
public interface IUnitAnimation {

  /// <summary>
  /// Plays the move animation for north orientation
  /// </summary>
  void PlayMoveNorth();


  /// <summary>
  /// Plays the move animation for east orientation
  /// </summary>
  void PlayMoveEast();


  /// <summary>
  /// Plays the move animation for west orientation
  /// </summary>
  void PlayMoveWest();


  /// <summary>
  /// Plays the move animation for south orientation
  /// </summary>
  void PlayMoveSouth();
}
