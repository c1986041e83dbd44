// Stand-in for the phone's app-store billing: whether a real-money purchase is paid. Only a test's own call sets AnswerPaid.
namespace Soomla.Store
{
	public static class MarketStandIn
	{
		public static bool AnswerPaid;

		private static int orders;

		internal static string NextOrderId()
		{
			orders++;
			return "stand-in-order-" + orders;
		}
	}
}
