// Stand-in for UnityEngine.HideInInspector: hides a public field in the inspector (no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
