// Stand-in for the TouchScript.Behaviors namespace, which the game imports but whose types it doesn't use.
namespace TouchScript.Behaviors
{
	internal static class BehaviorsNamespace
	{
	}
}
