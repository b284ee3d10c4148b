// Stand-in for the Unity player loop and its static services (Time, Input, Application, Screen, GUI, Camera):
// live scene objects, Awake/Start/Update order, 60 frames a second, fixed steps, coroutines and scene loads.
// PlayerLoop is the engine's inside, driven by the host; the rest are the members the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal const BindingFlags AllFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool loadingAsset, building, playing, quit;
		internal static string[] scenes;
		internal static int loadedLevel;
		internal static string nextScene;
		/// <summary>Alpha of the overlay drawn by OnGUI in the last frame, or -1 when none was drawn.</summary>
		internal static float overlay = -1;
		static Action<string> builder;
		static double fixedClock;

		/// <summary>Drops every object, opens the save file and loads the first scene.</summary>
		public static void Start(string[] sceneNames, Action<string> sceneBuilder, string saveFile)
		{
			foreach (var gameObject in objects.ToList()) gameObject.SendMessage("OnDisable");
			objects.Clear();
			keys.Clear();
			quit = false;
			nextScene = null;
			overlay = -1;
			fixedClock = 0;
			Time.timeScale = 1;
			PlayerPrefs.Open(saveFile);
			scenes = sceneNames;
			builder = sceneBuilder;
			Load(scenes[0]);
			playing = false;
		}

		/// <summary>One frame: Start, fixed steps with physics, Update, coroutines, OnGUI, then a pending scene load.</summary>
		public static void Frame(params KeyCode[] pressed)
		{
			playing = true;
			keys.UnionWith(pressed);
			foreach (var behaviour in Behaviours().Where(b => !b.started))
			{
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			double step = Time.timeScale / 60.0;
			for (fixedClock += step; fixedClock >= Time.fixedDeltaTime; fixedClock -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				Each("FixedUpdate");
				Physics2D.Step();
			}
			Time.deltaTime = (float)step;
			Each("Update");
			foreach (var behaviour in Behaviours())
				foreach (var routine in behaviour.routines.ToList())
					if (behaviour.routines.Contains(routine) && !routine.MoveNext())
						behaviour.routines.Remove(routine);
			overlay = -1;
			Each("OnGUI");
			keys.Clear();
			if (nextScene != null) Load(nextScene);
			playing = false;
		}

		static void Load(string scene)
		{
			playing = true;
			nextScene = null;
			objects.RemoveAll(o => !Root(o).kept);
			loadedLevel = Array.IndexOf(scenes, scene);
			building = true;
			builder(scene);
			building = false;
			Awake(objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList());
		}

		static GameObject Root(GameObject gameObject) =>
			gameObject.transform.parent == null ? gameObject : Root(gameObject.transform.parent.gameObject);

		internal static void Awake(List<MonoBehaviour> behaviours)
		{
			foreach (var behaviour in behaviours.Where(b => !b.awoken))
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}
		}

		static List<MonoBehaviour> Behaviours() =>
			objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.awoken).ToList();

		static void Each(string method)
		{
			foreach (var behaviour in Behaviours())
				if (behaviour.gameObject.activeInHierarchy && behaviour.gameObject.components.Contains(behaviour))
					Call(behaviour, method);
		}

		internal static void Call(Component component, string name, object value = null)
		{
			var type = component.GetType();
			if (!methods.TryGetValue((type, name), out var method))
				methods[(type, name)] = method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == name);
			if (method == null) return;
			method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
		}
	}

	public static class Time
	{
		public static float deltaTime = 1 / 60f;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
	}

	public enum KeyCode { Space, R, P, Escape, C, M, U }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => PlayerLoop.keys.Contains(key);
		public static bool GetKey(KeyCode key) => PlayerLoop.keys.Contains(key);
	}

	public static class Application
	{
		public static bool isPlaying => PlayerLoop.playing;
		public static int loadedLevel => PlayerLoop.loadedLevel;
		public static void LoadLevel(string name) { PlayerLoop.nextScene = name; }
		public static void LoadLevel(int index) { PlayerLoop.nextScene = PlayerLoop.scenes[index]; }
		public static void Quit() { PlayerLoop.quit = true; }
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
	}

	/// <summary>Nothing is drawn: DrawTexture records the alpha of the overlay for the host's show.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static void DrawTexture(Rect position, Texture image) { PlayerLoop.overlay = color.a; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 10;
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
	}
}
