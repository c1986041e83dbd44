/// <summary>
/// Enumerator that defines whether or not a particular message type requires anything to be listening for it or not
/// </summary>
public enum MessageMode {
    /// <summary>
    /// Does not generate an error if something is listening for this message.
    /// </summary>
    DONT_REQUIRE_LISTENER,

    /// <summary>
    /// Generate an error if something is not listening for this message.
    /// </summary>
    REQUIRE_LISTENER
}

/// <summary>
/// Enumerator that defines whether or not a particular message type requires anything to be listening for it or not
/// </summary>
public enum MessengerMode {
    /// <summary>
    /// Does not generate an error if something is listening for this message.
    /// </summary>
    DONT_REQUIRE_LISTENER,

    /// <summary>
    /// Generate an error if something is not listening for this message.
    /// </summary>
    REQUIRE_LISTENER
}
