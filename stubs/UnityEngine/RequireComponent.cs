// Stand-in for UnityEngine.RequireComponent: the components that AddComponent adds along with the marked one.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity names these fields m_Type0 to m_Type2, and they are not readonly there.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type Type0;
		public readonly Type Type1;
		public readonly Type Type2;

		public RequireComponent(Type requiredComponent)
		{
			Type0 = requiredComponent;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2)
		{
			Type0 = requiredComponent;
			Type1 = requiredComponent2;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
		{
			Type0 = requiredComponent;
			Type1 = requiredComponent2;
			Type2 = requiredComponent3;
		}
	}
}
