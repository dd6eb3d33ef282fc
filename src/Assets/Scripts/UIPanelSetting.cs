/*
 * On Start, sets the UIPanel on this object to use an explicit sorting order of 5.
 */
using UnityEngine;

public class UIPanelSetting : MonoBehaviour
{
    

	// Use this for initialization
	void Start () 
    {
        UIPanel panel = GetComponent<UIPanel>();
        panel.useSortingOrder = true;
        panel.sortingOrder = 5;
	}
}
