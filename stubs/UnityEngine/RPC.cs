// Stand-in for UnityEngine.RPC: marks a method that the legacy networking may call on other peers.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute
	{
	}
}
