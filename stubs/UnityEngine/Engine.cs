// The engine stand-in's own API (no Unity counterpart) for the start and the tests: the scene and prefab
// registry, the frame loop, and the objects' life (held-back messages while a scene or prefab builds,
// activation, destruction, scene loading).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Engine
	{
		public const int FrameRate = 30;

		// Run after LateUpdate each frame, for what needs a frame without being a MonoBehaviour.
		public static readonly List<Action> FrameHooks = new List<Action>();

		// What Debug.LogError and Debug.LogException logged since the last Reset.
		public static readonly List<string> Errors = new List<string>();

		static readonly List<string> sceneNames = new List<string>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, GameObject> builtPrefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Component> held = new List<Component>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();

		internal static int holding;
		internal static int buildingAsset;
		static bool inFrame;
		static bool loading;
		static int pendingScene = -1;
		static AsyncOperation pendingOp;
		static string dataPath;

		// Application.persistentDataPath; PlayerPrefs are kept there. Default ./data.
		public static string DataPath
		{
			get { return dataPath ?? (dataPath = Path.GetFullPath("data")); }
			set
			{
				dataPath = Path.GetFullPath(value);
				PlayerPrefs.Reload();
			}
		}

		// Where Resources.Load reads text assets from.
		public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		// Debug.isDebugBuild.
		public static bool IsDebugBuild { get; set; }

		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }

		// The scene's live GameObjects (not prefabs), in creation order.
		public static List<GameObject> AllObjects
		{
			get { return new List<GameObject>(LiveObjects()); }
		}

		// Scenes get build indexes in the order they are registered.
		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name))
			{
				sceneNames.Add(name);
			}
			scenes[name] = build;
		}

		public static void RegisterPrefab(string name, Func<GameObject> build)
		{
			prefabs[name] = build;
			builtPrefabs.Remove(name);
		}

		// Everything goes without messages; registrations and FrameHooks stay.
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				Wipe(go);
			}
			foreach (GameObject go in builtPrefabs.Values)
			{
				Wipe(go);
			}
			objects.Clear();
			behaviours.Clear();
			held.Clear();
			pendingStart.Clear();
			pendingDestroys.Clear();
			builtPrefabs.Clear();
			Coroutines.Clear();
			Invokes.Clear();
			Resources.Clear();
			Time.Reset();
			Random.InitState(Random.DefaultSeed);
			Input.Reset();
			Network.Shutdown();
			holding = 0;
			buildingAsset = 0;
			inFrame = false;
			loading = false;
			pendingScene = -1;
			pendingOp = null;
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
			PlayerPrefs.Reload();
			lock (Errors)
			{
				Errors.Clear();
			}
			QuitRequested = false;
		}

		static void Wipe(GameObject go)
		{
			go.destroyed = true;
			foreach (Component component in go.components)
			{
				component.destroyed = true;
			}
			foreach (Transform child in go.transform.children)
			{
				Wipe(child.gameObject);
			}
		}

		// One frame of 1/30 s (times Time.timeScale for the scaled clock).
		public static void Tick()
		{
			inFrame = true;
			try
			{
				Time.Advance(1f / FrameRate);
				Input.BeginFrame();
				RunStarts();
				RunFixedSteps();
				RunStarts();
				SendToLive("Update");
				Invokes.Run();
				Coroutines.Run(Coroutines.Wait.Frame);
				SendToLive("LateUpdate");
				foreach (Action hook in FrameHooks.ToArray())
				{
					try
					{
						hook();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
				Coroutines.Run(Coroutines.Wait.EndOfFrame);
				RunDestroys();
				LoadPendingScene();
				Input.EndFrame();
			}
			finally
			{
				inFrame = false;
			}
		}

		// Frames for that much unscaled time.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds * FrameRate);
			if (frames == 0 && seconds > 0f)
			{
				frames = 1;
			}
			for (int i = 0; i < frames && !QuitRequested; i++)
			{
				Tick();
			}
		}

		// The phone app going to the background (true) or coming back (false).
		public static void Pause(bool paused)
		{
			SendToAll("OnApplicationFocus", !paused, true);
			SendToAll("OnApplicationPause", paused, true);
		}

		static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				MonoBehaviour[] starting = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour b in starting)
				{
					if (b.live && !b.started && !b.destroyed)
					{
						b.started = true;
						Messages.Send(b, "Start");
					}
				}
			}
		}

		static void RunFixedSteps()
		{
			double step = Time.fixedDeltaTime;
			while (step > 0 && Time.fixedNow + step <= Time.now + 1e-9)
			{
				Time.fixedNow += step;
				Time.inFixedStep = true;
				try
				{
					SendToLive("FixedUpdate");
					Physics.FixedStep();
					Coroutines.Run(Coroutines.Wait.FixedUpdate);
				}
				finally
				{
					Time.inFixedStep = false;
				}
			}
		}

		// To enabled behaviours of active objects that have had Start. As in Unity, one enabled during
		// the pass (by a touch's release, say) gets the message from the next frame on.
		static void SendToLive(string message)
		{
			foreach (MonoBehaviour b in behaviours.FindAll(m => m.live && m.started && !m.destroyed))
			{
				if (b.live && !b.destroyed)
				{
					Messages.Send(b, message);
				}
			}
		}

		// To every behaviour of the active objects, enabled or not.
		internal static void SendToAll(string message, object arg, bool hasArg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					Messages.Send(b, message, arg, hasArg);
				}
			}
		}

		internal static void Quit()
		{
			SendToAll("OnApplicationQuit", null, false);
			QuitRequested = true;
		}

		internal static void AddObject(GameObject go)
		{
			if (buildingAsset > 0)
			{
				go.isAsset = true;
			}
			else
			{
				objects.Add(go);
			}
		}

		internal static void ComponentAdded(Component component)
		{
			if (component.owner.isAsset)
			{
				return;
			}
			MonoBehaviour behaviour = component as MonoBehaviour;
			if ((object)behaviour != null)
			{
				behaviours.Add(behaviour);
			}
			if (holding > 0)
			{
				held.Add(component);
			}
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			for (int i = 0; i < objects.Count; i++)
			{
				if (!objects[i].destroyed)
				{
					yield return objects[i];
				}
			}
		}

		// Active scene objects, or their components, of the type.
		internal static IEnumerable<Object> FindLive(Type type, bool firstOnly)
		{
			for (int i = 0; i < objects.Count; i++)
			{
				GameObject go = objects[i];
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (type == typeof(GameObject))
				{
					yield return go;
					continue;
				}
				foreach (Component component in go.components.ToArray())
				{
					if (type.IsInstanceOfType(component) && !component.destroyed)
					{
						yield return component;
						if (firstOnly)
						{
							yield break;
						}
					}
				}
			}
		}

		// Runs the builder with messages held back, then sends Awake and OnEnable to what it made.
		static void BuildHeld(Action build)
		{
			holding++;
			try
			{
				build();
			}
			finally
			{
				holding--;
			}
			if (holding == 0)
			{
				Component[] made = held.ToArray();
				held.Clear();
				// As in Unity, the loaded objects' Starts come before those of objects their Awake or
				// OnEnable instantiates (Start is sent only to live behaviours, once).
				foreach (Component component in made)
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if ((object)behaviour != null)
					{
						pendingStart.Add(behaviour);
					}
				}
				foreach (Component component in made)
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if ((object)behaviour != null)
					{
						Refresh(behaviour);
					}
				}
			}
		}

		// Brings a behaviour's messages up to date with its state: Awake the first time its object is
		// active, OnEnable/OnDisable as it becomes enabled and active or stops being so.
		internal static void Refresh(MonoBehaviour b)
		{
			GameObject go = b.owner;
			if ((object)go == null || go.isAsset || b.destroyed)
			{
				return;
			}
			bool active = !b.dying && !go.dying && go.activeInHierarchy;
			if (active && !b.awoken)
			{
				if (holding > 0)
				{
					return;
				}
				b.awoken = true;
				Messages.Send(b, "Awake");
				active = !b.destroyed && !b.dying && !go.dying && go.activeInHierarchy;
			}
			bool enable = active && b.awoken && b.enabledSelf;
			if (enable && !b.live && holding == 0)
			{
				b.live = true;
				if (!b.started)
				{
					pendingStart.Add(b);
				}
				Messages.Send(b, "OnEnable");
			}
			else if (!enable && b.live)
			{
				b.live = false;
				Messages.Send(b, "OnDisable");
			}
		}

		// The object became active or inactive in the hierarchy, with everything under it.
		internal static void ActivityChanged(GameObject go)
		{
			foreach (GameObject g in Tree(go))
			{
				bool active = g.activeInHierarchy;
				foreach (Component component in g.components.ToArray())
				{
					MonoBehaviour b = component as MonoBehaviour;
					if ((object)b == null)
					{
						continue;
					}
					if (!active)
					{
						b.StopAllCoroutines();
					}
					Refresh(b);
				}
			}
		}

		static List<GameObject> Tree(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			AddTree(go, tree);
			return tree;
		}

		static void AddTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.children.ToArray())
			{
				AddTree(child.gameObject, tree);
			}
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			if (obj != null)
			{
				pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
			}
		}

		static void RunDestroys()
		{
			while (true)
			{
				List<Object> due = new List<Object>();
				for (int i = 0; i < pendingDestroys.Count; i++)
				{
					if (pendingDestroys[i].Value <= Time.now + 1e-6)
					{
						due.Add(pendingDestroys[i].Key);
						pendingDestroys.RemoveAt(i--);
					}
				}
				if (due.Count == 0)
				{
					break;
				}
				foreach (Object obj in due)
				{
					DestroyNow(obj);
				}
			}
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		// OnDisable then OnDestroy to the behaviours (OnDestroy only to those that had Awake), then the
		// object counts as null.
		internal static void DestroyNow(Object obj)
		{
			if (obj == null || obj.dying)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if ((object)component != null && (object)component.owner != null && component.owner.dying)
			{
				return;
			}
			List<MonoBehaviour> dying = new List<MonoBehaviour>();
			List<GameObject> tree = new List<GameObject>();
			if ((object)go != null)
			{
				tree = Tree(go);
				foreach (GameObject g in tree)
				{
					g.dying = true;
					foreach (Component c in g.components)
					{
						if (c is MonoBehaviour b)
						{
							dying.Add(b);
						}
					}
				}
			}
			else if (component is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + component.name + "'. Destroy the game object instead.");
				return;
			}
			else if (component is MonoBehaviour b)
			{
				dying.Add(b);
			}
			obj.dying = true;
			foreach (MonoBehaviour b in dying)
			{
				b.StopAllCoroutines();
				Refresh(b);
			}
			foreach (MonoBehaviour b in dying)
			{
				if (b.awoken && !b.destroyed)
				{
					Messages.Send(b, "OnDestroy");
				}
				Invokes.Cancel(b, null);
			}
			if ((object)go != null)
			{
				Transform parent = go.transform.parentTransform;
				if ((object)parent != null)
				{
					parent.children.Remove(go.transform);
					go.transform.parentTransform = null;
				}
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					foreach (Component c in g.components)
					{
						c.destroyed = true;
					}
				}
			}
			else if ((object)component != null && (object)component.owner != null)
			{
				component.owner.components.Remove(component);
			}
			obj.destroyed = true;
		}

		internal static int SceneIndex(string name)
		{
			return sceneNames.IndexOf(name);
		}

		internal static string SceneName(int index)
		{
			return index >= 0 && index < sceneNames.Count ? sceneNames[index] : null;
		}

		// Application.LoadLevel(Async): in a frame, the scene switches at its end (for an async load,
		// once allowSceneActivation is true); outside a frame, a LoadLevel switches at once.
		internal static AsyncOperation LoadLevel(int index, string label, bool async)
		{
			if (SceneName(index) == null)
			{
				Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			if (!async && !inFrame && !loading)
			{
				LoadScene(index);
				return null;
			}
			pendingScene = index;
			pendingOp = async ? new AsyncOperation() : null;
			return pendingOp;
		}

		static void LoadPendingScene()
		{
			if (pendingScene < 0 || ((object)pendingOp != null && !pendingOp.allowSceneActivation))
			{
				return;
			}
			int index = pendingScene;
			AsyncOperation op = pendingOp;
			pendingScene = -1;
			pendingOp = null;
			LoadScene(index);
			if ((object)op != null)
			{
				op.done = true;
			}
		}

		// Destroys what is not kept with DontDestroyOnLoad, builds the scene, then OnLevelWasLoaded to all.
		static void LoadScene(int index)
		{
			loading = true;
			try
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (!go.destroyed && (object)go.transform.parentTransform == null && !go.keepOnLoad)
					{
						DestroyNow(go);
					}
				}
				objects.RemoveAll(o => o.destroyed);
				behaviours.RemoveAll(b => b.destroyed);
				string name = sceneNames[index];
				Application.loadedLevel = index;
				Application.loadedLevelName = name;
				Time.levelLoadTime = Time.now;
				BuildHeld(scenes[name]);
				SendToAll("OnLevelWasLoaded", index, true);
			}
			finally
			{
				loading = false;
			}
		}

		// Built once, out of the scene, with no messages.
		internal static GameObject GetPrefab(string name)
		{
			GameObject prefab;
			if (builtPrefabs.TryGetValue(name, out prefab) && !prefab.destroyed)
			{
				return prefab;
			}
			Func<GameObject> build;
			if (!prefabs.TryGetValue(name, out build))
			{
				return null;
			}
			buildingAsset++;
			try
			{
				prefab = build();
			}
			finally
			{
				buildingAsset--;
			}
			if ((object)prefab == null)
			{
				return null;
			}
			prefab.name = name.Substring(name.LastIndexOf('/') + 1);
			builtPrefabs[name] = prefab;
			return prefab;
		}

		// The path a built prefab was loaded by (its Resources folders included), as the other peers
		// load it by; its name when it is no registered prefab.
		internal static string PrefabPath(GameObject prefab)
		{
			foreach (KeyValuePair<string, GameObject> entry in builtPrefabs)
			{
				if (ReferenceEquals(entry.Value, prefab))
				{
					return entry.Key;
				}
			}
			return prefab.name;
		}

		// Makes an asset object with nothing sent to it (for placeholders).
		internal static GameObject NewAsset(string name)
		{
			buildingAsset++;
			try
			{
				return new GameObject(name);
			}
			finally
			{
				buildingAsset--;
			}
		}
	}
}
