// Stand-in for the game engine's runtime: the frame loop that calls the game's behaviours, scene
// loading, prefabs and resources, time, input, logging and the application settings. The engine
// is not rebuilt: the host (example/ or a test) does its part through cEngine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class cEngine
	{
		internal static List<GameObject> m_objects = new List<GameObject>();
		private static Dictionary<string, Action> m_scenes = new Dictionary<string, Action>();
		private static Dictionary<string, Object> m_resources = new Dictionary<string, Object>();
		private static Dictionary<string, MethodInfo> m_methods = new Dictionary<string, MethodInfo>();
		private static List<Object> m_toDestroy = new List<Object>();
		private static List<IEnumerator> m_coroutines = new List<IEnumerator>();
		private static List<AsyncOperation> m_pendingOps = new List<AsyncOperation>();
		private static string m_pendingScene;
		private static float m_fixedTime;

		// Every line that Debug printed since the last reset.
		public static List<string> m_log = new List<string>();

		public static void reset()
		{
			m_objects.Clear();
			m_scenes.Clear();
			m_resources.Clear();
			m_toDestroy.Clear();
			m_coroutines.Clear();
			m_pendingOps.Clear();
			m_pendingScene = null;
			m_fixedTime = 0;
			m_log.Clear();
			Time.timeScale = 1;
			Time.m_deltaTime = 0;
			Time.m_frameCount = 0;
			Input.m_held.Clear();
			Input.m_released.Clear();
			Input.m_up.Clear();
			Input.m_axes.Clear();
			Random.m_random = new System.Random(1);
			Screen.showCursor = true;
			Physics.m_inside.Clear();
		}

		public static void registerScene(string sceneName, Action build)
		{
			m_scenes[sceneName] = build;
		}

		public static void registerResource(string path, Object asset)
		{
			m_resources[path] = asset;
		}

		// Takes a hierarchy out of the scene: it gets no calls and is only copied by Instantiate.
		public static GameObject makePrefab(GameObject go)
		{
			go.m_isPrefab = true;
			return go;
		}

		public static void pressKey(KeyCode key)
		{
			Input.m_held.Add(key);
		}

		public static void releaseKey(KeyCode key)
		{
			Input.m_held.Remove(key);
			Input.m_released.Add(key);
		}

		public static void setAxis(string axisName, float value)
		{
			Input.m_axes[axisName] = value;
		}

		public static void runFrame(float dt)
		{
			Time.m_frameCount++;
			Time.m_deltaTime = dt * Time.timeScale;
			Input.m_up = Input.m_released;
			Input.m_released = new HashSet<KeyCode>();

			// Behaviours added during this frame start in the next one.
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>(sceneComponents<MonoBehaviour>());
			List<IEnumerator> started = new List<IEnumerator>();
			foreach (MonoBehaviour b in behaviours)
			{
				if (!b.m_started && isCalled(b))
				{
					b.m_started = true;
					// A new behaviour gets its first OnEnable here, together with Start, in the
					// frame after it was added. Unity calls OnEnable as soon as an enabled
					// behaviour is added or activated.
					call(b, "OnEnable");
					IEnumerator routine = call(b, "Start") as IEnumerator;
					if (routine != null && step(routine))
					{
						started.Add(routine);
					}
				}
			}

			m_fixedTime += Time.m_deltaTime;
			while (Time.m_deltaTime > 0 && m_fixedTime >= Time.fixedDeltaTime * 0.999f)
			{
				m_fixedTime -= Time.fixedDeltaTime;
				callAll(behaviours, "FixedUpdate");
				Physics.step(Time.fixedDeltaTime);
			}

			callAll(behaviours, "Update");
			foreach (IEnumerator routine in m_coroutines.ToArray())
			{
				// Any yielded value other than an unfinished AsyncOperation resumes the routine in
				// the next frame. Unity honours yield instructions such as a wait in seconds.
				AsyncOperation op = routine.Current as AsyncOperation;
				if ((op == null || op.isDone) && !step(routine))
				{
					m_coroutines.Remove(routine);
				}
			}
			m_coroutines.AddRange(started);
			callAll(behaviours, "LateUpdate");

			foreach (Object obj in m_toDestroy.ToArray())
			{
				destroy(obj, true);
			}
			m_toDestroy.Clear();
			if (m_pendingScene != null)
			{
				string sceneName = m_pendingScene;
				m_pendingScene = null;
				loadScene(sceneName);
			}
			m_objects.RemoveAll(go => go.m_destroyed);
		}

		public static void runFor(float seconds, float dt = 0.02f)
		{
			int n = (int)Math.Round(seconds / dt);
			for (int i = 0; i < n; i++)
			{
				runFrame(dt);
			}
		}

		// Destroys every root object not kept with DontDestroyOnLoad, then builds the named scene.
		public static void loadScene(string sceneName)
		{
			foreach (GameObject go in m_objects.ToArray())
			{
				if (go.inScene && ReferenceEquals(go.transform.parent, null) && !go.m_keepOnLoad)
				{
					destroy(go, true);
				}
			}
			Action build;
			if (m_scenes.TryGetValue(sceneName, out build))
			{
				build();
			}
			else
			{
				Debug.LogError("Level '" + sceneName + "' couldn't be loaded because it is not registered");
			}
			foreach (AsyncOperation op in m_pendingOps)
			{
				op.isDone = true;
			}
			m_pendingOps.Clear();
		}

		internal static void requestScene(string sceneName, AsyncOperation op)
		{
			m_pendingScene = sceneName;
			if (op != null)
			{
				m_pendingOps.Add(op);
			}
		}

		internal static Object loadResource(string path)
		{
			Object asset;
			if (m_resources.TryGetValue(path, out asset))
			{
				return asset;
			}
			// Besides registered assets, only .xml and .txt files in a Resources folder next to
			// the binaries load, always as a TextAsset. Unity's Resources.Load finds built assets
			// of any type.
			foreach (string ext in new string[] { ".xml", ".txt" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file))
				{
					TextAsset text = new TextAsset(File.ReadAllText(file));
					text.name = Path.GetFileName(path);
					return text;
				}
			}
			return null;
		}

		public static IEnumerable<T> sceneComponents<T>()
		{
			foreach (GameObject go in m_objects.ToArray())
			{
				if (go.inScene && go.activeInHierarchy)
				{
					foreach (Component c in go.m_components.ToArray())
					{
						if (c is T)
						{
							yield return (T)(object)c;
						}
					}
				}
			}
		}

		private static bool isCalled(MonoBehaviour b)
		{
			return b && b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy;
		}

		private static bool step(IEnumerator routine)
		{
			try
			{
				return routine.MoveNext();
			}
			catch (Exception e)
			{
				logException(e);
				return false;
			}
		}

		private static void callAll(List<MonoBehaviour> behaviours, string methodName)
		{
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.m_started && isCalled(b))
				{
					call(b, methodName);
				}
			}
		}

		// The handler is looked up by name on the most derived type first, private ones included.
		private static MethodInfo findMethod(Type type, string methodName, int numArgs)
		{
			string key = type.FullName + "." + methodName + "/" + numArgs;
			MethodInfo found;
			if (m_methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == methodName && m.GetParameters().Length == numArgs)
					{
						found = m;
						break;
					}
				}
			}
			m_methods[key] = found;
			return found;
		}

		// Calls the named handler; an exception is logged and the frame goes on, as in the engine.
		internal static object call(Component target, string methodName, params object[] args)
		{
			MethodInfo m = findMethod(target.GetType(), methodName, args.Length);
			if (m == null)
			{
				return null;
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				logException(e.InnerException);
				return null;
			}
		}

		private static void logException(Exception e)
		{
			string[] trace = (e.StackTrace ?? string.Empty).Split('\n');
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + trace[0].Trim());
		}

		internal static bool sendToBehaviours(GameObject go, string methodName, object value)
		{
			bool received = false;
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is MonoBehaviour))
				{
					continue;
				}
				if (findMethod(c.GetType(), methodName, 1) != null)
				{
					call(c, methodName, value);
					received = true;
				}
				else if (findMethod(c.GetType(), methodName, 0) != null)
				{
					call(c, methodName);
					received = true;
				}
			}
			return received;
		}

		internal static void sendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
		{
			if (!sendToBehaviours(go, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// Calls OnEnable or OnDisable on the enabled behaviours of a hierarchy that starts or stops
		// being active; one not started yet gets its first OnEnable when it starts.
		internal static void sendActive(GameObject go, string methodName)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b && b.enabled && (b.m_started || methodName == "OnDisable"))
				{
					call(b, methodName);
				}
			}
			foreach (Transform child in go.transform)
			{
				if (child.gameObject.m_activeSelf)
				{
					sendActive(child.gameObject, methodName);
				}
			}
		}

		internal static void destroy(Object obj, bool immediate)
		{
			if (!obj)
			{
				return;
			}
			if (!immediate)
			{
				if (!m_toDestroy.Contains(obj))
				{
					m_toDestroy.Add(obj);
				}
				return;
			}
			// Nothing here calls OnDestroy, which Unity calls on each behaviour of a destroyed
			// object.
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go)
			{
				if (go.activeInHierarchy)
				{
					sendActive(go, "OnDisable");
				}
				go.transform.setParent(null, false);
				markDestroyed(go);
			}
			else if (c)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b && b.enabled && b.gameObject.activeInHierarchy)
				{
					call(b, "OnDisable");
				}
				c.gameObject.m_components.Remove(c);
				c.m_destroyed = true;
			}
			else
			{
				obj.m_destroyed = true;
			}
		}

		private static void markDestroyed(GameObject go)
		{
			go.m_destroyed = true;
			foreach (Component c in go.m_components)
			{
				c.m_destroyed = true;
			}
			foreach (Transform child in go.transform.m_children)
			{
				markDestroyed(child.gameObject);
			}
		}

		// Copies a hierarchy with its components' public fields; references inside the copied
		// hierarchy, in arrays too, point at their copies.
		internal static Object instantiate(Object original)
		{
			Component comp = original as Component;
			GameObject source = comp ? comp.gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = cloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					copyFields(pair.Key, pair.Value, map);
				}
			}
			return comp ? map[comp] : copy;
		}

		private static GameObject cloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.m_activeSelf = source.m_activeSelf;
			copy.layer = source.layer;
			copy.hideFlags = source.hideFlags;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.setParent(parent, false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.m_components)
			{
				if (!(c is Transform))
				{
					map[c] = copy.AddComponent(c.GetType());
				}
			}
			foreach (Transform child in source.transform.m_children)
			{
				cloneTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		private static void copyFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
			{
				// Only public fields are copied, of any type. Unity copies serialized fields,
				// which include private fields marked SerializeField and leave out fields marked
				// NonSerialized.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (!f.IsInitOnly)
					{
						f.SetValue(target, remap(f.GetValue(source), map));
					}
				}
			}
		}

		private static object remap(object value, Dictionary<Object, Object> map)
		{
			Object obj = value as Object;
			Object copy;
			if (!ReferenceEquals(obj, null) && map.TryGetValue(obj, out copy))
			{
				return copy;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array arrayCopy = (Array)array.Clone();
				for (int i = 0; i < arrayCopy.Length; i++)
				{
					arrayCopy.SetValue(remap(arrayCopy.GetValue(i), map), i);
				}
				return arrayCopy;
			}
			return value;
		}
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		internal static float m_deltaTime;
		internal static int m_frameCount;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;

		public static float deltaTime
		{
			get { return m_deltaTime; }
		}

		public static int frameCount
		{
			get { return m_frameCount; }
		}
	}

	public enum KeyCode { Return, Escape, Space, P, R }

	public static class Input
	{
		internal static HashSet<KeyCode> m_held = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> m_released = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> m_up = new HashSet<KeyCode>();
		internal static Dictionary<string, float> m_axes = new Dictionary<string, float>();

		public static bool anyKey
		{
			get { return m_held.Count > 0; }
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return m_up.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return m_axes.TryGetValue(axisName, out value) ? value : 0;
		}

		/// <summary>
		/// Buttons read the axis table that setAxis fills and are true for any nonzero value. Unity
		/// reads buttons from its input settings.
		/// </summary>
		public static bool GetButton(string buttonName)
		{
			return GetAxis(buttonName) != 0;
		}
	}

	public static class Application
	{
		// The folder comes from the RACEGAME_DATA_PATH setting, so each run can have its own.
		public static string persistentDataPath
		{
			// When the setting is unset the path is an empty string. Unity always gives a platform
			// folder.
			get { return Environment.GetEnvironmentVariable("RACEGAME_DATA_PATH") ?? string.Empty; }
		}

		public static void LoadLevel(string name)
		{
			cEngine.requestScene(name, null);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			cEngine.requestScene(name, op);
			return op;
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return cEngine.loadResource(path);
		}
	}

	public static class Screen
	{
		public static bool showCursor = true;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			string line = "" + message;
			cEngine.m_log.Add(line);
			Console.WriteLine(line);
		}

		public static void LogError(object message)
		{
			string line = "ERROR: " + message;
			cEngine.m_log.Add(line);
			Console.Error.WriteLine(line);
		}

		/// <summary>
		/// Draws nothing. In Unity the line shows in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}
}
