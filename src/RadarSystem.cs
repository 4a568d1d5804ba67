/*
 * Holds one public flag, Show, which starts out true.
 */
using UnityEngine;

public class RadarSystem : MonoBehaviour
{
	public bool Show = true;
}
