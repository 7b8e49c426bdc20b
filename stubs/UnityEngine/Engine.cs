// Stand-in for the Unity engine (a plain stand-in, not a rebuild): the frame loop that the host steps,
// time, input, screen, log, resources and the other engine statics that src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Engine {
		internal static int sSuspend;
		internal static List<Tuple<Object, float>> sDestroyQueue = new List<Tuple<Object, float>>();
		internal static List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static List<Tuple<MonoBehaviour, string, float>> sInvokes = new List<Tuple<MonoBehaviour, string, float>>();
		static Dictionary<Renderer, bool> sVisible = new Dictionary<Renderer, bool>();

		public static void Step(int frames = 1) {
			for (int i = 0; i < frames; i++) StepFrame();
		}

		static void StepFrame() {
			Time.frameCount++;
			foreach (var b in Running()) if (!b.mStarted) { b.mStarted = true; b.Call("Start"); }
			Send("FixedUpdate");
			Physics.Simulate();
			Send("Update");
			foreach (var c in sCoroutines.ToArray()) {
				if (c.owner.mDestroyed || !c.owner.gameObject.activeInHierarchy) sCoroutines.Remove(c);
				else if (Time.frameCount >= c.wakeFrame && Time.time >= c.wakeTime - 1e-4f) c.Advance();
			}
			foreach (var i in sInvokes.ToArray()) {
				if (i.Item3 - 1e-4f > Time.time || !sInvokes.Remove(i) || i.Item1.mDestroyed) continue;
				i.Item1.Call(i.Item2);
			}
			foreach (var r in Components<Renderer>(true)) {
				bool visible = r.enabled && r.gameObject.activeInHierarchy && !r.mDestroyed;
				sVisible.TryGetValue(r, out var was);
				if (visible == was) continue;
				sVisible[r] = visible;
				r.gameObject.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
			}
			foreach (var d in sDestroyQueue.ToArray()) {
				if (d.Item2 - 1e-4f > Time.time) continue;
				sDestroyQueue.Remove(d);
				Object.DestroyImmediate(d.Item1);
			}
			Input.EndFrame();
		}

		static void Send(string message) {
			foreach (var b in Running()) if (b.mOn && !b.mDestroyed) b.Call(message);
		}

		static List<MonoBehaviour> Running() => Components<MonoBehaviour>(false).Where(b => b.mOn).ToList();

		internal static List<T> Components<T>(bool includeInactive) where T : Component {
			var found = new List<T>();
			foreach (var g in GameObject.sObjects)
				if (includeInactive || g.activeInHierarchy)
					found.AddRange(g.mComponents.OfType<T>());
			return found;
		}

		public static void Reset() {
			foreach (var g in GameObject.sObjects.ToArray()) Object.DestroyImmediate(g);
			sDestroyQueue.Clear();
			sCoroutines.Clear();
			sInvokes.Clear();
			sVisible.Clear();
			Time.frameCount = 0;
			Input.SetMouseButton(false);
			Input.EndFrame();
			Resources.sLoaded.Clear();
		}
	}

	public static class Time {
		/// <summary>
		/// Every frame lasts fixedDeltaTime here and runs FixedUpdate once, so time advances by
		/// exactly 0.02 s per Step; Unity's deltaTime varies and FixedUpdate can run zero or
		/// several times a frame.
		/// </summary>
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime => fixedDeltaTime;
		public static int frameCount { get; internal set; }
		public static float time => frameCount * fixedDeltaTime;
		public static float fixedTime => time;
	}

	public enum KeyCode { None, Escape }

	public static class Input {
		static bool sButton, sButtonDown, sButtonUp;
		static HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
		public static Vector3 mousePosition;

		/// <summary>
		/// The button argument is ignored, so every button reads as the one the host sets.
		/// </summary>
		public static bool GetMouseButton(int button) => sButton;
		public static bool GetMouseButtonDown(int button) => sButtonDown;
		public static bool GetMouseButtonUp(int button) => sButtonUp;
		public static bool GetKeyDown(KeyCode key) => sKeysDown.Contains(key);

		public static void SetMouseButton(bool down) {
			if (down == sButton) return;
			sButton = down;
			if (down) sButtonDown = true;
			else sButtonUp = true;
		}

		public static void PressKey(KeyCode key) { sKeysDown.Add(key); }

		internal static void EndFrame() {
			sButtonDown = sButtonUp = false;
			sKeysDown.Clear();
		}
	}

	public static class Screen {
		public static int width = 1136;
		public static int height = 640;
	}

	public enum LogType { Error, Log }

	public static class Debug {
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogError(object message) { Write(message, LogType.Error); }

		static void Write(object message, LogType type) {
			(type == LogType.Error ? Console.Error : Console.Out).WriteLine(message);
			Application.logMessageReceived?.Invoke(Convert.ToString(message), "", type);
		}
	}

	public enum SystemLanguage { Chinese, English, Japanese, Unknown }

	public static class Application {
		public static Action<string, string, LogType> logMessageReceived;

		// The device's language.
		public static SystemLanguage systemLanguage = SystemLanguage.English;
	}

	public static class Random {
		static System.Random sRandom = new System.Random();
		public static int Range(int min, int max) => sRandom.Next(min, max);
		public static float Range(float min, float max) => min + (float)sRandom.NextDouble() * (max - min);
	}

	public static class Resources {
		internal static Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

		/// <summary>
		/// Any path yields an asset here, a new AudioClip or an empty prefab made on first load;
		/// Unity's Resources.Load returns null when nothing is at the path.
		/// </summary>
		public static Object Load(string path, Type type = null) {
			if (!sLoaded.TryGetValue(path, out var asset))
				sLoaded[path] = asset = type == typeof(AudioClip) ? new AudioClip { name = path } : (Object)GameObject.CreatePrefab(path);
			return asset;
		}
	}
}
