// Console host: plays Unity's part for the game's screens, on the engine stand-in. It builds each
// scene's objects in code as the scene file would hold them (art is named placeholders), feeds the
// commands read from standard input as taps and keys, and runs frames at 30 a second.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

Host.Open(args[0]);
string line;
while ((line = Console.ReadLine()) != null)
	Host.Run(line);
Engine.Quit();

public static class Host
{
	const float frameTime = 1f / 30;
	static readonly string[] scenes = { "LevelSelection", "LevelStatus", "LevelFailed", "LevelCompleted", "Leaderboard" };
	static string opened;
	/// <summary>
	/// The screen's controller object, which send messages.
	/// </summary>
	static GameObject controller;

	/// <summary>
	/// Closes the open scene, builds the named one and runs its first frame.
	/// </summary>
	public static void Open(string scene)
	{
		Engine.Close();
		Application.platform = RuntimePlatform.Android;
		Application.loadedLevelName = opened = scene;
		Make("Main Camera", 0, 0, -10).AddComponent<Camera>().gameObject.tag = "MainCamera";
		controller = Make(scene, 0, 0);
		switch (scene)
		{
			case "LevelSelection":
				var selection = controller.AddComponent<LevelSelectionController>();
				selection.m_buttonAudioClip = Clip("Click");
				selection.m_levelButtonPrefab = Button("LevelButton", 0, 0);
				Text("Text", 0, 0).transform.parent = selection.m_levelButtonPrefab.transform;
				Engine.KeepOutOfScene(selection.m_levelButtonPrefab);
				Button("RetryButton", 0, -4.7f);
				break;
			case "LevelStatus":
			case "LevelFailed":
				var status = controller.AddComponent<LevelStatusController>();
				status.m_bIsFailed = scene == "LevelFailed";
				status.m_buttonAudioClip = Clip("Click");
				status.m_fullStar = Art("StarFull");
				var emptyStar = new Material { mainTexture = Art("StarEmpty") };
				status.m_star1 = Shown("Star1", -1.5f, 1.5f);
				status.m_star2 = Shown("Star2", 0, 1.5f);
				status.m_star3 = Shown("Star3", 1.5f, 1.5f);
				status.m_star1.renderer.sharedMaterial = status.m_star2.renderer.sharedMaterial = status.m_star3.renderer.sharedMaterial = emptyStar;
				Button("MenuButton", -1.9f, -3);
				Button("ReplayButton", 0, -3);
				Button("NextButton", 1.9f, -3);
				GameObject ads = Make("TGCustomAds", 0, 0);
				ads.tag = "TGCustomAds";
				ads.AddComponent<TGCustomAds>().m_fullScreenIntervalCount = 3;
				break;
			case "LevelCompleted":
				controller.AddComponent<LevelCompleted>().m_buttonAudioClip = Clip("Click");
				Button("MenuButton", -1.2f, -3);
				Button("ReplayButton", 1.2f, -3);
				break;
			case "Leaderboard":
				var board = controller.AddComponent<LeaderboardController>();
				board.m_buttonAudioClip = Clip("Click");
				board.m_gameOverSoundAudioClip = Clip("GameOver");
				board.m_title = Text("Title", 0, 4.2f);
				for (int i = 0; i < 10; i++)
				{
					board.m_names[i] = Text("Name" + i, -1, 3.3f - 0.6f * i);
					board.m_scores[i] = Text("Score" + i, 1.8f, 3.3f - 0.6f * i);
				}
				Button("MenuButton", -1.2f, -3.6f);
				Button("ReplayButton", 1.2f, -3.6f);
				break;
			default:
				throw new ArgumentException("No scene " + scene);
		}
		Frame();
	}

	/// <summary>
	/// Runs one command, then the frames that handle it.
	/// </summary>
	public static void Run(string command)
	{
		string[] words = command.Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "tap":
				Press(TouchPhase.Began, rest);
				Press(TouchPhase.Ended, rest);
				break;
			case "down":
				Press(TouchPhase.Began, rest);
				break;
			case "up":
				Press(TouchPhase.Ended, rest);
				break;
			case "key":
				Input.keyDown = Enum.Parse<KeyCode>(rest);
				Frame();
				break;
			case "type":
				TouchScreenKeyboard keyboard = TouchScreenKeyboard.current;
				if (keyboard == null || keyboard.done)
				{
					Console.WriteLine("No keyboard is open");
					break;
				}
				keyboard.text = rest;
				keyboard.done = true;
				Frame();
				break;
			case "wait":
				for (int i = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / frameTime); i > 0; i--)
					Frame();
				break;
			case "send":
				controller.SendMessage(rest);
				Frame();
				break;
			case "load":
				Open(rest);
				break;
			case "show":
				foreach (GameObject obj in Engine.objects)
					Console.WriteLine(Describe(obj));
				break;
			default:
				Console.WriteLine("Unknown command: " + command);
				break;
		}
	}

	/// <summary>
	/// A touch on a mobile platform, else the mouse, at the named object or at a screen point X Y.
	/// </summary>
	static void Press(TouchPhase phase, string target)
	{
		string[] xy = target.Split(' ');
		Vector3 point = xy.Length == 2
			? new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0)
			: Camera.main.WorldToScreenPoint(Engine.objects.First(o => o.name == target).transform.position);
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			Input.mousePosition = point;
			Input.mouseButtonDown = phase == TouchPhase.Began;
			Input.mouseButtonUp = phase == TouchPhase.Ended;
		}
		else
			Input.touches = new[] { new Touch { phase = phase, position = new Vector2(point.x, point.y) } };
		Frame();
	}

	/// <summary>
	/// Runs a frame; a scene that a script loaded and the host has is opened at its end.
	/// </summary>
	static void Frame()
	{
		Engine.Frame(frameTime);
		if (Application.loadedLevelName != opened && scenes.Contains(Application.loadedLevelName))
			Open(Application.loadedLevelName);
	}

	static string Describe(GameObject obj)
	{
		Vector3 p = obj.transform.position;
		string line = FormattableString.Invariant($"{obj.name} [{obj.tag}] ({p.x:0.##}, {p.y:0.##}, {p.z:0.##})");
		Renderer renderer = obj.renderer;
		if (!renderer)
			return line;
		Material material = renderer.sharedMaterial;
		return line + (renderer.enabled ? " shown" : " hidden") + FormattableString.Invariant(
			$" \"{obj.GetComponent<TextMesh>()?.text}\" texture={material.mainTexture?.name} alpha={material.color.a:0.##}");
	}

	static GameObject Make(string name, float x, float y, float z = 0)
	{
		var obj = new GameObject(name);
		obj.transform.position = new Vector3(x, y, z);
		return obj;
	}

	static GameObject Shown(string name, float x, float y)
	{
		GameObject obj = Make(name, x, y);
		obj.AddComponent<Renderer>();
		return obj;
	}

	static TextMesh Text(string name, float x, float y) => Shown(name, x, y).AddComponent<TextMesh>();

	/// <summary>
	/// A button with its own material, two placeholder textures and a box to hit.
	/// </summary>
	static GameObject Button(string name, float x, float y)
	{
		GameObject obj = Shown(name, x, y);
		obj.tag = "Button";
		obj.AddComponent<BoxCollider>().size = new Vector3(1.6f, 0.8f, 0.2f);
		var state = obj.AddComponent<ButtonState>();
		state.m_texture1 = Art("ButtonUp");
		state.m_texture2 = Art("ButtonDown");
		return obj;
	}

	static Texture2D Art(string name) => new Texture2D { name = name };

	static AudioClip Clip(string name) => new AudioClip { name = name };
}
