/*
 * Switches between animated UI panels and freezes gameplay when the pause, failed or completed
 * panel opens. Each panel's Animator has a boolean "Open" parameter. OpenPanel activates the new
 * panel, brings it to the front, closes the previous one and sets the flag. A coroutine hides a
 * closed panel only once its animator reaches the "Closed" state. Start finds the gameplay objects
 * that the three game-state methods hide, and UI selection moves to the opened panel's first
 * usable control and is restored on close.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScreenManager : MonoBehaviour
{
	const string k_OpenTransitionName = "Open";
	const string k_ClosedStateName = "Closed";
	
	public Animator initiallyOpen;

	TouchController ctrl;
	RadarSystem radar;
	WeaponController player;
	GameObject OSC;

	public Animator m_Open;
	
	public Animator pauseAnim;
	Animator failAnim;
	Animator successAnim;

	public Animator backPanel;
	int m_OpenParameterId;
	GameObject m_PreviouslySelected;
	
	public void OnEnable ()
	{
		Time.timeScale = 1f;

		// Scenes with an index above 1 are treated as gameplay scenes; the completed menu is
		// optional, so successAnim may stay null.
		if (Application.loadedLevel > 1) {
			pauseAnim = GameObject.Find ("PauseMenu").GetComponent<Animator> ();
			failAnim = GameObject.Find ("FailedMenu").GetComponent<Animator> ();
			GameObject completed = GameObject.Find ("CompletedMenu");
			if (completed) {
				successAnim = completed.GetComponent<Animator> ();
			}
		}

		// The hash must exist before OpenPanel runs, since every SetBool and GetBool here uses it.
		m_OpenParameterId = Animator.StringToHash (k_OpenTransitionName);

		if (initiallyOpen == null) {
			return;
		}
		OpenPanel (initiallyOpen);
	}

	public void Start(){
		ctrl = (TouchController)FindObjectOfType (typeof(TouchController));
		radar = (RadarSystem)FindObjectOfType (typeof(RadarSystem));
		player = GameObject.Find ("Tank").GetComponent<WeaponController> ();
		OSC = GameObject.Find ("OnScreenCanvas");
		SimpleAPI.CacheAd ();
	}

	public void GamePaused ()
	{
		if (ctrl) {
			ctrl.HideController (1.0f);
			ctrl.DisableController ();
		}
		radar.Show = false;
		player.GetCurrentWeapon ().ShowCrosshair = false;
		OSC.SetActive (false);
		Time.timeScale = 0f;
		OpenPanel (pauseAnim);
	}

	public void GameOver ()
	{
		if (ctrl) {
			ctrl.HideController (1.0f);
			ctrl.DisableController ();
		}
		radar.Show = false;
		player.GetCurrentWeapon ().ShowCrosshair = false;
		OSC.SetActive (false);

		Time.timeScale = 0f;
		// Starts the ad countdown on the PauseMenu found on the failed panel or one of its
		// parents, before the panel opens.
		failAnim.GetComponentInParent<PauseMenu>().StartAdTimer();
		OpenPanel (failAnim);
	}

	public void LevelCompleted ()
	{
		if (ctrl) {
			ctrl.HideController (1.0f);
			ctrl.DisableController ();
		}
		radar.Show = false;
		player.GetCurrentWeapon ().ShowCrosshair = false;
		OSC.SetActive (false);
		Time.timeScale = 0f;
		// Example: with openlevel 3 and currentlevel 2, this stores openlevel 4 and currentlevel
		// 3; each value is incremented on its own.
		int op = PlayerPrefs.GetInt ("openlevel");
		int cur = PlayerPrefs.GetInt ("currentlevel");
		// This unlocks the next level and makes the one after the current level current.
		PlayerPrefs.SetInt ("openlevel", op + 1);
		PlayerPrefs.SetInt ("currentlevel", cur + 1);
		if (successAnim) {
			successAnim.GetComponentInParent<PauseMenu>().StartAdTimer();
		}
		OpenPanel (successAnim);
	}

	public void SetBackPanel(Animator back){
		backPanel = back;
	}

	public void OpenPanel (Animator anim)
	{

		// Opening the panel that is already open does nothing, so its saved selection is kept.
		if (m_Open == anim) {
			return;
		}
		// The current selection is saved before switching so CloseCurrent can restore it.
		m_PreviouslySelected = EventSystem.current.currentSelectedGameObject;

		anim.gameObject.SetActive (true);
		// Moving the panel to the last sibling draws it above the others.
		anim.transform.SetAsLastSibling ();
		
		CloseCurrent ();
		
		m_Open = anim;
		m_Open.SetBool (m_OpenParameterId, true);
		
		GameObject go = FindFirstEnabledSelectable (anim.gameObject);
		
		SetSelected (go);
	}
	
	static GameObject FindFirstEnabledSelectable (GameObject gameObject)
	{
		GameObject go = null;
		// Inactive children are included in the search, but only an active, interactable one is
		// chosen; if none is found, null is returned and the selection is cleared.
		var selectables = gameObject.GetComponentsInChildren<Selectable> (true);
		foreach (var selectable in selectables) {
			if (selectable.IsActive () && selectable.IsInteractable ()) {
				go = selectable.gameObject;
				break;
			}
		}
		return go;
	}
	
	public void CloseCurrent ()
	{
		if (m_Open == null)
			return;

		m_Open.SetBool (m_OpenParameterId, false);
		SetSelected (m_PreviouslySelected);
		StartCoroutine (DisablePanelDeleyed (m_Open));
		m_Open = null;
	}
	
	IEnumerator DisablePanelDeleyed (Animator anim)
	{
		bool closedStateReached = false;
		bool wantToClose = true;
		// Checks once per frame until the animator, outside a transition, is in "Closed", or until
		// "Open" is set again because the panel was reopened, in which case the panel stays
		// active.
		while (!closedStateReached && wantToClose) {
			if (!anim.IsInTransition (0))
				closedStateReached = anim.GetCurrentAnimatorStateInfo (0).IsName (k_ClosedStateName);
			
			wantToClose = !anim.GetBool (m_OpenParameterId);
			
			yield return new WaitForEndOfFrame ();
		}
		
		if (wantToClose) {
			anim.gameObject.SetActive (false);
		}
	}
	
	void SetSelected (GameObject go)
	{
		// Passing null clears the selection.
		EventSystem.current.SetSelectedGameObject (go);
	}
}
