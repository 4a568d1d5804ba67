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

	[Fact]
	public void FirstStartWritesDefaultsOnce ()
	{
		Game.Open ();
		Assert.Equal ("sound=1 openlevel=1 currentlevel=1 sensitivity=0.5 swap=0 tilt=0", string.Join (" ", PlayerPrefs.data.Select (p => p.Key + "=" + p.Value)));
		Assert.Equal ("1", Find ("LevelText").GetComponent<Text> ().text);
		Game.Open ("openlevel=4", "sound=0");
		Assert.Equal (2, PlayerPrefs.data.Count);
		Assert.Equal (4, PlayerPrefs.GetInt ("openlevel"));
	}
}
