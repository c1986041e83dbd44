/// <summary>
/// Reports a tutorial step's up and down animation completion and its progress, the latter with a
/// tag.
/// </summary>
public interface ITutorialStepCallback {
    void OnAnimationUpComplete(ITutorialStep step);
    void OnAnimationDownComplete(ITutorialStep step);
    void AdvanceProgress(ITutorialStep step, string stepTag);
}
