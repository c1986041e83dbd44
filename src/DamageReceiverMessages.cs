/// <summary>
/// Holds the shared message name string "OnTakeDamage", used for damage events.
/// </summary>
public static class DamageReceiverMessages {
	public static string EVENT_TAKE_DAMAGE = "OnTakeDamage";
}
