// Stand-in for UnityEngine.SerializeField: marks a private field the inspector shows (no effect here).
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute
	{
	}
}
