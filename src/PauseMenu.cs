/*
 * Handles button actions for the in-game pause, failed and completed panels. Start finds the touch
 * controller, radar, the "Tank" weapon controller and the on-screen canvas, and applies the stored
 * sound setting. On panels named "FailedMenu" or "CompletedMenu", StartAdTimer sets a countdown
 * that Update runs down before showing an ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
	TouchController ctrl;
	RadarSystem radar;
	WeaponController player;
	GameObject OSC;
	public Image soundon;
	public Image soundoff;
	GameUI ui;

	void Start ()
	{
		ctrl = (TouchController)FindObjectOfType (typeof(TouchController));
		radar = (RadarSystem)FindObjectOfType (typeof(RadarSystem));
		player = GameObject.Find ("Tank").GetComponent<WeaponController> ();
		OSC = GameObject.Find ("OnScreenCanvas");
		AudioListener.pause = !(PlayerPrefs.GetInt ("sound") == 1);
		SetSound ();
	}
	public float addelay = 2.0f;
	private float delay;

	public void StartAdTimer() {
		if (name == "FailedMenu"|| name == "CompletedMenu"){
			delay = addelay;
		}
	}

	void Update(){
		if (name == "FailedMenu"|| name == "CompletedMenu"){
			if (delay > 0) {
				// Unscaled time is used because these panels open with Time.timeScale at 0, where
				// scaled delta time would never count down.
				delay -= Time.unscaledDeltaTime;
				// Fires once: after delay drops to zero or below, the outer check skips it until
				// StartAdTimer sets it again.
				if (delay <= 0) {
					Debug.Log ("Show me the ad");
					SimpleAPI.ShowAd ();
				}
			}
		}
	}

	public void OnResume ()
	{
		// Restores normal time, since pausing set it to 0.
		Time.timeScale = 1f;
		if (ctrl) {
			ctrl.ShowController (1.0f);
			ctrl.EnableController ();
		}
		radar.Show = true;
		player.GetCurrentWeapon ().ShowCrosshair = true;
		OSC.SetActive (true);
	}

	public void OnRestart ()
	{
		// Time.timeScale is global and survives a scene load, so it is reset before reloading the
		// current scene.
		Time.timeScale = 1f;

		Application.LoadLevel (Application.loadedLevel);

	}

	public void SetSound ()
	{
		soundon.gameObject.SetActive (!AudioListener.pause);
		soundoff.gameObject.SetActive (AudioListener.pause);
	}

	public void SwitchSound ()
	{

		AudioListener.pause = !AudioListener.pause;
		PlayerPrefs.SetInt ("sound", AudioListener.pause ? 0 : 1);
		SetSound ();
	}

	public void OnMenu ()
	{

		Application.LoadLevel (1);
	}

}
