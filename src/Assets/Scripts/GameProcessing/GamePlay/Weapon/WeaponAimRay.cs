/*
 * Switches the aim ray material between red and orange; the flags make a repeat call for the
 * current color do nothing.
 */
using UnityEngine;

public class WeaponAimRay : MonoBehaviour
{
	public Material _material;
	private bool isRed;
	private bool isOrange;
	
	public void SetColor_Red()
	{
		if(isRed == false)
		{
			isRed = true;
			isOrange = false;
			_material.color = new Color(1,0,0);
		}
	}

	public void SetColor_Orange()
	{
		if(isOrange == false)
		{
			isOrange = true;
			isRed = false;
			_material.color = new Color(1,0.298f,0);
		}
	}
}
