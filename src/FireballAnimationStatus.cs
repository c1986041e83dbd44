/// <summary>
/// Represents the different Fireball animation status notifiers
/// </summary>
public enum FireballAnimationStatus {
    /// <summary>
    /// Anyonce the Fireball has been appearead.
    /// </summary>
    Appeared = 0,

    /// <summary>
    /// Anyonce the Fireball has been dropped during 1 of the 3 "Drop" animations.
    /// </summary>
    Dropped = 1,

    /// <summary>
    /// Anyonce the Fireball has been exploded
    /// </summary>
    Exploded = 2
}
