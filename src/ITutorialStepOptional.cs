/// <summary>
/// Interface for an ItutorialStep to obtain info about an option & if it requires an event based stage.
/// </summary>
public interface ITutorialStepOptional {
    /// <summary>
    /// Returns if this step is an event based stage where it moves to the next step based on a certain event sent.
    /// </summary>
    /// <returns></returns>
    bool IsEventBased();
}
