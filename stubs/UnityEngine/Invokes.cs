// Engine helper (no Unity counterpart): the pending MonoBehaviour.Invoke/InvokeRepeating calls, due in scaled time.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Invokes
	{
		sealed class Entry
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float repeat;
			internal bool cancelled;
		}

		static readonly List<Entry> pending = new List<Entry>();

		internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
		{
			if (!Messages.Has(owner.GetType(), method))
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			pending.Add(new Entry { owner = owner, method = method, due = Time.now + time, repeat = repeat });
		}

		// Calls those due, each at most once a frame; they go on while the object is inactive or the
		// behaviour disabled, as in Unity.
		internal static void Run()
		{
			foreach (Entry e in pending.ToArray())
			{
				if (e.cancelled || Time.now < e.due - 1e-6)
				{
					continue;
				}
				if (e.owner.destroyed)
				{
					e.cancelled = true;
					continue;
				}
				if (e.repeat > 0f)
				{
					e.due += e.repeat;
				}
				else
				{
					e.cancelled = true;
				}
				Messages.Call(e.owner, e.method);
			}
			pending.RemoveAll(e => e.cancelled);
		}

		internal static void Cancel(MonoBehaviour owner, string method)
		{
			foreach (Entry e in pending)
			{
				if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method))
				{
					e.cancelled = true;
				}
			}
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return pending.Exists(e => !e.cancelled && ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
		}

		internal static void Clear()
		{
			pending.Clear();
		}
	}
}
