/*
 * Once a second, logs between dashed lines the name of each active GameObject carrying the tag set
 * in the tag field.
 */
using UnityEngine;

public class DebugTargetTag : MonoBehaviour {

    public string tag;

	// Use this for initialization
	void Start () {
        InvokeRepeating("DebugTagGameObjectName", 1, 1);
	}

    void DebugTagGameObjectName()
    {
        GameObject[] targets = GameObject.FindGameObjectsWithTag(tag);
        Debug.Log("------");
        for(int i=0; i<targets.Length;i++)
        {
            Debug.Log(targets[i].name);
        }
        Debug.Log("------");
    }
}
