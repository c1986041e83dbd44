// Stand-in for UnityEngine.Application: scene loading through the engine's registry, the app's folders, and
// the platform, which is Android as on the phones the game is made for.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		public static int loadedLevel { get; internal set; } = -1;

		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(Engine.SceneIndex(name), name, false);
		}

		public static void LoadLevel(int index)
		{
			Engine.LoadLevel(index, index.ToString(), false);
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return Engine.LoadLevel(Engine.SceneIndex(levelName), levelName, true);
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			return Engine.LoadLevel(index, index.ToString(), true);
		}

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Engine.DataPath);
				return Engine.DataPath;
			}
		}

		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(Engine.DataPath, "cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string version { get; internal set; } = "1.0";

		public static int targetFrameRate { get; set; } = -1;

		public static bool runInBackground { get; set; }

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		// Sends OnApplicationQuit and sets Engine.QuitRequested; the start ends.
		public static void Quit()
		{
			Engine.Quit();
		}
	}
}
