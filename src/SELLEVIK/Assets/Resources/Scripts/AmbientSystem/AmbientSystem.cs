/*
 * Applies one of four lighting presets. Each preset deactivates every object in ambientlLights and
 * activates the one for its time of day. It then sets RenderSettings.ambientLight and tints the
 * minimap sprites, the plane-view clouds and both minimap camera backgrounds to match.
 * RandomAmbientlLight picks a preset at random, and each preset can also be called directly. The
 * tint targets are checked before use and may be left unassigned. ambientlLights is indexed
 * directly from slot 0 to 3, so it needs an entry for each preset used.
 */
using UnityEngine;

public class AmbientSystem : MonoBehaviour
{
	[SerializeField]
	private GameObject[] ambientlLights;

	[SerializeField]
	private SpriteRenderer[] hdMiniMap_Aireplanes;

	[SerializeField]
	private SpriteRenderer[] hdMiniMap;

	[SerializeField]
	private CloudSystem cloudSystem_Aireplane;

	[SerializeField]
	private SpriteRenderer cloud_Aireplane;

	[SerializeField]
	private Camera miniMap1_Camera;

	[SerializeField]
	private Camera miniMap2_Camera;

	public void RandomAmbientlLight()
	{
		// Integer Random.Range excludes the top, so four lights give each preset a one-in-four
		// chance. With more entries, the extra values match no case and nothing changes.
		switch (Random.Range(0, ambientlLights.Length))
		{
		case 0:
			Morning();
			break;
		case 1:
			Noon();
			break;
		case 2:
			Sunset();
			break;
		case 3:
			Night();
			break;
		}
	}

	/// <summary>
	/// Called first by every preset so only one light object stays active.
	/// </summary>
	private void CloseAll()
	{
		for (int i = 0; i < ambientlLights.Length; i++)
		{
			ambientlLights[i].SetActive(value: false);
		}
	}

	/// <summary>
	/// Morning and Noon set identical colours and differ only in which light object is switched on.
	/// </summary>
	public void Morning()
	{
		CloseAll();
		ambientlLights[0].SetActive(value: true);
		RenderSettings.ambientLight = new Color(0.5451f, 0.5451f, 0.5451f);
		if (hdMiniMap_Aireplanes != null && hdMiniMap_Aireplanes.Length > 0)
		{
			for (int i = 0; i < hdMiniMap_Aireplanes.Length; i++)
			{
				hdMiniMap_Aireplanes[i].color = new Color(1f, 1f, 1f);
			}
		}
		if (hdMiniMap != null && hdMiniMap.Length > 0)
		{
			for (int j = 0; j < hdMiniMap.Length; j++)
			{
				hdMiniMap[j].color = new Color(1f, 1f, 1f);
			}
		}
		if (cloudSystem_Aireplane)
		{
			cloudSystem_Aireplane.cloudColor = new Color(1f, 1f, 1f);
		}
		if (cloud_Aireplane)
		{
			cloud_Aireplane.color = new Color(1f, 1f, 1f);
		}
		if (miniMap1_Camera)
		{
			miniMap1_Camera.backgroundColor = new Color(0.03137255f, 0.4745098f, 0.8666667f);
		}
		if (miniMap2_Camera)
		{
			miniMap2_Camera.backgroundColor = new Color(0.03137255f, 0.4745098f, 0.8666667f);
		}
	}

	public void Noon()
	{
		CloseAll();
		ambientlLights[1].SetActive(value: true);
		RenderSettings.ambientLight = new Color(0.5451f, 0.5451f, 0.5451f);
		if (hdMiniMap_Aireplanes != null && hdMiniMap_Aireplanes.Length > 0)
		{
			for (int i = 0; i < hdMiniMap_Aireplanes.Length; i++)
			{
				hdMiniMap_Aireplanes[i].color = new Color(1f, 1f, 1f);
			}
		}
		if (hdMiniMap != null && hdMiniMap.Length > 0)
		{
			for (int j = 0; j < hdMiniMap.Length; j++)
			{
				hdMiniMap[j].color = new Color(1f, 1f, 1f);
			}
		}
		if (cloudSystem_Aireplane)
		{
			cloudSystem_Aireplane.cloudColor = new Color(1f, 1f, 1f);
		}
		if (cloud_Aireplane)
		{
			cloud_Aireplane.color = new Color(1f, 1f, 1f);
		}
		if (miniMap1_Camera)
		{
			miniMap1_Camera.backgroundColor = new Color(0.03137255f, 0.4745098f, 0.8666667f);
		}
		if (miniMap2_Camera)
		{
			miniMap2_Camera.backgroundColor = new Color(0.03137255f, 0.4745098f, 0.8666667f);
		}
	}

	/// <summary>
	/// Keeps the daytime ambient colour but gives the minimap, cloud and camera tints warmer
	/// values.
	/// </summary>
	public void Sunset()
	{
		CloseAll();
		ambientlLights[2].SetActive(value: true);
		RenderSettings.ambientLight = new Color(0.5451f, 0.5451f, 0.5451f);
		if (hdMiniMap_Aireplanes != null && hdMiniMap_Aireplanes.Length > 0)
		{
			for (int i = 0; i < hdMiniMap_Aireplanes.Length; i++)
			{
				hdMiniMap_Aireplanes[i].color = new Color(0.83137256f, 0.61960787f, 0.29411766f);
			}
		}
		if (hdMiniMap != null && hdMiniMap.Length > 0)
		{
			for (int j = 0; j < hdMiniMap.Length; j++)
			{
				hdMiniMap[j].color = new Color(0.83137256f, 0.61960787f, 0.29411766f);
			}
		}
		if (cloudSystem_Aireplane)
		{
			cloudSystem_Aireplane.cloudColor = new Color(1f, 0.83137256f, 0.57254905f);
		}
		if (cloud_Aireplane)
		{
			cloud_Aireplane.color = new Color(1f, 0.83137256f, 0.57254905f);
		}
		if (miniMap1_Camera)
		{
			miniMap1_Camera.backgroundColor = new Color(0.019607844f, 0.29411766f, 0.25490198f);
		}
		if (miniMap2_Camera)
		{
			miniMap2_Camera.backgroundColor = new Color(0.019607844f, 0.29411766f, 0.25490198f);
		}
	}

	/// <summary>
	/// The only preset that changes RenderSettings.ambientLight away from the daytime grey, using a
	/// blue value, with matching tints elsewhere.
	/// </summary>
	public void Night()
	{
		CloseAll();
		ambientlLights[3].SetActive(value: true);
		RenderSettings.ambientLight = new Color(0.2274f, 0.3921f, 1f);
		if (hdMiniMap_Aireplanes != null && hdMiniMap_Aireplanes.Length > 0)
		{
			for (int i = 0; i < hdMiniMap_Aireplanes.Length; i++)
			{
				hdMiniMap_Aireplanes[i].color = new Color(0.59607846f, 0.68235296f, 1f);
			}
		}
		if (hdMiniMap != null && hdMiniMap.Length > 0)
		{
			for (int j = 0; j < hdMiniMap.Length; j++)
			{
				hdMiniMap[j].color = new Color(0.59607846f, 0.68235296f, 1f);
			}
		}
		if (cloudSystem_Aireplane)
		{
			cloudSystem_Aireplane.cloudColor = new Color(0.59607846f, 0.68235296f, 1f);
		}
		if (cloud_Aireplane)
		{
			cloud_Aireplane.color = new Color(0.59607846f, 0.68235296f, 1f);
		}
		if (miniMap1_Camera)
		{
			miniMap1_Camera.backgroundColor = new Color(0.015686275f, 0.3254902f, 0.8627451f);
		}
		if (miniMap2_Camera)
		{
			miniMap2_Camera.backgroundColor = new Color(0.015686275f, 0.3254902f, 0.8627451f);
		}
	}
}
