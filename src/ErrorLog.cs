using System;
using System.IO;
using UnityEngine;

// Records errors the game notices (title and message, a line each) in ErrorLog.txt under
// Application.persistentDataPath. Start fixes the file for the session (Log may come from any thread).
public static class ErrorLog
{
	public const string FileName = "ErrorLog.txt";

	private static readonly object gate = new object();
	private static string filePath;

	public static string FilePath
	{
		get
		{
			if (filePath == null)
			{
				filePath = Path.Combine(Application.persistentDataPath, FileName);
			}
			return filePath;
		}
	}

	public static void Start()
	{
		filePath = Path.Combine(Application.persistentDataPath, FileName);
	}

	public static void Log(string title, string message)
	{
		Write(title, message);
	}

	private static void Write(string title, string message)
	{
		lock (gate)
		{
			File.AppendAllText(FilePath, title + ": " + message + Environment.NewLine);
		}
	}
}
