/// <summary>
/// Starts and ends a skid and exposes the current animation state.
/// </summary>
public interface ISkid {
  ObjectAnimationState GetAnimationState();
  void StartSkid();
  void EndSkid();
}
