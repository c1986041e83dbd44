// Stand-in for UnityEngine.ParticleEmitter (legacy particles): whether it emits; no particles exist.
namespace UnityEngine
{
	public class ParticleEmitter : Behaviour
	{
		public bool emit { get; set; } = true;

		public void Emit()
		{
		}

		public void ClearParticles()
		{
		}
	}
}
