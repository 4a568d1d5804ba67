/*
 * Collects camera objects handed to AddCamera in a public list.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlightView : MonoBehaviour
{
	public List<GameObject> Cameras = new List<GameObject> ();

	public void AddCamera (GameObject cam)
	{
		Cameras.Add (cam);
	}
}
