using UnityEngine;

public class Test : MonoBehaviour 
{

	public Test () {}
}
