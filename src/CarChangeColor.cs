/*
 * Swaps the material on every MeshRenderer under this object, either stepping through the
 * configured colors in order or jumping to a requested one, and records the chosen color in
 * usingColor.
 */
using UnityEngine;

public class CarChangeColor : MonoBehaviour
{
	private void Start()
	{
		if (this.carColorInfos.Length > 0)
		{
			this.usingColor = this.carColorInfos[0].carColor;
		}
	}

	public void ChangeColor()
	{
		Material material = this.carColorInfos[this.colorIndex].material;
		this.usingColor = this.carColorInfos[this.colorIndex].carColor;
		// Advances and wraps the cursor: with three entries, index 2 is applied and the next call
		// starts again at 0.
		this.colorIndex++;
		this.colorIndex = ((this.colorIndex < this.carColorInfos.Length) ? this.colorIndex : 0);
		MeshRenderer[] componentsInChildren = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer meshRenderer in componentsInChildren)
		{
			meshRenderer.material = material;
		}
	}

	public void ChangeColor(CarColor carColor)
	{
		// If no entry matches, material stays null and that null is assigned to every renderer,
		// while usingColor and colorIndex are left unchanged.
		Material material = null;
		for (int i = 0; i < this.carColorInfos.Length; i++)
		{
			if (this.carColorInfos[i].carColor == carColor)
			{
				material = this.carColorInfos[i].material;
				this.usingColor = this.carColorInfos[i].carColor;
				break;
			}
		}
		MeshRenderer[] componentsInChildren = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer meshRenderer in componentsInChildren)
		{
			meshRenderer.material = material;
		}
	}

	[SerializeField]
	private CarColorInfo[] carColorInfos;

	public CarColor usingColor;

	private int colorIndex;
}
