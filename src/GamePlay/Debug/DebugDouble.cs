using UnityEngine;

public class DebugDouble : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // Logs one double constant once at start; Update does nothing.
        Debug.Log(6.2e+25);
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
