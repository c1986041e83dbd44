// Stand-in for Loom: runs work on a thread-pool thread and queues actions that the main thread runs once a frame through Engine.FrameHooks.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public static class Loom
{
	private static readonly List<Action> queued = new List<Action>();
	private static readonly Action runQueued = RunQueued;

	public static void RunAsync(Action action)
	{
		Hook();
		ThreadPool.QueueUserWorkItem(state => action());
	}

	public static void QueueOnMainThread(Action action)
	{
		if (!Thread.CurrentThread.IsThreadPoolThread)
		{
			Hook();
		}
		lock (queued)
		{
			queued.Add(action);
		}
	}

	// Added again when missing, as an engine reset may clear the hooks; only ever from the main thread.
	private static void Hook()
	{
		if (!Engine.FrameHooks.Contains(runQueued))
		{
			Engine.FrameHooks.Add(runQueued);
		}
	}

	private static void RunQueued()
	{
		Action[] actions;
		lock (queued)
		{
			actions = queued.ToArray();
			queued.Clear();
		}
		foreach (Action action in actions)
		{
			action();
		}
	}
}
