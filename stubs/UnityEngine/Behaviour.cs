// Stand-in for UnityEngine.Behaviour: a component that can be enabled; a MonoBehaviour gets OnEnable/OnDisable.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledSelf = true;

		public bool enabled
		{
			get { return enabledSelf; }
			set
			{
				if (enabledSelf == value)
				{
					return;
				}
				enabledSelf = value;
				MonoBehaviour behaviour = this as MonoBehaviour;
				if ((object)behaviour != null)
				{
					Engine.Refresh(behaviour);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledSelf && (object)owner != null && owner.activeInHierarchy; }
		}
	}
}
