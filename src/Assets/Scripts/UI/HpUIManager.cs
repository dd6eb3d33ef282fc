using System.Collections.Generic;
using UnityEngine;

public class HpUIManager : MonoBehaviour 
{
    private List<HpUI> hpUIs = new List<HpUI>();

    /// <summary>
    /// Instantiate a hpUI instance from pool and place it under the transform of this component
    /// </summary>
    /// <returns>The instance.</returns>
	public HpUI InstantiateHpUI()
    {
        HpUI hpUI = GamePool.hpUIPool.Spawn().GetComponent<HpUI>();
        hpUI.transform.parent = this.transform;

        hpUI.transform.localScale = Vector3.one * 288;
        hpUIs.Add(hpUI);

        return hpUI;
    }

    /// <summary>
    /// Removed from the list before pooling, so Update never drives an instance that is back in the
    /// pool.
    /// </summary>
    public void RecycleHpUI(HpUI hpUI)
    {
        hpUIs.Remove(hpUI);
        hpUI.Recycle();
    }
    /// <summary>
    /// Only instances spawned through InstantiateHpUI get UpdateObj.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < hpUIs.Count; i++)
        {
            hpUIs[i].UpdateObj();
        }
    }
}
