// Stand-in for the TouchScript.Hit namespace, which the game imports but whose types it doesn't use.
namespace TouchScript.Hit
{
	internal static class HitNamespace
	{
	}
}
