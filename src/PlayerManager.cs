/*
 * Gathers the player's cockpit cameras from its Indicator and registers each non-null one with the
 * scene's FlightView at start.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerController))] [RequireComponent(typeof(Indicator))]
[RequireComponent(typeof(PlayerDead))] [RequireComponent(typeof(RadarSystem))]
public class PlayerManager : MonoBehaviour {

//*** Variables to the Instations *******************************************

	public PlayerController PlayerControl;
	public Indicator Indicate;

//*** Function Awake ********************************************************

	void Awake() {
		Indicate = GetComponent<Indicator>();
		PlayerControl = GetComponent<PlayerController>();
	}

//*** Function Start ********************************************************

	void Start () {

		// Indicate is already set here because Unity runs Awake before Start, and RequireComponent
		// ensures an Indicator exists.
		FlightView fv = (FlightView)FindObjectOfType(typeof(FlightView));

		if (Indicate.CockpitCamera.Length > 0) {
			for (int i = 0; i < Indicate.CockpitCamera.Length; i++) {
				if (Indicate.CockpitCamera[i] != null) {
					fv.AddCamera (Indicate.CockpitCamera[i].gameObject);
				}
			}
		}
	}


//*** Function Update ********************************************************

	void Update () {

	}
}
