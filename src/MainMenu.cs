/*
 * Runs the main menu. On first run it writes default player preferences, then loads any stored ad
 * URLs, shows the current level and applies the saved sound setting. If an image URL was stored,
 * it downloads two banner textures one after the other and reveals them. Sound state lives in
 * AudioListener.pause and is copied to the "sound" preference, while SetSound only updates the
 * on/off icons from that flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
	#region INFO
	[Header("INGAME AD CONTENT")]
	public string url1 = string.Empty;
	public string url2 = string.Empty;
	public string clickurl1 = string.Empty;
	public string clickurl2 = string.Empty;
	public Text loadText;
	public Image soundon;
	public Image soundoff;
	public RawImage Ad1;
	public RawImage Ad2;
	public Button AdButton1;
	public Button AdButton2;
	public Text LevelText;

	public bool ShowAds = true;
	#endregion

	/// <summary>
	/// Opens the click-through URL for banner 1 or 2; any other number does nothing.
	/// </summary>
	public void OpenAd (int adnumber) {
		if (adnumber == 1){
			Application.OpenURL(clickurl1);
		}
		if (adnumber == 2){
			Application.OpenURL(clickurl2);
		}
	}

	/// <summary>
	/// Only "app.clickurl1" is checked for; the other three keys are read anyway, and GetString
	/// returns an empty string for any that are missing.
	/// </summary>
	void setAdValues() {
		if (PlayerPrefs.HasKey("app.clickurl1")) {
			clickurl1 = PlayerPrefs.GetString ("app.clickurl1");
			clickurl2 = PlayerPrefs.GetString ("app.clickurl2");
			url1 = PlayerPrefs.GetString ("app.imageurl1");	
			url2 = PlayerPrefs.GetString ("app.imageurl2");	
		}
	}

	IEnumerator Start ()
	{
		// The "sound" key marks the first run: when it is absent, all six defaults are written
		// together, so the later GetInt calls find values.
		if (!PlayerPrefs.HasKey ("sound")) {
			PlayerPrefs.SetInt ("sound", 1);		
			PlayerPrefs.SetInt ("openlevel", 1);		
			PlayerPrefs.SetInt ("currentlevel", 1);
			PlayerPrefs.SetFloat ("sensitivity", 0.5f);
			PlayerPrefs.SetInt ("swap", 0);
			PlayerPrefs.SetInt ("tilt", 0);
		}

		setAdValues ();

		int level = PlayerPrefs.GetInt ("currentlevel");

		if (LevelText) {
			LevelText.text = string.Empty + level;
		}

		// Sound plays only when the stored value is exactly 1.
		AudioListener.pause = !(PlayerPrefs.GetInt ("sound") == 1);
		SetSound ();

		if (ShowAds) {
			SimpleAPI.ShowAd ();
		}

		Debug.Log ("getting: " + url1);

		// url2 is fetched only inside this branch, so an empty url1 skips both banners; each
		// download finishes before the next starts.
		if (url1.Length > 0){

			WWW www1 = new WWW (url1);
			yield return www1;

			// A banner appears only if its download produced a texture.
			if (www1.texture) {
				Ad1.texture = www1.texture;
				AdButton1.gameObject.SetActive (true);
			}

			WWW www2 = new WWW (url2);
			yield return www2;

			if (www2.texture) {
				Ad2.texture = www2.texture;
				// The second banner is revealed by activating the parent of its image, not through
				// AdButton2.
				Ad2.gameObject.transform.parent.gameObject.SetActive (true);
			}
		}

	}
	#region Public funcions

	void Update ()
	{
		if (Input.GetKeyUp (KeyCode.Escape)) {
			Application.Quit ();
		}
	}

	public void OnPlay ()
	{
		loadText.gameObject.SetActive (true);

		Application.LoadLevel ("Classic");
	}

	public void SetSound ()
	{
		soundon.gameObject.SetActive (!AudioListener.pause);
		soundoff.gameObject.SetActive (AudioListener.pause);
	}

	public void SwitchSound ()
	{

		// Toggles first, then stores 0 for paused or 1 for playing, so the preference always
		// matches the new state.
		AudioListener.pause = !AudioListener.pause;
		PlayerPrefs.SetInt ("sound", AudioListener.pause ? 0 : 1);
		SetSound ();
	}

	public void SelectCurrentLevel (int level)
	{
		PlayerPrefs.SetInt ("currentlevel", level);
		if (LevelText) {
			LevelText.text = string.Empty + level;
		}
	}

	public void OnMoreGames ()
	{

	}

	#endregion
}
