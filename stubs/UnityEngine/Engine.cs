// Stand-in for the Unity engine: the frame loop and open scene that a host drives, and the input,
// time, application, audio, keyboard and log calls of the game's scripts. Audio and the log are
// written as lines on standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();

		/// <summary>
		/// One frame as Unity runs it: Awake and Start once for each new behaviour, the Invokes
		/// that are due, then Update on every behaviour. The input set for it is then cleared.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			var behaviours = Behaviours(objects);
			foreach (var behaviour in behaviours)
				Awake(behaviour);
			foreach (var behaviour in behaviours.Where(b => !b.started))
			{
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
			{
				invokes.Remove(due);
				Send(due.behaviour, due.method);
			}
			foreach (var behaviour in behaviours)
				Send(behaviour, "Update");
			Input.Clear();
		}

		/// <summary>
		/// Closes the open scene: OnDisable on each behaviour, then its objects are gone.
		/// </summary>
		public static void Close()
		{
			foreach (var behaviour in Behaviours(objects))
				Send(behaviour, "OnDisable");
			objects.Clear();
			invokes.Clear();
		}

		public static void Quit()
		{
			foreach (var behaviour in Behaviours(objects))
				Send(behaviour, "OnApplicationQuit");
		}

		/// <summary>
		/// Takes a prefab and its children out of the scene: neither found, hit nor run.
		/// </summary>
		public static void KeepOutOfScene(GameObject prefab)
		{
			objects.Remove(prefab);
			foreach (var child in prefab.transform.children)
				KeepOutOfScene(child.gameObject);
		}

		internal static List<MonoBehaviour> Behaviours(List<GameObject> among) => among.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

		internal static void Awake(MonoBehaviour behaviour)
		{
			if (behaviour.awoken) return;
			behaviour.awoken = true;
			Send(behaviour, "Awake");
		}

		/// <summary>
		/// Calls a message by its name, as Unity does, even where the method is private.
		/// </summary>
		internal static void Send(MonoBehaviour behaviour, string method)
		{
			behaviour.GetType()
				.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
				?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	public static class Time
	{
		public static float deltaTime, time;
	}

	public enum RuntimePlatform { WindowsPlayer, Android, IPhonePlayer, WP8Player }

	public static class Application
	{
		public static RuntimePlatform platform;
		public static string loadedLevelName;

		/// <summary>
		/// Scenes are not rebuilt: the host opens the ones it has.
		/// </summary>
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			Console.WriteLine("LoadLevel " + name);
		}
	}

	public enum KeyCode { None, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>
	/// What the host sets for one frame.
	/// </summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static bool mouseButtonDown, mouseButtonUp;
		public static Vector3 mousePosition;
		public static KeyCode keyDown;

		public static int touchCount => touches.Length;

		public static Touch GetTouch(int index) => touches[index];

		public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonDown;

		public static bool GetMouseButtonUp(int button) => button == 0 && mouseButtonUp;

		public static bool GetKeyDown(KeyCode key) => key == keyDown;

		internal static void Clear()
		{
			touches = new Touch[0];
			mouseButtonDown = mouseButtonUp = false;
			keyDown = KeyCode.None;
		}
	}

	public class AudioSource : Component
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("PlayClipAtPoint " + clip.name);
	}

	public enum TouchScreenKeyboardType { Default }

	/// <summary>
	/// The on-screen keyboard; the last one opened is kept in current, for the host to type into.
	/// </summary>
	public class TouchScreenKeyboard
	{
		public static TouchScreenKeyboard current;
		public string text;
		public bool done;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type) => current = new TouchScreenKeyboard { text = text };
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}
}
