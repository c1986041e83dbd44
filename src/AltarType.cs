/// <summary>
/// Enumeration of altar types
/// </summary>
public enum AltarType {
    /// <summary>
    /// Explicit values keep saved or serialized data stable if members are reordered.
    /// </summary>
    Standard = 0,
    Food = Standard,
    Cave = 1
}
