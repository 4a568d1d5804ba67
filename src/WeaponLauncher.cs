/*
 * Shoot creates a new scene object named Missile per call.
 */
using UnityEngine;

public class WeaponLauncher : MonoBehaviour
{
	public bool ShowCrosshair = true;

	public void Shoot ()
	{
		new GameObject ("Missile");
	}
}
