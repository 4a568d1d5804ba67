// The host: does what the Unity editor and player would. It builds the scenes "Menu" and "Classic" and turns typed lines into clicks and key presses.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Game
{
	/// <summary>
	/// Stops when input ends or Application.Quit has set the quit flag, which is checked before
	/// each read.
	/// </summary>
	static void Main (string[] args)
	{
		Open (args);
		string line;
		while (!Application.quit && (line = Console.ReadLine ()) != null)
			Command (line);
	}

	/// <summary>Starts the game as a fresh run; each "key=value" stands for a pref an earlier run left.</summary>
	public static void Open (params string[] prefs)
	{
		// Prefs are wiped first; a value that parses as an int is stored as int, else as string,
		// so "openlevel=4" gives 4 and "app.clickurl1=" gives an empty string.
		PlayerPrefs.data.Clear ();
		foreach (var kv in prefs.Select (p => p.Split ('=', 2)))
			PlayerPrefs.data[kv[0]] = int.TryParse (kv[1], out int i) ? i : kv[1];
		// These statics outlive a run, so a quit flag or zero time scale left by the previous Open
		// is undone here.
		Application.quit = false;
		Time.timeScale = 1;
		// Index 0 is never built; Load(1) opens the menu and the first Frame runs each Start.
		PlayerLoop.levels = new[] { "Splash", "Menu", "Classic" };
		PlayerLoop.build = Build;
		PlayerLoop.Load (1);
		PlayerLoop.Frame ();
	}

	static T Make<T> (string name, Component parent, bool active = true) where T : Component
	{
		var go = new GameObject (name);
		go.transform.parent = parent?.transform;
		go.SetActive (active);
		return go.AddComponent<T> ();
	}

	/// <summary>
	/// Called by PlayerLoop.Load after the scene is cleared; the new EventSystem drops any
	/// selection from the last level.
	/// </summary>
	static void Build (string level)
	{
		EventSystem.current = new EventSystem ();
		if (level == "Menu") {
			var menu = Make<MainMenu> ("MainMenu", null);
			menu.loadText = Make<Text> ("Loading", menu, false);
			menu.LevelText = Make<Text> ("LevelText", menu);
			menu.soundon = Make<Image> ("SoundOn", menu);
			menu.soundoff = Make<Image> ("SoundOff", menu);
			menu.AdButton1 = Make<Button> ("AdButton1", menu, false);
			menu.Ad1 = Make<RawImage> ("Ad1", menu.AdButton1);
			menu.AdButton2 = Make<Button> ("AdButton2", menu, false);
			menu.Ad2 = Make<RawImage> ("Ad2", menu.AdButton2);
			return;
		}
		var fire = Make<Button> ("FireButton", Make<Transform> ("OnScreenCanvas", null));
		fire.gameObject.AddComponent<Image> ();
		var tank = Make<PlayerManager> ("Tank", null).gameObject;
		tank.AddComponent<PlanePilot> ();
		tank.AddComponent<WeaponController> ().WeaponLists = new[] { tank.AddComponent<WeaponLauncher> () };
		tank.AddComponent<ContinousFiring> ().firebutton = fire;
		// Indicator is not added here, so a component added above must bring it, or this line
		// throws; the middle slot stays null.
		tank.GetComponent<Indicator> ().CockpitCamera = new[] { Make<Camera> ("Cockpit", tank.transform), null, Make<Camera> ("Gunner", tank.transform) };
		Make<FlightView> ("FlightView", null);
		Make<TouchController> ("TouchController", null);
		var canvas = Make<ScreenManager> ("Canvas", null);
		// Each panel gets buttons Resume then Restart, which tests address as index 0 and 1; only
		// FailedMenu's Resume is non-interactable.
		foreach (var name in new[] { "PauseMenu", "FailedMenu", "CompletedMenu" }) {
			var panel = Make<Animator> (name, canvas);
			var menu = panel.gameObject.AddComponent<PauseMenu> ();
			menu.soundon = Make<Image> ("SoundOn", panel);
			menu.soundoff = Make<Image> ("SoundOff", panel);
			Make<Button> ("Resume", panel).interactable = name != "FailedMenu";
			Make<Button> ("Restart", panel);
		}
	}

	/// <summary>Runs one typed line; each but show then runs a frame.</summary>
	public static void Command (string line)
	{
		// The appended empty word makes words[1] exist for one-word lines, so "show" alone calls
		// Show("").
		var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries).Append ("").ToArray ();
		if (words[0] == "show") {
			Show (words[1]);
			return;
		}
		if (words[0] == "wait") {
			for (int i = int.Parse (words[1]); i > 0; i--)
				PlayerLoop.Frame ();
			return;
		}
		if (words[0] == "down" || words[0] == "up") {
			(words[0] == "down" ? Input.down : Input.up).Add (words[1]);
		} else {
			// Only an active object matches; the first of its components with a public method of
			// that name is called.
			var target = GameObject.Find (words[0])?.components.FirstOrDefault (c => c.GetType ().GetMethod (words[1]) != null);
			if (target == null) {
				Console.WriteLine ("no " + line);
				return;
			}
			// Words after the method name are parsed as ints, so "MainMenu SelectCurrentLevel 3"
			// calls SelectCurrentLevel(3).
			target.GetType ().GetMethod (words[1]).Invoke (target, words[2..^1].Select (n => (object)int.Parse (n)).ToArray ());
		}
		PlayerLoop.Frame ();
	}

	static void Show (string name)
	{
		if (name == "") {
			Console.WriteLine ($"level {Application.loadedLevel} timeScale {Time.timeScale} paused {AudioListener.pause} selected {EventSystem.current.currentSelectedGameObject?.name}");
			Console.WriteLine (string.Join (" ", PlayerLoop.scene.Where (g => g.activeInHierarchy).Select (g => g.name)));
			Console.WriteLine (string.Join (" ", PlayerPrefs.data.Select (p => p.Key + "=" + p.Value)));
			return;
		}
		// Unlike Command, this lists inactive objects too, showing only public fields and
		// properties declared on Component subclasses.
		var found = PlayerLoop.scene.Where (g => g.name == name).ToList ();
		if (found.Count == 0)
			Console.WriteLine ("no " + name);
		foreach (var go in found)
			Console.WriteLine (name + (go.activeInHierarchy ? " active " : " inactive ") + string.Join (" ", go.components.Select (c => c.GetType ().Name + ": "
				+ string.Join (", ", c.GetType ().GetMembers ().Where (m => m.DeclaringType.IsSubclassOf (typeof (Component)) && m is FieldInfo or PropertyInfo)
					.Select (m => m.Name + "=" + Format ((m is FieldInfo f) ? f.GetValue (c) : ((PropertyInfo)m).GetValue (c)))))));
	}

	/// <summary>
	/// Unity objects print by name, non-string sequences as a bracketed list formatted recursively,
	/// and null as empty.
	/// </summary>
	static string Format (object value) => value is UnityEngine.Object o ? o.name
		: (value is IEnumerable list and not string) ? "[" + string.Join (" ", list.Cast<object> ().Select (Format)) + "]" : value + "";
}
