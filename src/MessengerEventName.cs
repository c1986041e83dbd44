// Messenger event names shared by senders and listeners.
public static class MessengerEventName
{
	public const string EventCollectedCurrency = GameMessages.EventCollectedCurrency;
}
