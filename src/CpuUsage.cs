using System;
using System.Diagnostics;

// The share of the processors that this process used since the last call, in percent.
public static class CpuUsage
{
	private static TimeSpan lastProcessorTime;
	private static DateTime lastTime;

	public static float GetCpuUsage()
	{
		TimeSpan processorTime = Process.GetCurrentProcess().TotalProcessorTime;
		DateTime now = DateTime.UtcNow;
		double elapsed = (now - lastTime).TotalMilliseconds * Environment.ProcessorCount;
		float usage = lastTime == default(DateTime) || elapsed <= 0 ? 0f : (float)((processorTime - lastProcessorTime).TotalMilliseconds / elapsed * 100.0);
		lastProcessorTime = processorTime;
		lastTime = now;
		return usage;
	}
}
