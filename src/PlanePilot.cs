using UnityEngine;

public class PlanePilot : MonoBehaviour
{
	public bool usetilt;

	void Awake ()
	{
		// MainMenu stores "tilt" as 1 for tilt steering.
		usetilt = PlayerPrefs.GetInt ("tilt") == 1;
	}
}
