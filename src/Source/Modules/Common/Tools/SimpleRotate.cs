/*
 * Spins its object about one local axis at rotateSpeed degrees per second, so 360 gives one turn
 * per second; Start turns the chosen axis into a unit vector.
 */
using UnityEngine;


public class SimpleRotate : MonoBehaviour
{
    void Start()
    {
        myTransform = this.transform;
        switch (axis)
        {
            case Axis.X:
                axisV3 = new Vector3(1, 0, 0);
                break;
            case Axis.Y:
                axisV3 = new Vector3(0, 1, 0);
                break;
            case Axis.Z:
                axisV3 = new Vector3(0, 0, 1);
                break;
        }
    }

    void Update()
    {
        myTransform.Rotate(axisV3 * Time.deltaTime * rotateSpeed);
    }

    public enum Axis
    {
        X, Y, Z
    }
    public Axis axis;
    public float rotateSpeed = 360f;
    private Transform myTransform;
    private Vector3 axisV3;
}
