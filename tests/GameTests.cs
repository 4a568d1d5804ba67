/*
 * Drives the game through Game.Open and Game.Command as a player would and checks prefs, scene
 * objects, selection and console text. The constructor sends the console into a StringWriter owned
 * by xUnit's per-test instance, so Count and EndsWith see only that test's output. Every test
 * starts with Game.Open, which wipes prefs and loads the menu; Play adds OnPlay to reach Classic.
 * The lookup helpers search PlayerLoop.scene directly, so unlike Command they also find inactive
 * objects, and First throws when a name is absent.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// One class, so the tests run one at a time over the engine stand-in's shared state.
public class GameTests
{
	readonly StringWriter output = new StringWriter ();

	public GameTests ()
	{
		Console.SetOut (output);
	}

	static GameObject Find (string name) => PlayerLoop.scene.First (g => g.name == name);
	static T Get<T> (string name) => Find (name).GetComponent<T> ();
	/// <summary>
	/// Buttons come in tree order, so index 0 is Resume and 1 is Restart; inactive ones are
	/// included.
	/// </summary>
	static GameObject Button (string panel, int index) => Find (panel).GetComponentsInChildren<Button> (true)[index].gameObject;
	static GameObject Selected => EventSystem.current.currentSelectedGameObject;
	static int Missiles => PlayerLoop.scene.Count (g => g.name == "Missile");
	/// <summary>
	/// Counts non-overlapping occurrences: splitting "ad shown x ad shown" on "ad shown" gives
	/// three parts, so 2.
	/// </summary>
	int Count (string text) => output.ToString ().Split (text).Length - 1;

	static void Run (params string[] lines)
	{
		foreach (var line in lines)
			Game.Command (line);
	}

	static void Play (params string[] prefs)
	{
		Game.Open (prefs);
		Run ("MainMenu OnPlay");
	}

	[Fact]
	public void FirstStartWritesDefaultsOnce ()
	{
		Game.Open ();
		Run ("show");
		Assert.EndsWith ("\nsound=1 openlevel=1 currentlevel=1 sensitivity=0.5 swap=0 tilt=0\n", output.ToString ());
		Assert.Equal ("1", Get<Text> ("LevelText").text);
		// Open already ran Awake and the first Start, so a count of 2 expects no defaults added
		// when prefs exist.
		Game.Open ("openlevel=4", "sound=0");
		Assert.Equal (2, PlayerPrefs.data.Count);
		Assert.Equal (4, PlayerPrefs.GetInt ("openlevel"));
	}

	[Fact]
	public void SoundSwitchesOnTheMenuAndThePausePanel ()
	{
		Game.Open ("sound=0");
		Assert.True (AudioListener.pause);
		Assert.False (Find ("SoundOn").activeSelf);
		Run ("MainMenu SwitchSound");
		Assert.False (AudioListener.pause);
		Assert.Equal (1, PlayerPrefs.GetInt ("sound"));
		Assert.True (Find ("SoundOn").activeSelf && !Find ("SoundOff").activeSelf);
		Run ("MainMenu OnPlay", "PauseMenu SwitchSound");
		Assert.True (AudioListener.pause);
		Assert.Equal (0, PlayerPrefs.GetInt ("sound"));
		Assert.True (Find ("SoundOff").activeSelf && !Find ("SoundOn").activeSelf);
	}

	[Fact]
	public void ChosenLevelIsStoredAndShown ()
	{
		Game.Open ();
		Run ("MainMenu SelectCurrentLevel 3");
		Assert.Equal (3, PlayerPrefs.GetInt ("currentlevel"));
		Assert.Equal ("3", Get<Text> ("LevelText").text);
	}

	[Fact]
	public void MenuShowsAnAdAndPlayLoadsClassic ()
	{
		Game.Open ();
		var loading = Find ("Loading");
		Run ("MainMenu OnPlay");
		Assert.True (loading.activeSelf);
		Assert.Equal (2, Application.loadedLevel);
		// Expects the cache call only after Classic has loaded.
		Assert.EndsWith ("SimpleAPI: ad shown\ngetting: \nLoaded Classic\nSimpleAPI: ad cached\n", output.ToString ());
	}

	[Fact]
	public void BannersShowOnlyForImages ()
	{
		// Files are read through file URIs; only the first begins with bytes the stub WWW accepts.
		string png = Path.GetTempFileName (), text = Path.GetTempFileName ();
		File.WriteAllBytes (png, new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10 });
		File.WriteAllText (text, "text");
		string image = new Uri (png).ToString ();
		Game.Open ("app.clickurl1=http://localhost/1", "app.clickurl2=http://localhost/2", "app.imageurl1=" + image, "app.imageurl2=" + new Uri (text));
		Run ("wait 2", "MainMenu OpenAd 1", "MainMenu OpenAd 2");
		Assert.True (Find ("AdButton1").activeSelf && Get<RawImage> ("Ad1").texture);
		Assert.False (Find ("AdButton2").activeSelf);
		Assert.Contains ("OpenURL http://localhost/1\nOpenURL http://localhost/2\n", output.ToString ());
		// Expects a missing image to keep banner 1 hidden while banner 2 shows.
		Game.Open ("app.clickurl1=", "app.imageurl1=" + image + "-missing", "app.imageurl2=" + image);
		Run ("wait 2");
		Assert.True (Find ("AdButton2").activeSelf && !Find ("AdButton1").activeSelf);
		Game.Open ("app.clickurl1=", "app.imageurl2=" + image);
		Run ("wait 2");
		Assert.False (Find ("AdButton2").activeSelf);
	}

	[Fact]
	public void EscapeQuits ()
	{
		Game.Open ();
		// GetKeyUp matches KeyCode.Escape by its name, so typing "up Escape" reaches it.
		Run ("up Escape");
		Assert.True (Application.quit);
		Assert.EndsWith ("Quit\n", output.ToString ());
	}

	[Fact]
	public void PauseHidesTheGameAndResumeBringsItBack ()
	{
		Play ();
		var controls = Get<TouchController> ("TouchController");
		var radar = Get<RadarSystem> ("Tank");
		var launcher = Get<WeaponLauncher> ("Tank");
		var screen = Find ("OnScreenCanvas");
		Run ("Canvas GamePaused");
		Assert.False (controls.shown || controls.enabled || radar.Show || launcher.ShowCrosshair || screen.activeSelf);
		Assert.Equal (0, Time.timeScale);
		// The stub Animator takes its state from the Open bool at each frame's end, so one command
		// is enough.
		Assert.True (Get<Animator> ("PauseMenu").GetCurrentAnimatorStateInfo (0).IsName ("Open"));
		Assert.Same (Button ("PauseMenu", 0), Selected);
		Run ("PauseMenu OnResume", "Canvas CloseCurrent");
		Assert.True (controls.shown && controls.enabled && radar.Show && launcher.ShowCrosshair && screen.activeSelf);
		Assert.Equal (1, Time.timeScale);
		// Expects the panel to stay active right after closing and to be gone two frames later.
		Assert.True (Find ("PauseMenu").activeSelf);
		Run ("wait 2");
		Assert.False (Find ("PauseMenu").activeSelf);
	}

	[Fact]
	public void GameOverSelectsRestartAndShowsOneAdAfterTwoSeconds ()
	{
		Play ();
		Run ("Canvas GameOver");
		Assert.Same (Button ("FailedMenu", 1), Selected);
		// At the stub's 0.1 s of unscaled time per frame, 15 frames are 1.5 s and 55 are 5.5 s,
		// checking both sides of the two-second mark.
		Get<PauseMenu> ("PauseMenu").StartAdTimer ();
		Run ("wait 15");
		Assert.Equal (1, Count ("ad shown"));
		Run ("wait 40");
		Assert.Equal (2, Count ("ad shown"));
	}

	[Fact]
	public void LevelCompletedUnlocksTheNextLevelAndMovesOn ()
	{
		Play ("sound=1", "openlevel=3", "currentlevel=1");
		Run ("Canvas LevelCompleted", "wait 40");
		Assert.Equal (4, PlayerPrefs.GetInt ("openlevel"));
		Assert.Equal (2, PlayerPrefs.GetInt ("currentlevel"));
		Assert.Same (Button ("CompletedMenu", 0), Selected);
		Assert.Equal (2, Count ("ad shown"));
		Game.Open ();
		// Open reassigns PlayerLoop.build, so this extra handler lasts only until the next Open
		// and hides CompletedMenu after each Build.
		PlayerLoop.build += level => Find ("CompletedMenu").SetActive (false);
		Run ("MainMenu OnPlay", "Canvas LevelCompleted");
		// From the defaults openlevel=1 and currentlevel=1, expects the unlock even with
		// CompletedMenu inactive.
		Assert.Equal (2, PlayerPrefs.GetInt ("openlevel"));
	}

	[Fact]
	public void RestartReloadsTheGameAndMenuGoesBack ()
	{
		Play ();
		Run ("Canvas GamePaused", "PauseMenu OnRestart");
		Assert.Equal (1, Time.timeScale);
		// One load comes from Play and the second from the restart.
		Assert.Equal (2, Count ("Loaded Classic"));
		Run ("PauseMenu OnMenu");
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void OnePanelOpensAtATime ()
	{
		Play ();
		var pause = Find ("PauseMenu");
		EventSystem.current.SetSelectedGameObject (Find ("FireButton"));
		Run ("Canvas GamePaused");
		EventSystem.current.SetSelectedGameObject (Button ("PauseMenu", 1));
		// A second GamePaused while open expects the current selection kept, and CloseCurrent the
		// one from before pausing.
		Run ("Canvas GamePaused");
		Assert.Same (Button ("PauseMenu", 1), Selected);
		Run ("Canvas CloseCurrent");
		Assert.Same (Find ("FireButton"), Selected);
		Run ("Canvas GamePaused", "wait 3");
		Assert.True (pause.activeSelf);
		Run ("Canvas GameOver", "wait 3");
		Assert.False (pause.activeSelf);
	}

	[Fact]
	public void CockpitCamerasGoToTheFlightView ()
	{
		Play ();
		Run ("show FlightView");
		// Expects the null middle slot of CockpitCamera to be left out.
		Assert.Contains ("FlightView: Cameras=[Cockpit Gunner]\n", output.ToString ());
	}

	[Fact]
	public void TiltFiresFromStartToRelease ()
	{
		Play ("sound=1", "tilt=1");
		var image = Get<Image> ("FireButton");
		var color = image.color;
		Run ("Tank StartFire", "wait 3", "Tank ReleaseFire", "wait 2");
		// Expects four missiles across the frames from StartFire until release, and the button
		// colour untouched.
		Assert.Equal (4, Missiles);
		Assert.Equal (color, image.color);
	}

	[Fact]
	public void WithoutTiltReleaseTogglesFireMode ()
	{
		Play ();
		var image = Get<Image> ("FireButton");
		Run ("Tank StartFire", "down FireButton");
		Assert.Equal (0, Missiles);
		Run ("Tank ReleaseFire");
		Assert.Equal (new Color (0, 1, 0, .5f), image.color);
		Run ("down FireButton", "wait 2", "up FireButton", "wait 2");
		Assert.Equal (3, Missiles);
		Run ("Tank ReleaseFire");
		Assert.Equal (new Color (1, 0, 0, .5f), image.color);
	}
}
