// The PlayerPrefs key of the debug cheat that keeps the first wave from starting by itself (1 = on).
public static class DelayWaveForeverCheat
{
	public const string delayWaveForeverKey = "DelayWaveForeverCheat";
}
