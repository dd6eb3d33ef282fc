/*
 * Sets every spoiler's local yaw to steer × 45°, so steer 1 gives 45°.
 */
using UnityEngine;

public class HovercraftSpoilers : MonoBehaviour
{
    [SerializeField] Transform[] spoilers;

    public void UpdateSpoilers(float steer)
    {
        for (int i = 0; i < spoilers.Length; i++)
        {
            spoilers[i].localEulerAngles = new Vector3(0, steer * 45f, 0);
        }
    }
}
