using System;

// The memory this process holds, in bytes.
public static class RamUsage
{
	public static long GetMemoryUsage()
	{
		return Environment.WorkingSet;
	}
}
