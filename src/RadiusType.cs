/// <summary>
/// Enumeration of radius distance types
/// </summary>
public enum RadiusType {
    /// <summary>
    /// Explicit values keep stored numbers stable.
    /// </summary>
    AttackRadius = 0,
    RallyRadius = 1
}
