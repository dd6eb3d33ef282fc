/*
 * Serializable pair that maps a CarColor value to the Material used for it.
 */
using UnityEngine;

//车的一种颜色和它的材质
[System.Serializable]
public class CarColorInfo
{
	public CarColor carColor;
	public Material material;
}
