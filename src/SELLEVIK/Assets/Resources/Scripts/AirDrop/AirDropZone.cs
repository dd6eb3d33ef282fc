using UnityEngine;

//可以空投的区域：x 与 z 的范围（最小值，最大值）
[System.Serializable]
public class AirDropZone
{
	/// <summary>
	/// Nothing checks that x is not greater than y.
	/// </summary>
	public Vector2 rangeX;
	public Vector2 rangeZ;
}
