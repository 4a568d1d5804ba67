/*
 * Returns the launcher at index CurrentWeapon; an index out of range throws.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour
{
	public WeaponLauncher[] WeaponLists;
	public int CurrentWeapon;

	public WeaponLauncher GetCurrentWeapon ()
	{
		return WeaponLists[CurrentWeapon];
	}
}
