// Stand-in for UnityEngine.ExecuteInEditMode: runs a behaviour in the editor too (no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
