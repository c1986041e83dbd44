/// <summary>
/// Whether a wave is waiting or has been set going.
/// </summary>
public enum WaveState
{
	Idle = 0,
	Active = 1
}
