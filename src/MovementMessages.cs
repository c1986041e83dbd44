/// <summary>
/// Collection of constant strings representing game messages.
/// </summary>
internal static class MovementMessages {
    /// <summary>
    /// Event Movement Detected
    /// </summary>
    public const string EventMovementDetected = "EventMovementDetected";

    /// <summary>
    /// Event Movement Stopped
    /// </summary>
    public const string EventMovementStopped = "EventMovementStopped";
}
