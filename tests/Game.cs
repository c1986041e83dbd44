using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Runs the game as the start does, in a fresh data folder of its own, and keeps what it printed.
/// </summary>
public class Game
{
	private static Dictionary<FieldInfo, object> firstValues;

	public readonly string DataPath;
	private readonly StringWriter output = new StringWriter();

	public Game(Action<string> prepare = null)
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		if (prepare != null)
		{
			prepare(DataPath);
		}
		Launch();
	}

	/// <summary>
	/// Starts the game again in the same data folder, as a new process would: the game's static
	/// state begins afresh.
	/// </summary>
	public void Launch()
	{
		// The last launch's save may still be writing, on its own thread, to a path relative to the
		// current folder, which the new launch changes.
		GameHandler last = UnityEngine.Object.FindObjectOfType<GameHandler>();
		FieldInfo saving = typeof(UserSaveData).GetField("saving", BindingFlags.Instance | BindingFlags.NonPublic);
		FieldInfo queued = typeof(UserSaveData).GetField("savingQueued", BindingFlags.Instance | BindingFlags.NonPublic);
		for (int i = 0; last != null && last.UserSaveData != null && ((bool)saving.GetValue(last.UserSaveData) || (bool)queued.GetValue(last.UserSaveData)) && i < 500; i++)
		{
			System.Threading.Thread.Sleep(10);
		}
		ResetStatics();
		Player.Start(DataPath);
	}

	/// <summary>
	/// Puts the game's static fields back to the values they had when the first launch began, and
	/// empties the collections they hold.
	/// </summary>
	private static void ResetStatics()
	{
		if (firstValues == null)
		{
			firstValues = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(GameHandler).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral))
				{
					firstValues[field] = field.GetValue(null);
				}
			}
			return;
		}
		foreach (KeyValuePair<FieldInfo, object> first in firstValues)
		{
			object value = first.Value;
			if (value is IEnumerable && !(value is string) && !(value is Array))
			{
				MethodInfo clear = value.GetType().GetMethod("Clear", Type.EmptyTypes);
				if (clear != null)
				{
					clear.Invoke(value, null);
				}
			}
			if (!first.Key.IsInitOnly)
			{
				first.Key.SetValue(null, value);
			}
		}
	}

	/// <summary>
	/// Carries out the start's commands, one a line, and returns what they printed.
	/// </summary>
	public string Do(string script)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in script.Split('\n'))
		{
			Player.Execute(line, output);
		}
		return output.ToString();
	}
}
