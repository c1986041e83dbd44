// Stand-in for the NativeRequestPlugin namespace (a native HTTP plugin) that FlightManager.cs imports; none of its members is used.
namespace NativeRequestPlugin
{
	public static class NativeRequest
	{
	}
}
