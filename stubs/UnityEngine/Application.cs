// Stand-in for the game engine: scenes, the frame, time, input, cursor and log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	// Not the engine's own API: the host's part, which the start uses to register scenes in build
	// order, play frames and hear what happened.
	public static class Engine {
		public static List<(string name, Action build)> scenes = new List<(string, Action)>();
		public static List<GameObject> objects = new List<GameObject>();
		public static Action<string> Report = Console.WriteLine;
		public static bool quit;
		internal static List<(GameObject obj, float at)> destroys = new List<(GameObject, float)>();
		internal static int? pending;

		// The old scene goes, the new one is built, and only then its objects wake.
		public static void Load(int index) {
			foreach (GameObject go in objects.ToArray()) {
				remove(go);
			}
			destroys.Clear();
			Application.loadedLevel = index;
			Report("scene " + scenes[index].name);
			scenes[index].build();
			Awake(objects.ToArray());
		}

		// Input in, due Starts, physics, Update, LateUpdate, OnGUI, due destroys, scene load, time.
		public static void Frame(IEnumerable<string> held, Dictionary<string, float> axes) {
			Input.Feed(held, axes);
			foreach (MonoBehaviour b in running().Where(b => !b.started)) {
				b.started = true;
				b.Send("Start");
			}
			Physics.Step();
			send("Update");
			send("LateUpdate");
			GUI.labels.Clear();
			send("OnGUI");
			foreach (var due in destroys.Where(d => d.at <= Time.time).ToList()) {
				destroys.Remove(due);
				due.obj.transform.parentTransform?.children.Remove(due.obj.transform);
				remove(due.obj);
			}
			if (pending != null) {
				int index = pending.Value;
				pending = null;
				Load(index);
			}
			Time.time += Time.deltaTime;
		}

		internal static void Awake(IEnumerable<GameObject> made) {
			foreach (GameObject go in made.Where(o => o.activeInHierarchy)) {
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>()) {
					b.Send("Awake");
				}
			}
		}

		static void send(string message) {
			foreach (MonoBehaviour b in running().Where(b => b.started)) {
				b.Send(message);
			}
		}

		// Enabled behaviours of active objects, checked as each one's turn comes.
		static IEnumerable<MonoBehaviour> running() {
			return objects.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray())
				.Where(b => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy);
		}

		static void remove(GameObject go) {
			go.destroyed = true;
			go.components.ForEach(c => c.destroyed = true);
			objects.Remove(go);
			go.transform.children.ForEach(t => remove(t.gameObject));
		}
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(string name) {
			LoadLevel(Engine.scenes.FindIndex(s => s.name == name));
		}

		// Takes effect at the end of the frame.
		public static void LoadLevel(int index) {
			Engine.pending = index;
		}

		public static void Quit() {
			Engine.quit = true;
			Engine.Report("quit");
		}
	}

	namespace SceneManagement {
		public static class SceneManager {
			public static void LoadScene(string sceneName) {
				Application.LoadLevel(sceneName);
			}

			public static void LoadScene(int sceneBuildIndex) {
				Application.LoadLevel(sceneBuildIndex);
			}
		}
	}

	// A fixed frame of a sixtieth of a second.
	public static class Time {
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get; internal set; }
	}

	public static class Input {
		static HashSet<string> held = new HashSet<string>(), last = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		internal static void Feed(IEnumerable<string> buttons, Dictionary<string, float> values) {
			last = held;
			held = new HashSet<string>(buttons);
			axes = values;
		}

		// An axis counts as held while it is not zero.
		public static bool GetButton(string buttonName) {
			return held.Contains(buttonName) || GetAxisRaw(buttonName) != 0;
		}

		public static bool GetButtonDown(string buttonName) {
			return held.Contains(buttonName) && !last.Contains(buttonName);
		}

		public static bool GetButtonUp(string buttonName) {
			return !held.Contains(buttonName) && last.Contains(buttonName);
		}

		public static float GetAxisRaw(string axisName) {
			return axes.TryGetValue(axisName, out float value) ? value : 0;
		}

		public static bool GetKey(KeyCode key) {
			return held.Contains(key.ToString());
		}
	}

	public enum KeyCode { Escape }

	public static class Cursor {
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public enum CursorLockMode { None, Locked }

	public static class Debug {
		public static void Log(object message) {
			Engine.Report("log " + message);
		}
	}
}
